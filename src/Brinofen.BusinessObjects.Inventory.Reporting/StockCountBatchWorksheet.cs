namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>A row of the stock count batch worksheet (qryMMSReportData_InventoryStockCount).</summary>
    public class StockCountBatchWorksheet
    {
    }
}
