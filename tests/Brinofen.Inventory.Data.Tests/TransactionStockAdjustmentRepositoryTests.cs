/*
 * Checks that stock adjustments are picked by entity, business day and spoilage type, and only for
 * items that have an entity item row for that entity. Of the six seeded adjustments, the purchase
 * row, the 2 March row, the entity 11 row and the item 3 row all drop out.
 */
using System;
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionStockAdjustmentRepositoryTests : DatabaseTest
    {
        [Fact]
        public void GetAdjustmentsByEntityAndBusinessDay_returns_the_spoilage_of_the_day_with_an_entity_item()
        {
            Execute(@"INSERT INTO tbEntityItem (EntityID, ItemID) VALUES (10, 1), (10, 2);
                INSERT INTO tbTransactionStockAdjust (EntityID, ItemID, BusinessDay, StockAdjustType) VALUES
                    (10, 1, '2024-03-01', 'TRX_SPOILAGE_TYPE'), (10, 2, '2024-03-01', 'TRX_SPOILAGE_TYPE'), (10, 3, '2024-03-01', 'TRX_SPOILAGE_TYPE'),
                    (10, 1, '2024-03-02', 'TRX_SPOILAGE_TYPE'), (10, 1, '2024-03-01', 'TRX_PURCHASE_TYPE'), (11, 1, '2024-03-01', 'TRX_SPOILAGE_TYPE')");

            var adjustments = new TransactionStockAdjustmentRepository(Session).GetAdjustmentsByEntityAndBusinessDay(10, new DateTime(2024, 3, 1)).ToList();

            // The expected ids 1 and 2 are the first two inserted rows, for items 1 and 2.
            Assert.Equal(new[] { 1L, 2L }, adjustments.Select(a => a.Id).OrderBy(id => id));
            Assert.All(adjustments, a => Assert.Equal(10L, a.EntityItem.EntityID));
        }
    }
}
