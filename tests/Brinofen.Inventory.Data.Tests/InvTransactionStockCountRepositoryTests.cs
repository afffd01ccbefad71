/*
 * Tests the stock-count repository's tolerance check, row lookups and count-and-cost queries on
 * one shared seed. The seed has counts of several types and statuses spread across January to
 * March. The range constant and that seed decide which location each query picks. A culture test
 * repeats one query with a comma as the decimal separator.
 */
using System;
using System.Linq;
using Brinofen.Common.Utils;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class InvTransactionStockCountRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// The range runs from 1 February to 5 March. It contains locations 40 (1 March) and 41 (29
        /// February) but not 42 (31 January) or 43 (10 March).
        /// </summary>
        private static readonly DateTimeRange FebruaryMarch = new DateTimeRange(new DateTime(2024, 2, 1), new DateTime(2024, 3, 5));
        private readonly InvTransactionStockCountRepository repository;

        public InvTransactionStockCountRepositoryTests()
        {
            repository = new InvTransactionStockCountRepository(Session);
            // Locations 40 to 43 belong to entity 1 and 44 to entity 2. Location 40 has count type
            // 2 and locations 41 to 44 have type 4. Location 43 is still Open, and the others are
            // Applied.
            Execute(@"INSERT INTO tbTransactionStockCountLocation (TransactionStockCountLocationID, EntityID, StockCountName, StockCountTypeID, Status, ApplyDate) VALUES
                    (40, 1, 'Weekly', 2, 'Applied', '2024-03-01 00:00:00'), (41, 1, 'February', 4, 'Applied', '2024-02-29 00:00:00'),
                    (42, 1, 'January', 4, 'Applied', '2024-01-31 00:00:00'), (43, 1, 'March', 4, 'Open', '2024-03-10 00:00:00'),
                    (44, 2, 'February', 4, 'Applied', '2024-02-29 00:00:00');
                INSERT INTO tbTransactionStockCount (TransactionStockCountLocationID, EntityID, ItemID, ApplyDate, StockCount, UnitCost, ApplyAdjust_qty, Inventory_qty) VALUES
                    (40, 1, 100, '2024-03-01 00:00:00', 8, 2.5, 3, 10), (40, 1, 101, '2024-03-01 00:00:00', 9.5, 1.2, 0.5, 10),
                    (41, 1, 100, '2024-02-29 00:00:00', 6, 2, -2, 10), (41, 1, 101, '2024-02-29 00:00:00', 4, 1, 0, 10),
                    (42, 1, 100, '2024-01-31 00:00:00', 7, 1.5, 5, 10), (43, 1, 100, '2024-03-10 00:00:00', 1, 9, 0, 10),
                    (44, 2, 100, '2024-02-29 00:00:00', 3, 3, 9, 10)");
        }

        [Fact]
        public void CheckVarianceExceedTolerance_lists_the_locations_past_the_tolerance_of_any_or_one_count_type()
        {
            // With tolerance 10, count type 0 returns both in-range locations, 40 and 41.
            Assert.Equal(new[] { 40L, 41L }, repository.CheckVarianceExceedTolerance(1, FebruaryMarch, 10, 0).Select(v => v.StockCountLocationID).OrderBy(id => id));
            // Count type 4 keeps only location 41, because location 40 has type 2.
            var monthly = repository.CheckVarianceExceedTolerance(1, FebruaryMarch, 10, 4).Single();
            Assert.Equal("February", monthly.StockCountName);
            Assert.Equal(1, monthly.EntityID);
            // A tolerance of 40 leaves no location past it.
            Assert.Empty(repository.CheckVarianceExceedTolerance(1, FebruaryMarch, 40, 0));
        }

        [Fact]
        public void Stock_count_rows_of_the_range_ends_or_of_a_location_in_the_last_90_days()
        {
            // The range 29 February to 1 March gives the two item rows of location 40 and the two
            // of location 41, four in all. Entity 2's location 44 on the same day is left out.
            var ends = repository.GetStockCountByEntityAndRange(1, new DateTimeRange(new DateTime(2024, 2, 29), new DateTime(2024, 3, 1)));
            Assert.Equal(4, ends.Count());
            Assert.All(ends, c => Assert.Equal(1, c.EntityID));

            // Location 41 (29 February) is 15 days before 15 March, so both of its rows are
            // returned.
            var recent = repository.GetByStockCountLocationId(41, 1, new DateTime(2024, 3, 15));
            Assert.Equal(2, recent.Count());
            Assert.All(recent, c => Assert.Equal(41, c.TransactionStockCountLocationID));
            // Location 42 (31 January) is more than 90 days before 1 June, so nothing is returned.
            Assert.Empty(repository.GetByStockCountLocationId(42, 1, new DateTime(2024, 6, 1)));
        }

        [Fact]
        public void Count_and_cost_come_from_the_latest_count_in_range_of_any_or_one_type_or_the_last_monthly_count()
        {
            // Location 40 on 1 March is the latest count of any type in the range, which gives 8
            // at 2.5 and 9.5 at 1.2.
            Assert.Equal(new[] { "100:8:2.5", "101:9.5:1.2" }, Rows(repository.GetCountAndCostByEntityAndRange(1, FebruaryMarch)));
            // Limited to type 4, the latest count is location 41, which gives 6 at 2 and 4 at 1.
            Assert.Equal(new[] { "100:6:2", "101:4:1" }, Rows(repository.GetCountAndCostByEntityAndRangeAndCountType(1, FebruaryMarch, 4)));
            // As of 15 March, location 41 is used, not the Open location 43 dated 10 March.
            Assert.Equal(new[] { "100:6:2", "101:4:1" }, Rows(repository.GetMonthlyCountAndCostByEntityAndRange(1, new DateTime(2024, 3, 15))));
            // As of 15 February, the last monthly count is location 42 from 31 January, which
            // counted only item 100.
            Assert.Equal(new[] { "100:7:1.5" }, Rows(repository.GetMonthlyCountAndCostByEntityAndRange(1, new DateTime(2024, 2, 15))));
        }

        private static string[] Rows(System.Collections.Generic.IEnumerable<Brinofen.Inventory.BusinessObjects.CountWithCost> counts)
        {
            // Formatting with the invariant culture keeps "." as the decimal mark, and sorting by
            // item id makes the result independent of row order.
            return counts.OrderBy(c => c.ItemId).Select(c => FormattableString.Invariant($"{c.ItemId}:{c.Count}:{c.UnitCost}")).ToArray();
        }

        [Fact]
        public void CheckVarianceExceedTolerance_holds_under_a_comma_decimal_culture()
        {
            // Under de-DE the tolerance check must still find no location past 40, the same as in
            // the invariant test.
            InCulture("de-DE", () => Assert.Empty(repository.CheckVarianceExceedTolerance(1, FebruaryMarch, 40, 0)));
        }
    }
}
