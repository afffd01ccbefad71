/*
 * Checks EntityItemClassRepository: fetching an entity's record of an item class, and computing
 * the weighted average cost of a class's in-use items on a date from stock counts and spoilage
 * adjustments.
 */
using System;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class EntityItemClassRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Date = new DateTime(2024, 1, 31);

        public EntityItemClassRepositoryTests()
        {
            Execute(@"INSERT INTO tbItemClass (ItemClassID, Description) VALUES (7, 'Dairy'), (8, 'Produce');
                INSERT INTO tbEntityItemClass (EntityID, ItemClassID) VALUES (1, 7), (2, 7), (1, 8);
                INSERT INTO tbItem (ItemID, ItemClassId, IncludeInForecast) VALUES (10, 7, 0), (20, 7, 0), (30, 8, 0), (40, 7, 0);
                INSERT INTO tbEntityItem (EntityID, ItemID, InUse) VALUES (1, 10, 1), (1, 20, 1), (1, 30, 1), (1, 40, 0);
                INSERT INTO tbTransactionStockCount (EntityID, ItemID, ApplyDate, Inventory_qty, Inventory_amt) VALUES
                (1, 10, '2024-01-05', 10, 25), (1, 10, '2024-01-20', 8, 24), (1, 20, '2024-01-10', 4, 7),
                (1, 30, '2024-01-10', 1, 50), (1, 40, '2024-01-10', 100, 1000), (2, 10, '2024-01-10', 5, 500);
                INSERT INTO tbTransactionStockAdjust (EntityID, ItemID, ApplyDate, StockAdjustType, StockAdjust_Qty, StockAdjust_Amt) VALUES
                (1, 10, '2024-01-25', 'TRX_SPOILAGE_TYPE', -2, -6), (1, 10, '2024-02-02', 'TRX_SPOILAGE_TYPE', -5, -15)");
        }

        [Fact]
        public void GetEntityItemClass_returns_the_entity_record_of_the_item_class()
        {
            // The arguments are class, then entity. The record for entity 1 and class 8 was
            // inserted third, hence id 3, and entity 2 has no class 8 record.
            var record = new EntityItemClassRepository(Session).GetEntityItemClass(8, 1);

            Assert.Equal(3, record.Id);
            Assert.Equal("Produce", record.ItemClass.Description);
            Assert.Null(new EntityItemClassRepository(Session).GetEntityItemClass(8, 2));
        }

        [Fact]
        public void GetWACOfEntityItemsForItemClass_divides_stock_value_by_stock_count_of_the_in_use_items()
        {
            // Item 10's latest count up to Date (8 units, 24) plus its earlier spoilage (-2, -6),
            // together with item 20's count (4, 7), gives (24 + 7 - 6) / (8 + 4 - 2) = 25 / 10 =
            // 2.5. Item 40 is not in use, and the adjustment after Date is ignored.
            Assert.Equal(2.5m, new EntityItemClassRepository(Session).GetWACOfEntityItemsForItemClass(1, 7, Date));
        }

        [Fact]
        public void GetWACOfEntityItemsForItemClass_is_zero_without_stock()
        {
            // With no count on or before the date, the result is 0 rather than a division by zero.
            Assert.Equal(0m, new EntityItemClassRepository(Session).GetWACOfEntityItemsForItemClass(1, 7, new DateTime(2024, 1, 1), null));
        }
    }
}
