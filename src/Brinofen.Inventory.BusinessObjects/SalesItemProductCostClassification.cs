namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The product cost classification of a sales item.</summary>
    public class SalesItemProductCostClassification
    {
        public virtual SalesItem SalesItem { get; set; }
        public virtual ProductCostClassification ProductCostClassification { get; set; }
    }
}
