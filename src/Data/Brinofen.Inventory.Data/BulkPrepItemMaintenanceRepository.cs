/*
 * Lists the bulk prep maintenance records of one entity. It clears the shared session and queries
 * inside a ReadUncommitted transaction.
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

    public class BulkPrepItemMaintanenceRepository : BaseRepository<BulkPrepItemMaintanence, long>, IBulkPrepItemMaintenanceRepository
    {
        public BulkPrepItemMaintanenceRepository(ISession session)
            : base(session)
        {

        }

        public IEnumerable<BulkPrepItemMaintanence> ListByEntityId(long entityId)
        {
            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();
                // Filters on EntityId only and returns every match; the list is empty, not null,
                // when none exist.
                var bulkPrepItemMaintanences = Session.QueryOver<BulkPrepItemMaintanence>().Where(x => x.EntityId == entityId).List();
                ctx.Commit();
                return bulkPrepItemMaintanences;
            }
        }
    }
}
