/*
 * Checks the two recipe lookups of SalesItemRecipeRepository against five recipe rows seeded
 * before each test. One lookup finds the lines of a sales item, and the other finds the distinct
 * sales items that use an ingredient item.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class SalesItemRecipeRepositoryTests : DatabaseTest
    {
        public SalesItemRecipeRepositoryTests()
        {
            // Sales item 11 uses item 2 on two rows (3 and 5), so the ingredient query has a
            // duplicate to drop.
            Execute(@"INSERT INTO tbSalesItemRecipe (SalesItemRecipeID, SalesItemID, ItemID)
                VALUES (1, 10, 1), (2, 10, 2), (3, 11, 2), (4, 12, 3), (5, 11, 2)");
        }

        [Fact]
        public void GetBySalesItemId_returns_the_recipe_lines_of_the_sales_item()
        {
            var recipes = new SalesItemRecipeRepository(Session).GetBySalesItemId(10);

            // Sales item 10 owns rows 1 and 2; the ids are sorted first, because the return order
            // is not part of the check.
            Assert.Equal(new[] { 1L, 2L }, recipes.Select(r => r.Id).OrderBy(id => id));
            Assert.All(recipes, r => Assert.Equal(10L, r.SalesItemId));
        }

        [Fact]
        public void ListSalesItemIdsByItemIngredient_returns_each_sales_item_using_the_item_once()
        {
            var repository = new SalesItemRecipeRepository(Session);

            // Item 2 appears on rows of sales items 10 and 11, with 11 twice, yet each comes back
            // once, in the order 10 then 11. Item 4 is on no row, which gives an empty list rather
            // than null.
            Assert.Equal(new[] { 10L, 11L }, repository.ListSalesItemIdsByItemIngredient(2));
            Assert.Empty(repository.ListSalesItemIdsByItemIngredient(4));
        }
    }
}
