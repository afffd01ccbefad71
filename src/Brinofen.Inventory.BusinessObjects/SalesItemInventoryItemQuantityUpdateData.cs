/*
 * Bundles the keys of one entity, item and sales item with the lookups that an update of sales
 * item quantities works from: entity ids, polled sales items, items, recipe and ingredient caches
 * keyed by id, and unit conversions.
 */
using System.Collections.Generic;
using Brinofen.BusinessObjects.InventoryMovement;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The data needed to update sales item inventory item quantities.</summary>
    public class SalesItemInventoryItemQuantityUpdateData
    {
        /// <summary>
        /// Stores the three keys and starts every collection empty rather than null, so callers can
        /// add to them at once; the public setters still allow replacing or nulling them later.
        /// </summary>
        public SalesItemInventoryItemQuantityUpdateData(long entityId, long itemId, long salesItemId)
        {
            EntityId = entityId;
            ItemId = itemId;
            SalesItemId = salesItemId;
            EntityIds = new List<long>();
            SalesItems = new Dictionary<long, SalesItemPollingInfo>();
            Items = new List<Brinofen.BusinessObjects.Item>();
            Recipes = new Dictionary<long, IngredientsCache>();
            Ingredients = new Dictionary<long, IngredientsCache>();
            UnitOfMeasureConversions = new List<UOMConversion>();
        }

        public long EntityId { get; set; }
        public long ItemId { get; set; }
        public long SalesItemId { get; set; }
        public List<long> EntityIds { get; set; }
        public Dictionary<long, SalesItemPollingInfo> SalesItems { get; set; }
        public List<Brinofen.BusinessObjects.Item> Items { get; set; }
        /// <summary>
        /// Recipes and Ingredients share the IngredientsCache type but are separate dictionaries,
        /// so an entry added to one is not visible in the other.
        /// </summary>
        public Dictionary<long, IngredientsCache> Recipes { get; set; }
        public Dictionary<long, IngredientsCache> Ingredients { get; set; }
        public List<UOMConversion> UnitOfMeasureConversions { get; set; }
    }
}
