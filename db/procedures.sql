-- Stored procedures and functions of the inventory data layer (SQL Server).

CREATE PROCEDURE dbo.qryRENVATECSalesItemRecipe_ListSalesItemIdsByItemIngredient
    @ItemId bigint
AS
SELECT DISTINCT SalesItemID AS SalesItemId
FROM dbo.tbSalesItemRecipe
WHERE ItemID = @ItemId
ORDER BY SalesItemID
GO

-- EntityItemRepository, ItemAllocationRepository
CREATE PROCEDURE dbo.qryRENVATECTask_DiscontinueEntityItemsFromVendorItem
    @EntityID bigint
AS
UPDATE dbo.tbEntityItem
SET InUse = 0
WHERE EntityID = @EntityID
    AND InUse = 1
    AND ItemID IN (SELECT ItemID FROM dbo.tbItem WHERE ItemType = 'Regular')
    AND ItemID NOT IN (SELECT ItemID FROM dbo.tbVendorEntityItem WHERE EntityID = @EntityID)
SELECT @@ROWCOUNT AS NumberOfRows
GO

CREATE PROCEDURE dbo.qryRENVATECTask_ActivateEntityItemsFromVendorItem
    @EntityID bigint
AS
UPDATE dbo.tbEntityItem
SET InUse = 1
WHERE EntityID = @EntityID
    AND (InUse = 0 OR InUse IS NULL)
    AND ItemID IN (SELECT ItemID FROM dbo.tbVendorEntityItem WHERE EntityID = @EntityID)
SELECT @@ROWCOUNT AS NumberOfRows
GO

CREATE PROCEDURE dbo.qryMMSAllocation_DailyExport
    @EntityID bigint,
    @Today datetime
AS
SELECT ei.EntityID, ei.ItemID, i.ItemCode, iq.fOnHand_qty AS OnHandQty, iq.fOnOrder_qty AS OnOrderQty
FROM dbo.tbEntityItem ei
JOIN dbo.tbItem i ON i.ItemID = ei.ItemID
LEFT JOIN dbo.tbItemQty iq ON iq.EntityID = ei.EntityID AND iq.ItemID = ei.ItemID
WHERE ei.EntityID = @EntityID
    AND ei.InUse = 1
    AND (ei.IntroductionDate IS NULL OR ei.IntroductionDate <= @Today)
    AND (ei.DiscontinueDate IS NULL OR ei.DiscontinueDate > @Today)
ORDER BY i.ItemCode
GO

-- InventoryActivityRepository
CREATE FUNCTION dbo.fn_InventoryActivity_GetInventoryData_BRARITIA (@EntityID bigint, @WeekStartDate datetime, @WeekEndDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT CAST(d.ItemId AS int) AS InventoryActivityID, d.EntityID, d.ItemId AS ItemID,
        ISNULL(SUM(d.PurchaseExclReturnsQty), 0) AS PurchaseQty,
        ISNULL(SUM(d.TransferInQty), 0) AS TransferInQty,
        ISNULL(SUM(d.TransferOutQty), 0) AS TransferOutQty,
        ISNULL(SUM(d.SalesQty), 0) AS SalesQty,
        ISNULL(SUM(d.WasteQty), 0) AS WasteQty,
        ISNULL(MAX(c.ClosingStockQty), 0) AS ClosingStockQty
    FROM dbo.tbDailyStockBalance d
    LEFT JOIN dbo.tbDailyStockBalance c ON c.EntityID = d.EntityID AND c.ItemId = d.ItemId
        AND c.BusinessDay = (SELECT MAX(m.BusinessDay) FROM dbo.tbDailyStockBalance m
            WHERE m.EntityID = d.EntityID AND m.ItemId = d.ItemId AND m.BusinessDay <= @WeekEndDate)
    WHERE d.EntityID = @EntityID AND d.BusinessDay >= @WeekStartDate AND d.BusinessDay <= @WeekEndDate
    GROUP BY d.EntityID, d.ItemId
)
GO

CREATE PROCEDURE dbo.qryMMSInventoryActivity_DA
    @EntityID bigint,
    @StartDate datetime,
    @EndDate datetime,
    @GroupList varchar(max)
