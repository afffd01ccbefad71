/*
 * Checks that BulkPrepItemMaintanenceRepository, working on the test session, lists only the rows
 * of the requested entity. For an entity without rows it returns an empty result, not null.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class BulkPrepItemMaintanenceRepositoryTests : DatabaseTest
    {
        [Fact] // G2.20
        public void ListByEntityId_returns_the_rows_of_the_entity()
        {
            Execute("INSERT INTO tbBulkPrepItemMaintanence (BulkPrepItemMaintanenceID, EntityID) VALUES (1, 5), (2, 6), (3, 5)");
            var repository = new BulkPrepItemMaintanenceRepository(Session);

            Assert.Equal(new[] { 1L, 3L }, repository.ListByEntityId(5).Select(b => b.Id).OrderBy(id => id));
            Assert.Empty(repository.ListByEntityId(7));
        }
    }
}
