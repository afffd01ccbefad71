/*
 * Tests the stock count reporting queries against one shared seed. The seed holds four stores
 * under a region and two items, January and February applied counts for store 1, and an open
 * February count for store 2, each with detail lines and stock count rows. Each test calls one
 * query and compares chosen columns, flattening raw readers into colon-joined strings. The last
 * test drops a table so that the queries fail.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brinofen.Inventory.Data.Reporting;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionStockCountReportingRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own repository and a
        /// fresh run of the seed.
        /// </summary>
        private readonly TransactionStockCountReportingRepository repository = new TransactionStockCountReportingRepository();

        public TransactionStockCountReportingRepositoryTests()
        {
            // Points the tests rely on: store C is closed, and Sugar has no subgroup and has
            // PerformStockCount 0. Sugar's February stock count row names a clerk with no user,
            // and count 41 has an extra Sugar line with Apply 0 and a count of 99.
            Execute(@"INSERT INTO tbEntity (EntityID, Entity, EntityTypeID, OwnerEntityID, Status) VALUES
                    (1, 'Store A', 4, 10, 'Open'), (2, 'Store B', 4, 10, 'Open'), (3, 'Store C', 4, 10, 'Closed'),
                    (4, 'Store D', 4, 10, 'Open'), (10, 'Region', 2, NULL, 'Open');
                INSERT INTO tbItem (ItemID, ItemCode, Description, ItemType, GroupID, SubGroupID, StocktakeGroupID, InventoryUnit, IncludeInForecast) VALUES
                    (100, 'I100', 'Flour', 'Regular', 1, 5, 7, 'kg', 0), (101, 'I101', 'Sugar', 'Regular', 1, NULL, 7, 'kg', 0);
                INSERT INTO tbStockTakeGroup (StockTakeGroupID, StockTakeGroup) VALUES (7, 'Dry');
                INSERT INTO tbItemGroup (ItemGroupID, ItemGroup) VALUES (1, 'Food');
                INSERT INTO tbItemSubGroup (ItemSubGroupID, ItemSubGroup, Description) VALUES (5, 'Baking', 'Bakery'), (6, 'Cans', 'Bakery'), (8, 'Ice', 'Freezer');
                INSERT INTO tbUnitOfMeasure (UnitOfMeasureID, UomName) VALUES (50, 'bag');
                INSERT INTO tbEntityItem (EntityID, ItemID, InUse, PerformStockCount, ReportingUnitID) VALUES (1, 100, 1, 1, 50), (1, 101, 1, 0, 50);
                INSERT INTO tbEntityLocation (EntityLocationID, EntityID, Location) VALUES (20, 1, 'Shelf');
                INSERT INTO tbEntityLocationItem (EntityLocationID, ItemID, TravelPath) VALUES (20, 100, 2), (20, 101, 1);
                INSERT INTO tbUser (UserID, UserName, FirstName, LastName) VALUES (1, 'jdoe', 'Jane', 'Doe');
                INSERT INTO tbVendorEntityItem (VendorEntityItemID, EntityID, ItemID, VendorID, VendorCode) VALUES (30, 1, 100, 9, 'V100');
                INSERT INTO tbTransactionStockCountLocation (TransactionStockCountLocationID, EntityID, StockCountName, Status, ClerkName, ApplyDate) VALUES
                    (40, 1, 'January', 'Applied', 'asmith', '2024-01-31 00:00:00'), (41, 1, 'February', 'Applied', 'jdoe', '2024-02-29 00:00:00'),
                    (42, 2, 'February', 'Open', 'jdoe', '2024-02-29 18:00:00');
                INSERT INTO tbTransactionStockCountLocationDetail (TransactionStockCountLocationID, LocationID, ItemID, VendorEntityItemID,
                    StockUnit1, StockUnit2, StockUnit3, StockCount, Apply, ReadyToApply) VALUES
                    (40, 20, 100, 30, 'kg', 'bag', 'box', 5, 1, 1), (40, 20, 101, NULL, 'kg', 'bag', 'box', 3, 1, 1),
                    (41, 20, 100, 30, 'kg', 'bag', 'box', 8, 1, 1), (41, 20, 101, NULL, 'kg', 'bag', 'box', 4, 1, 1),
                    (41, 20, 101, NULL, 'kg', 'bag', 'box', 99, 0, 1);
                INSERT INTO tbTransactionStockCount (EntityID, ItemID, TransactionStockCountLocationID, ApplyDate, StockCountDate, ClerkName,
                    StockCount, ApplyAdjust_qty, ApplyAdjust_amt, Inventory_amt, Inventory_qty, UnitCost, Modified) VALUES
                    (1, 100, 40, '2024-01-31 00:00:00', '2024-01-31 09:00:00', 'asmith', 5, 0, 0, 10, 5, 2, 0),
                    (1, 100, 41, '2024-02-29 00:00:00', '2024-02-29 10:00:00', 'jdoe', 8, 2, 4.5, 16, 8, 2, 1),
                    (1, 101, 41, '2024-02-29 00:00:00', '2024-02-29 10:00:00', 'nobody', 4, -1, -1.25, 6, 4, 1.5, 0)");
        }

        [Fact]
        public void GetTransactionStockCountDetailWithVariance_lists_the_applied_lines_with_variance_and_last_count()
        {
            var lines = repository.GetTransactionStockCountDetailWithVariance(41);

            // The expected order, Sugar before Flour, matches their TravelPath values of 1 and 2
            // in location 20.
            Assert.Equal(new[] { "Sugar", "Flour" }, lines.Select(l => l.Description));
            var flour = lines[1];
            // Flour's line carries vendor pack 30, so the vendor code V100 stands in its item
            // code, while Sugar, with no pack, keeps I101.
            Assert.Equal("V100", flour.ItemCode);
            // The clerk jdoe is looked up in tbUser and shown by first and last name. Sugar's
            // clerk, nobody, has no user and comes back as an empty string.
            Assert.Equal("Jane Doe", flour.ClerkName);
            // These are stored as 2 and 4.5 on the February row and come back with their signs
            // flipped.
            Assert.Equal(-2d, flour.ApplyAdjust_qty);
            Assert.Equal(-4.5m, flour.ApplyAdjust_amt);
            Assert.Equal("Dry", flour.GroupDescription);
            // The last count is January sheet 40, applied on 31 January by asmith with a count of
            // 5.
            Assert.Equal(new DateTime(2024, 1, 31), flour.LastApplyDate);
            Assert.Equal("asmith", flour.LastCountName);
            Assert.Equal(5d, flour.LastStockCount);
            Assert.Equal("I101", lines[0].ItemCode);
            Assert.Equal("", lines[0].ClerkName);
            // Sugar shows 4, not the 99 of its line with Apply 0.
            Assert.Equal(4d, lines[0].StockCount);
        }

        [Fact]
        public void GetTransactionStockCountDetailWithVariance_has_no_last_count_for_the_first_count()
        {
            // Count 40 has a Sugar detail line but no Sugar stock count row, so only Flour comes
            // back. With no earlier count, its last count fields are null.
            var line = repository.GetTransactionStockCountDetailWithVariance(40).Single();

            Assert.Equal("Flour", line.Description);
            Assert.Null(line.LastApplyDate);
            Assert.Null(line.LastStockCount);
        }

        [Fact]
        public void GetOpenAndPartiallyAppliedTransactionStockCount_gives_the_status_of_each_open_store()
        {
            // Closed store C and the type 2 region are not listed. Store A has an applied count on
            // the day, store B an open one and store D none, and these map to the expected codes
            // 1, 0 and 3.
            var statuses = repository.GetOpenAndPartiallyAppliedTransactionStockCount(new DateTime(2024, 2, 29));

            Assert.Equal(new[] { "Store A:1", "Store B:0", "Store D:3" },
                statuses.Select(s => s.Entity + ":" + s.ExtendedStatusID).OrderBy(s => s));
            Assert.All(statuses, s => Assert.Equal("Region", s.Owner));
            Assert.Equal("Open", statuses.Single(s => s.Entity == "Store B").Status);
        }

        [Fact]
        public void GetStockOnHandForExport_lists_the_count_with_the_end_of_its_month()
        {
            // Passing 10 February gives the end of that month, 23:59:59 on 29 February in this
            // leap year. Flour's Amount and Quantity are its February Inventory_amt 16 and
            // Inventory_qty 8.
            var items = repository.GetStockOnHandForExport(1, new DateTime(2024, 2, 10), 41).OrderBy(i => i.ItemID).ToList();

            Assert.Equal(new long?[] { 100, 101 }, items.Select(i => i.ItemID));
            Assert.Equal(16m, items[0].Amount);
            Assert.Equal(8d, items[0].Quantity);
            // The description is the subgroup description: Bakery for subgroup 5, and Unknown for
            // Sugar, which has no subgroup.
            Assert.Equal(new[] { "Bakery", "Unknown" }, items.Select(i => i.Description));
            Assert.All(items, i => Assert.Equal(new DateTime(2024, 2, 29, 23, 59, 59), i.PeriodEnd));
            using (IDataReader reader = TransactionStockCountReportingRepository.GetStockOnHandGroupsForExport_Reader())
                Assert.Equal(new[] { "Bakery", "Freezer" }, Rows(reader, "Description").OrderBy(d => d));
        }

        [Fact]
        public void GetLastStockCountDateForAllItemsByEntityId_gives_the_last_count_of_each_counted_item()
        {
            // Sugar's entity item has PerformStockCount 0 and Sugar is not returned. Flour gets
            // its later count date, 10:00 on 29 February.
            var item = repository.GetLastStockCountDateForAllItemsByEntityId(1).Single();

            Assert.Equal(100, item.ItemId);
            Assert.Equal(new DateTime(2024, 2, 29, 10, 0, 0), item.StockCountDate);
            Assert.Equal(new[] { "Flour", "Food", "Baking", "I100" }, new[] { item.Description, item.ItemGroup, item.ItemSubGroup, item.ItemCode });
        }

        [Fact]
        public void Count_report_readers_give_the_latest_count_in_range_or_a_zero_row_for_an_item()
        {
            // Between 1 January and 1 March each item shows its February count: 8 and modified for
            // Flour, 4 for Sugar. The item text joins description and code, and Sugar's missing
            // subgroup shows as Not Set.
            using (IDataReader reader = TransactionStockCountReportingRepository.GetCountReportByApplyDateData_Reader(1, new DateTime(2024, 1, 1), new DateTime(2024, 3, 1)))
                Assert.Equal(new[] { "100:Flour - I100:Baking:bag:8:True", "101:Sugar - I101:Not Set:bag:4:False" },
                    Rows(reader, "ItemID", "Item", "ItemSubGroup", "ReportingUnit", "ClosingStock", "Modified").OrderBy(r => r));
            // Ending on 1 February leaves only Flour's January count of 5; Sugar, with no count in
            // that range, has no row.
            using (IDataReader reader = TransactionStockCountReportingRepository.GetCountReportByApplyDateData_Reader(1, new DateTime(2024, 1, 1), new DateTime(2024, 2, 1)))
                Assert.Equal(new[] { "100:5" }, Rows(reader, "ItemID", "ClosingStock"));
            // The single-item reader gives Sugar one row with an empty entity and a closing stock
            // of 0.
            using (IDataReader reader = TransactionStockCountReportingRepository.GetCountReportDataForItem_Reader(1, 101))
                Assert.Equal(new[] { "101::Sugar - I101:Not Set:0" }, Rows(reader, "ItemID", "Entity", "Item", "ItemSubGroup", "ClosingStock"));
            // Store 2 has no entity item for Sugar, so no row comes back.
            using (IDataReader reader = TransactionStockCountReportingRepository.GetCountReportDataForItem_Reader(2, 101))
                Assert.Empty(Rows(reader, "ItemID"));
        }

        /// <summary>
        /// Reads every remaining row and joins the named columns with colons. The invariant culture
        /// keeps numbers and booleans formatted the same on any machine, and a DBNull column
        /// becomes an empty string.
        /// </summary>
        private static List<string> Rows(IDataReader reader, params string[] columns)
        {
            var rows = new List<string>();
            while (reader.Read())
                rows.Add(string.Join(":", columns.Select(c => Convert.ToString(reader[c], System.Globalization.CultureInfo.InvariantCulture))));
            return rows;
        }

        [Fact]
        public void Readers_close_their_connection_when_the_query_fails()
        {
            // With tbItem gone, each of the three calls below is expected to fail.
            Execute("DROP TABLE tbItem");

            AssertFailsAndClosesItsConnections(() => repository.GetTransactionStockCountDetailWithVariance(41));
            AssertFailsAndClosesItsConnections(() => repository.GetStockOnHandForExport(1, new DateTime(2024, 2, 10), 41));
            AssertFailsAndClosesItsConnections(() => repository.GetLastStockCountDateForAllItemsByEntityId(1));
        }
    }
}
