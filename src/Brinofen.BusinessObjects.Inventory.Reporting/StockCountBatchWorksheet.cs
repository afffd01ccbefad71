/*
 * Holds one item's worksheet line for a stock count batch. The figures, the apply date and the
 * unit cost are all nullable, so a line can lack any of them, while ItemID is a plain long that
 * defaults to 0.
 */
using System;

namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>A row of the stock count batch worksheet (qryMMSReportData_InventoryStockCount).</summary>
    public class StockCountBatchWorksheet
    {
        public long ItemID { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public DateTime? ApplyDate { get; set; }
        public double? StockCount { get; set; }
        public string StockUnit1 { get; set; }
        public double? StockOnHand1 { get; set; }
        public string StockUnit2 { get; set; }
        public double? StockOnHand2 { get; set; }
        public double? Inventory_qty { get; set; }
        public double? Adjust_qty { get; set; }
        public decimal? UnitCost { get; set; }
    }
}
