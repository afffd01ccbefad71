/*
 * Exposes TransactionItemClassAdjust records, keyed by int, through the generic BaseRepository
 * operations, registered with StructureMap under the ITransactionItemClassAdjustRepository name,
 * with no queries of its own.
 */
using System.Linq.Expressions;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using NHibernate.Criterion;
using Brinofen.Common.Data;
using StructureMap;
using Brinofen.BusinessObjects;

namespace Brinofen.Inventory.Data
{
    [Pluggable("ITransactionItemClassAdjustRepository")]
    public class TransactionItemClassAdjustRepository : BaseRepository<TransactionItemClassAdjust, int>, ITransactionItemClassAdjustRepository
    {
        /// <summary>
        /// The injected NHibernate session is passed straight to the base class; this repository
        /// keeps no other state.
        /// </summary>
        public TransactionItemClassAdjustRepository(ISession session)
            : base(session)
        {
        }
    }
}
