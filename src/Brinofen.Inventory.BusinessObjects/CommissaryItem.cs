/*
 * Holds one parent and child item pair with their descriptions, on-hand quantities, unit cost,
 * conversion rate and the unit ids used for reporting, stock take and production; it has no reader
 * constructor, so callers set its properties directly.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A commissary parent/child item row.</summary>
    public class CommissaryItem
    {
        public long ParentItemId { get; set; }
        public long ChildItemId { get; set; }
        public string ParentDescription { get; set; }
        public string ChildDescription { get; set; }
        public string ItemGroup { get; set; }
        public string Uom { get; set; }
        public string Location { get; set; }
        public string InventoryUnit { get; set; }
        public decimal? UnitCost { get; set; }
        public double ParentOnHand { get; set; }
        public double ChildOnHand { get; set; }
        /// <summary>
        /// The conversion rate and both on-hand quantities are non-nullable doubles, so an unset
        /// instance holds 0 for each, unlike the nullable values below.
        /// </summary>
        public double UnitConversionRate { get; set; }
        public double? PullQuantity { get; set; }
        public int? TravelPath { get; set; }
        public bool? UPTDepletionItem { get; set; }
        public double? UPTQty { get; set; }
        public long? ReportingUnitID { get; set; }
        public long? StockTakeOuterUnitID { get; set; }
        public long? StockTakeInnerUnitID { get; set; }
        public long? StockTake4UnitID { get; set; }
        public long? ProductionUnitID { get; set; }
    }
}
