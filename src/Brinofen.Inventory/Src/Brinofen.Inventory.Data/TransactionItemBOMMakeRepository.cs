/*
 * Loads two kinds of records for one entity: bill-of-materials make transactions within a time
 * window, and location items joined to their entity items. Each method runs its query in its own
 * read-committed transaction on the session passed to the constructor and commits before returning
 * the list. Neither method clears the session, so instances it already holds may be returned as
 * they stand.
 */
using RENVATEC.Utilities;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Brinofen.Inventory.Data
{
    public class TransactionItemBOMMakeRepository
        : BaseRepository<TransactionItemBOMMake, long>, ITransactionItemBOMMakeRepository
    {
        public TransactionItemBOMMakeRepository(ISession session)
            : base(session)
        {
        }

        public IList<TransactionItemBOMMake> GetDailyPullByTradingDateRange(long entityId, DateTime startDate, DateTime endDate)
        {
            TransactionItemBOMMake tibmAlias = null;
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                // The window is half-open. A start of midnight on one day and an end of midnight
                // on the next covers that single day, and a transaction stamped exactly at endDate
                // is left out.
                var result = this.Session.QueryOver<TransactionItemBOMMake>(() => tibmAlias)
                    .Where(x => x.EntityId == entityId)
                    .And(x => x.TransactionTime >= startDate && x.TransactionTime < endDate)
                    .List<TransactionItemBOMMake>();
                trans.Commit();
                return result;
            }
        }

        public IList<LocationItem> GetLocationItemsByEntityId(long entityId)
        {
            Brinofen.BusinessObjects.EntityItem eiAlias = null;
            LocationItem eliAlias = null;
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                // The inner join drops location items that have no EntityItem. The entity filter
                // applies to LocationItem's own EntityId.
                var result = this.Session.QueryOver<LocationItem>(() => eliAlias)
                    .JoinAlias(() => eliAlias.EntityItem, () => eiAlias, JoinType.InnerJoin)
                    .Where(x => x.EntityId == entityId)
                    .List<LocationItem>();
                trans.Commit();
                return result;
            }
        }
    }
}
