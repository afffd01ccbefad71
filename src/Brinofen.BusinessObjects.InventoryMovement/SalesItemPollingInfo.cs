using System.Data;

namespace Brinofen.BusinessObjects.InventoryMovement
{
    /// <summary>Polling information of a sales item, read from a reader.</summary>
    public class SalesItemPollingInfo
    {
        public SalesItemPollingInfo(IDataReader reader, bool flag)
        {
        }
    }
}
