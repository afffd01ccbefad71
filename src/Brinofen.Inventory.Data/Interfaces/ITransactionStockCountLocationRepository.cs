/*
 * Reads stock count locations and their CountWithCost rows for an entity, mostly by apply date
 * within a DateTimeRange. The CountWithCost queries split by count kind (current, spot check, all
 * types, monthly or daily) or by one location id. Other methods fetch a location for export, the
 * last count of a type up to a maximum apply date, store open and close times for a date, and
 * whether a count is in progress for an entity and location. The two last-count-date lookups
 * return a nullable DateTime, so callers must handle null.
 */
using System;
using System.Collections.Generic;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionStockCountLocationRepository
    {
        List<StockCountLocation> GetByApplyDate(long entityId, DateTime start, DateTime end);
        IEnumerable<CountWithCost> GetCurrentCountsByApplyDateForEntity(long entityId, DateTimeRange timeRange);
        IEnumerable<CountWithCost> GetCurrentSpotCheckCountsByApplyDateForEntity(long entityId, DateTimeRange timeRange);
        IEnumerable<CountWithCost> GetCurrentCountsAllTypesByApplyDateForEntity(long entityId, DateTimeRange timeRange);
        IEnumerable<CountWithCost> GetAppliedCountByApplyDateForEntity(long entityId, long stockCountLocationId);
        StockCountLocation GetStockCountForExport(long stockCountLocationId);
        StockCountLocation GetLastStockCountByCountType(long entityId, int countTypeId, DateTime maxApplyDate);
        TransactionStockCountLocationList GetPosOpenCloseAndStockCountTimesByStore(DateTime selectedDate);
        DateTime? GetLastMonthlyStockCountByEntityAndDate(long entityId, DateTime currentDate);
        DateTime? GetLastStockCountByEntityAndDate(long entityId, DateTime currentDate);
        bool CheckCurrentCountInProgress(long entityId, long locationId);
        IEnumerable<CountWithCost> GetCurrentMonthlyCountsByApplyDateForEntity(long entityId, DateTimeRange timeRange);
        IEnumerable<CountWithCost> GetCurrentDailyCountsByApplyDateForEntity(long entityId, DateTimeRange timeRange);
    }
}
