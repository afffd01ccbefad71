namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The reporting cost classification of an item.</summary>
    public class ItemProductCostClassification
    {
        public virtual long Id { get; set; }
        public virtual ReportingProductCostClassification CostClassification { get; set; }
    }
}
