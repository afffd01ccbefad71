/*
 * Links a SalesItem to an entity by id, with InUse and Waste held as nullable integers rather than
 * booleans.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A sales item at an entity (tbEntitySalesItem).</summary>
    public class EntitySalesItem
    {
        public virtual long Id { get; set; }
        public virtual long EntityId { get; set; }
        public virtual SalesItem SalesItem { get; set; }
        public virtual int? InUse { get; set; }
        public virtual int? Waste { get; set; }
    }
}
