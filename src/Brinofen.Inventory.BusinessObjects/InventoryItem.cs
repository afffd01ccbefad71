namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An inventory item (tbItem) with its product cost classification.</summary>
    public class InventoryItem
    {
        public virtual long ItemID { get; set; }
        public virtual InventoryItemProductCostClassification InventoryItemProductCostClassification { get; set; }
    }
}
