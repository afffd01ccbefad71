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