AS
SELECT i.ItemID, i.ItemCode, i.Description, ig.ItemGroup,
    ISNULL(SUM(d.PurchaseExclReturnsQty), 0) AS PurchaseQty,
    ISNULL(SUM(d.TransferInQty), 0) AS TransferInQty,
    ISNULL(SUM(d.TransferOutQty), 0) AS TransferOutQty,
    ISNULL(SUM(d.SalesQty), 0) AS SalesQty,
    ISNULL(SUM(d.WasteQty), 0) AS WasteQty,
    ISNULL(MAX(c.ClosingStockQty), 0) AS ClosingStockQty
FROM dbo.tbDailyStockBalance d
JOIN dbo.tbItem i ON i.ItemID = d.ItemId
LEFT JOIN dbo.tbItemGroup ig ON ig.ItemGroupID = i.GroupID
LEFT JOIN dbo.tbDailyStockBalance c ON c.EntityID = d.EntityID AND c.ItemId = d.ItemId
    AND c.BusinessDay = (SELECT MAX(m.BusinessDay) FROM dbo.tbDailyStockBalance m
        WHERE m.EntityID = d.EntityID AND m.ItemId = d.ItemId AND m.BusinessDay <= @EndDate)
WHERE d.EntityID = @EntityID AND d.BusinessDay >= @StartDate AND d.BusinessDay <= @EndDate
    AND ',' + @GroupList + ',' LIKE '%,' + CAST(i.GroupID AS varchar(20)) + ',%'
GROUP BY i.ItemID, i.ItemCode, i.Description, ig.ItemGroup
ORDER BY i.ItemCode
GO

CREATE PROCEDURE dbo.qryMMSReportData_InventoryStockCount
    @EntityID bigint,
    @StartDate datetime,
    @EndDate datetime
AS
SELECT sc.ItemID, i.ItemCode, i.Description, sc.ApplyDate, sc.StockCount,
    sc.StockUnit1, sc.StockOnHand1, sc.StockUnit2, sc.StockOnHand2,
    sc.Inventory_qty, sc.Adjust_qty, sc.UnitCost
FROM dbo.tbTransactionStockCount sc
JOIN dbo.tbItem i ON i.ItemID = sc.ItemID
WHERE sc.EntityID = @EntityID AND sc.ApplyDate >= @StartDate AND sc.ApplyDate <= @EndDate
ORDER BY i.ItemCode, sc.ApplyDate
GO

CREATE PROCEDURE dbo.qryMMSReportData_InventoryActivityCommissary
    @EntityID bigint,
    @StartDate datetime,
    @EndDate datetime
AS
SELECT i.ItemID, i.ItemCode, i.Description,
    ISNULL(SUM(d.BOMMakeQty), 0) AS BOMMakeQty,
    ISNULL(SUM(d.BOMUseQty), 0) AS BOMUseQty,
    ISNULL(SUM(d.DispatchQty), 0) AS DispatchQty,
    ISNULL(SUM(d.DispatchValue), 0) AS DispatchValue,
    ISNULL(SUM(d.WasteQty), 0) AS WasteQty,
    ISNULL(MAX(c.ClosingStockQty), 0) AS ClosingStockQty
FROM dbo.tbDailyStockBalance d
JOIN dbo.tbItem i ON i.ItemID = d.ItemId
LEFT JOIN dbo.tbDailyStockBalance c ON c.EntityID = d.EntityID AND c.ItemId = d.ItemId
    AND c.BusinessDay = (SELECT MAX(m.BusinessDay) FROM dbo.tbDailyStockBalance m
        WHERE m.EntityID = d.EntityID AND m.ItemId = d.ItemId AND m.BusinessDay <= @EndDate)
WHERE d.EntityID = @EntityID AND d.BusinessDay >= @StartDate AND d.BusinessDay <= @EndDate
GROUP BY i.ItemID, i.ItemCode, i.Description
ORDER BY i.ItemCode
GO

