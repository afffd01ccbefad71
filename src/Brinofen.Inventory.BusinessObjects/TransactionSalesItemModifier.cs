/*
 * Reads a modifier line from the reader's current row as two ids: the modifier's own sales-item
 * line and its parent line.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A modifier line of a sales transaction (tbTransactionSalesItemModifier).</summary>
    public class TransactionSalesItemModifier
    {
        public TransactionSalesItemModifier(IDataReader reader)
        {
            TransactionSalesItemId = DataHelper.TryGetValueFromReader<long>(reader, "TransactionSalesItemId");
            // ParentId is a plain long, so a missing parent cannot be held as null here.
            ParentId = DataHelper.TryGetValueFromReader<long>(reader, "ParentId");
        }

        public long TransactionSalesItemId { get; set; }
        public long ParentId { get; set; }
    }
}
