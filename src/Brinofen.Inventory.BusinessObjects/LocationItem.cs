using Brinofen.BusinessObjects;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An item at a location of an entity.</summary>
    public class LocationItem
    {
        public virtual long Id { get; set; }
        public virtual long EntityId { get; set; }
        public virtual EntityItem EntityItem { get; set; }
    }
}
