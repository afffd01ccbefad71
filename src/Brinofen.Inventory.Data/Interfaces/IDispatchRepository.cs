/*
 * Returns one item's dispatch for an entity over a date range as IDailyStockAdjust.
 */
using System;
using Brinofen.Inventory.BusinessObjects.Interfaces;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IDispatchRepository
    {
        IDailyStockAdjust GetItemDispatch(long entityID, long itemID, DateTime startDate, DateTime endDate);
    }
}
