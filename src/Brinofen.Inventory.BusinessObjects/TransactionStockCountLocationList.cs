using System.Collections.Generic;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The rows of the POS open/close and stock count times report.</summary>
    public class TransactionStockCountLocationList : List<TransactionStockCountLocation>
    {
        public TransactionStockCountLocationList(IEnumerable<TransactionStockCountLocation> items)
            : base(items)
        {
        }
    }
}
