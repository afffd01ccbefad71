/*
 * Declares waste queries for an entity and date range: one item's as an IDailyStockAdjust, all
 * items' as a WasteList.
 */
using System;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.BusinessObjects.Interfaces;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IWasteRepository
    {
        IDailyStockAdjust GetItemWaste(long entityID, long itemID, DateTime startDate, DateTime endDate);
        WasteList GetAllItemWaste(long entityID, DateTime startDate, DateTime endDate);
    }
}
