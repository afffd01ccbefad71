/*
 * Reads and merges SalesItemInventoryItemQuantity rows, with PosServiceType aliased from the
 * MxEnums namespace. The Get overloads narrow from an entity's rows down to one row for an entity,
 * sales item and item, where a null service type is accepted. Other reads fetch update data,
 * polling info, and the entity sales item ids to update for collections of entities and ids.
 * MergeSalesItemQuantities writes a collection of rows with one updatedAt stamp.
 */
using System;
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;
using PosServiceType = Brinofen.BusinessObjects.MxEnums.PosServiceType;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ISalesItemInventoryItemQuantityRepository
    {
        SalesItemInventoryItemQuantity Get(long entityId, long salesItemId, long itemId, PosServiceType? serviceType);
        IList<SalesItemInventoryItemQuantity> Get(long entityId, long salesItemId, PosServiceType serviceType);
        IList<SalesItemInventoryItemQuantity> Get(long entityId, long salesItemId);
        IList<SalesItemInventoryItemQuantity> Get(long entityId);
        IList<SalesItemInventoryItemQuantity> GetByItem(long itemId);
        IList<SalesItemInventoryItemQuantity> GetByEntityIdAndItemId(long entityId, long itemId);
        IList<SalesItemInventoryItemQuantity> GetAll();
        SalesItemInventoryItemQuantityUpdateData GetUpdateData(long entityId, long itemId, long salesItemId, DateTime dateTime);
        IList<Brinofen.BusinessObjects.EntityItem> GetEntityItemPollingInfo(ICollection<long> entityIds, ICollection<long> itemIds);
        IList<EntitySalesItemId> GetEntitySalesItemIdsForUpdate(ICollection<long> entityIds, ICollection<long> salesItemIds, DateTime dateTime);
        void MergeSalesItemQuantities(ICollection<SalesItemInventoryItemQuantity> salesItemQuantities, DateTime updatedAt);
    }
}
