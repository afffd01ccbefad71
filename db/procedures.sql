-- Stored procedures and functions of the inventory data layer (SQL Server).

CREATE PROCEDURE dbo.qryRENVATECSalesItemRecipe_ListSalesItemIdsByItemIngredient
    @ItemId bigint
AS
SELECT DISTINCT SalesItemID AS SalesItemId
FROM dbo.tbSalesItemRecipe
WHERE ItemID = @ItemId
ORDER BY SalesItemID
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

CREATE FUNCTION dbo.fn_dateonly (@Date datetime)
RETURNS datetime
AS
BEGIN
    RETURN DATEADD(dd, DATEDIFF(dd, 0, @Date), 0)
END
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
CREATE FUNCTION dbo.fn_ListOpeningAndClosingStockValuesUsingSubGroupsCurrentCost (@EntityId bigint, @StartDate datetime, @EndDate datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT ei.ItemID,
        CAST(ISNULL((SELECT TOP 1 o.ClosingStockQty FROM tbDailyStockBalance o
            JOIN tbMXDay d ON d.EntityID = o.EntityID AND d.CalendarDay = o.BusinessDay
            WHERE o.EntityID = ei.EntityID AND o.ItemId = ei.ItemID AND d.DayOpen < @StartDate
            ORDER BY o.BusinessDay DESC), 0) * ei.InventoryUnitCost AS money) AS TotalOpeningAdjustedStockValue,
        CAST(ISNULL((SELECT SUM(ISNULL(m.PurchaseExclReturnsValue, 0) + ISNULL(m.PurchaseReturnsValue, 0)) FROM tbDailyStockBalance m
            JOIN tbMXDay d ON d.EntityID = m.EntityID AND d.CalendarDay = m.BusinessDay
            WHERE m.EntityID = ei.EntityID AND m.ItemId = ei.ItemID AND d.DayOpen >= @StartDate AND d.DayOpen < @EndDate), 0) AS money) AS PurchaseValue,
        CAST(ISNULL((SELECT SUM(m.TransferInValue) FROM tbDailyStockBalance m
            JOIN tbMXDay d ON d.EntityID = m.EntityID AND d.CalendarDay = m.BusinessDay
            WHERE m.EntityID = ei.EntityID AND m.ItemId = ei.ItemID AND d.DayOpen >= @StartDate AND d.DayOpen < @EndDate), 0) AS money) AS TransferInValue,
        CAST(ISNULL((SELECT SUM(m.TransferOutValue) FROM tbDailyStockBalance m
            JOIN tbMXDay d ON d.EntityID = m.EntityID AND d.CalendarDay = m.BusinessDay
            WHERE m.EntityID = ei.EntityID AND m.ItemId = ei.ItemID AND d.DayOpen >= @StartDate AND d.DayOpen < @EndDate), 0) AS money) AS TransferOutValue,
        CAST(ISNULL((SELECT TOP 1 c.ClosingStockQty FROM tbDailyStockBalance c
            JOIN tbMXDay d ON d.EntityID = c.EntityID AND d.CalendarDay = c.BusinessDay
            WHERE c.EntityID = ei.EntityID AND c.ItemId = ei.ItemID AND d.DayOpen < @EndDate
            ORDER BY c.BusinessDay DESC), 0) * ei.InventoryUnitCost AS money) AS TotalClosingAdjustedStockValue
    FROM tbEntityItem ei
    WHERE ei.EntityID = @EntityId
)
GO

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

CREATE FUNCTION dbo.fn_GetCalendarDayListForTradingDayRange (@EntityID bigint, @Start datetime, @End datetime)
RETURNS TABLE
AS
RETURN
(
    SELECT CalendarDay
    FROM tbMXDay
    WHERE EntityID = @EntityID AND DayOpen <= @End AND DayClose >= @Start
)
GO

-- VendorEntityItemRepository
CREATE PROCEDURE dbo.qryMMSVendorEntityItem_ClearMinMax
AS
UPDATE tbVendorEntityItem SET MinLevel = NULL, MaxLevel = NULL
WHERE MinLevel IS NOT NULL OR MaxLevel IS NOT NULL
SELECT @@ROWCOUNT AS ClearedRows
GO
