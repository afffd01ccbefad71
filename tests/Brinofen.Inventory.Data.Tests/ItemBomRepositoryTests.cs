/*
 * Checks that ItemBomRepository filters bill-of-material lines by zone, and that its queries leave
 * entities already loaded in the shared Session attached. The constructor seeds the lines that
 * every test reads.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ItemBomRepositoryTests : DatabaseTest
    {
        public ItemBomRepositoryTests()
        {
            // BOM 1 has a zone-less line (1) and lines for zones 7 (2) and 8 (3). BOM 2 has one
            // zone-less line (4).
            Execute(@"INSERT INTO tbItem (ItemID, IncludeInForecast) VALUES (1, 0), (2, 1), (3, 0);
                INSERT INTO tbItemBOM (ItemBOMID, BOMID, ItemID, ZoneId) VALUES (1, 1, 2, NULL), (2, 1, 3, 7), (3, 1, 3, 8), (4, 2, 3, NULL)");
        }

        [Fact] // G2.17
        public void GetAll_and_GetById_return_zone_neutral_lines_and_those_of_the_zone()
        {
            var repository = new ItemBomRepository(Session);

            var all = repository.GetAll(new[] { 7 }).OrderBy(b => b.Id).ToList();
            Assert.Equal(new[] { 1, 2, 4 }, all.Select(b => b.Id));
            Assert.Equal(new[] { 1L, 1L, 2L }, all.Select(b => b.BomItem.ItemID));
            Assert.Equal(new[] { 1, 3 }, repository.GetById(1, 8).Select(b => b.Id).OrderBy(id => id));
        }

        [Fact]
        public void GetById_without_a_zone_returns_the_zone_neutral_lines_only()
        {
            Assert.Equal(1, new ItemBomRepository(Session).GetById(1, null).Single().Id);
        }

        [Fact] // G2.17
        public void GetAll_and_GetById_leave_the_sessions_entities_attached()
        {
            var item = Session.Get<Brinofen.BusinessObjects.Item>(1L);
            var repository = new ItemBomRepository(Session);

            repository.GetAll(new[] { 7 });
            repository.GetById(1, 8);

            Assert.True(Session.Contains(item));
        }
    }
}
