/*
 * Holds an entity and item pair with the item's code, description and unit of measure, plus the
 * stock take unit 1 and reporting unit ids, which are nullable so either may be absent.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An entity item lacking a stock take unit 1.</summary>
    public class EntityItemWithMissingStockTakeUnit1Values
    {
        public long EntityId { get; set; }
        public string EntityName { get; set; }
        public long ItemId { get; set; }
        public long? StocktakeUnit1Id { get; set; }
        public long? ReportingUnitId { get; set; }
        public string CorporatePurchaseUnit { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public long UnitOfMeasureId { get; set; }
        public string UomName { get; set; }
    }
}