-- CommissaryItemRepository
CREATE FUNCTION dbo.fn_ListInventoryValues (@EntityId bigint, @CurrentDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT d.ItemId AS ItemID, d.BusinessDay, d.EntityID,
        ISNULL(o.ClosingStockQty, 0) AS OpeningStockQty, ISNULL(o.ClosingStockValue, 0) AS OpeningStockValue,
        d.ClosingStockQty AS StockQty, d.ClosingStockValue AS StockValue,
        d.PurchaseExclReturnsValue, d.PurchaseReturnsValue, d.TransferInValue, d.TransferOutValue,
        d.BOMMakeValue, d.BOMUseValue, d.SalesValue, d.WasteValue, d.SamplingValue, d.OtherAdjustValue, d.DispatchValue,
        d.PurchaseExclReturnsQty, d.PurchaseReturnsQty, d.TransferInQty, d.TransferOutQty,
        d.BOMMakeQty, d.BOMUseQty, d.SalesQty, d.WasteQty, d.SamplingQty, d.OtherAdjustQty, d.DispatchQty
    FROM dbo.tbDailyStockBalance d
    LEFT JOIN dbo.tbDailyStockBalance o ON o.EntityID = d.EntityID AND o.ItemId = d.ItemId
        AND o.BusinessDay = (SELECT MAX(p.BusinessDay) FROM dbo.tbDailyStockBalance p
            WHERE p.EntityID = d.EntityID AND p.ItemId = d.ItemId AND p.BusinessDay < d.BusinessDay)
    WHERE d.EntityID = @EntityId
        AND d.BusinessDay = (SELECT MAX(c.BusinessDay) FROM dbo.tbDailyStockBalance c
            WHERE c.EntityID = d.EntityID AND c.ItemId = d.ItemId AND c.BusinessDay <= @CurrentDate)
)
GO

-- VoidRepository
CREATE PROCEDURE dbo.qryMMSReportData_J_Void
    @EntityID bigint,
    @StartDate datetime,
    @EndDate datetime
AS
SELECT TransactionSummaryID, POSTransactionID, RegisterNumber, ClerkIDName, TransactionDate, BusinessDay,
    AdjustmentReasonID, Sales_Incl_GST_INCL AS Amount
FROM dbo.tbTransactionSummary
WHERE EntityID = @EntityID AND BusinessDay >= @StartDate AND BusinessDay <= @EndDate
    AND AdjustmentReasonID IS NOT NULL
ORDER BY TransactionDate
GO

-- TransactionSalesInjectionStatusRepository
CREATE FUNCTION dbo.fn_DateOnly (@Date datetime)
RETURNS datetime
AS
BEGIN
    RETURN DATEADD(dd, DATEDIFF(dd, 0, @Date), 0)
END
GO

-- OpeningClosingStockValuesRepository
CREATE FUNCTION dbo.fn_ListOpeningAndClosingStockValuesUsingSubGroupsCurrentCost (@EntityId bigint, @StartDate datetime, @EndDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT d.ItemId AS ItemID,
        ISNULL(MAX(o.ClosingStockValue), 0) AS TotalOpeningAdjustedStockValue,
        ISNULL(SUM(d.PurchaseExclReturnsValue), 0) AS PurchaseValue,
        ISNULL(SUM(d.TransferInValue), 0) AS TransferInValue,
        ISNULL(SUM(d.TransferOutValue), 0) AS TransferOutValue,
        ISNULL(MAX(c.ClosingStockValue), 0) AS TotalClosingAdjustedStockValue
    FROM dbo.tbDailyStockBalance d
    LEFT JOIN dbo.tbDailyStockBalance o ON o.EntityID = d.EntityID AND o.ItemId = d.ItemId
        AND o.BusinessDay = (SELECT MAX(BusinessDay) FROM dbo.tbDailyStockBalance WHERE EntityID = d.EntityID AND ItemId = d.ItemId AND BusinessDay < @StartDate)
    LEFT JOIN dbo.tbDailyStockBalance c ON c.EntityID = d.EntityID AND c.ItemId = d.ItemId
        AND c.BusinessDay = (SELECT MAX(BusinessDay) FROM dbo.tbDailyStockBalance WHERE EntityID = d.EntityID AND ItemId = d.ItemId AND BusinessDay <= @EndDate)
    WHERE d.EntityID = @EntityId AND d.BusinessDay >= @StartDate AND d.BusinessDay <= @EndDate
    GROUP BY d.ItemId
)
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
