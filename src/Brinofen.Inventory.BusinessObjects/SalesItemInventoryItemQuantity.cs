namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The quantity of an inventory item used by a sales item at an entity.</summary>
    public class SalesItemInventoryItemQuantity
    {
        public virtual long Id { get; set; }
        public virtual long EntityId { get; set; }
        public virtual long SalesItemId { get; set; }
        public virtual long ItemId { get; set; }
        public virtual double Quantity { get; set; }
        public virtual int? ServiceType { get; set; }
    }
}
