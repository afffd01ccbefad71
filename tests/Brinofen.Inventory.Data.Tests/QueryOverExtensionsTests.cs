/*
 * Checks that ListAs fills an anonymous example type from a two-column projection by position,
 * keeping the query's order.
 */
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class QueryOverExtensionsTests : DatabaseTest
    {
        [Fact]
        public void ListAs_fills_the_example_type_from_the_projection_in_order()
        {
            Execute("INSERT INTO tbProductCostClassification (Name) VALUES ('Food'), ('Beverage')");

            var rows = Session.QueryOver<ProductCostClassification>()
                .Select(c => c.ProductCostClassificationID, c => c.Name)
                .OrderBy(c => c.Name).Asc
                .ListAs(new { Id = 0L, Name = "" });

            // Food got id 1 and Beverage id 2, so sorting by name gives ids 2, 1.
            Assert.Equal(new[] { 2L, 1L }, rows.Select(r => r.Id));
            Assert.Equal(new[] { "Beverage", "Food" }, rows.Select(r => r.Name));
        }
    }
}
