/*
 * Reads purchases and purchase returns for an entity over a date range, for one item as
 * IDailyStockAdjust or for all items as typed lists. GetPurchasesForExportBRARITIA takes a current
 * date in addition to the range and returns a BRARITIADailyInvoiceList.
 */
using System;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.BusinessObjects.Interfaces;
using Brinofen.Inventory.BusinessObjects.Reporting;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IPurchaseRepository
    {
        IDailyStockAdjust GetItemPurchases(long entityID, long itemID, DateTime startDate, DateTime endDate);
        PurchasesList GetAllItemPurchases(long entityID, DateTime startDate, DateTime endDate);
        IDailyStockAdjust GetItemPurchaseReturns(long entityID, long itemID, DateTime startDate, DateTime endDate);
        PurchaseReturnsList GetAllItemPurchaseReturns(long entityID, DateTime startDate, DateTime endDate);
        BRARITIADailyInvoiceList GetPurchasesForExportBRARITIA(long entityID, DateTime startDate, DateTime endDate, DateTime currentDate);
    }
}
