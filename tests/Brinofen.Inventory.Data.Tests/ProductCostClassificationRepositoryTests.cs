/*
 * Checks the listing, name lookups and deletion of ProductCostClassificationRepository. The ids 1
 * Food, 2 Beverage and 3 Consumables follow the insert order.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ProductCostClassificationRepositoryTests : DatabaseTest
    {
        private readonly ProductCostClassificationRepository repository;

        public ProductCostClassificationRepositoryTests()
        {
            Execute("INSERT INTO tbProductCostClassification (Name, Description) VALUES ('Food', 'F'), ('Beverage', 'B'), ('Consumables', 'C')");
            repository = new ProductCostClassificationRepository(Session);
        }

        [Fact]
        public void Classifications_are_listed_by_name_and_found_by_name()
        {
            // GetAll sorts by name, not by id. For an unknown name, GetByName gives null and
            // DoesNameExists gives false.
            Assert.Equal(new[] { "Beverage", "Consumables", "Food" }, repository.GetAll().Select(c => c.Name));
            Assert.Equal(2L, repository.GetByName("Beverage").ProductCostClassificationID);
            Assert.Null(repository.GetByName("Paper"));
            Assert.True(repository.DoesNameExists("Food"));
            Assert.False(repository.DoesNameExists("Paper"));
        }

        [Fact]
        public void DeleteByID_removes_the_classification_and_ignores_a_missing_id()
        {
            repository.DeleteByID(1);
            // Deleting id 99, which has no row, neither throws nor touches the other rows, and ids
            // 2 and 3 remain.
            repository.DeleteByID(99);

            Assert.Equal(new[] { 2L, 3L }, repository.GetAll().Select(c => c.ProductCostClassificationID).OrderBy(id => id));
        }
    }
}
