/*
 * Holds one report row pairing a store's POS open and close times with a stock count's location
 * id, type, create date and apply date.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A row of the POS open/close and stock count times report.</summary>
    public class TransactionStockCountLocation
    {
        public long EntityID { get; set; }
        public string StoreNumber { get; set; }
        /// <summary>
        /// Only EntityID is non-nullable; the times, dates and location id are nullable, so each
        /// can be null independently.
        /// </summary>
        public DateTime? PosOpenTime { get; set; }
        public DateTime? PosCloseTime { get; set; }
        public long? TransactionStockCountLocationID { get; set; }
        public string StockCountType { get; set; }
        public DateTime? StockCountCreateDate { get; set; }
        public DateTime? StockCountApplyDate { get; set; }
    }
}
