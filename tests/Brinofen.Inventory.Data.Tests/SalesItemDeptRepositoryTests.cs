/*
 * Checks that GetAllDept sorts by SortCode, then by name: Drinks (1) comes first, then Desserts
 * before Food on the tied sort 2, giving ids 2, 3, 1.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class SalesItemDeptRepositoryTests : DatabaseTest
    {
        [Fact]
        public void GetAllDept_orders_by_sort_code_then_name()
        {
            Execute("INSERT INTO tbSalesItemDept (SalesItemDeptID, Name, SortCode) VALUES (1, 'Food', 2), (2, 'Drinks', 1), (3, 'Desserts', 2)");

            var departments = new SalesItemDeptRepository(Session).GetAllDept();

            Assert.Equal(new[] { 2L, 3L, 1L }, departments.Select(d => d.Id));
            Assert.Equal("Desserts", departments[1].Name);
        }
    }
}
