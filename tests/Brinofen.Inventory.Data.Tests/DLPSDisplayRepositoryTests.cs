/*
 * Checks DLPSDisplayRepository's per-entity, per-day display headers and their Version counter.
 * Three rows are seeded: entity 1 on Day at version 3, entity 1 on the day before at 7, and entity
 * 2 on the day before at 2.
 */
using System;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class DLPSDisplayRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 1);

        public DLPSDisplayRepositoryTests()
        {
            Execute(@"INSERT INTO tbDLPSDisplay (EntityId, BusinessDate, Version) VALUES
                (1, '2024-03-01', 3), (1, '2024-02-29', 7), (2, '2024-02-29', 2)");
        }

        [Fact] // G1.16
        public void GetDLPSDisplayByEntityIdAndBusinessDate_returns_the_header_of_the_day()
        {
            var repository = new DLPSDisplayRepository(Session);

            Assert.Equal(3, repository.GetDLPSDisplayByEntityIdAndBusinessDate(1, Day).Version);
            Assert.Null(repository.GetDLPSDisplayByEntityIdAndBusinessDate(2, Day));
        }

        [Fact] // G1.17
        public void BumpVersion_creates_the_header_or_adds_one_to_its_version()
        {
            var repository = new DLPSDisplayRepository(Session);

            repository.BumpVersion(1, Day);
            // Flushes the first bump to the database before the second call runs.
            Session.Flush();
            // Entity 2 has no header on Day, so one is created with the passed 5 as its version.
            repository.BumpVersion(2, Day, 5);

            Assert.Equal(4, repository.GetDLPSDisplayByEntityIdAndBusinessDate(1, Day).Version);
            Assert.Equal(5, repository.GetDLPSDisplayByEntityIdAndBusinessDate(2, Day).Version);
        }

        [Fact] // G1.18
        public void DeletePrevious_deletes_the_entitys_headers_before_the_date()
        {
            var repository = new DLPSDisplayRepository(Session);

            // Day's own row and entity 2's earlier row must both survive.
            repository.DeletePrevious(1, Day);

            Assert.Null(repository.GetDLPSDisplayByEntityIdAndBusinessDate(1, Day.AddDays(-1)));
            Assert.NotNull(repository.GetDLPSDisplayByEntityIdAndBusinessDate(1, Day));
            Assert.NotNull(repository.GetDLPSDisplayByEntityIdAndBusinessDate(2, Day.AddDays(-1)));
        }
    }
}
