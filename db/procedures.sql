-- Stored procedures and functions of the inventory data layer (SQL Server).

CREATE PROCEDURE dbo.qryRENVATECSalesItemRecipe_ListSalesItemIdsByItemIngredient
    @ItemId bigint
AS
SELECT DISTINCT SalesItemID AS SalesItemId
FROM dbo.tbSalesItemRecipe
WHERE ItemID = @ItemId
ORDER BY SalesItemID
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
