/*
 * Reads TransactionItemClass rows for a single sales item through the session held by the generic
 * BaseRepository, and is registered with StructureMap by interface name.
 */
using System.Collections.Generic;
using System.Data;
using Brinofen.Inventory.Data.Interfaces;
using Brinofen.Inventory.BusinessObjects;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Linq;
using Brinofen.Common.Data;
using StructureMap;

namespace Brinofen.Inventory.Data
{
    [Pluggable("ITransactionItemClassRepository")]
    public class TransactionItemClassRepository : BaseRepository<TransactionItemClass, int>, ITransactionItemClassRepository
    {
        public TransactionItemClassRepository(ISession session)
            : base(session)
        {
        }

        public IList<TransactionItemClass> GetTransactionItemClass(long transactionSalesItemId)
        {
            // ReadUncommitted lets this read see rows other transactions have not yet committed
            // and avoids waiting on their locks; the transaction is committed right after the
            // query.
            using (var tx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // Returns all rows whose TransactionSalesItemID equals the argument; an id with no
                // matches gives an empty list.
                var retVal = Session.QueryOver<TransactionItemClass>().Where(x=>x.TransactionSalesItemID == transactionSalesItemId).List();
                tx.Commit();
                return retVal;
            }
        }
    }
}
