/*
 * Loads spoilage stock adjustments for one entity on one business day using an NHibernate
 * QueryOver with aliases, built on the generic BaseRepository for TransactionStockAdjustment keyed
 * by long.
 */
using System.Collections.Generic;
using System.Data;
using System;
using Brinofen.Common.Data;
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using Brinofen.BusinessObjects;
using NHibernate.Criterion;
using NHibernate.SqlCommand;

namespace Brinofen.Inventory.Data
{
    public class TransactionStockAdjustmentRepository : BaseRepository<TransactionStockAdjustment, long>, ITransactionStockAdjustmentRepository
    {
        public TransactionStockAdjustmentRepository(ISession session) : base(session){}

        public IEnumerable<TransactionStockAdjustment> GetAdjustmentsByEntityAndBusinessDay(long entityId, DateTime businessDay)
        {
            // The aliases stay null; they only name the query roots inside the lambda expressions.
            TransactionStockAdjustment tsaAlias = null;
            EntityItem eiAlias = null;

            using (var tx = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                // Clearing detaches everything the session tracks, so results come fresh from the
                // database, and any unflushed changes pending in the session are discarded.
                Session.Clear();

                // JoinAlias makes an inner join, so adjustments without an EntityItem are left
                // out; businessDay is matched by equality, so its time part must match too.
                IList<TransactionStockAdjustment> result = Session.QueryOver(() => tsaAlias)
                                                                    .JoinAlias(() => tsaAlias.EntityItem,() => eiAlias)
                                                                    .Where(()=>tsaAlias.EntityID  == entityId)
                                                                    .And(() => tsaAlias.BusinessDay == businessDay)
                                                                    .And(() => tsaAlias.StockAdjustType == "TRX_SPOILAGE_TYPE")
                                                                    .List();

                tx.Commit();

                return result;
            }
        }
    }
}
