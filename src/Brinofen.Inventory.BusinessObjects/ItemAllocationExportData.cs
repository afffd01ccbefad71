/*
 * Holds an item's code and ids at an entity with nullable on-hand and on-order quantities for the
 * allocation export.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A row of qryMMSAllocation_DailyExport.</summary>
    public class ItemAllocationExportData
    {
        public long EntityID { get; set; }
        public long ItemID { get; set; }
        public string ItemCode { get; set; }
        public double? OnHandQty { get; set; }
        public double? OnOrderQty { get; set; }
    }
}
