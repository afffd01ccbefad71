/*
 * Checks DailyStockBalanceRepository's per-entity, per-item, per-day stock rows and the movement
 * totals built from the transaction tables. The constructor seeds items 1–3 and three balance rows
 * for item 2: entity 5 on Day and on an earlier day, and entity 6 on Day. Writes are read back
 * with SelectItemStock, and the movement tests add their own transaction rows.
 */
using System;
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class DailyStockBalanceRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 1, 2);
        private readonly DailyStockBalanceRepository repository = new DailyStockBalanceRepository();

        public DailyStockBalanceRepositoryTests()
        {
            Execute(@"INSERT INTO tbItem (ItemID, IncludeInForecast) VALUES (1, 0), (2, 0), (3, 0);
                INSERT INTO tbDailyStockBalance (EntityID, BusinessDay, ItemId, WasteQty, WasteValue, FinishedWasteQty, FinishedWasteValue, SalesQty, ClosingStockQty, ClosingStockValue)
                VALUES (5, '2024-01-02', 2, 3, 6, 1, 2, 4, 10, 20), (5, '2023-12-30', 2, 0, 0, NULL, NULL, 0, 7, 14), (6, '2024-01-02', 2, 0, 0, 0, 0, 0, 99, 99)");
        }

        /// <summary>
        /// Builds a row for entity 5 on Day with fixed totals; only the item and the closing
        /// quantity vary.
        /// </summary>
        private static DailyStockBalance Balance(long itemId, double closingQty)
        {
            return new DailyStockBalance
            {
                EntityID = 5, BusinessDay = Day, ItemId = itemId, SalesQty = 2, SalesValue = 4m, WasteQty = 1, WasteValue = 1.5m,
                ClosingStockQty = closingQty, ClosingStockValue = 8m, FinishedWasteQty = 0.5, FinishedWasteValue = 0.75m
            };
        }

        [Fact] // G2.1
        public void Insert_Update_and_UpdateTotalsOnly_save_the_row()
        {
            Assert.True(repository.Insert(Balance(1, 4)));
            Assert.Equal(4, repository.SelectItemStock(5, 1, Day).ClosingStockQty);

            DailyStockBalance changed = Balance(1, 6);
            changed.SalesQty = 9;
            Assert.True(repository.Update(changed));
            Assert.Equal(6, repository.SelectItemStock(5, 1, Day).ClosingStockQty);

            changed.SalesQty = 11;
            changed.ClosingStockQty = 100;
            // UpdateTotalsOnly writes the new sales quantity 11 but keeps the closing quantity at
            // 6, not 100.
            Assert.True(repository.UpdateTotalsOnly(changed));
            DailyStockBalance stored = repository.SelectItemStock(5, 1, Day);
            Assert.Equal(11, stored.SalesQty);
            Assert.Equal(6, stored.ClosingStockQty);
        }

        [Fact]
        public void Update_of_a_missing_row_returns_false()
        {
            // Entity 5 has no row for item 3 on Day, so neither update finds a row to change.
            Assert.False(repository.Update(Balance(3, 1)));
            Assert.False(repository.UpdateTotalsOnly(Balance(3, 1)));
        }

        [Fact] // G2.2
        public void UpdateDailyStockBalanceByDataTable_replaces_existing_rows_and_adds_new_ones()
        {
            // The table holds the three key columns, then a decimal Value and a double Qty column
            // for each of the 13 movement kinds.
            DataTable table = new DataTable();
            table.Columns.Add("EntityID", typeof(long));
            table.Columns.Add("BusinessDay", typeof(DateTime));
            table.Columns.Add("ItemId", typeof(long));
            foreach (string name in new[] { "PurchaseExclReturns", "PurchaseReturns", "TransferIn", "TransferOut", "BOMMake", "BOMUse", "Sales", "Waste",
                "Sampling", "OtherAdjust", "Dispatch", "ClosingStock", "FinishedWaste" })
            {
                table.Columns.Add(name + "Value", typeof(decimal));
                table.Columns.Add(name + "Qty", typeof(double));
            }
            // Rows.Add returns the new row, so only ClosingStockQty is set and every other
            // movement column stays DBNull.
            table.Rows.Add(5L, Day, 2L)["ClosingStockQty"] = 12.0;
            table.Rows.Add(5L, Day, 3L)["ClosingStockQty"] = 8.0;

            // Item 2's existing row is replaced and item 3's row is added, two rows in all. Entity
            // 6's row for item 2 stays at 99.
            Assert.Equal(2, repository.UpdateDailyStockBalanceByDataTable(table));

            Assert.Equal(12, repository.SelectItemStock(5, 2, Day).ClosingStockQty);
            Assert.Equal(8, repository.SelectItemStock(5, 3, Day).ClosingStockQty);
            Assert.Equal(99, repository.SelectItemStock(6, 2, Day).ClosingStockQty);
        }

        [Fact] // G2.3
        public void GetStockAdjustmentValuesByItem_totals_the_movements_of_the_period()
        {
            Execute(@"INSERT INTO tbTransactionReceiveLog (EntityID, ItemID, ApplyDate, InventoryAmt, TotalInventoryCost)
                    VALUES (5, 1, '2024-01-02 10:00', 10, 25), (5, 1, '2024-01-02 11:00', -2, -5), (5, 1, '2024-01-03 10:00', 50, 100), (6, 1, '2024-01-02 10:00', 70, 70);
                INSERT INTO tbTransactionTransfer (TransactionTransferID, TransferFromEntityID, TransferToEntityID, TransferStatus, TransferDate, ReceiveDate)
                    VALUES (1, 7, 5, 'Received', '2024-01-01', '2024-01-02 09:00'), (2, 5, 7, 'Transfered', '2024-01-02 12:00', NULL);
                INSERT INTO tbTransactionTransferDetail (TransactionTransferID, ItemID, TransferQty, TransferCost) VALUES (1, 1, 3, 6), (2, 1, 1, 2);
                INSERT INTO tbTransactionItemBOMMake (TransactionItemBOMMakeId, EntityID, ItemID, TransactionTime, InventoryUnitAmount, InventoryCost)
                    VALUES (1, 5, 9, '2024-01-02 08:00', 1, 4);
                INSERT INTO tbTransactionItemBOM (TransactionItemBOMMakeId, ItemID, InventoryUnitAmount, InventoryCost) VALUES (1, 1, 0.5, 1.25);
                INSERT INTO tbTransactionItem (EntityID, ItemID, BusinessDay, TransactionTime, Quantity, InventoryCost) VALUES (5, 1, '2024-01-02', '2024-01-02 13:00', 4, 10);
                INSERT INTO tbTransactionStockAdjust (EntityID, ItemID, ApplyDate, StockAdjustType, StockAdjust_Qty, StockAdjust_Amt)
                    VALUES (5, 1, '2024-01-02 14:00', 'TRX_SPOILAGE_TYPE', 1, 2.5), (5, 1, '2024-01-02 14:00', 'TRX_SAMPLING_TYPE', 0.25, 0.5), (5, 1, '2024-01-02 15:00', 'TRX_INTERNAL_USE_TYPE', 2, 5),
                    (5, 1, '2024-01-02 15:00', 'TRX_PURCHASE_TYPE', 4, 8), (5, 1, '2024-01-02 15:00', 'TRX_IV_PURCHASE_RETURN_TYPE', 1, 2);
                INSERT INTO tbTransactionFulfillmentDispatchLog (EntityID, ItemID, DispatchDate, DispatchInvQty, DispatchCost) VALUES (5, 1, '2024-01-02 16:00', 3, 7.5)");

            // Purchases: the receipt of 10 and the TRX_PURCHASE_TYPE 4 give 14, worth 25 + 8 = 33.
            // The −2 receipt and the return of 1 give 3 returns, worth 5 + 2 = 7. The receipt
            // after the period and entity 6's receipt are left out.
            DailyStockBalance totals = repository.GetStockAdjustmentValuesByItem(5, 1, Day, Day.AddDays(1));

            Assert.Equal(1L, totals.ItemId);
            // Transfer 1 counts as 3 in because its receive date falls in the period, although its
            // transfer date does not. Item 9 is made, not item 1, so BOM make is 0 while BOM use
            // is 0.5. Spoilage gives a waste of 1, sampling gives 0.25, and internal use gives the
            // other adjustment of 2.
            Assert.Equal(new double?[] { 14, 3, 3, 1, 0, 0.5, 4, 1, 0.25, 2, 3 },
                new[] { totals.PurchaseExclReturnsQty, totals.PurchaseReturnsQty, totals.TransferInQty, totals.TransferOutQty, totals.BOMMakeQty, totals.BOMUseQty,
                    totals.SalesQty, totals.WasteQty, totals.SamplingQty, totals.OtherAdjustQty, totals.DispatchQty });
            Assert.Equal(new decimal?[] { 33m, 7m, 6m, 2m, 1.25m, 10m, 2.5m, 7.5m },
                new[] { totals.PurchaseExclReturnsValue, totals.PurchaseReturnsValue, totals.TransferInValue, totals.TransferOutValue, totals.BOMUseValue,
                    totals.SalesValue, totals.WasteValue, totals.DispatchValue });
            // The totals cover a period, so the result has no business day.
            Assert.Null(totals.BusinessDay);
        }

        [Fact] // G2.4
        public void SelectItemStock_and_GetMostRecentForDateRange_read_the_stored_day()
        {
            // RawWasteQty is WasteQty less FinishedWasteQty, 3 − 1 = 2; the value is likewise 6 −
            // 2 = 4.
            DailyStockBalance day = repository.SelectItemStock(5, 2, Day);
            Assert.Equal(2, day.RawWasteQty);
            Assert.Equal(4m, day.RawWasteValue);
            Assert.Equal(20m, day.ClosingStockValue);

            // A period ending on Day leaves Day's row outside, so the earlier row is the latest.
            // Moving the end one day later brings Day's row in.
            Assert.Equal(new DateTime(2023, 12, 30), repository.GetMostRecentForDateRange(5, 2, new DateTime(2023, 12, 1), Day).BusinessDay);
            Assert.Equal(Day, repository.GetMostRecentForDateRange(5, 2, new DateTime(2023, 12, 1), Day.AddDays(1)).BusinessDay);
        }

        [Fact]
        public void Readers_of_one_row_return_null_when_there_is_none()
        {
            Assert.Null(repository.SelectItemStock(5, 1, Day));
            // One of item 2's rows lies before the start and the other on the end day, which is
            // outside the period.
            Assert.Null(repository.GetMostRecentForDateRange(5, 2, new DateTime(2023, 12, 31), Day));
        }

        [Fact] // G2.5
        public void ListByEntityID_and_InitialiseByEntityID_return_a_row_per_item()
        {
            // The list has one row per tbItem item in ItemId order, whether or not a balance
            // exists. Items 1 and 3 come back with 0 closing stock.
            DailyStockBalanceList list = repository.ListByEntityID(5, Day);
            Assert.Equal(new long?[] { 1, 2, 3 }, list.Select(b => b.ItemId));
            Assert.Equal(new double?[] { 0, 10, 0 }, list.Select(b => b.ClosingStockQty));
            Assert.All(list, b => Assert.Equal(Day, b.BusinessDay));

            // Entity 8 has no rows at all, yet each item still gets a row for it.
            DailyStockBalanceList initial = repository.InitialiseByEntityID(8, Day);
            Assert.Equal(new long?[] { 1, 2, 3 }, initial.Select(b => b.ItemId));
            Assert.All(initial, b => Assert.Equal(8L, b.EntityID));
            Assert.All(initial, b => Assert.Equal(0m, b.ClosingStockValue));
        }

        [Fact]
        public void ListByEntityID_returns_the_finished_waste_so_an_update_keeps_it()
        {
            DailyStockBalance listed = repository.ListByEntityID(5, Day).Single(b => b.ItemId == 2);
            Assert.Equal(1, listed.FinishedWasteQty);

            // The listed row carries the finished waste back, so writing it unchanged keeps the
            // value 2.
            repository.Update(listed);

            Assert.Equal(2m, repository.SelectItemStock(5, 2, Day).FinishedWasteValue);
        }

        [Fact] // G2.6
        public void ListInventoryValuesByItemID_returns_the_stock_on_hand_inside_the_transaction()
        {
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    // Thirty hours after Day starts is the next day, so Day's row (10 at 20) is
                    // the latest. Asked at Day's start, the earlier row's 7 is returned instead.
                    // Item 1 has no rows and gives null.
                    DailyStockBalance onHand = repository.ListInventoryValuesByItemID(5, 2, Day.AddHours(30), transaction);
                    Assert.Equal(10, onHand.ClosingStockQty);
                    Assert.Equal(20m, onHand.ClosingStockValue);
                    Assert.Equal(7, repository.ListInventoryValuesByItemID(5, 2, Day, transaction).ClosingStockQty);
                    Assert.Null(repository.ListInventoryValuesByItemID(5, 1, Day, transaction));
                    // The caller's connection has to stay open after the calls.
                    Assert.Equal(ConnectionState.Open, connection.State);
                }
            }
        }

        [Fact] // G2.7
        public void GetItemsWithMovementInDateRange_returns_each_moved_item_once()
        {
            Execute(@"INSERT INTO tbMXDay (EntityID, CalendarDay, DayOpen, DayClose) VALUES (5, '2024-01-02', '2024-01-02 06:00', '2024-01-03 02:00');
                INSERT INTO tbTransactionItem (EntityID, ItemID, BusinessDay, TransactionTime, Quantity) VALUES (5, 11, '2024-01-02', '2024-01-02 12:00', 1), (5, 19, '2024-01-01', '2024-01-02 12:00', 1);
                INSERT INTO tbTransactionReceiveLog (EntityID, ItemID, ApplyDate, InventoryAmt) VALUES (5, 12, '2024-01-02 12:00', 4), (5, 19, '2024-01-02 12:00', 0);
                INSERT INTO tbTransactionStockAdjust (EntityID, ItemID, ApplyDate, StockAdjust_Qty) VALUES (5, 13, '2024-01-02 12:00', 1), (5, 19, '2024-01-05', 1);
                INSERT INTO tbTransactionTransfer (TransactionTransferID, TransferFromEntityID, TransferToEntityID, TransferStatus, TransferDate, ReceiveDate)
                    VALUES (1, 7, 5, 'Received', '2024-01-01', '2024-01-02 12:00'), (2, 5, 7, 'Transfered', '2024-01-02 12:00', NULL);
                INSERT INTO tbTransactionTransferDetail (TransactionTransferID, ItemID, TransferQty) VALUES (1, 14, 1), (2, 15, 1), (2, 11, 1);
                INSERT INTO tbTransactionStockCount (EntityID, ItemID, ApplyDate, StockCount) VALUES (5, 16, '2024-01-02 12:00', 3);
                INSERT INTO tbTransactionItemBOMMake (TransactionItemBOMMakeId, EntityID, ItemID, TransactionTime, InventoryUnitAmount) VALUES (1, 5, 17, '2024-01-02 12:00', 1);
                INSERT INTO tbTransactionItemBOM (TransactionItemBOMMakeId, ItemID, InventoryUnitAmount) VALUES (1, 18, 1);
                INSERT INTO tbTransactionFulfillmentDispatchLog (EntityID, ItemID, DispatchDate, DispatchInvQty) VALUES (5, 20, '2024-01-02 12:00', 2), (6, 21, '2024-01-02 12:00', 2)");

            // Entity 5 moves on Day: sale 11, receipt 12, adjustment 13, transfer in 14, transfers
            // out 15 and 11, count 16, make 17, BOM use 18 and dispatch 20. Item 19 is left out:
            // its sale has the previous business day, its receipt amount is 0 and its adjustment
            // falls after the period. Item 21 belongs to entity 6.
            var items = repository.GetItemsWithMovementInDateRange(5, new DateTimeRange(Day, Day.AddDays(1)));

            // Item 11 moves twice, as a sale and as a transfer out, but appears once.
            Assert.Equal(new[] { 11L, 12L, 13L, 14L, 15L, 16L, 17L, 18L, 20L }, items.OrderBy(id => id));
        }
    }
}
