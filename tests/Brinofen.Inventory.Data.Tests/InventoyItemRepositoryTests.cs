/*
 * Checks that the inventory-item repository can add, replace and remove an item's product-cost
 * classification link. The constructor gives item 2 a Food link and leaves item 1 without one. A
 * helper reloads the item from a cleared session after each change, so every assertion reads what
 * was saved.
 */
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class InventoyItemRepositoryTests : DatabaseTest
    {
        public InventoyItemRepositoryTests()
        {
            Execute(@"INSERT INTO tbItem (ItemID, IncludeInForecast) VALUES (1, 0), (2, 0);
                INSERT INTO tbProductCostClassification (ProductCostClassificationID, Name) VALUES (1, 'Food'), (2, 'Paper');
                INSERT INTO tbItemProductCostClassificiation (ItemID, ProductCostClassificationID) VALUES (2, 1)");
        }

        /// <summary>
        /// Clearing the session forces a fresh load instead of a cached entity. The
        /// null-conditional access returns null when the item has no link.
        /// </summary>
        private long? ClassificationOf(long itemId)
        {
            Session.Clear();
            return Session.Get<InventoryItem>(itemId).InventoryItemProductCostClassification?.ProductCostClassification.ProductCostClassificationID;
        }

        [Fact]
        public void ChangeProductCostClassification_sets_changes_and_clears_the_classification()
        {
            var repository = new InventoyItemRepository(Session);

            // Item 1 gets a new link to Paper, and item 2's existing Food link is replaced by
            // Paper.
            repository.ChangeProductCostClassification(1, Session.Get<ProductCostClassification>(2L));
            repository.ChangeProductCostClassification(2, Session.Get<ProductCostClassification>(2L));
            Assert.Equal(2L, ClassificationOf(1));
            Assert.Equal(2L, ClassificationOf(2));

            // Passing null removes item 2's link and leaves item 1's link in place.
            repository.ChangeProductCostClassification(2, null);
            Assert.Null(ClassificationOf(2));
            Assert.Equal(2L, ClassificationOf(1));
            // Item 3 does not exist, and the call with null is expected to finish without an
            // exception.
            repository.ChangeProductCostClassification(3, null);
        }
    }
}
