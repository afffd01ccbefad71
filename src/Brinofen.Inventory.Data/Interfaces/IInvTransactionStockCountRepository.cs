/*
 * Queries stock counts for an entity, mostly over a DateTimeRange. CheckVarianceExceedTolerance
 * takes a minimum variance percent and an int count type and returns InvTransactionStockCountView
 * rows. The CountWithCost queries vary by range, by count type, or by a single current date in the
 * monthly case. GetByStockCountLocationId also needs the entity and the apply date.
 */
using System;
using System.Collections.Generic;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IInvTransactionStockCountRepository
    {
        IEnumerable<InvTransactionStockCountView> CheckVarianceExceedTolerance(long entityId, DateTimeRange range, int minVariancePercent, int countType);
        IEnumerable<InvTransactionStockCount> GetStockCountByEntityAndRange(long entityId, DateTimeRange timeRange);
        IEnumerable<CountWithCost> GetCountAndCostByEntityAndRange(long entityId, DateTimeRange timeRange);
        IEnumerable<CountWithCost> GetMonthlyCountAndCostByEntityAndRange(long entityId, DateTime currentDate);
        IEnumerable<CountWithCost> GetCountAndCostByEntityAndRangeAndCountType(long entityId, DateTimeRange timeRange, int countTypeID);
        IEnumerable<InvTransactionStockCount> GetByStockCountLocationId(long stockCountLocationId, long entityID, DateTime applyDate);
    }
}
