/*
 * Checks the internal-use repository's totals for one item and for all items of an entity over a
 * period. The test seeds stock adjustments of several types, dates and entities to show the
 * filters. It also covers the empty-period case, where the two methods behave differently.
 */
using System;
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class InternalUseRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// The period runs from 1 to 8 March, and the tests show that 8 March itself is not
        /// counted.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 3, 1), End = new DateTime(2024, 3, 8);

        [Fact]
        public void Internal_use_totals_the_internal_use_adjustments_of_the_period()
        {
            Execute(@"INSERT INTO tbTransactionStockAdjust (EntityID, ItemID, ApplyDate, StockAdjustType, StockAdjust_Qty, StockAdjust_Amt) VALUES
                (10, 1, '2024-03-01', 'TRX_INTERNAL_USE_TYPE', 2, 3.5), (10, 1, '2024-03-07', 'TRX_INTERNAL_USE_TYPE', 1, 1.5), (10, 1, '2024-03-08', 'TRX_INTERNAL_USE_TYPE', 9, 9),
                (10, 1, '2024-03-02', 'TRX_SPOILAGE_TYPE', 9, 9), (10, 2, '2024-03-02', 'TRX_INTERNAL_USE_TYPE', 4, 2), (11, 1, '2024-03-02', 'TRX_INTERNAL_USE_TYPE', 9, 9)");
            var repository = new InternalUseRepository();

            // Item 1 sums the 1 March row (2, 3.5) and the 7 March row (1, 1.5) into 3 and 5. The
            // 8 March row, the spoilage row and entity 11's row are not counted.
            var item = (InternalUse)repository.GetItemInternalUse(10, 1, Start, End);
            Assert.Equal(new object[] { 10L, 1L, 3d, 5m }, new object[] { item.EntityID, item.ItemID, item.Quantity, item.Value });

            InternalUseList all = repository.GetAllItemInternalUse(10, Start, End);
            Assert.Equal(new long?[] { 1, 2 }, all.Select(u => u.ItemID).OrderBy(id => id));
            // Item 2 has a single internal-use row of quantity 4 on 2 March.
            Assert.Equal(4d, all.Single(u => u.ItemID == 2).Quantity);
        }

        [Fact]
        public void A_period_without_internal_use_gives_zero_for_an_item_and_no_list()
        {
            var repository = new InternalUseRepository();

            // With no rows, the single-item query still returns an object whose value is 0.
            Assert.Equal(0m, ((InternalUse)repository.GetItemInternalUse(10, 1, Start, End)).Value);
            // The all-items query returns null, not an empty list.
            Assert.Null(repository.GetAllItemInternalUse(10, Start, End));
        }
    }
}
