/*
 * Reads and updates TransactionStockCount rows by entity and item, keyed by apply date, adjust
 * day, business day or count location id. Reads cover apply date lists between day open and day
 * close, counts from a date, the next count after a day, and the most recent count in a window.
 * Two reads and the widest update take the caller's IDbTransaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionStockCountRepository
    {
        TransactionStockCountApplyDateList GetApplyDateList(long entityID, DateTime dayOpen, DateTime dayClose);
        List<TransactionStockCount> GetFromDate(long entityID, long itemID, DateTime dateFrom);
        TransactionStockCountList GetForApplyDate(long entityID, DateTime applyDate);
        bool CheckCountExists(long entityID, DateTime startDate, DateTime endDate);
        TransactionStockCount GetNextTransactionStockCount(long entityID, long itemID, DateTime adjustDay);
        TransactionStockCount GetByEntityIDItemIDAdjustDate(long entityID, long itemID, DateTime applyDate);
        TransactionStockCount GetMostRecentStockCountForDateRange(long entityID, long itemID, DateTime applyDateOpen, DateTime applyDateClose);
        /// <summary>
        /// Carries both an adjust pair and an apply-adjust pair, while AdjustStockCountVariances
        /// carries only the adjust pair. All of these arguments accept null, with amounts as
        /// decimal and quantities as double.
        /// </summary>
        int UpdateStockCountVariances(long transactionStockCountID, decimal? adjustAmt, double? adjustQty, decimal? applyAdjustAmt, double? applyAdjustQty);
        int AdjustStockCountVariances(long transactionStockCountID, decimal? adjustAmt, double? adjustQty);
        TransactionStockCountVariance InventoryTestCountByBusinessDay(long entityID, long itemID, DateTime businessDay);
        TransactionStockCount InventoryTestCountByApplyDate(long entityID, long itemID, DateTime applyDate);
        TransactionStockCount GetByTransactionStockCountLocationIDItemID(long transactionStockCountLocationID, long itemID, IDbTransaction transaction);
        /// <summary>
        /// The quantity, stock on hand, amt, qty and countTimeQty values are all double and passed
        /// by position, so swapping two of them still compiles.
        /// </summary>
        int TransactionStockCountUpdate(long entityID, long itemID, long transactionStockCountLocationID, DateTime adjustDate, double inventory_qty, double stockOnHand1, double stockOnHand2, double stockOnHand3, double stockOnHand4, double amt, double qty, double countTimeQty, bool stockCountProcessingWriteToVarianceTable, bool modified, IDbTransaction transaction);
        Brinofen.BusinessObjects.Inventory.Reporting.StockCountHistoryByApplyDateList GetStockCountHistoryDataByApplyDate(long entityID, DateTime startDate, DateTime endDate, IDbTransaction transaction);
    }
}
