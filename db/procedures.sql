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
