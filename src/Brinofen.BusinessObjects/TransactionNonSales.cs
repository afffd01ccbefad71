/*
 * Holds one non-sales transaction line, copied from the reader's current row, where each column is
 * found by a case-insensitive name search and converted to the property's type.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects
{
    /// <summary>A non-sales line of a transaction (tbTransactionNonSales).</summary>
    public class TransactionNonSales
    {
        public TransactionNonSales()
        {
        }

        /// <summary>
        /// The reader must already sit on a row, so callers call Read first, as
        /// TransactionNonSalesList does.
        /// </summary>
        public TransactionNonSales(IDataReader reader)
        {
            TransactionNonSalesID = DataHelper.TryGetValueFromReader<long?>(reader, "TransactionNonSalesID");
            TransactionSummaryID = DataHelper.TryGetValueFromReader<long?>(reader, "TransactionSummaryID");
            TransactionSalesItemID = DataHelper.TryGetValueFromReader<long?>(reader, "TransactionSalesItemID");
            SalesItemID = DataHelper.TryGetValueFromReader<long?>(reader, "SalesItemID");
            // A numeric column of another type is converted, e.g. an int 5 becomes 5m.
            Amount = DataHelper.TryGetValueFromReader<decimal?>(reader, "Amount");
            Quantity = DataHelper.TryGetValueFromReader<double?>(reader, "Quantity");
            SequenceNo = DataHelper.TryGetValueFromReader<int?>(reader, "SequenceNo");
        }

        public long? TransactionNonSalesID { get; set; }
        public long? TransactionSummaryID { get; set; }
        public long? TransactionSalesItemID { get; set; }
        public long? SalesItemID { get; set; }
        public decimal? Amount { get; set; }
        public double? Quantity { get; set; }
        public int? SequenceNo { get; set; }
    }
}
