namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The ids of a sales item at an entity.</summary>
    public class EntitySalesItemId
    {
        public EntitySalesItemId(long entityId, long salesItemId)
        {
            EntityId = entityId;
            SalesItemId = salesItemId;
        }

        public long EntityId { get; }
        public long SalesItemId { get; }
    }
}
