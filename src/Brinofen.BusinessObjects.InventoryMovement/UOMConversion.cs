using System.Data;

namespace Brinofen.BusinessObjects.InventoryMovement
{
    /// <summary>A unit-of-measure conversion, read from a reader.</summary>
    public class UOMConversion
    {
        public UOMConversion(IDataReader reader, bool flag)
        {
        }
    }
}
