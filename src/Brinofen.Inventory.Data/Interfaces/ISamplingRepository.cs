/*
 * Reads sampling for an entity over a date range, for one item as IDailyStockAdjust or for all
 * items as a SamplingList.
 */
using System;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.BusinessObjects.Interfaces;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ISamplingRepository
    {
        IDailyStockAdjust GetItemSampling(long entityID, long itemID, DateTime startDate, DateTime endDate);
        SamplingList GetAllItemSampling(long entityID, DateTime startDate, DateTime endDate);
    }
}
