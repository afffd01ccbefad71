using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A cost change of an item at an entity.</summary>
    public class EntityItemCost
    {
        public virtual int Id { get; set; }
        public virtual long EntityID { get; set; }
        public virtual long ItemID { get; set; }
        public virtual DateTime CostChangeDate { get; set; }
        public virtual decimal InventoryUnitCost { get; set; }
    }
}
