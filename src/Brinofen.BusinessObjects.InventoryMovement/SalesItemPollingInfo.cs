/*
 * Reads one sales item's key and polling status from the reader's current row without calling
 * Read; SalesItemID is a plain long and PLStatus a nullable int.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects.InventoryMovement
{
    /// <summary>Polling information of a sales item, read from a reader.</summary>
    public class SalesItemPollingInfo
    {
        public SalesItemPollingInfo(IDataReader reader, bool flag)
        {
            SalesItemID = DataHelper.TryGetValueFromReader<long>(reader, "SalesItemID");
            PLStatus = DataHelper.TryGetValueFromReader<int?>(reader, "PLStatus");
        }

        public long SalesItemID { get; set; }
        public int? PLStatus { get; set; }
    }
}
