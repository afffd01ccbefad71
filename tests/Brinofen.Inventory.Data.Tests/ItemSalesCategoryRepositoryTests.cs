/*
 * Checks that GetBySalesItemDeptId keeps one department's categories and sorts them by SortCode,
 * then by name.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ItemSalesCategoryRepositoryTests : DatabaseTest
    {
        [Fact]
        public void GetBySalesItemDeptId_orders_the_departments_categories_by_sort_code_then_name()
        {
            Execute(@"INSERT INTO tbItemSalesCategory (ItemSalesCategoryID, SalesItemDeptID, SortCode, Name) VALUES
                (1, 5, 2, 'Burgers'), (2, 5, 1, 'Wraps'), (3, 5, 2, 'Bowls'), (4, 6, 0, 'Drinks')");

            var categories = new ItemSalesCategoryRepository(Session).GetBySalesItemDeptId(5);

            // In department 5, Wraps (sort 1) comes first, then Bowls before Burgers on the tied
            // sort 2. Department 7 has no rows.
            Assert.Equal(new[] { 2L, 3L, 1L }, categories.Select(c => c.Id));
            Assert.Empty(new ItemSalesCategoryRepository(Session).GetBySalesItemDeptId(7));
        }
    }
}
