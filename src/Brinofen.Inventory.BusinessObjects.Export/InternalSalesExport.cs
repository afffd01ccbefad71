using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>A row of the internal sales export.</summary>
    public class InternalSalesExport
    {
        public InternalSalesExport(IDataReader reader)
        {
        }
    }
}
