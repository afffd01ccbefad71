/*
 * Checks that the entity-sales-item repository returns, for one sales item, only the entity rows
 * marked in use. It seeds two sales items and several entity links through the shared database
 * fixture, then compares the entity ids it gets back.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class EntitySalesItemRepositoryTests : DatabaseTest
    {
        [Fact] // G1.25
        public void GetBySalesItem_returns_the_in_use_entity_rows_of_the_sales_item()
        {
            Execute(@"INSERT INTO tbSalesItem (SalesItemID, ItemCode) VALUES (500, 'BURGER'), (501, 'FRIES');
                INSERT INTO tbEntitySalesItem (EntitySalesItemID, EntityID, SalesItemID, InUse) VALUES
                (1, 10, 500, 1), (2, 11, 500, 0), (3, 12, 500, NULL), (4, 13, 500, 1), (5, 10, 501, 1)");

            var rows = new EntitySalesItemRepository(Session).GetBySalesItem(500);

            // Sales item 500 has links to entities 10 to 13. InUse 0 drops entity 11 and a NULL
            // InUse drops entity 12, which leaves 10 and 13; entity 10's link to item 501 does not
            // count. The ids are sorted first because the test does not rely on the row order.
            Assert.Equal(new[] { 10L, 13L }, rows.Select(r => r.EntityId).OrderBy(id => id));
        }
    }
}
