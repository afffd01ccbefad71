/*
 * Supplies data for exports, mostly as typed export lists per entity and date range.
 * GetProductSalesDataReader returns an IDataReader, which is IDisposable, so the caller should
 * dispose it after reading. Safety stock data comes back as an untyped DataSet.
 */
using System;
using System.Data;
using Brinofen.Inventory.BusinessObjects.Export;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IExportRepository
    {
        InternalSalesExportList GetInternalSalesExportData(long entityId, DateTime startDate, DateTime endDate);
        VendorEntityItemExportList GetVendorEntityItemExportData(long entityId, long exclVendorId);
        InventoryEntityItemExportList GetInventoryEntityItemExportData(long entityId);
        IDataReader GetProductSalesDataReader(long entityId, DateTime startDate, DateTime endDate);
        DataSet GetSafetyStockExportData(long entityId, long vendorId);
        FoodDonationExportList GetFoodDonationExportData(long entityId, DateTime applyDate);
    }
}
