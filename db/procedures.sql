-- Stored procedures and functions of the inventory data layer (SQL Server).

CREATE PROCEDURE dbo.qryRENVATECSalesItemRecipe_ListSalesItemIdsByItemIngredient
    @ItemId bigint
AS
SELECT DISTINCT SalesItemID AS SalesItemId
FROM dbo.tbSalesItemRecipe
WHERE ItemID = @ItemId
ORDER BY SalesItemID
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
