/*
 * Checks lookups by item id, and the selection of items flagged IncludeInForecast, over three
 * items seeded by the constructor.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ItemRepositoryTests : DatabaseTest
    {
        public ItemRepositoryTests()
        {
            Execute("INSERT INTO tbItem (ItemID, IncludeInForecast) VALUES (1, 1), (2, 0), (3, 1)");
        }

        [Fact]
        public void GetItemByItemID_returns_the_item_or_null()
        {
            var repository = new ItemRepository(Session);

            Assert.False(repository.GetItemByItemID(2).IncludeInForecast);
            Assert.True(repository.GetItemByItemID(3).IncludeInForecast);
            // No item 4 is seeded, so the lookup yields null rather than throwing.
            Assert.Null(repository.GetItemByItemID(4));
        }

        [Fact]
        public void GetItemsToForecast_returns_the_flagged_items()
        {
            // Items 1 and 3 have IncludeInForecast set; item 2 does not.
            Assert.Equal(new[] { 1L, 3L }, new ItemRepository(Session).GetItemsToForecast().Select(i => i.ItemID).OrderBy(id => id));
        }
    }
}
