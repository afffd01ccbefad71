/*
 * Checks EntityRepository on a hierarchy built through OwnerEntityID: a company, a region it owns,
 * stores owned by one or the other, and one store with no owner.
 */
using System.Linq;
using Brinofen.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class EntityRepositoryTests : DatabaseTest
    {
        public EntityRepositoryTests()
        {
            Execute(@"INSERT INTO tbEntity (EntityID, Entity, EntityTypeID, OwnerEntityID) VALUES
                (1, 'Company', 1, NULL), (2, 'Region', 2, 1), (3, 'Store A', 4, 1), (4, 'Store B', 4, 2), (5, 'Store C', 4, 2), (6, 'Other', 4, NULL)");
        }

        [Fact]
        public void GetEntityById_returns_the_entity_with_its_owner()
        {
            var entity = new EntityRepository(Session).GetEntityById(4);

            Assert.Equal(4, entity.EntityTypeId);
            Assert.Equal(2L, entity.Owner.Id);
            Assert.Null(new EntityRepository(Session).GetEntityById(99));
        }

        [Fact]
        public void GetEntityIdListByType_returns_the_ids_of_the_type()
        {
            // Store 6 has no owner and is still returned, so only the type decides.
            var ids = new EntityRepository(Session).GetEntityIdListByType(EntityType.StoreEntity);

            Assert.Equal(new[] { 3L, 4L, 5L, 6L }, ids.OrderBy(id => id));
        }

        [Fact]
        public void GetStoreLevelEntityListByEntityId_walks_the_owners_down_to_the_stores()
        {
            // Store A is owned by the company directly, and stores B and C are reached through the
            // region. Store 6 lies outside the company.
            var stores = new EntityRepository(Session).GetStoreLevelEntityListByEntityId(1);

            Assert.Equal(new[] { 3L, 4L, 5L }, stores.Select(e => e.Id).OrderBy(id => id));
        }

        [Fact]
        public void GetStoreLevelEntityListByEntityId_of_a_missing_entity_is_empty()
        {
            Assert.Empty(new EntityRepository(Session).GetStoreLevelEntityListByEntityId(99));
        }
    }
}
