/*
 * Flattens an entity item into text labels, ids, two conversion rates, a unit cost and a sort
 * order for stock count reports; with no constructor, every string starts null and every number at
 * zero.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The common data of an entity item for stock count reports.</summary>
    public class StockCountEntityItem
    {
        public string ItemGroup { get; set; }
        public string ItemSubGroup { get; set; }
        public string ItemCode { get; set; }
        public string ItemType { get; set; }
        public string Description { get; set; }
        public string FlavourModel { get; set; }
        public string Uom { get; set; }
        public string UomDescription { get; set; }
        public string ProductCostClassification { get; set; }
        public string Brand { get; set; }
        public string InventoryUnit { get; set; }
        public long ItemSubGroupId { get; set; }
        public long ItemId { get; set; }
        public long SalesItemGroupId { get; set; }
        /// <summary>
        /// The RtoI and ItoR rates are stored separately; nothing here keeps one the reciprocal of
        /// the other.
        /// </summary>
        public double RtoIConversionRate { get; set; }
        public double ItoRConversionRate { get; set; }
        /// <summary>
        /// Decimal, unlike the double conversion rates, so arithmetic mixing cost with a rate needs
        /// an explicit cast.
        /// </summary>
        public decimal UnitCost { get; set; }
        public int SortOrder { get; set; }
    }
}
