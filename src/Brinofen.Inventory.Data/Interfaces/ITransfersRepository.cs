/*
 * Declares queries over transfers, mostly scoped to one entity and a start and end date. They
 * cover per-item and all-item transfers in and out, and summary report lists split by direction,
 * cancellation, decline or store. Export rows can be fetched by transfer ID or by an ItemBOM.
 * Per-item results come back through the IDailyStockAdjust interface and the rest as concrete list
 * types.
 */
using System;
using Brinofen.BusinessObjects;
using Brinofen.BusinessObjects.Inventory.Reporting;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.BusinessObjects.Custom.Export;
using Brinofen.Inventory.BusinessObjects.Interfaces;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransfersRepository
    {
        IDailyStockAdjust GetItemTransfersIn(long entityID, long itemID, DateTime startDate, DateTime endDate);
        TransfersInList GetAllItemTransfersIn(long entityID, DateTime startDate, DateTime endDate);
        IDailyStockAdjust GetItemTransfersOut(long entityID, long itemID, DateTime startDate, DateTime endDate);
        TransfersOutList GetAllItemTransfersOut(long entityID, DateTime startDate, DateTime endDate);
        TransferRequestSummaryReportList GetAllTransfersOut(Int64 entityID, DateTime startDate, DateTime endDate);
        TransferRequestSummaryReportList GetAllTransfersIn(Int64 entityID, DateTime startDate, DateTime endDate);
        TransferRequestSummaryReportList GetAllCancelledTransfersOut(Int64 entityID, DateTime startDate, DateTime endDate);
        TransferRequestSummaryReportList GetAllDeclinedTransfersOut(Int64 entityID, DateTime startDate, DateTime endDate);
        TransferRequestSummaryReportList GetAllTransferredItemsForStore(Int64 entityID, DateTime startDate, DateTime endDate);
        InventoryTransferExportDataList GetTransferExportByTransferId(Int64? transferID);
        InventoryTransferDetailExportDataList GetTransferDetailExport(ItemBOM itemBom);
        /// <summary>
        /// This is the only member without parameters, so its answer is not scoped to an entity,
        /// transfer or date.
        /// </summary>
        Boolean InventoryTransferExportExist();
    }
}
