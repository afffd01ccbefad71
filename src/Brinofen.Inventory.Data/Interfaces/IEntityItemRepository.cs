/*
 * Queries and bulk-updates EntityItem records. Reads return an entity's items, items for a set of
 * ids, a single item, in-use items, items for UPT depletion, and stock report data, with one
 * variant filtered by a long count type mask. Writes sync auto order types per entity and fill in
 * missing stock-take unit 1 UOM with no arguments. Three methods discontinue or activate items per
 * entity and return a string.
 */
using System.Collections.Generic;
using Brinofen.BusinessObjects;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IEntityItemRepository
    {
        IList<EntityItem> ListItemsForUPTDepletion(long entityId);
        IEnumerable<StockCountEntityItem> GetEntityItemCommonDataForStockReports(long entityId);
        IEnumerable<StockCountEntityItem> GetEntityItemCommonDataForStockCountReportsByCountType(long entityId, long countTypeMask);
        IEnumerable<EntityItemWithMissingStockTakeUnit1Values> GetEntityItemsMissingStockTakeUnit1Uom();
        bool UpdateEntityItemsMissingStockTakeUnit1Uom();
        void SyncAutoOrderTypeForSuggestedOrderEntityItems(long entityId);
        void SyncAutoOrderTypeForUsageOrderEntityItems(long entityId);
        IEnumerable<EntityItem> GetActiveEntityItemsToBeDiscontinued();
        IEnumerable<EntityItem> GetEntityItems(long entityId, IEnumerable<long> itemIds);
        EntityItem GetEntityItem(long entityId, long itemId);
        IEnumerable<EntityItem> ListInUseItems(long entityId);
        IEnumerable<EntityItem> GetEntityItemsByEntityId(long entityId);
        string DiscontinueEntityItems(long entityId);
        string DiscontinueEntityItemFromVendorEntityItems(long entityId);
        string ActivateEntityItemFromVendorEntityItems(long entityId);
    }
}
