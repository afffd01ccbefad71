/*
 * Feeds stock count reports: variance detail for an int location id, open and partly applied
 * counts as of an apply date, stock on hand for export, and the last count dates for an entity's
 * items.
 */
using System;
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects.Reporting;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionStockCountReportingRepository
    {
        TransactionStockCountDetailWithVarianceList GetTransactionStockCountDetailWithVariance(int TransactionStockCountLocationID);
        CountStatusList GetOpenAndPartiallyAppliedTransactionStockCount(DateTime ApplyDate);
        BBIStockCountExportItemList GetStockOnHandForExport(long entityId, DateTime applyDate, long transactionStockCountLocationId);
        List<InventoryOnHand> GetLastStockCountDateForAllItemsByEntityId(long entityId);
    }
}
