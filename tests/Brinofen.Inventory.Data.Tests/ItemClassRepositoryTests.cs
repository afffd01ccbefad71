/*
 * Checks that ItemClassRepository.GetAll sorts by description, not by id: ids 1 Produce, 2 Dairy
 * and 3 Bakery come back as 3, 2, 1.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ItemClassRepositoryTests : DatabaseTest
    {
        [Fact] // G1.26
        public void GetAll_orders_by_description()
        {
            Execute("INSERT INTO tbItemClass (ItemClassID, Description) VALUES (1, 'Produce'), (2, 'Dairy'), (3, 'Bakery')");

            var classes = new ItemClassRepository(Session).GetAll().ToList();

            Assert.Equal(new[] { "Bakery", "Dairy", "Produce" }, classes.Select(c => c.Description));
            Assert.Equal(new[] { 3L, 2L, 1L }, classes.Select(c => c.ItemClassID));
        }
    }
}
