/*
 * Checks two queries of TransactionItemBOMMakeRepository: the makes of an entity inside a time
 * window, and the location items of an entity that also have an entity item.
 */
using System;
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionItemBOMMakeRepositoryTests : DatabaseTest
    {
        [Fact] // G2.18
        public void GetDailyPullByTradingDateRange_returns_the_makes_of_the_period()
        {
            // Makes 1 and 3 sit on either side of the 06:00 start, and make 2 lies exactly on the
            // 06:00 end. Make 4 is at entity 6, and make 5 is item 2 one minute before the end.
            Execute(@"INSERT INTO tbTransactionItemBOMMake (TransactionItemBOMMakeId, EntityID, ItemID, TransactionTime)
                VALUES (1, 5, 1, '2024-01-02 06:00'), (2, 5, 1, '2024-01-03 06:00'), (3, 5, 1, '2024-01-02 05:59'), (4, 6, 1, '2024-01-02 07:00'), (5, 5, 2, '2024-01-03 05:59')");

            var makes = new TransactionItemBOMMakeRepository(Session)
                .GetDailyPullByTradingDateRange(5, new DateTime(2024, 1, 2, 6, 0, 0), new DateTime(2024, 1, 3, 6, 0, 0));

            // Only 1 and 5 remain, so the start is inclusive, the end exclusive, and the item
            // plays no part.
            Assert.Equal(new[] { 1L, 5L }, makes.Select(m => m.Id).OrderBy(id => id));
        }

        [Fact] // G2.19
        public void GetLocationItemsByEntityId_returns_location_items_with_an_entity_item()
        {
            // Entity 5 has an entity item only for item 1, so location item 2 (item 2) has no
            // match. Location item 3 belongs to entity 6.
            Execute(@"INSERT INTO tbEntityItem (EntityID, ItemID, InUse) VALUES (5, 1, 1), (6, 1, 1);
                INSERT INTO tbLocationItem (LocationItemID, EntityID, ItemID) VALUES (1, 5, 1), (2, 5, 2), (3, 6, 1)");

            var items = new TransactionItemBOMMakeRepository(Session).GetLocationItemsByEntityId(5);

            Assert.Equal(1L, Assert.Single(items).Id);
            // EntityItem is loaded on the result, and it holds item 1.
            Assert.Equal(1L, items[0].EntityItem.ItemID);
        }
    }
}
