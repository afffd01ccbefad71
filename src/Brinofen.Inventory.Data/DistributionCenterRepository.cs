/*
 * Reads DistributionCenter records through NHibernate QueryOver: by name, by id, or the whole list
 * sorted by name. The by-name lookup also creates and saves a center when none exists. Each method
 * clears the shared session first, runs inside its own ReadUncommitted transaction and commits
 * before returning.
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
    using NHibernate.Criterion;

    public class DistributionCenterRepository : BaseRepository<DistributionCenter, int>, IDistributionCenterRepository
    {
        public DistributionCenterRepository(ISession session)
            : base(session)
        {

        }

        /// <summary>
        /// Works as a get-or-create: a missing name results in a new center that carries only the
        /// name. SingleOrDefault throws if two centers share the name.
        /// </summary>
        public DistributionCenter GetDistributionCenterByName(string distributionCenterName)
        {
            DistributionCenter distributionCenter;

            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // Clearing detaches every object the session already holds, so the query returns
                // database state rather than cached instances; any unflushed changes on those
                // objects are dropped.
                Session.Clear();

                distributionCenter = Session.QueryOver<DistributionCenter>().Where(x => x.DistributionCenterName == distributionCenterName).SingleOrDefault();
                if (distributionCenter == null)
                {
                    distributionCenter = new DistributionCenter
                                             {
                                                 DistributionCenterName = distributionCenterName
                                             };
                    // The new center is written by the commit below, inside the same transaction
                    // as the lookup.
                    Session.Save(distributionCenter);
                }

                ctx.Commit();
            }

            return distributionCenter;
        }

        /// <summary>
        /// Returns null when no center has that id.
        /// </summary>
        public DistributionCenter GetDistributionCenterById(int distributionCenterId)
        {
            DistributionCenter distributionCenter;

            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();

                distributionCenter = Session.QueryOver<DistributionCenter>().Where(x => x.Id == distributionCenterId).SingleOrDefault();
                ctx.Commit();
            }

            return distributionCenter;
        }

        public IList<DistributionCenter> GetAllDistributionCenters()
        {
            IList<DistributionCenter> distributionCenters = null;

            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();

                // Sorted ascending by name; an empty table gives an empty list, not null.
                distributionCenters = Session.QueryOver<DistributionCenter>().OrderBy(x => x.DistributionCenterName).Asc.List();
                ctx.Commit();
            }

            return distributionCenters;
        }
    }
}
