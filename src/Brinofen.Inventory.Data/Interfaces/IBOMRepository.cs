/*
 * Declares queries for BOM use and BOM make over a date range, per item or for all items of an
 * entity, plus the distinct service types found on BOMs.
 */
using System;
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.BusinessObjects.Interfaces;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IBOMRepository
    {
        /// <summary>
        /// Single-item lookups return one IDailyStockAdjust, while the all-items forms return list
        /// types.
        /// </summary>
        IDailyStockAdjust GetItemBOMUse(long entityID, long itemID, DateTime startDate, DateTime endDate);
        BOMUseList GetAllItemBOMUse(long entityID, DateTime startDate, DateTime endDate);
        IDailyStockAdjust GetItemBOMMake(long entityID, long itemID, DateTime startDate, DateTime endDate);
        BOMMakeList GetAllItemBOMMake(long entityID, DateTime startDate, DateTime endDate);
        IList<int> GetDistinctServiceTypesForBoms();
    }
}
