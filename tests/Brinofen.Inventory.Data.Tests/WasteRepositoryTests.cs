/*
 * Checks that waste totals sum only a store's spoilage adjustments within a half-open date range,
 * both for one item and for all items.
 */
using System;
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class WasteRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// One week, with 1 January included and 8 January excluded.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 1, 1), End = new DateTime(2024, 1, 8);

        public WasteRepositoryTests()
        {
            // For entity 1 item 10, the spoilage rows at Start and at 23:00 on the last day count:
            // 2 + 1.5 = 3.5 units and 5 + 3.75 = 8.75 in value. The row on End and the sampling
            // row do not count.
            Execute(@"INSERT INTO tbTransactionStockAdjust (EntityID, ItemID, ApplyDate, StockAdjustType, StockAdjust_Qty, StockAdjust_Amt) VALUES
                (1, 10, '2024-01-01', 'TRX_SPOILAGE_TYPE', 2, 5), (1, 10, '2024-01-07 23:00', 'TRX_SPOILAGE_TYPE', 1.5, 3.75),
                (1, 10, '2024-01-08', 'TRX_SPOILAGE_TYPE', 9, 90), (1, 10, '2024-01-03', 'TRX_SAMPLING_TYPE', 4, 40),
                (1, 20, '2024-01-02', 'TRX_SPOILAGE_TYPE', 1, 0.5), (2, 10, '2024-01-02', 'TRX_SPOILAGE_TYPE', 7, 70)");
        }

        [Fact]
        public void GetItemWaste_and_GetAllItemWaste_total_the_spoilage_of_the_period()
        {
            var repository = new WasteRepository();

            var item = (Waste)repository.GetItemWaste(1, 10, Start, End);
            var all = repository.GetAllItemWaste(1, Start, End);

            Assert.Equal((1L, 10L, 3.5, 8.75m), (item.EntityID.Value, item.ItemID.Value, item.Quantity.Value, item.Value.Value));
            Assert.Equal(new[] { (10L, 3.5, 8.75m), (20L, 1.0, 0.5m) }, all.Select(w => (w.ItemID.Value, w.Quantity.Value, w.Value.Value)).OrderBy(w => w.Item1));
        }

        [Fact]
        public void Without_spoilage_the_item_has_zeros_and_the_entity_no_list()
        {
            var repository = new WasteRepository();

            var item = (Waste)repository.GetItemWaste(3, 10, Start, End);

            Assert.Equal((0.0, 0m), (item.Quantity.Value, item.Value.Value));
            // With no spoilage for the store, a single item gets zeros while the all-items list is
            // null.
            Assert.Null(repository.GetAllItemWaste(3, Start, End));
        }
    }
}
