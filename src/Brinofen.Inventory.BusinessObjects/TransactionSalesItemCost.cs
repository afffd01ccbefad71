/*
 * Reads a sales-item line id and its optional sales cost from the reader's current row.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The sales cost of one sales-item line of a transaction.</summary>
    public class TransactionSalesItemCost
    {
        public TransactionSalesItemCost(IDataReader reader)
        {
            // The id is a plain long while SalesCost is nullable, so a line can carry no cost at
            // all, kept apart from a cost of zero.
            TransactionSalesItemId = DataHelper.TryGetValueFromReader<long>(reader, "TransactionSalesItemId");
            SalesCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "SalesCost");
        }

        public long TransactionSalesItemId { get; set; }
        public decimal? SalesCost { get; set; }
    }
}
