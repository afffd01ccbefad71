/*
 * Moves an entity's dated inventory transactions onto a given apply date or business day, in
 * batches. All Update methods but one select rows between a search start and a search end date,
 * and every Update method returns an int. The business-day updates pair with Check methods of the
 * same shape for receive logs, stock adjusts and stock counts.
 */
using System;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IInventoryProcessRepository
    {
        int UpdateReceiveLogApplyDate(long entityId, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, DateTime businessDay);
        int UpdateTransactionSupplyOrderApplyDate(long entityId, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate);
        int UpdateTransactionStockAdjustApplyDate(long entityId, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, DateTime businessDay);
        int UpdateTransactionTransferApplyDate(long entityId, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate);
        /// <summary>
        /// Unlike its neighbours, this method keys on a stock count location id rather than an
        /// entity, and it takes no search window.
        /// </summary>
        int UpdateTransactionStockCountApplyDate(long transactionStockCountLocationId, DateTime applyDate, DateTime businessDay);
        /// <summary>
        /// These two pass a transaction time and a dispatch date where the other methods pass an
        /// apply date.
        /// </summary>
        int UpdateTransactionItemBomMakeApplyDate(long entityId, DateTime transactionTime, DateTime searchStartDate, DateTime searchEndDate);
        int UpdateTransactionFulfillmentDispatchLogApplyDate(long entityId, DateTime dispatchDate, DateTime searchStartDate, DateTime searchEndDate);
        int UpdateReceiveLogBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate);
        int UpdateTransactionStockAdjustBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate);
        int UpdateTransactionStockCountBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate);
        /// <summary>
        /// The Check methods return a nullable DateTime, so callers must handle null before using
        /// the value.
        /// </summary>
        DateTime? CheckReceiveLogBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate);
        DateTime? CheckTransactionStockAdjustBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate);
        DateTime? CheckTransactionStockCountBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate);
    }
}
