/*
 * Checks SamplingRepository's sums of sampling stock adjustments, for one item and for all items
 * of an entity, over a date range. The seed mixes in a spoilage row, another entity and a row at
 * the end bound, so each filter is seen to drop a row.
 */
using System;
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class SamplingRepositoryTests : DatabaseTest
    {
        private readonly SamplingRepository repository = new SamplingRepository();
        private readonly DateTime start = new DateTime(2024, 3, 1);
        private readonly DateTime end = new DateTime(2024, 3, 8);

        public SamplingRepositoryTests()
        {
            // The March 8 midnight row sits exactly on the end bound. The spoilage row has another
            // adjustment type, and the last row belongs to entity 6.
            Execute(@"INSERT INTO tbTransactionStockAdjust (EntityID, ItemID, ApplyDate, StockAdjustType, StockAdjust_Qty, StockAdjust_Amt) VALUES
                (5, 9, '2024-03-01 00:00:00', 'TRX_SAMPLING_TYPE', 1.5, 3),
                (5, 9, '2024-03-07 23:00:00', 'TRX_SAMPLING_TYPE', 2, 4.25),
                (5, 9, '2024-03-08 00:00:00', 'TRX_SAMPLING_TYPE', 10, 20),
                (5, 9, '2024-03-02 00:00:00', 'TRX_SPOILAGE_TYPE', 10, 20),
                (5, 10, '2024-03-03 00:00:00', 'TRX_SAMPLING_TYPE', 1, 2),
                (6, 9, '2024-03-03 00:00:00', 'TRX_SAMPLING_TYPE', 10, 20)");
        }

        [Fact]
        public void Sampling_sums_the_sampling_adjustments_of_the_period()
        {
            // The result is cast because GetItemSampling returns it under another declared type.
            var item = (Sampling)repository.GetItemSampling(5, 9, start, end);
            var all = repository.GetAllItemSampling(5, start, end).OrderBy(s => s.ItemID).ToList();

            Assert.Equal(5L, item.EntityID);
            Assert.Equal(9L, item.ItemID);
            // 1.5 + 2 = 3.5 and 3 + 4.25 = 7.25. The March 1 midnight row counts and the March 8
            // midnight row does not, so the start is inclusive and the end exclusive.
            Assert.Equal(3.5, item.Quantity);
            Assert.Equal(7.25m, item.Value);
            // There is one entry per item: item 9 at 7.25 and item 10 at 2.
            Assert.Equal(new long?[] { 9, 10 }, all.Select(s => s.ItemID));
            Assert.Equal(new decimal?[] { 7.25m, 2m }, all.Select(s => s.Value));
        }

        [Fact]
        public void Without_sampling_an_item_has_zero_and_the_entity_no_list()
        {
            var item = (Sampling)repository.GetItemSampling(7, 9, start, end);

            // An entity with no sampling still gets an item object, with zero quantity and value.
            Assert.Equal(0d, item.Quantity);
            Assert.Equal(0m, item.Value);
            // The entity list, by contrast, is null and not empty, so callers must check for null.
            Assert.Null(repository.GetAllItemSampling(7, start, end));
        }
    }
}
