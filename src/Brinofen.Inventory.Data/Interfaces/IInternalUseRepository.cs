/*
 * Reads internal use for an entity over a date range, for one item as IDailyStockAdjust or for all
 * items as an InternalUseList.
 */
using System;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.BusinessObjects.Interfaces;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IInternalUseRepository
    {
        IDailyStockAdjust GetItemInternalUse(long entityID, long itemID, DateTime startDate, DateTime endDate);
        InternalUseList GetAllItemInternalUse(long entityID, DateTime startDate, DateTime endDate);
    }
}
