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

CREATE FUNCTION dbo.fn_GetCalendarDayListForTradingDayRange (@EntityID bigint, @StartDate datetime, @EndDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT CalendarDay FROM dbo.tbMXDay
    WHERE EntityID = @EntityID AND DayOpen <= @EndDate AND (DayClose > @StartDate OR DayClose IS NULL)
)
GO

-- VendorEntityItemRepository
CREATE PROCEDURE dbo.qryMMSVendorEntityItem_ClearMinMax
AS
UPDATE tbVendorEntityItem SET MinLevel = NULL, MaxLevel = NULL
WHERE MinLevel IS NOT NULL OR MaxLevel IS NOT NULL
SELECT @@ROWCOUNT AS ClearedRows
GO
