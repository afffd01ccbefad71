/*
 * Holds one void orders report row: transaction ids, register, clerk, dates, adjustment reason and
 * amount.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A row of the void orders report.</summary>
    public class VoidOrder
    {
        public long TransactionSummaryID { get; set; }
        public string POSTransactionID { get; set; }
        public string RegisterNumber { get; set; }
        public string ClerkIDName { get; set; }
        public DateTime? TransactionDate { get; set; }
        public DateTime? BusinessDay { get; set; }
        public int? AdjustmentReasonID { get; set; }
        /// <summary>
        /// Nullable, so a row can lack an amount, kept apart from zero.
        /// </summary>
        public decimal? Amount { get; set; }
    }
}
