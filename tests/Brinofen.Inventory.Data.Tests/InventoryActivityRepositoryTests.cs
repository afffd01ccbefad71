/*
 * Checks the inventory-activity repository's weekly, DA, stock-count and commissary queries
 * against seeded daily stock balances. The seed spans two entities and includes a day after the 1
 * to 7 March period. The test checks how NULL movements, sums over days and the closing stock of
 * the last day come out. The PLAR queries are compared with the same seeded dispatch figures.
 */
using System;
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class InventoryActivityRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Start = new DateTime(2024, 3, 1);
        private static readonly DateTime End = new DateTime(2024, 3, 7);

        private readonly InventoryActivityRepository repository;

        public InventoryActivityRepositoryTests()
        {
            // Flour has balances on 1, 2 and 8 March, and milk has one on 1 March. Entity 2 has
            // one row used only to check the entity filter.
            Execute(@"INSERT INTO tbItemGroup (ItemGroupID, ItemGroup) VALUES (1, 'Dry'), (2, 'Dairy');
                INSERT INTO tbItem (ItemID, ItemCode, Description, GroupID, IncludeInForecast) VALUES (10, 'FL01', 'Flour', 1, 0), (30, 'MI01', 'Milk', 2, 0);
                INSERT INTO tbDailyStockBalance (EntityID, BusinessDay, ItemId, PurchaseExclReturnsQty, TransferInQty, TransferOutQty, SalesQty, WasteQty,
                    BOMMakeQty, DispatchQty, DispatchValue, ClosingStockQty) VALUES
                    (1, '2024-03-01', 10, 10, 2, NULL, 3, 1, NULL, 1, 2.50, 8),
                    (1, '2024-03-02', 10, 5, NULL, 1, 4, NULL, 6, 2, 5.00, 7),
                    (1, '2024-03-08', 10, NULL, NULL, NULL, 100, NULL, NULL, NULL, NULL, 50),
                    (1, '2024-03-01', 30, NULL, NULL, NULL, 2, NULL, NULL, NULL, NULL, 4),
                    (2, '2024-03-01', 10, NULL, NULL, NULL, 99, NULL, NULL, NULL, NULL, 1)");
            repository = new InventoryActivityRepository(Session);
        }

        [Fact]
        public void Weekly_activity_sums_the_movements_of_each_item_and_takes_the_last_closing_stock()
        {
            var rows = repository.GetInventoryActivityDataBRARITIA(1, Start, End).OrderBy(r => r.ItemID).ToList();

            // Each row's Id equals its item id.
            Assert.Equal(new[] { (10, 10L), (30, 30L) }, rows.Select(r => (r.Id, r.ItemID)));
            var flour = rows[0];
            // For flour, purchases are 10 + 5 = 15, sales 3 + 4 = 7, and NULL movements count as
            // zero. The closing stock is 7, taken from 2 March, the last day in the period. The 8
            // March row with sales 100 is not counted.
            Assert.Equal((15.0, 2.0, 1.0, 7.0, 1.0, 7.0),
                (flour.PurchaseQty, flour.TransferInQty, flour.TransferOutQty, flour.SalesQty, flour.WasteQty, flour.ClosingStockQty));
            // Milk has no purchase values, so its purchases come out as 0.
            Assert.Equal((0.0, 2.0, 4.0), (rows[1].PurchaseQty, rows[1].SalesQty, rows[1].ClosingStockQty));
            Assert.Equal(99.0, repository.GetInventoryActivityDataBRARITIA(2, Start, End).Single().SalesQty);
        }

        [Fact]
        public void Weekly_activity_is_empty_for_an_entity_without_balances()
        {
            Assert.Empty(repository.GetInventoryActivityDataBRARITIA(3, Start, End));
        }

        [Fact]
        public void DA_activity_keeps_the_items_of_the_listed_groups()
        {
            // The groups are passed as the comma-separated ids "1,3". Group 3 does not exist, and
            // flour from group 1 is the only match.
            var row = repository.GetInventoryActivityDataForDa(1, Start, End, "1,3").Single();

            Assert.Equal(("FL01", "Dry", 15.0, 7.0, 7.0), (row.ItemCode, row.ItemGroup, row.PurchaseQty, row.SalesQty, row.ClosingStockQty));
        }

        [Fact]
        public void Stock_count_worksheet_lists_the_counts_applied_in_the_period()
        {
            // Only the 2 March count of entity 1 lies in the period. The 9 March count falls after
            // it, and the other row belongs to entity 2.
            Execute(@"INSERT INTO tbTransactionStockCount (EntityID, ItemID, ApplyDate, StockCount, StockUnit1, StockOnHand1, Inventory_qty, Adjust_qty, UnitCost) VALUES
                (1, 10, '2024-03-02', 7.5, 'bag', 1.5, 8, -0.5, 2.00), (1, 30, '2024-03-09', 4, 'l', 4, 4, 0, 1.00), (2, 10, '2024-03-02', 1, 'bag', 1, 1, 0, 2.00)");

            var row = repository.GetInventoryCountDataBRARITIA(1, Start, End).Single();

            Assert.Equal((10L, "FL01", new DateTime(2024, 3, 2), 7.5, "bag", 8.0, -0.5, 2m),
                (row.ItemID, row.ItemCode, row.ApplyDate.Value, row.StockCount.Value, row.StockUnit1, row.Inventory_qty.Value, row.Adjust_qty.Value, row.UnitCost.Value));
        }

        [Fact]
        public void Commissary_activity_sums_production_dispatch_and_waste_per_item()
        {
            var rows = repository.GetInventoryActivityForCommissary(1, Start, End).ToList();

            Assert.Equal(new[] { "FL01", "MI01" }, rows.Select(r => r.ItemCode));
            // For flour, BOM make is 0 + 6 = 6, dispatch 1 + 2 = 3 and dispatch value 2.50 + 5.00
            // = 7.5. Waste and closing stock match the weekly query.
            Assert.Equal((6.0, 3.0, 7.5m, 1.0, 7.0), (rows[0].BOMMakeQty, rows[0].DispatchQty, rows[0].DispatchValue, rows[0].WasteQty, rows[0].ClosingStockQty));
        }

        [Fact]
        public void PLAR_shift_and_four_wall_data_come_from_the_commissary_activity()
        {
            // Milk has no dispatch figures, so it appears with 0 quantity and 0 value instead of
            // being dropped.
            Assert.Equal(new[] { (10L, 3.0), (30L, 0.0) }, repository.GetPLARShiftData(1, Start, End).Select(r => (r.ItemID, r.DispatchQty)));
            Assert.Equal(new[] { (10L, 7.5m), (30L, 0m) }, repository.GetPLARFourWallData(1, Start, End).Select(r => (r.ItemID, r.DispatchValue)));
        }
    }
}
