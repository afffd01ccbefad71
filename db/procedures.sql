-- Stored procedures and functions of the inventory data layer (SQL Server).

CREATE PROCEDURE dbo.qryRENVATECSalesItemRecipe_ListSalesItemIdsByItemIngredient
    @ItemId bigint
AS
SELECT DISTINCT SalesItemID AS SalesItemId
FROM dbo.tbSalesItemRecipe
WHERE ItemID = @ItemId
ORDER BY SalesItemID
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
        (SELECT ISNULL(SUM(TotalInventoryCost), 0) FROM dbo.tbTransactionReceiveLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND InventoryAmt >= 0) AS PurchaseExclReturnsValue,
        (SELECT ISNULL(SUM(InventoryAmt), 0) FROM dbo.tbTransactionReceiveLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND InventoryAmt >= 0) AS PurchaseExclReturnsQty,
        (SELECT ISNULL(-SUM(TotalInventoryCost), 0) FROM dbo.tbTransactionReceiveLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND InventoryAmt < 0) AS PurchaseReturnsValue,
        (SELECT ISNULL(-SUM(InventoryAmt), 0) FROM dbo.tbTransactionReceiveLog WHERE EntityID = @EntityID AND ItemID = @ItemID AND ApplyDate >= @StartDate AND ApplyDate < @EndDate AND InventoryAmt < 0) AS PurchaseReturnsQty,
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
