/*
 * Reads Entity records: a single entity by id, the ids of all entities of one type, and every
 * store-type entity reachable below an entity through the Owner link. Each query clears the shared
 * session and runs in its own transaction. The store lookup calls itself once for each non-store
 * child.
 */
namespace Brinofen.Inventory.Data
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Brinofen.BusinessObjects;
    using Brinofen.Common.Data;
    using Brinofen.Inventory.BusinessObjects;
    using Brinofen.Inventory.Data.Interfaces;

    using NHibernate;

    public class EntityRepository : BaseRepository<Entity, long>, IEntityRepository
    {
        #region Constructor

        public EntityRepository(ISession session)
            :
                base(session)
        {
        }

        #endregion

        #region EntityRepository Members

        /// <summary>
        /// Returns null when no entity has the id.
        /// </summary>
        public Entity GetEntityById(long entityId)
        {
            Entity entity;

            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();

                entity = Session.QueryOver<Entity>()
                    .Where(x => x.Id == entityId).SingleOrDefault();

                ctx.Commit();
            }

            return entity;
        }

        /// <summary>
        /// Projects only the Id column, so no Entity objects are loaded; the enum is compared as
        /// its integer value.
        /// </summary>
        public IList<long> GetEntityIdListByType(EntityType type)
        {
            IList<long> entities;

            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();

                entities = Session.QueryOver<Entity>()
                    .Select(x => x.Id)
                    .Where(x => x.EntityTypeId == (int)type).List<long>();

                ctx.Commit();
            }

            return entities;
        }

        /// <summary>
        /// Walks the ownership tree depth first. Non-store children are expanded recursively, and
        /// direct store children are appended after all the recursive results. Example: R owns
        /// district D and store S1, and D owns store S2; the call for R returns [S2, S1].
        /// </summary>
        public IList<Entity> GetStoreLevelEntityListByEntityId(long entityId)
        {
            var entities = new List<Entity>();

            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();

                var ownerEntity = Session.QueryOver<Entity>()
                    .Where(x => x.Id == entityId).List().FirstOrDefault();

                // An unknown id yields an empty list.
                if (ownerEntity == null) return entities;

                var storeLevelEntities = Session.QueryOver<Entity>()
                    .Where(x => x.Owner == ownerEntity).List();
                ctx.Commit();

                // Each recursive call opens its own transaction and clears the same session.
                foreach (var id in storeLevelEntities.Where(x => x.EntityTypeId != (int)EntityType.StoreEntity).Select(x => x.Id))
                {
                    entities.AddRange(GetStoreLevelEntityListByEntityId(id));
                }

                entities.AddRange(storeLevelEntities.Where(x => x.EntityTypeId == (int)EntityType.StoreEntity));
            }

            return entities;
        }

        #endregion
    }
}
