namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The product cost classification of an inventory item.</summary>
    public class InventoryItemProductCostClassification
    {
        public virtual InventoryItem InventoryItem { get; set; }
        public virtual ProductCostClassification ProductCostClassification { get; set; }
    }
}
