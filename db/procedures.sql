-- Stored procedures and functions of the inventory data layer (SQL Server).

CREATE PROCEDURE dbo.qryRENVATECSalesItemRecipe_ListSalesItemIdsByItemIngredient
    @ItemId bigint
AS
SELECT DISTINCT SalesItemID AS SalesItemId
FROM dbo.tbSalesItemRecipe
WHERE ItemID = @ItemId
ORDER BY SalesItemID
GO

-- TransactionStockCountLocationRepository
CREATE PROCEDURE dbo.qryMMSPosOpenCloseAndStockCountTimesByStore_Report
    @SelectedDate datetime
AS
SELECT d.EntityID AS EntityID,
    e.StoreNumber AS StoreNumber,
    d.DayOpen AS PosOpenTime,
    d.DayClose AS PosCloseTime,
    c.TransactionStockCountLocationID AS TransactionStockCountLocationID,
    c.StockCountType AS StockCountType,
    c.CreateDate AS StockCountCreateDate,
    c.ApplyDate AS StockCountApplyDate
FROM dbo.tbMXDay d
JOIN dbo.tbEntity e ON e.EntityID = d.EntityID
LEFT JOIN dbo.tbTransactionStockCountLocation c ON c.EntityID = d.EntityID
    AND c.ApplyDate >= d.DayOpen AND c.ApplyDate < d.DayClose
WHERE d.CalendarDay = @SelectedDate
ORDER BY e.StoreNumber, c.ApplyDate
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
        AND o.BusinessDay = (SELECT MAX(BusinessDay) FROM dbo.tbDailyStockBalance WHERE EntityID = d.EntityID AND ItemId = d.ItemId AND
            BusinessDay < (SELECT MIN(CalendarDay) FROM dbo.tbMXDay WHERE EntityID = @EntityId AND DayOpen >= @StartDate AND DayOpen <= @EndDate))
    LEFT JOIN dbo.tbDailyStockBalance c ON c.EntityID = d.EntityID AND c.ItemId = d.ItemId
        AND c.BusinessDay = (SELECT MAX(BusinessDay) FROM dbo.tbDailyStockBalance WHERE EntityID = d.EntityID AND ItemId = d.ItemId AND
            BusinessDay <= (SELECT MAX(CalendarDay) FROM dbo.tbMXDay WHERE EntityID = @EntityId AND DayOpen >= @StartDate AND DayOpen <= @EndDate))
    WHERE d.EntityID = @EntityId AND d.BusinessDay >= (SELECT MIN(CalendarDay) FROM dbo.tbMXDay WHERE EntityID = @EntityId AND DayOpen >= @StartDate AND DayOpen <= @EndDate)
        AND d.BusinessDay <= (SELECT MAX(CalendarDay) FROM dbo.tbMXDay WHERE EntityID = @EntityId AND DayOpen >= @StartDate AND DayOpen <= @EndDate)
    GROUP BY d.ItemId
)
GO

-- DailyStockBalanceRepository
CREATE PROCEDURE dbo.qryMMSDailyStockBalance_UpdateByDataTable
    @DailyStockBalance UDT_DailyStockBalance READONLY
AS
DELETE FROM dbo.tbDailyStockBalance
WHERE EXISTS (SELECT * FROM @DailyStockBalance s
              WHERE s.EntityID = tbDailyStockBalance.EntityID AND s.BusinessDay = tbDailyStockBalance.BusinessDay AND s.ItemId = tbDailyStockBalance.ItemId)
INSERT INTO dbo.tbDailyStockBalance (EntityID, BusinessDay, ItemId, PurchaseExclReturnsValue, PurchaseExclReturnsQty, PurchaseReturnsValue, PurchaseReturnsQty,
    TransferInValue, TransferInQty, TransferOutValue, TransferOutQty, BOMMakeValue, BOMMakeQty, BOMUseValue, BOMUseQty, SalesValue, SalesQty,
    WasteValue, WasteQty, SamplingValue, SamplingQty, OtherAdjustValue, OtherAdjustQty, DispatchValue, DispatchQty,
    ClosingStockValue, ClosingStockQty, FinishedWasteValue, FinishedWasteQty)
