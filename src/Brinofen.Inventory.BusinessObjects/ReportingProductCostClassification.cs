namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A product cost classification as the supply-order reports see it (tbProductCostClassification).</summary>
    public class ReportingProductCostClassification
    {
        public virtual long Id { get; set; }
        public virtual string Description { get; set; }
    }
}
