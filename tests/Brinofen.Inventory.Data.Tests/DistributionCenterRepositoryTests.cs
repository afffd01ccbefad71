/*
 * Checks DistributionCenterRepository on a session from DatabaseTest, with centres 1 and 2 seeded:
 * lookups by name that create a missing centre, lookups by id, and the full list.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class DistributionCenterRepositoryTests : DatabaseTest
    {
        public DistributionCenterRepositoryTests()
        {
            Execute("INSERT INTO tbDistributionCenter (DistributionCenterID, DistributionCenterName) VALUES (1, 'North'), (2, 'East')");
        }

        [Fact]
        public void GetDistributionCenterByName_returns_the_centre_or_creates_it()
        {
            var repository = new DistributionCenterRepository(Session);

            Assert.Equal(1, repository.GetDistributionCenterByName("North").Id);
            // "South" is missing, so it is created with the next id, 3. The second lookup returns
            // it instead of creating another, which leaves three centres.
            var created = repository.GetDistributionCenterByName("South");

            Assert.Equal(3, created.Id);
            Assert.Equal(3, repository.GetDistributionCenterByName("South").Id);
            Assert.Equal(3, repository.GetAllDistributionCenters().Count);
        }

        [Fact]
        public void Centres_by_id_or_all_by_name()
        {
            var repository = new DistributionCenterRepository(Session);

            Assert.Equal("East", repository.GetDistributionCenterById(2).DistributionCenterName);
            Assert.Null(repository.GetDistributionCenterById(5));
            // The list comes back sorted by name, with East before North even though North has the
            // lower id.
            Assert.Equal(new[] { "East", "North" }, repository.GetAllDistributionCenters().Select(c => c.DistributionCenterName));
        }
    }
}
