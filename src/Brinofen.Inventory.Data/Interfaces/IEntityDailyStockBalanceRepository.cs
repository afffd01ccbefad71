/*
 * Handles the per-entity stock balance record: listing stores or just open ones, insert, select
 * and update, and setting the last business day and last sent business day. Select and Update take
 * an IDbTransaction so a read and a write can share one transaction, while SelectWithNoLock reads
 * without one. The last three methods return DailyStockBalanceList totals for an entity between
 * two dates.
 */
using System;
using System.Data;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IEntityDailyStockBalanceRepository
    {
        EntityDailyStockBalanceList SelectAllOpenStores();
        EntityDailyStockBalanceList SelectAllStores();
        bool Insert(EntityDailyStockBalance entityStockBalance);
        EntityDailyStockBalance Select(long entityID, IDbTransaction transaction);
        EntityDailyStockBalance SelectWithNoLock(long entityID);
        bool Update(EntityDailyStockBalance entityStockBalance, IDbTransaction transaction);
        bool UpdateLastBusinessDay(long entityID, DateTime lastBusinessDay);
        bool UpdateLastSentBusinessDay(long entityID, DateTime lastSentBusinessDay);
        DailyStockBalanceList GetTotalsByEntityForRange(long entityID, DateTime startDate, DateTime endDate);
        DailyStockBalanceList GetTotalsByEntityWithCount(long entityID, DateTime startDate, DateTime endDate);
        DailyStockBalanceList GetTotalsFromDayOpenToCountApplyDate(long entityID, DateTime dayOpen, DateTime applyDate);
    }
}
