/*
 * Lists the in-use entity sales item rows for one sales item. It reads them through a separate
 * stateless session opened from the repository session's factory.
 */
namespace Brinofen.Inventory.Data
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Brinofen.Inventory.BusinessObjects;
    using Brinofen.Inventory.Data.Interfaces;
    using Brinofen.Common.Data;

    using NHibernate;

    public class EntitySalesItemRepository : BaseRepository<EntitySalesItem, long>, IEntitySalesItemRepository
    {
        public EntitySalesItemRepository(ISession session) : base(session)
        {
        }

        public IList<EntitySalesItem> GetBySalesItem(long salesItemId)
        {
            
            // A stateless session has no first-level cache and does not track the returned
            // objects, so changes to them are not saved automatically.
            using (var openedSession = base.Session.SessionFactory.OpenStatelessSession())
            using (var ctx = openedSession.BeginTransaction())
            {
                // This clears the repository's own session, not the stateless one used for the
                // query.
                Session.Clear();
                // Only rows with InUse equal to 1 are returned.
                var entitySalesItems = openedSession.QueryOver<EntitySalesItem>().Where(x => x.SalesItem.SalesItemID == salesItemId)
                    .And(x => x.InUse == 1).List();
                ctx.Commit();
                return entitySalesItems;
            }
        }
    }
}
