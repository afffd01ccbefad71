/*
 * Reads and writes DailyStockBalance rows, per item or per entity, for a business day or a date
 * range. Writes come in two forms: single-object Insert, Update or totals-only update, each
 * returning bool, or a DataTable batch returning an int. ListInventoryValuesByItemID is the only
 * method here that takes an IDbTransaction, so it can join a transaction the caller already holds.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IDailyStockBalanceRepository
    {
        int UpdateDailyStockBalanceByDataTable(DataTable dailyStockBalanceTable);
        bool Insert(DailyStockBalance stockBalance);
        bool Update(DailyStockBalance stockBalance);
        bool UpdateTotalsOnly(DailyStockBalance stockBalance);
        DailyStockBalance GetStockAdjustmentValuesByItem(long entityID, long itemID, DateTime startDate, DateTime endDate);
        DailyStockBalance GetMostRecentForDateRange(long entityID, long itemID, DateTime dateFrom, DateTime transactionDate);
        DailyStockBalance SelectItemStock(long entityID, long itemID, DateTime businessDay);
        DailyStockBalanceList ListByEntityID(long entityID, DateTime businessDay);
        DailyStockBalanceList InitialiseByEntityID(long entityID, DateTime businessDay);
        DailyStockBalance ListInventoryValuesByItemID(long entityID, long itemID, DateTime transactionDate, IDbTransaction transaction);
        List<long> GetItemsWithMovementInDateRange(long entityId, DateTimeRange range);
    }
}
