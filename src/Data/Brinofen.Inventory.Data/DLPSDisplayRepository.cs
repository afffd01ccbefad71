/*
 * Keeps one DLPSDisplay record per entity and business date. The methods read that record, raise
 * its version or create it, and delete records for earlier dates. BumpVersion builds on the read
 * method, whose Session.Clear means the entity it changes is freshly loaded.
 */
namespace Brinofen.Inventory.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Brinofen.BusinessObjects.Inventory;
    using Brinofen.Common.Data;
    using Brinofen.Inventory.Data.Interfaces;

    using NHibernate;

    public class DLPSDisplayRepository : BaseRepository<DLPSDisplay, long>, IDLPSDisplayRepository
    {
        public DLPSDisplayRepository(ISession session)
            :
                base(session)
        {
        }

        /// <summary>
        /// If several rows share the entity and date, the first one returned is used; the result is
        /// null when there are none.
        /// </summary>
        public DLPSDisplay GetDLPSDisplayByEntityIdAndBusinessDate(long entityId, DateTime businessDate)
        {
            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();

                var entities =
                    Session.QueryOver<DLPSDisplay>()
                        .Where(x => x.EntityId == entityId)
                        .And(x => x.BusinessDate == businessDate)
                        .List();

                ctx.Commit();

                return entities.FirstOrDefault();
            }
        }

        /// <summary>
        /// A missing record is created with the given version, 1 by default. An existing record is
        /// incremented by exactly 1 whatever version is passed, so version 3 becomes 4. No
        /// transaction is begun around this save.
        /// </summary>
        public void BumpVersion(long entityId, DateTime businessDate, short version = 1)
        {
            var entity = GetDLPSDisplayByEntityIdAndBusinessDate(entityId, businessDate);

            if (entity == null)
            {
                entity = new DLPSDisplay(entityId, businessDate, version);
            }
            else
            {
                entity.Version += 1;
            }

            Session.SaveOrUpdate(entity);
        }

        /// <summary>
        /// Deletes this entity's rows dated strictly before businessDate and keeps those on that
        /// date. Passing the 10th removes the 9th and earlier but not the 10th.
        /// </summary>
        public void DeletePrevious(long entityId, DateTime businessDate)
        {
            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.CreateSQLQuery(@"DELETE FROM dbo.tbDLPSDisplay WHERE BusinessDate < :businessDate AND EntityId = :entityId")
                .SetDateTime("businessDate", businessDate)
                .SetInt64("entityId", entityId)
                .ExecuteUpdate();
                ctx.Commit();
            }
        }
    }
}
