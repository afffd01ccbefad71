/*
 * Checks TransactionItemRepository's sold-item, theoretical-cost and actual-cost queries and its
 * per-transaction listing over one seeded data set. Theoretical cost sums the InventoryCost of
 * sold transaction items. Actual cost is worked from the daily stock balances of IV items as
 * opening plus purchases and transfers less closing. The repository is given a stub trading-day
 * service whose answer is always March 1.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brinofen.Common.Utils;
using Brinofen.Services.Interfaces;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionItemRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// March1 is both the stub's only trading day and the base of every test range.
        /// </summary>
        private static readonly DateTime March1 = new DateTime(2024, 3, 1);
        private readonly TransactionItemRepository repository;

        public TransactionItemRepositoryTests()
        {
            repository = new TransactionItemRepository(Session, new TradingDays(March1));
            // Item 102 is class NI and the others are IV. Entity 1's sales include an item 0 row
            // and a row with business day Feb 29 timed 01:00 on March 1. tbDailyStockBalance holds
            // entity 1's item 100 closings for Feb 29, March 1 and March 2.
            Execute(@"INSERT INTO tbItemGroup (ItemGroupID, ItemGroup) VALUES (1, 'Food'), (2, 'Drink');
                INSERT INTO tbItemSubGroup (ItemSubGroupID, ItemSubGroup) VALUES (5, 'Bread'), (6, 'Soda');
                INSERT INTO tbItem (ItemID, ClassCode, GroupID, SubGroupID, IncludeInForecast) VALUES (100, 'IV', 1, 5, 0), (101, 'IV', 2, 6, 0), (102, 'NI', 1, 5, 0);
                INSERT INTO tbMXDay (EntityID, CalendarDay, DayOpen, DayClose) VALUES
                    (1, '2024-02-29 00:00:00', '2024-02-29 06:00:00', '2024-03-01 02:00:00'), (1, '2024-03-01 00:00:00', '2024-03-01 06:00:00', '2024-03-02 02:00:00'),
                    (1, '2024-03-02 00:00:00', '2024-03-02 06:00:00', '2024-03-03 02:00:00'), (2, '2024-03-01 00:00:00', '2024-03-01 00:00:00', '2024-03-01 23:00:00');
                INSERT INTO tbTransactionSalesItem (TransactionSalesItemID, SystemTransactionID) VALUES (500, 5), (501, 6);
                INSERT INTO tbTransactionItem (EntityID, ItemID, BusinessDay, TransactionTime, Quantity, InventoryCost, TransactionSalesItemID, InventoryUnit, Aggregated, RevenueCentreID) VALUES
                    (1, 100, '2024-03-01 00:00:00', '2024-03-01 12:00:00', 2, 3, 500, 'kg', 1, 7),
                    (1, 0, '2024-03-01 00:00:00', '2024-03-01 12:00:00', 1, 1, 500, 'kg', 0, 7),
                    (1, 100, '2024-03-01 00:00:00', '2024-03-02 01:00:00', 1, 1.5, 501, 'kg', 0, 7),
                    (1, 101, '2024-03-01 00:00:00', '2024-03-01 13:00:00', 4, 2, 500, 'l', 0, 7),
                    (1, 100, '2024-02-29 00:00:00', '2024-03-01 01:00:00', 9, 90, 501, 'kg', 0, 7),
                    (2, 100, '2024-03-01 00:00:00', '2024-03-01 12:00:00', 8, 80, 500, 'kg', 0, 7);
                INSERT INTO tbDailyStockBalance (EntityID, BusinessDay, ItemId, PurchaseExclReturnsValue, TransferInValue, TransferOutValue, ClosingStockValue) VALUES
                    (1, '2024-02-29 00:00:00', 100, 0, 0, 0, 20), (1, '2024-03-01 00:00:00', 100, 6, 2, -1, 24), (1, '2024-03-02 00:00:00', 100, 0, 0, 0, 18),
                    (1, '2024-03-01 00:00:00', 101, 30, 0, 0, 3), (1, '2024-03-01 00:00:00', 102, 40, 0, 0, 1), (2, '2024-03-01 00:00:00', 100, 14, 0, 0, 10)");
        }

        [Fact]
        public void GetSoldItemsByEntityInRange_sums_cost_and_quantity_per_item_of_the_trading_days()
        {
            // Item 0 rows are dropped here, so only real items are compared.
            var items = repository.GetSoldItemsByEntityInRange(1, new DateTimeRange(March1, March1.AddDays(1).AddHours(6)))
                .Where(i => i.ItemID > 0).OrderBy(i => i.ItemID).ToList();

            // Item 100 sums the 12:00 row and the row timed 01:00 on March 2, which still has
            // business day March 1: cost 3 + 1.5 = 4.5 and quantity 2 + 1 = 3. The Feb 29
            // business-day row (9, 90) and entity 2's row do not count.
            Assert.Equal(new[] { 100L, 101L }, items.Select(i => i.ItemID));
            Assert.Equal(new[] { 4.5m, 2m }, items.Select(i => i.InventoryCost));
            Assert.Equal(new[] { 3d, 4d }, items.Select(i => i.Quantity));
        }

        [Fact]
        public void GetTotalTheoreticalCost_sums_the_items_sold_in_the_groups_or_subgroups()
        {
            var range = new DateTimeRange(March1, March1.AddDays(1).AddHours(6));

            // Group 1 holds items 100 and 102, but 102 has no sales, so 4.5 is item 100 alone.
            Assert.Equal(4.5m, repository.GetTotalTheoreticalCostByGroup(1, range, new[] { "1" }));
            Assert.Equal(2m, repository.GetTotalTheoreticalCostBySubGroup(1, range, new[] { "6" }));
            // Subgroup 5 (item 100, 4.5) plus subgroup 6 (item 101, 2) gives 6.5.
            Assert.Equal(6.5m, repository.GetTotalTheoreticalCostBySubGroup(1, range, new[] { "5", "6" }));
        }

        [Fact]
        public void GetCostByGroupByEntityForRange_is_opening_plus_purchases_and_transfers_less_closing_of_IV_items()
        {
            var range = new DateTimeRange(March1, March1.AddDays(2));

            // For item 100: Feb 29 closing 20 + purchases 6 + transfer in 2 + transfer out -1
            // (stored negative) - March 2 closing 18 = 9. Item 102 of group 1 would add 40 - 1 =
            // 39, but it is NI.
            Assert.Equal(9m, repository.GetCostByGroupByEntityForRange(1, new[] { "1" }, range));
            // Item 101 has no Feb 29 balance, so the result is opening 0 + 30 purchases - 3
            // closing = 27.
            Assert.Equal(27m, repository.GetCostBySubGroupByEntityForRange(1, new[] { "6" }, range));
        }

        [Fact]
        public void Actual_cost_of_groups_without_items_is_zero()
        {
            // A subgroup with no items gives 0, not null or an error.
            Assert.Equal(0m, repository.GetCostBySubGroupByEntityForRange(1, new[] { "99" }, new DateTimeRange(March1, March1.AddDays(2))));
        }

        [Fact]
        public void GetCostForMultipleEntitiesForRange_costs_each_entitys_own_trading_day()
        {
            var range = new DateTimeRange(March1, March1.AddDays(1));

            // Over March 1 alone, entity 1 gives 20 + 6 + 2 - 1 - 24 = 3. Entity 2 has no earlier
            // balance, so it gives 0 + 14 - 10 = 4. Each entity gets its own key.
            Assert.Equal(new Dictionary<long, decimal> { { 1, 3m }, { 2, 4m } }, repository.GetCostByGroupForMultipleEntitiesForRange(new List<long> { 1, 2 }, new[] { "1" }, range));
            // Subgroup 5 holds items 100 and 102, and 102 is NI, so the result is item 100's 3.
            Assert.Equal(new Dictionary<long, decimal> { { 1, 3m } }, repository.GetCostBySubGroupForMultipleEntitiesForRange(new List<long> { 1 }, new[] { "5" }, range));
        }

        [Fact]
        public void ListByEntityIdTransactionDateAndTransactionSummaryId_lists_the_items_of_the_pos_transaction()
        {
            var item = repository.ListByEntityIdTransactionDateAndTransactionSummaryId(5, 1, new DateTime(2024, 3, 1, 12, 0, 0)).Single();

            Assert.Equal(100, item.ItemID);
            Assert.Equal(2d, item.Quantity);
            Assert.Equal(3m, item.InventoryCost);
            Assert.Equal(500, item.TransactionSalesItemID);
            Assert.Equal(March1, item.BusinessDay);
            // The Aggregated bit column is read as true.
            Assert.True(item.Aggregated);
            Assert.Equal(7, item.RevenueCentreID);
        }

        /// <summary>
        /// Stub day service that returns a one-element list holding the day given to its
        /// constructor, whatever entity and range it is asked for.
        /// </summary>
        private class TradingDays : IMxDayService
        {
            private readonly DateTime day;

            public TradingDays(DateTime day)
            {
                this.day = day;
            }

            public List<DateTime> GetCalendarDayListForTradingDayRange(long entityId, DateTime start, DateTime end)
            {
                return new List<DateTime> { day };
            }
        }
    }
}
