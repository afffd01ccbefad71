/*
 * Holds the variance of a stock count line, built empty or from the current row of a data reader.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The variance of a stock count line (tbTransactionStockCountVariance).</summary>
    public class TransactionStockCountVariance
    {
        /// <summary>
        /// Leaves every field at its default: the id zero and the rest null.
        /// </summary>
        public TransactionStockCountVariance()
        {
        }

        /// <summary>
        /// Reads only the four adjustment fields; TransactionStockCountID and LastUpdateDate stay
        /// at their defaults, zero and null, until the caller sets them.
        /// </summary>
        public TransactionStockCountVariance(IDataReader reader)
        {
            Adjust_qty = DataHelper.TryGetValueFromReader<double?>(reader, "Adjust_qty");
            Adjust_amt = DataHelper.TryGetValueFromReader<decimal?>(reader, "Adjust_amt");
            ApplyAdjust_qty = DataHelper.TryGetValueFromReader<double?>(reader, "ApplyAdjust_qty");
            ApplyAdjust_amt = DataHelper.TryGetValueFromReader<decimal?>(reader, "ApplyAdjust_amt");
        }

        public long TransactionStockCountID { get; set; }
        public decimal? Adjust_amt { get; set; }
        public double? Adjust_qty { get; set; }
        public decimal? ApplyAdjust_amt { get; set; }
        public double? ApplyAdjust_qty { get; set; }
        public DateTime? LastUpdateDate { get; set; }
    }
}
