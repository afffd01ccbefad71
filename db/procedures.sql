-- Stored procedures and functions of the inventory data layer (SQL Server).

CREATE PROCEDURE dbo.qryRENVATECSalesItemRecipe_ListSalesItemIdsByItemIngredient
    @ItemId bigint
AS
SELECT DISTINCT SalesItemID AS SalesItemId
FROM dbo.tbSalesItemRecipe
WHERE ItemID = @ItemId
ORDER BY SalesItemID
GO

-- PurchaseRepository
CREATE PROCEDURE dbo.qry_MMS_XSLT_DailyInvoices_BRARITIA
    @EntityID bigint,
    @StartDate datetime,
    @EndDate datetime,
    @CurrentDate datetime
AS
SELECT EntityID, InvoiceNumber, VendorName, InvoiceDate, InvoiceTotal, @CurrentDate AS ExportDate
FROM dbo.tbTransactionSupplyOrder
WHERE EntityID = @EntityID AND InvoiceDate >= @StartDate AND InvoiceDate < @EndDate
ORDER BY InvoiceDate, InvoiceNumber
GO

-- ExportRepository
CREATE PROCEDURE dbo.qry_MMS_XSLT_GetInternalSalesExportData
    @EntityID bigint,
    @StartDate datetime,
    @EndDate datetime
AS
SELECT t.TransactionTransferID, t.TransferToEntityID AS ToEntityID, t.TransferDate, d.ItemID, i.ItemCode,
    i.Description AS ItemDescription, d.TransferQty AS Quantity, d.TransferCost AS Cost
FROM dbo.tbTransactionTransfer t
    INNER JOIN dbo.tbTransactionTransferDetail d ON d.TransactionTransferID = t.TransactionTransferID
    INNER JOIN dbo.tbItem i ON i.ItemID = d.ItemID
WHERE t.TransferFromEntityID = @EntityID AND t.TransferDate >= @StartDate AND t.TransferDate < @EndDate
ORDER BY t.TransferDate, t.TransactionTransferID, d.ItemID
GO

CREATE PROCEDURE dbo.qryMMS_XSLT_ProductSales_RDS
    @EntityId bigint,
    @StartDate datetime,
    @EndDate datetime
AS
SELECT tsi.SalesItemID, si.ItemCode, si.Description, SUM(tsi.Quantity) AS Quantity,
    SUM(tsi.Sales_Incl_GST) AS SalesInclGST, SUM(tsi.Sales_Excl_GST) AS SalesExclGST
FROM dbo.tbTransactionSalesItem tsi
    INNER JOIN dbo.tbSalesItem si ON si.SalesItemID = tsi.SalesItemID
WHERE tsi.EntityID = @EntityId AND tsi.BusinessDay >= @StartDate AND tsi.BusinessDay < @EndDate
GROUP BY tsi.SalesItemID, si.ItemCode, si.Description
ORDER BY tsi.SalesItemID
GO

CREATE PROCEDURE dbo.qryMMS_XSLT_InventoryEntityItemAttributes
    @EntityID bigint
AS
SELECT ei.ItemID, i.ItemCode, i.Description AS ItemDescription, i.InventoryUnit, i.PurchaseUnit, ei.InventoryUnitCost, ei.InUse
FROM dbo.tbEntityItem ei
    INNER JOIN dbo.tbItem i ON i.ItemID = ei.ItemID
WHERE ei.EntityID = @EntityID
ORDER BY i.ItemCode
GO

CREATE PROCEDURE dbo.qry_MMS_XSLT_GetSafetyStockExportData
    @EntityID bigint,
    @VendorID bigint
AS
SELECT vei.ItemID, i.ItemCode, i.Description AS ItemDescription, vei.VendorCode,
    ei.SafetyStockNumber, ei.SafetyStockUnit, ei.SafetyStockAutoCalc
FROM dbo.tbVendorEntityItem vei
    INNER JOIN dbo.tbEntityItem ei ON ei.EntityID = vei.EntityID AND ei.ItemID = vei.ItemID
    INNER JOIN dbo.tbItem i ON i.ItemID = vei.ItemID
WHERE vei.EntityID = @EntityID AND vei.VendorID = @VendorID
ORDER BY i.ItemCode
GO

CREATE PROCEDURE dbo.qry_MMS_XSLT_FoodDonations
    @EntityID bigint,
    @ApplyDate datetime
AS
SELECT sa.ItemID, i.ItemCode, i.Description AS ItemDescription, SUM(sa.StockAdjust_Qty) AS Quantity, SUM(sa.StockAdjust_Amt) AS Value
FROM dbo.tbTransactionStockAdjust sa
    INNER JOIN dbo.tbItem i ON i.ItemID = sa.ItemID
WHERE sa.EntityID = @EntityID AND sa.StockAdjustType = 'TRX_FOOD_DONATION_TYPE'
    AND sa.ApplyDate >= @ApplyDate AND sa.ApplyDate < DATEADD(day, 1, @ApplyDate)
GROUP BY sa.ItemID, i.ItemCode, i.Description
ORDER BY i.ItemCode
GO
