/*
 * Reads one combo line of a sales transaction from the reader's current row: the line id and its
 * parent line id, plus optional notional price and cost and two child prices.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A combo line of a sales transaction (tbTransactionSalesItemCombo).</summary>
    public class TransactionSalesItemCombo
    {
        public TransactionSalesItemCombo(IDataReader reader)
        {
            // Both ids are read as plain longs, unlike the money fields, so they cannot hold null.
            TransactionSalesItemId = DataHelper.TryGetValueFromReader<long>(reader, "TransactionSalesItemId");
            ParentId = DataHelper.TryGetValueFromReader<long>(reader, "ParentId");
            // The four money fields are nullable decimals, so a missing price stays null and is
            // not confused with zero.
            NotionalPrice = DataHelper.TryGetValueFromReader<decimal?>(reader, "NotionalPrice");
            NotionalCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "NotionalCost");
            CombinedChildPrice = DataHelper.TryGetValueFromReader<decimal?>(reader, "CombinedChildPrice");
            ChildPrice = DataHelper.TryGetValueFromReader<decimal?>(reader, "ChildPrice");
        }

        public long TransactionSalesItemId { get; set; }
        public long ParentId { get; set; }
        public decimal? NotionalPrice { get; set; }
        public decimal? NotionalCost { get; set; }
        public decimal? CombinedChildPrice { get; set; }
        public decimal? ChildPrice { get; set; }
    }
}
