/*
 * Inserts and updates TransactionStockCountVariance rows and reads them by entity, item and
 * business day. The two update methods share one shape, with a nullable quantity, amount and apply
 * date. GetByEntityItemApplyDate returns a TransactionStockCount rather than a variance.
 */
using System;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionStockCountVarianceRepository
    {
        int Insert(TransactionStockCountVariance variance);
        int UpdateForInventoryMessage(long transactionStockCountID, double? adjustQty, decimal? adjustAmt, DateTime? applyDate);
        int UpdateForStockCountMessage(long transactionStockCountID, double? adjustQty, decimal? adjustAmt, DateTime? applyDate);
        TransactionStockCount GetByEntityItemApplyDate(long entityID, long itemID, DateTime applyDate);
        TransactionStockCountVariance GetByEntityItemBusinessDay(long entityID, long itemID, DateTime businessDay);
        TransactionStockCountVariance GetStockCountVarianceForBusinessDay(long entityID, long itemID, DateTime businessDay);
    }
}
