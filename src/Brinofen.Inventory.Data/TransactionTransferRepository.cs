namespace Brinofen.Inventory.Data
{
    using Brinofen.BusinessObjects;
    using Brinofen.Inventory.BusinessObjects;
    using Brinofen.Inventory.Data.Interfaces;
    using System.Collections.Generic;
    using NHibernate.Linq;
    using NHibernate;
    using Common.Data;
    using System.Linq;
    using System.Data;

    /// <summary>
    /// This class contains method(s) to perform data access functionality
    /// w.r.t. TransactionTransfer entity using NHibernate.
    /// </summary>
    public class TransactionTransferRepository : BaseRepository<TransactionTransfer, long>, ITransactionTransferRepository
    {
        public TransactionTransferRepository(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// OPTIMIZATION: This method has been optimized to get a list of matched transfers (instead of
        /// a single transfer). This is because there is a chance that multiple transfer records could
        /// match a transferImport record and that is fine.
        /// </summary>
        public bool CheckTransferExists(TransactionTransferImport transfer)
        {
            TransactionTransfer transferAlias = null;
            using (ITransaction transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                // Clearing the session drops every tracked entity and any unflushed change it
                // holds, so callers must flush pending work before calling this.
                Session.Clear();
                // A match needs the same from and to entities, both dates equal, and status
                // exactly "Received"; several rows may match.
                var matchedTransfers = Session.QueryOver<TransactionTransfer>(() => transferAlias)
                                              .Where(x => x.FromEntityId == transfer.FromEntityID)
                                              .And(x => x.ToEntityId == transfer.ToEntityID)
                                              .And(x => x.Status == "Received")
                                              .And(x => x.TransferDate == transfer.TransferDate)
                                              .And(x => x.ReceiveDate == transfer.ReceivedDate).List();
                transaction.Commit();
                // True when at least one row matches; an empty result gives false.
                return matchedTransfers.Any();
            }
        }
    }
}
