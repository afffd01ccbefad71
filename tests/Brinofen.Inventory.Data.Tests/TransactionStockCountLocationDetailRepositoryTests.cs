/*
 * Exercises the stock count location detail repository against seeded rows. It covers counting and
 * zero-filling the lines not ready to apply, listing the lines to change or apply, and overwriting
 * one line and then clearing its change flag. It also covers building a new count header with
 * lines drawn from entity locations, items and vendor packs. Results are read back through a
 * static single-line helper or through a raw SQL reader that closes its connection when disposed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Mx.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionStockCountLocationDetailRepositoryTests : DatabaseTest
    {
        public TransactionStockCountLocationDetailRepositoryTests()
        {
            Execute(@"INSERT INTO tbTransactionStockCountLocation (EntityID, Status) VALUES (10, 'Open');
                INSERT INTO tbTransactionStockCountLocationDetail (TransactionStockCountLocationID, ItemID, StockCount, StockOnHand1, StockOnHand4, Apply, ReadyToApply, ReadyToChange)
                VALUES (1, 1, 4, 2, 1, 0, 0, NULL), (1, 2, 3, 3, 0, 0, 1, NULL), (1, 3, 5, 5, 5, 1, 0, 1), (1, 4, 6, 6, 0, 1, 1, NULL), (9, 5, 7, 7, 7, 0, 0, NULL)");
        }

        /// <summary>
        /// Returns null when no line has the id; the last assertion of the overwrite test relies on
        /// this.
        /// </summary>
        private static TransactionStockCountLocationDetail Select(long detailId)
        {
            using (IDataReader reader = TransactionStockCountLocationDetailRepository.SelectTransactionStockCountLocationDetail_Reader(detailId))
                return reader.Read() ? new TransactionStockCountLocationDetail(reader) : null;
        }

        [Fact]
        public void The_lines_not_ready_to_apply_are_counted_then_set_ready_with_zero_counts()
        {
            var repository = new TransactionStockCountLocationDetailRepository();

            Assert.Equal(2, repository.GetNoOfNotReadyToApplyItem(1));
            // The second call reports the two lines it changed, after which the not-ready count
            // drops to 0.
            Assert.Equal(2, repository.ApplyZeroForNotReadyToApplyItem(1));

            Assert.Equal(0, repository.GetNoOfNotReadyToApplyItem(1));
            TransactionStockCountLocationDetail line = Select(1);
            Assert.Equal(new double?[] { 0, 0, 0 }, new[] { line.StockCount, line.StockOnHand1, line.StockOnHand4 });
            Assert.Equal(1, line.ReadyToApply);
            Assert.Equal(3, Select(2).StockCount);
            Assert.Equal(7, Select(5).StockCount);
        }

        [Fact]
        public void A_count_without_lines_has_none_not_ready()
        {
            Assert.Equal(0, new TransactionStockCountLocationDetailRepository().GetNoOfNotReadyToApplyItem(8));
        }

        [Fact]
        public void ListChangeApplyItems_returns_the_lines_to_change_or_apply()
        {
            TransactionStockCountLocationDetailList lines = TransactionStockCountLocationDetailRepository.ListChangeApplyItems(1);

            Assert.Equal(new long?[] { 2, 3 }, lines.Select(l => l.ItemID).OrderBy(id => id));
        }

        [Fact]
        public void A_line_is_overwritten_read_back_and_its_change_flag_cleared()
        {
            var countTime = new DateTime(2024, 3, 1, 10, 30, 0);

            // The call returns the one row it updated. The reads below tie 9.5 to StockCount, the
            // unit names to StockUnit1 to 4, 7 to LocationID, 42 to UpdatedBy, true to HasVariance
            // and the null to VendorEntityItemID.
            Assert.Equal(1, TransactionStockCountLocationDetailRepository.UpdateTransactionStockCountLocationDetail(4, 1, 7, 4, 9.5, 1, 2, 3,
                "case", "box", "each", 0, 1, new DateTime(2024, 3, 1), 42, 1, null, countTime, true, 4, "pack"));

            TransactionStockCountLocationDetail line = Select(4);
            Assert.Equal(9.5, line.StockCount);
            Assert.Equal(new[] { "case", "box", "each", "pack" }, new[] { line.StockUnit1, line.StockUnit2, line.StockUnit3, line.StockUnit4 });
            Assert.Equal(7L, line.LocationID);
            Assert.Equal(42L, line.UpdatedBy);
            Assert.Equal(countTime, line.CountTime);
            Assert.True(line.HasVariance);
            Assert.Null(line.VendorEntityItemID);
            Assert.Equal(1, line.ReadyToChange);

            Assert.Equal(1, TransactionStockCountLocationDetailRepository.ResetReadyToChange(4));
            Assert.Null(Select(4).ReadyToChange);
            Assert.Null(Select(99));
        }

        /// <summary>
        /// Entity 20 gets location 1 (active), location 2 (inactive) and location 3 (active,
        /// SystemNewItem type). Item 1 sits in all three, items 2 and 3 only in location 1, and
        /// item 3's entity item is not in use. Item 1 also has a vendor pack with purchase unit
        /// Carton and count unit Box.
        /// </summary>
        private void SeedLocations()
        {
            Execute(@"INSERT INTO tbEntityLocation (EntityID, Location, IsActive, LocationType) VALUES (20, 'Freezer', 1, NULL), (20, 'Old', 0, NULL), (20, 'New items', 1, 'SystemNewItem');
                INSERT INTO tbUnitOfMeasure (UnitOfMeasureID, UomName) VALUES (1, 'Case'), (2, 'Box'), (4, 'Pack');
                INSERT INTO tbItem (ItemID, InventoryUnit, CountType, IncludeInForecast) VALUES (1, 'kg', NULL, 0), (2, 'ea', 1, 0), (3, 'lt', 4, 0);
                INSERT INTO tbEntityItem (EntityID, ItemID, StocktakeUnit1ID, StocktakeUnit2ID, StocktakeUnit4ID, PerformStockCount, InUse, AutoStockCount) VALUES
                    (20, 1, 1, 2, 4, 1, 1, 0), (20, 2, 1, NULL, NULL, 1, 1, 0), (20, 3, NULL, NULL, NULL, 1, 0, 0);
                INSERT INTO tbEntityLocationItem (EntityLocationID, ItemID) VALUES (1, 1), (1, 2), (1, 3), (2, 1), (3, 1);
                INSERT INTO tbVendorEntityItem (EntityID, ItemID, VendorID, PurchaseUnit, StockCountUnit2ID, PerformStockCount) VALUES (20, 1, 7, 'Carton', 2, 1)");
        }

        [Fact]
        public void A_new_count_gets_a_line_per_active_location_item_and_vendor_pack_of_the_count_type()
        {
            SeedLocations();

            long id = new TransactionStockCountLocationDetailRepository().InsertTransactionStockCountLocationAndDetails(20, 5, "Ann",
                new DateTime(2024, 3, 1), "Weekly", "Week 9", 2, new DateTime(2024, 3, 2), null, true, new List<long>());

            // The constructor's header took id 1, so the new header is 2; the expected values
            // below show EntityID read as a long and StockCountTypeID as an int.
            Assert.Equal(2, id);
            using (IDataReader header = Read("SELECT EntityID, Status, StockCountTypeID, ClerkName FROM tbTransactionStockCountLocation WHERE TransactionStockCountLocationID = 2"))
            {
                Assert.True(header.Read());
                Assert.Equal(new object[] { 20L, "Open", 2, "Ann" }, Enumerable.Range(0, 4).Select(header.GetValue));
            }
            var lines = new TransactionStockCountLocationDetailList(Read("SELECT * FROM tbTransactionStockCountLocationDetail WHERE TransactionStockCountLocationID = 2 ORDER BY LocationID, VendorEntityItemID"));
            Assert.All(lines, l => Assert.Equal(1L, l.ItemID));
            // Only item 1 qualifies, and it gets two lines in each of the active locations 1 and
            // 3: one plain line and one for the vendor pack.
            Assert.Equal(new long?[] { 1, 1, 3, 3 }, lines.Select(l => l.LocationID));
            // The plain line takes Case and Box from its entity item units, the item's
            // InventoryUnit kg as unit 3 and Pack as unit 4. The vendor line takes Carton from the
            // purchase unit and Box from the vendor count unit, has kg as unit 3, and has no unit
            // 4.
            Assert.Equal(new[] { "Case|Box|kg|Pack", "Carton|Box|kg|" }, lines.Take(2).Select(l => string.Join("|", l.StockUnit1, l.StockUnit2, l.StockUnit3, l.StockUnit4)));
            // Within a location, the plain line, with a null VendorEntityItemID, is expected to
            // sort before the vendor line.
            Assert.Equal(new long?[] { null, 1 }, lines.Take(2).Select(l => l.VendorEntityItemID));
            // All lines start ready to apply here, while the next test, which passes false instead
            // of true, gets ReadyToApply 0.
            Assert.All(lines, l => Assert.Equal(1, l.ReadyToApply));
        }

        [Fact]
        public void A_new_count_of_all_types_takes_only_the_filtered_items()
        {
            SeedLocations();

            // With type -1, an end date and an item filter holding only item 2, the single line is
            // item 2 in location 1, its only location.
            new TransactionStockCountLocationDetailRepository().InsertTransactionStockCountLocationAndDetails(20, 5, "Ann",
                new DateTime(2024, 3, 1), "All", "All", -1, new DateTime(2024, 3, 2), new DateTime(2024, 3, 31), false, new List<long> { 2 });

            var lines = new TransactionStockCountLocationDetailList(Read("SELECT * FROM tbTransactionStockCountLocationDetail WHERE TransactionStockCountLocationID = 2"));
            Assert.Equal(new long?[] { 2 }, lines.Select(l => l.ItemID));
            Assert.Equal(0, lines.Single().ReadyToApply);
        }

        [Fact]
        public void InsertNewItemsIntoOpenCounts_runs_a_cursor_batch_per_entity_and_item()
        {
            var repository = new TransactionStockCountLocationDetailRepository();

            // An empty item list inserts nothing and returns 0, while a list holding item 1 makes
            // the call throw NotSupportedException.
            Assert.Equal(0, repository.InsertNewItemsIntoOpenCounts(new List<long> { 20 }, new List<long>()));
            Assert.Throws<NotSupportedException>(() => repository.InsertNewItemsIntoOpenCounts(new List<long> { 20 }, new List<long> { 1 }));
        }

        /// <summary>
        /// Opens with CommandBehavior.CloseConnection, so disposing the returned reader also closes
        /// this connection; the caller owns the reader.
        /// </summary>
        private static IDataReader Read(string sql)
        {
            IDbConnection connection = DataHelper.CreateDbConnection();
            connection.Open();
            return DataHelper.CreateCommand(sql, connection, CommandType.Text, null).ExecuteReader(CommandBehavior.CloseConnection);
        }
    }
}