SELECT EntityID, BusinessDay, ItemId, PurchaseExclReturnsValue, PurchaseExclReturnsQty, PurchaseReturnsValue, PurchaseReturnsQty,
    TransferInValue, TransferInQty, TransferOutValue, TransferOutQty, BOMMakeValue, BOMMakeQty, BOMUseValue, BOMUseQty, SalesValue, SalesQty,
    WasteValue, WasteQty, SamplingValue, SamplingQty, OtherAdjustValue, OtherAdjustQty, DispatchValue, DispatchQty,
    ClosingStockValue, ClosingStockQty, FinishedWasteValue, FinishedWasteQty
FROM @DailyStockBalance
SELECT @@ROWCOUNT
GO

CREATE FUNCTION dbo.fn_PopulateDailyClosingBalanceByItem (@EntityID bigint, @ItemID bigint, @StartDate datetime, @EndDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT @ItemID AS ItemID, @EntityID AS EntityID,
        (SELECT ISNULL(SUM(TotalInventoryCost), 0) FROM dbo.tbTransactionReceiveLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND InventoryAmt >= 0)
            + (SELECT ISNULL(SUM(StockAdjust_Amt), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND StockAdjustType = 'TRX_PURCHASE_TYPE') AS PurchaseExclReturnsValue,
        (SELECT ISNULL(SUM(InventoryAmt), 0) FROM dbo.tbTransactionReceiveLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND InventoryAmt >= 0)
            + (SELECT ISNULL(SUM(StockAdjust_Qty), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND StockAdjustType = 'TRX_PURCHASE_TYPE') AS PurchaseExclReturnsQty,
        (SELECT ISNULL(-SUM(TotalInventoryCost), 0) FROM dbo.tbTransactionReceiveLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND InventoryAmt < 0)
            + (SELECT ISNULL(SUM(StockAdjust_Amt), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND StockAdjustType = 'TRX_IV_PURCHASE_RETURN_TYPE') AS PurchaseReturnsValue,
        (SELECT ISNULL(-SUM(InventoryAmt), 0) FROM dbo.tbTransactionReceiveLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND InventoryAmt < 0)
            + (SELECT ISNULL(SUM(StockAdjust_Qty), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND StockAdjustType = 'TRX_IV_PURCHASE_RETURN_TYPE') AS PurchaseReturnsQty,
        (SELECT ISNULL(SUM(d.TransferCost), 0) FROM dbo.tbTransactionTransfer t JOIN dbo.tbTransactionTransferDetail d ON d.TransactionTransferID = t.TransactionTransferID
            WHERE t.TransferToEntityID = @EntityID AND d.ItemID = @ItemID AND t.TransferStatus = 'Received' AND t.ReceiveDate >= @StartDate AND t.ReceiveDate < @EndDate) AS TransferInValue,
        (SELECT ISNULL(SUM(d.TransferQty), 0) FROM dbo.tbTransactionTransfer t JOIN dbo.tbTransactionTransferDetail d ON d.TransactionTransferID = t.TransactionTransferID
            WHERE t.TransferToEntityID = @EntityID AND d.ItemID = @ItemID AND t.TransferStatus = 'Received' AND t.ReceiveDate >= @StartDate AND t.ReceiveDate < @EndDate) AS TransferInQty,
        (SELECT ISNULL(SUM(d.TransferCost), 0) FROM dbo.tbTransactionTransfer t JOIN dbo.tbTransactionTransferDetail d ON d.TransactionTransferID = t.TransactionTransferID
            WHERE t.TransferFromEntityID = @EntityID AND d.ItemID = @ItemID AND t.TransferStatus IN ('Transfered', 'Received') AND t.TransferDate >= @StartDate AND t.TransferDate < @EndDate) AS TransferOutValue,
        (SELECT ISNULL(SUM(d.TransferQty), 0) FROM dbo.tbTransactionTransfer t JOIN dbo.tbTransactionTransferDetail d ON d.TransactionTransferID = t.TransactionTransferID
            WHERE t.TransferFromEntityID = @EntityID AND d.ItemID = @ItemID AND t.TransferStatus IN ('Transfered', 'Received') AND t.TransferDate >= @StartDate AND t.TransferDate < @EndDate) AS TransferOutQty,
        (SELECT ISNULL(SUM(InventoryCost), 0) FROM dbo.tbTransactionItemBOMMake WHERE EntityID = @EntityID AND ItemID = @ItemID AND TransactionTime >= @StartDate AND TransactionTime < @EndDate) AS BOMMakeValue,
        (SELECT ISNULL(SUM(InventoryUnitAmount), 0) FROM dbo.tbTransactionItemBOMMake WHERE EntityID = @EntityID AND ItemID = @ItemID AND TransactionTime >= @StartDate AND TransactionTime < @EndDate) AS BOMMakeQty,
        (SELECT ISNULL(SUM(u.InventoryCost), 0) FROM dbo.tbTransactionItemBOM u JOIN dbo.tbTransactionItemBOMMake m ON m.TransactionItemBOMMakeId = u.TransactionItemBOMMakeId
            WHERE m.EntityID = @EntityID AND u.ItemID = @ItemID AND m.TransactionTime >= @StartDate AND m.TransactionTime < @EndDate) AS BOMUseValue,
        (SELECT ISNULL(SUM(u.InventoryUnitAmount), 0) FROM dbo.tbTransactionItemBOM u JOIN dbo.tbTransactionItemBOMMake m ON m.TransactionItemBOMMakeId = u.TransactionItemBOMMakeId
            WHERE m.EntityID = @EntityID AND u.ItemID = @ItemID AND m.TransactionTime >= @StartDate AND m.TransactionTime < @EndDate) AS BOMUseQty,
        (SELECT ISNULL(SUM(InventoryCost), 0) FROM dbo.tbTransactionItem WHERE EntityID = @EntityID AND ItemID = @ItemID AND TransactionTime >= @StartDate AND TransactionTime < @EndDate) AS SalesValue,
        (SELECT ISNULL(SUM(Quantity), 0) FROM dbo.tbTransactionItem WHERE EntityID = @EntityID AND ItemID = @ItemID AND TransactionTime >= @StartDate AND TransactionTime < @EndDate) AS SalesQty,
        (SELECT ISNULL(SUM(StockAdjust_Amt), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND StockAdjustType = 'TRX_SPOILAGE_TYPE') AS WasteValue,
        (SELECT ISNULL(SUM(StockAdjust_Qty), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND StockAdjustType = 'TRX_SPOILAGE_TYPE') AS WasteQty,
        (SELECT ISNULL(SUM(StockAdjust_Amt), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND StockAdjustType = 'TRX_SAMPLING_TYPE') AS SamplingValue,
        (SELECT ISNULL(SUM(StockAdjust_Qty), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND StockAdjustType = 'TRX_SAMPLING_TYPE') AS SamplingQty,
        (SELECT ISNULL(SUM(StockAdjust_Amt), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate
            AND StockAdjustType NOT IN ('TRX_SPOILAGE_TYPE', 'TRX_SAMPLING_TYPE', 'TRX_PURCHASE_TYPE', 'TRX_IV_PURCHASE_RETURN_TYPE')) AS OtherAdjustValue,
        (SELECT ISNULL(SUM(StockAdjust_Qty), 0) FROM dbo.tbTransactionStockAdjust WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate
            AND StockAdjustType NOT IN ('TRX_SPOILAGE_TYPE', 'TRX_SAMPLING_TYPE', 'TRX_PURCHASE_TYPE', 'TRX_IV_PURCHASE_RETURN_TYPE')) AS OtherAdjustQty,
        (SELECT ISNULL(SUM(DispatchCost), 0) FROM dbo.tbTransactionFulfillmentDispatchLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND DispatchDate >= @StartDate AND DispatchDate < @EndDate) AS DispatchValue,
        (SELECT ISNULL(SUM(DispatchInvQty), 0) FROM dbo.tbTransactionFulfillmentDispatchLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND DispatchDate >= @StartDate AND DispatchDate < @EndDate) AS DispatchQty,
        CAST(0 AS money) AS FinishedWasteValue,
        CAST(0 AS float) AS FinishedWasteQty
)
GO

CREATE FUNCTION dbo.fn_GetCalendarDayListForTradingDayRange (@EntityID bigint, @StartDate datetime, @EndDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT CalendarDay FROM dbo.tbMXDay
    WHERE EntityID = @EntityID AND DayOpen <= @EndDate AND (DayClose > @StartDate OR DayClose IS NULL)
)
GO

CREATE SCHEMA Inventory
GO

CREATE FUNCTION Inventory.ListInventoryValuesByItemID (@EntityID bigint, @ItemID bigint, @TransactionDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT TOP 1 ClosingStockQty AS StockQty, ClosingStockValue AS StockValue
    FROM dbo.tbDailyStockBalance
    WHERE EntityID = @EntityID AND ItemId = @ItemID AND BusinessDay < @TransactionDate
    ORDER BY BusinessDay DESC
)
GO

-- EntityItemClassRepository
CREATE FUNCTION dbo.fn_ListStockValues (@EntityId bigint, @Date datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT sc.ItemID AS ItemId,
        sc.Inventory_amt + ISNULL((SELECT SUM(sa.StockAdjust_Amt) FROM dbo.tbTransactionStockAdjust sa
            WHERE sa.EntityID = sc.EntityID AND sa.ItemID = sc.ItemID AND sa.ApplyDate > sc.ApplyDate AND sa.ApplyDate <= @Date), 0) AS TotalAdjustedStockValue,
        sc.Inventory_qty + ISNULL((SELECT SUM(sa.StockAdjust_Qty) FROM dbo.tbTransactionStockAdjust sa
            WHERE sa.EntityID = sc.EntityID AND sa.ItemID = sc.ItemID AND sa.ApplyDate > sc.ApplyDate AND sa.ApplyDate <= @Date), 0) AS TotalAdjustedStockCount
    FROM dbo.tbTransactionStockCount sc
    WHERE sc.EntityID = @EntityId
        AND sc.ApplyDate = (SELECT MAX(l.ApplyDate) FROM dbo.tbTransactionStockCount l
            WHERE l.EntityID = sc.EntityID AND l.ItemID = sc.ItemID AND l.ApplyDate <= @Date)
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

-- TransactionStockCountReportingRepository
CREATE FUNCTION dbo.fn_GetTransactionStockCountLocationLastApplyDateDetail (@TransactionStockCountLocationID int)
RETURNS TABLE
AS
RETURN
(
    SELECT d.ItemID, d.StockUnit1, d.StockUnit2, d.StockUnit3, l.EntityID,
        COALESCE(vei.VendorCode, i.ItemCode) AS ItemCode,
        l.ApplyDate AS LastApplyDate, l.ClerkName, d.StockCount
    FROM tbTransactionStockCountLocation cur
    JOIN tbTransactionStockCountLocation l ON l.EntityID = cur.EntityID AND l.Status = 'Applied'
    JOIN tbTransactionStockCountLocationDetail d ON d.TransactionStockCountLocationID = l.TransactionStockCountLocationID AND d.Apply = 1
    JOIN tbItem i ON i.ItemID = d.ItemID
    LEFT JOIN tbVendorEntityItem vei ON vei.VendorEntityItemID = d.VendorEntityItemID
    WHERE cur.TransactionStockCountLocationID = @TransactionStockCountLocationID
        AND l.ApplyDate = (SELECT MAX(p.ApplyDate)
            FROM tbTransactionStockCountLocation p
            JOIN tbTransactionStockCountLocationDetail pd ON pd.TransactionStockCountLocationID = p.TransactionStockCountLocationID
            WHERE p.EntityID = cur.EntityID AND p.Status = 'Applied' AND pd.Apply = 1
                AND pd.ItemID = d.ItemID AND p.ApplyDate < cur.ApplyDate)
)
GO

-- EntityDailyStockBalanceRepository
CREATE FUNCTION dbo.fn_PopulateDailyClosingBalance (@EntityID bigint, @StartDate datetime, @EndDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT ItemId, EntityID,
        SUM(PurchaseExclReturnsValue) AS PurchaseExclReturnsValue, SUM(PurchaseExclReturnsQty) AS PurchaseExclReturnsQty,
        SUM(PurchaseReturnsValue) AS PurchaseReturnsValue, SUM(PurchaseReturnsQty) AS PurchaseReturnsQty,
        SUM(TransferInValue) AS TransferInValue, SUM(TransferInQty) AS TransferInQty,
        SUM(TransferOutValue) AS TransferOutValue, SUM(TransferOutQty) AS TransferOutQty,
        SUM(BOMMakeValue) AS BOMMakeValue, SUM(BOMMakeQty) AS BOMMakeQty,
        SUM(BOMUseValue) AS BOMUseValue, SUM(BOMUseQty) AS BOMUseQty,
        SUM(SalesValue) AS SalesValue, SUM(SalesQty) AS SalesQty,
        SUM(WasteValue) AS WasteValue, SUM(WasteQty) AS WasteQty,
        SUM(SamplingValue) AS SamplingValue, SUM(SamplingQty) AS SamplingQty,
        SUM(OtherAdjustValue) AS OtherAdjustValue, SUM(OtherAdjustQty) AS OtherAdjustQty,
        SUM(DispatchValue) AS DispatchValue, SUM(DispatchQty) AS DispatchQty,
        SUM(FinishedWasteValue) AS FinishedWasteValue, SUM(FinishedWasteQty) AS FinishedWasteQty
    FROM tbDailyStockBalance
    WHERE EntityID = @EntityID AND BusinessDay >= @StartDate AND BusinessDay < @EndDate
    GROUP BY ItemId, EntityID
)
GO

-- TransactionItemRepository
CREATE FUNCTION dbo.fn_GetTradingForCalendarDayRangeForMultipleEntities (@EntityIds varchar(max), @StartDate datetime, @EndDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT o.EntityID, o.DayOpen, c.DayClose
    FROM tbMXDay o
    JOIN tbMXDay c ON c.EntityID = o.EntityID
    WHERE ',' + REPLACE(@EntityIds, ' ', '') + ',' LIKE '%,' + CAST(o.EntityID AS varchar(20)) + ',%'
        AND o.CalendarDay = (SELECT MIN(CalendarDay) FROM tbMXDay WHERE EntityID = o.EntityID AND CalendarDay >= @StartDate AND CalendarDay < @EndDate)
        AND c.CalendarDay = (SELECT MAX(CalendarDay) FROM tbMXDay WHERE EntityID = o.EntityID AND CalendarDay >= @StartDate AND CalendarDay < @EndDate)
)
GO

-- VendorEntityItemRepository
CREATE PROCEDURE dbo.qryMMSVendorEntityItem_ClearMinMax
AS
UPDATE tbVendorEntityItem SET MinLevel = NULL, MaxLevel = NULL
WHERE MinLevel IS NOT NULL OR MaxLevel IS NOT NULL
SELECT @@ROWCOUNT AS ClearedRows
GO

-- SalesItemInventoryItemQuantityRepository
CREATE PROCEDURE dbo.qryRENVATECSalesItemInventoryItemQuantity_ListByEntityItemSalesItem
    @EntityId bigint,
    @ItemId bigint,
    @SalesItemId bigint,
    @DateTime datetime
AS
DECLARE @SalesItems TABLE (SalesItemID bigint)
INSERT INTO @SalesItems (SalesItemID)
SELECT SalesItemID FROM dbo.tbSalesItem
WHERE SalesItemID = @SalesItemId
    OR SalesItemID IN (SELECT SalesItemID FROM dbo.tbSalesItemRecipe
                       WHERE ItemID = @ItemId OR ItemID IN (SELECT BOMID FROM dbo.tbItemBOM WHERE ItemID = @ItemId))
SELECT DISTINCT es.EntityID
FROM dbo.tbEntitySalesItem es
WHERE es.SalesItemID IN (SELECT SalesItemID FROM @SalesItems)
    AND (@EntityId = 0 OR es.EntityID = @EntityId)
    AND NOT EXISTS (SELECT * FROM dbo.tbSalesItemInventoryItemQuantity q
                    WHERE q.EntityId = es.EntityID AND q.SalesItemId = es.SalesItemID AND q.LastUpdated >= @DateTime)
ORDER BY es.EntityID
SELECT SalesItemID, PLStatus
FROM dbo.tbSalesItem
WHERE SalesItemID IN (SELECT SalesItemID FROM @SalesItems)
ORDER BY SalesItemID
SELECT ItemID, IncludeInForecast, ItemType
FROM dbo.tbItem
WHERE ItemID IN (SELECT r.ItemID FROM dbo.tbSalesItemRecipe r WHERE r.SalesItemID IN (SELECT SalesItemID FROM @SalesItems))
    OR ItemID IN (SELECT b.ItemID FROM dbo.tbItemBOM b JOIN dbo.tbSalesItemRecipe r ON r.ItemID = b.BOMID
                  WHERE r.SalesItemID IN (SELECT SalesItemID FROM @SalesItems))
ORDER BY ItemID
SELECT SalesItemID
FROM dbo.tbSalesItemRecipe
WHERE SalesItemID IN (SELECT SalesItemID FROM @SalesItems)
ORDER BY SalesItemID
SELECT BOMID, ItemID
FROM dbo.tbItemBOM
WHERE BOMID IN (SELECT r.ItemID FROM dbo.tbSalesItemRecipe r WHERE r.SalesItemID IN (SELECT SalesItemID FROM @SalesItems))
ORDER BY BOMID, ItemID
SELECT FromUnit, ToUnit, fConversionRate AS ConversionRate
FROM dbo.tbUnit
ORDER BY FromUnit, ToUnit
GO

CREATE PROCEDURE dbo.qryRENVATECSalesItemInventoryItemQuantity_ListEntityItemsPollingInfo
    @EntityIds UDT_ListOfLong READONLY,
    @ItemIds UDT_ListOfLong READONLY
AS
SELECT *
FROM dbo.tbEntityItem
WHERE EntityID IN (SELECT Value FROM @EntityIds)
    AND ItemID IN (SELECT Value FROM @ItemIds)
ORDER BY EntityID, ItemID
GO

CREATE PROCEDURE dbo.qryRENVATECSalesItemInventoryItemQuantity_ListEntitySalesItemsIdsForUpdate
    @EntityIds UDT_ListOfLong READONLY,
    @SalesItemIds UDT_ListOfLong READONLY,
    @DateTime datetime
AS
SELECT DISTINCT es.EntityID, es.SalesItemID
FROM dbo.tbEntitySalesItem es
WHERE es.EntityID IN (SELECT Value FROM @EntityIds)
    AND es.SalesItemID IN (SELECT Value FROM @SalesItemIds)
    AND NOT EXISTS (SELECT * FROM dbo.tbSalesItemInventoryItemQuantity q
                    WHERE q.EntityId = es.EntityID AND q.SalesItemId = es.SalesItemID AND q.LastUpdated >= @DateTime)
ORDER BY es.EntityID, es.SalesItemID
GO

CREATE PROCEDURE dbo.qryRENVATECSalesItemInventoryItemQuantity_UpdateByDataTable
    @SalesItemQuantities UDT_SalesItemInventoryItemQuantity READONLY,
    @LastUpdated datetime
AS
DELETE FROM dbo.tbSalesItemInventoryItemQuantity
WHERE EXISTS (SELECT * FROM @SalesItemQuantities s
              WHERE s.EntityId = tbSalesItemInventoryItemQuantity.EntityId AND s.SalesItemId = tbSalesItemInventoryItemQuantity.SalesItemId
                  AND s.ItemId = tbSalesItemInventoryItemQuantity.ItemId
                  AND (s.ServiceType = tbSalesItemInventoryItemQuantity.ServiceType OR s.ServiceType IS NULL AND tbSalesItemInventoryItemQuantity.ServiceType IS NULL))
INSERT INTO dbo.tbSalesItemInventoryItemQuantity (EntityId, SalesItemId, ItemId, Quantity, ServiceType, LastUpdated)
SELECT EntityId, SalesItemId, ItemId, Quantity, ServiceType, @LastUpdated
FROM @SalesItemQuantities
GO
