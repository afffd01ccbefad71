/*
 * Tests the stock count repository on a seed of five count rows. Item 10 of entity 1 is counted on
 * 5, 12 and 19 January, and the 19 January row has business day 12 January. Item 20 has an empty
 * count on 5 January, and one row belongs to entity 2. The tests read single rows, lists and sums
 * by date, overwrite variances and counts, and read each change back through the Row helper.
 */
using System;
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionStockCountRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Jan5 = new DateTime(2024, 1, 5), Jan12 = new DateTime(2024, 1, 12), Jan19 = new DateTime(2024, 1, 19);

        public TransactionStockCountRepositoryTests()
        {
            Execute(@"INSERT INTO tbTransactionStockCount (TransactionStockCountID, EntityID, ItemID, ApplyDate, BusinessDay, TransactionStockCountLocationID,
                Inventory_qty, Inventory_amt, Adjust_qty, Adjust_amt, ApplyAdjust_qty, ApplyAdjust_amt, StockCount, UnitCost, Modified) VALUES
                (1, 1, 10, '2024-01-05', '2024-01-05', 100, 10, 25, 1, 2.5, 0.5, 1.25, 10, 2.5, 0),
                (2, 1, 20, '2024-01-05', '2024-01-05', 100, 0, 0, -1, -3, 0, 0, 0, 3, 0),
                (3, 1, 10, '2024-01-12', '2024-01-12', 101, 12, 30, 2, 5, 1, 2.5, 12, 2.5, 1),
                (4, 1, 10, '2024-01-19', '2024-01-12', 102, 9, 22.5, -3, -7.5, -1, -2.5, 9, 2.5, 0),
                (5, 2, 10, '2024-01-08', '2024-01-08', 103, 50, 100, 0, 0, 0, 0, 50, 2, 0);
                INSERT INTO tbEntityItem (EntityID, ItemID, InventoryUnitCost, ReportingUnitID) VALUES (1, 10, 2.5, 5), (1, 20, 3, NULL)");
        }

        /// <summary>
        /// Reads without checking that a row exists, so it is only called with ids that the
        /// constructor seeds.
        /// </summary>
        private static TransactionStockCount Row(long id)
        {
            using (var reader = TransactionStockCountRepository.SelectTransactionStockCount_Reader(id))
            {
                reader.Read();
                return new TransactionStockCount(reader);
            }
        }

        [Fact]
        public void GetApplyDateList_returns_the_distinct_apply_dates_in_the_range()
        {
            // 5 January appears once although two rows have it. 19 January, which is both the
            // range end and row 4's apply date, is not returned.
            var dates = new TransactionStockCountRepository().GetApplyDateList(1, new DateTime(2024, 1, 1), Jan19);

            Assert.Equal(new DateTime?[] { Jan5, Jan12 }, dates.Select(d => d.ApplyDate));
        }

        [Fact]
        public void CheckCountExists_tells_whether_a_count_is_in_the_range()
        {
            var repository = new TransactionStockCountRepository();

            // A range from 6 to 13 January holds the 12 January count; ending the range on 12
            // January finds nothing, so the end date is not included.
            Assert.True(repository.CheckCountExists(1, Jan5.AddDays(1), Jan12.AddDays(1)));
            Assert.False(repository.CheckCountExists(1, Jan5.AddDays(1), Jan12));
        }

        [Fact]
        public void GetForApplyDate_and_GetFromDate_return_the_count_rows()
        {
            var repository = new TransactionStockCountRepository();

            var atDate = repository.GetForApplyDate(1, Jan5);
            var fromDate = repository.GetFromDate(1, 10, Jan12);

            // Both items counted on 5 January come back, with item 10 first carrying row 1's 25
            // and 1.25.
            Assert.Equal(new long?[] { 10, 20 }, atDate.Select(c => c.ItemID));
            Assert.Equal((25m, 1.25m), (atDate[0].Inventory_amt.Value, atDate[0].ApplyAdjust_amt.Value));
            Assert.Equal(new long?[] { 3, 4 }, fromDate.Select(c => c.TransactionStockCountID).OrderBy(id => id));
        }

        [Fact]
        public void The_next_the_exact_and_the_most_recent_count_of_an_item()
        {
            var repository = new TransactionStockCountRepository();

            // After 5 January the next count is row 3, on 12 January. Read by that date, the
            // result is row 3's 12, not row 4's 9, although both rows have business day 12
            // January. Between 5 and 19 January the most recent count is also row 3.
            Assert.Equal(3, repository.GetNextTransactionStockCount(1, 10, Jan5).TransactionStockCountID);
            Assert.Equal(12.0, repository.GetByEntityIDItemIDAdjustDate(1, 10, Jan12).Inventory_qty);
            Assert.Equal(3, repository.GetMostRecentStockCountForDateRange(1, 10, Jan5, Jan19).TransactionStockCountID);
        }

        [Fact]
        public void Without_a_matching_count_the_single_reads_return_null()
        {
            var repository = new TransactionStockCountRepository();

            // No count follows 19 January, none is dated 20 January, and count sheet 100 holds no
            // item 30.
            Assert.Null(repository.GetNextTransactionStockCount(1, 10, Jan19));
            Assert.Null(repository.GetByEntityIDItemIDAdjustDate(1, 10, Jan19.AddDays(1)));
            Assert.Null(repository.GetByTransactionStockCountLocationIDItemID(100, 30, null));
        }

        [Fact]
        public void GetByTransactionStockCountLocationIDItemID_returns_the_item_row_of_the_count_sheet()
        {
            var count = new TransactionStockCountRepository().GetByTransactionStockCountLocationIDItemID(101, 10, null);

            Assert.Equal((3L, 12.0, 30m, 2.5m, true), (count.TransactionStockCountID.Value, count.StockCount.Value, count.Inventory_amt.Value, count.UnitCost.Value, count.Modified.Value));
        }

        [Fact]
        public void UpdateStockCountVariances_and_AdjustStockCountVariances_overwrite_the_variances()
        {
            var repository = new TransactionStockCountRepository();

            // The read-back shows the argument order as amount, quantity, apply amount, apply
            // quantity.
            Assert.Equal(1, repository.UpdateStockCountVariances(1, 4m, 1.5, 2m, 0.75));
            Assert.Equal(1, repository.AdjustStockCountVariances(3, -1m, -0.5));

            var one = Row(1);
            var three = Row(3);
            Assert.Equal((4m, 1.5, 2m, 0.75), (one.Adjust_amt.Value, one.Adjust_qty.Value, one.ApplyAdjust_amt.Value, one.ApplyAdjust_qty.Value));
            // AdjustStockCountVariances replaced only the Adjust pair; row 3's seeded apply
            // variances of 2.5 and 1 are unchanged.
            Assert.Equal((-1m, -0.5, 2.5m, 1.0), (three.Adjust_amt.Value, three.Adjust_qty.Value, three.ApplyAdjust_amt.Value, three.ApplyAdjust_qty.Value));
        }

        [Fact]
        public void TransactionStockCountUpdate_revalues_the_recount_at_the_old_unit_cost_and_adds_the_variance()
        {
            // The recount of 15 is valued at 2.5, the 30 / 12 of the old row, giving 37.5. The
            // variance arguments 5 (amount) and 3 (quantity) are added to both pairs: Adjust
            // becomes 5 + 5 = 10 and 2 + 3 = 5, and ApplyAdjust becomes 2.5 + 5 = 7.5 and 1 + 3 =
            // 4. The apply date moves to 13 January.
            var updated = new TransactionStockCountRepository().TransactionStockCountUpdate(1, 10, 101, Jan12.AddDays(1), 15, 1, 2, 3, 4, 5, 3, 14, true, false, null);

            var count = Row(3);
            Assert.Equal(2, updated);
            Assert.Equal((37.5m, 15.0, 15.0, 14.0, false, Jan12.AddDays(1)), (count.Inventory_amt.Value, count.Inventory_qty.Value, count.StockCount.Value, count.CountTimeQty.Value, count.Modified.Value, count.ApplyDate.Value));
            Assert.Equal((1.0, 2.0, 3.0, 4.0), (count.StockOnHand1.Value, count.StockOnHand2.Value, count.StockOnHand3.Value, count.StockOnHand4.Value));
            Assert.Equal((10m, 5.0, 7.5m, 4.0), (count.Adjust_amt.Value, count.Adjust_qty.Value, count.ApplyAdjust_amt.Value, count.ApplyAdjust_qty.Value));
        }

        [Fact]
        public void TransactionStockCountUpdate_of_an_empty_count_values_it_at_the_entity_item_cost_and_without_the_flag_keeps_the_variance()
        {
            // Row 2 holds a quantity of 0, so the recount of 6 is valued at 3, giving 18. With the
            // first flag false, the seeded variances -3, -1, 0 and 0 stay. The second flag, true
            // here and false in the previous test, shows up as Modified.
            new TransactionStockCountRepository().TransactionStockCountUpdate(1, 20, 100, Jan5, 6, 6, 0, 0, 0, 5, 3, 6, false, true, null);

            var count = Row(2);
            Assert.Equal((18m, 6.0, true), (count.Inventory_amt.Value, count.Inventory_qty.Value, count.Modified.Value));
            Assert.Equal((-3m, -1.0, 0m, 0.0), (count.Adjust_amt.Value, count.Adjust_qty.Value, count.ApplyAdjust_amt.Value, count.ApplyAdjust_qty.Value));
        }

        [Fact]
        public void InventoryTestCountByBusinessDay_sums_the_variances_and_InventoryTestCountByApplyDate_reads_the_count()
        {
            var repository = new TransactionStockCountRepository();

            // Rows 3 and 4 share business day 12 January, so their variances are summed. Adjust
            // becomes 2 - 3 = -1 and 5 - 7.5 = -2.5, and ApplyAdjust becomes 1 - 1 = 0 and 2.5 -
            // 2.5 = 0.
            var variance = repository.InventoryTestCountByBusinessDay(1, 10, Jan12);
            var count = repository.InventoryTestCountByApplyDate(1, 10, Jan5);

            Assert.Equal((-1.0, -2.5m, 0.0, 0m), (variance.Adjust_qty.Value, variance.Adjust_amt.Value, variance.ApplyAdjust_qty.Value, variance.ApplyAdjust_amt.Value));
            Assert.Equal((10.0, 25m, 1.0, 2.5m), (count.Inventory_qty.Value, count.Inventory_amt.Value, count.Adjust_qty.Value, count.Adjust_amt.Value));
            // No row has business day 19 January (row 4 only has it as its apply date), so the
            // result is null.
            Assert.Null(repository.InventoryTestCountByBusinessDay(1, 10, Jan19));
        }

        [Fact]
        public void GetStockCountHistoryDataByApplyDate_reports_the_last_applied_count_sheet_up_to_the_end_date()
        {
            // Sheets 100 to 102 are applied on 5, 12 and 19 January. Sheet 101 counts item 10 in
            // two locations, 7 and 5, with stock on hand 2 and 1.
            Execute(@"INSERT INTO tbEntity (EntityID, Entity) VALUES (1, 'Store 1');
                INSERT INTO tbItem (ItemID, ItemCode, Description, InventoryUnit, StocktakeGroupID, SubGroupID, IncludeInForecast) VALUES (10, 'FLR', 'Flour', 'kg', 1, NULL, 0);
                INSERT INTO tbStockTakeGroup (StockTakeGroupID, StockTakeGroup) VALUES (1, 'Dry goods');
                INSERT INTO tbUnitOfMeasure (UnitOfMeasureID, UomName) VALUES (5, 'Bag');
                INSERT INTO tbTransactionStockCountLocation (TransactionStockCountLocationID, EntityID, ApplyDate) VALUES
                (100, 1, '2024-01-05'), (101, 1, '2024-01-12'), (102, 1, '2024-01-19');
                INSERT INTO tbTransactionStockCountLocationDetail (TransactionStockCountLocationID, LocationID, ItemID, Apply, StockCount, StockOnHand1, StockUnit1) VALUES
                (100, 1, 10, 1, 10, 1, 'Bag'), (101, 1, 10, 1, 7, 2, 'Bag'), (101, 2, 10, 1, 5, 1, 'Bag'), (102, 1, 10, 1, 9, 3, 'Bag')");

            // From 5 to 15 January the last applied sheet is 101, so a single row comes back.
            var rows = new TransactionStockCountRepository().GetStockCountHistoryDataByApplyDate(1, Jan5, Jan12.AddDays(3), null);

            var row = Assert.Single(rows);
            Assert.Equal(("Inside", "Store 1", "Dry goods", "Not Set", "FLR", "Flour", "Bag"), (row.WithinPeriod, row.Entity, row.StockTakeGroup, row.ItemSubGroup, row.ItemCode, row.ItemName, row.ReportingUnit));
            // ClosingStock is 7 + 5 = 12 and StockOnHand1 is 2 + 1 = 3 across the two locations.
            // Closing_Value 30 is 12 at a unit cost of 2.5, and Modified matches row 3.
            Assert.Equal((Jan12, 3.0, 12.0, 30m, 2.5m, true), (row.ApplyDate.Value, row.StockOnHand1.Value, row.ClosingStock.Value, row.Closing_Value.Value, row.InvUnitCost.Value, row.Modified.Value));
        }

        [Fact]
        public void UpdateTransactionStockCount_overwrites_the_row_that_SelectTransactionStockCount_Reader_reads()
        {
            // Returns the one row updated. The read-back places 12 January as both apply date and
            // business day and 5 January as the original apply date.
            Assert.Equal(1, TransactionStockCountRepository.UpdateTransactionStockCount(5, 2, "2024", Jan5, Jan19, 1, 10, 40, 1.5m, 0.5, 80m, 40,
                Jan12, Jan12, 7, "Ann", Jan5, 1, 2, 3, "Case", "Box", "Each", 103, Jan12, 0.25, 0.5m, 39, 2m, true, Jan5, 4, "Bag"));

            var count = Row(5);
            Assert.Equal(("2024", "Ann", "Bag", 40.0, 80m, 39.0, true), (count.FiscalYear, count.ClerkName, count.StockUnit4, count.StockCount.Value, count.Inventory_amt.Value, count.CountTimeQty.Value, count.Modified.Value));
            Assert.Equal((Jan12, Jan12, Jan5, 1), (count.ApplyDate.Value, count.BusinessDay.Value, count.OriginalApplyDate.Value, count.PeriodNo.Value));
        }
    }
}
