/*
 * Reads TransactionTransferDetail rows. Each query joins a detail to its parent
 * TransactionTransfer and filters on the transfer's entity, status and dates. Every query runs
 * inside its own short transaction, which is committed as soon as the list is fetched. The two
 * received-date queries return only transfers whose status is "Received" and detach their results
 * from the session. The transfer-date query matches the entity on either side of the transfer and
 * leaves its results attached.
 */
namespace Brinofen.Inventory.Data
{
    using Common.Data;
    using Interfaces;
    using NHibernate;
    using NHibernate.Criterion;
    using System.Collections.Generic;
    using System.Data;
    using Brinofen.Inventory.BusinessObjects;
    using Brinofen.Common.Utils;

    /// <summary>
    /// This class contains method(s) to perform data access functionality
    /// w.r.t. TransactionTransferDetail entity using NHibernate.
    /// </summary>
    public class TransactionTransferDetailRepository : BaseRepository<TransactionTransferDetail, long>,
                                                       ITransactionTransferDetailRepository
    {
        public TransactionTransferDetailRepository(ISession session)
            : base(session)
        {
        }


        /// <summary>
        /// Returns details of received transfers sent from entityId whose ReceiveDate falls in a
        /// half-open range, with Start included and End excluded. For a one-day range starting at
        /// midnight, a transfer received exactly at the next midnight belongs to the following day.
        /// Unlike the received variant, this query does not clear the session first.
        /// </summary>
        public IEnumerable<TransactionTransferDetail> GetSentTransfersFromEntityByRange(long entityId, DateTimeRange timeRange, bool eagerLoad = false)
        {
            IList<TransactionTransferDetail> transferDetails;
            using (ITransaction transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                TransactionTransfer transferAlias = null;
                TransactionTransferDetail detailAlias = null;
                var queryOver = Session.QueryOver<TransactionTransferDetail>(() => detailAlias)
                                       .JoinAlias(() => detailAlias.Transfer, () => transferAlias)
                                       .And(() => transferAlias.ReceiveDate >= timeRange.Start && transferAlias.ReceiveDate < timeRange.End)
                                       .And(() => transferAlias.FromEntityId == entityId)
                                       .And(() => transferAlias.Status == "Received");
                // Joins Item and its ItemSubGroup into the same query, so both are filled in when
                // the list returns instead of being loaded lazily later.
                if (eagerLoad)
                {
                    queryOver = queryOver.Fetch(x => x.Item).Eager
                                         .Fetch(x => x.Item.ItemSubGroup).Eager;
                }
                transferDetails = queryOver.List();
                transaction.Commit();
            }
            foreach (var transferDetail in transferDetails) Session.Evict(transferDetail); // evict child TransactionTransferDetail objects in order to prevent these objects from getting included in subsequent INSERT, UPDATE.
            return transferDetails;
        }

        /// <summary>
        /// Uses the same filter as the sent query but keys on ToEntityId, so it returns what
        /// entityId took in.
        /// </summary>
        public IEnumerable<TransactionTransferDetail> GetReceivedTransfersToEntityByRange(long entityId, DateTimeRange timeRange, bool eagerLoad = false)
        {
            IList<TransactionTransferDetail> transferDetails;
            using (ITransaction transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                TransactionTransfer transferAlias = null;
                TransactionTransferDetail detailAlias = null;
                // Detaches everything the session holds before querying, so the results come from
                // the database rather than from instances already loaded.
                Session.Clear();
                var queryOver = Session.QueryOver(() => detailAlias)
                                       .JoinAlias(() => detailAlias.Transfer, () => transferAlias)
                                       .And(() => transferAlias.ReceiveDate >= timeRange.Start && transferAlias.ReceiveDate < timeRange.End)
                                       .And(() => transferAlias.ToEntityId == entityId)
                                       .And(() => transferAlias.Status == "Received");


                if (eagerLoad)
                {
                    queryOver = queryOver.Fetch(x => x.Item).Eager
                                         .Fetch(x => x.Item.ItemSubGroup).Eager;
                }
                transferDetails = queryOver.List();


                transaction.Commit();

            }
            foreach (var transferDetail in transferDetails) Session.Evict(transferDetail); // evict child TransactionTransferDetail objects in order to prevent these objects from getting included in subsequent INSERT, UPDATE.

            return transferDetails;
        }

        /// <summary>
        /// Returns details of transfers where entityId is either the sender or the receiver, with
        /// no filter on status.
        /// </summary>
        public IEnumerable<TransactionTransferDetail> GetTransferDetailsByEntityAndTransferDate(long entityId, DateTimeRange transferDateRange)
        {
            TransactionTransfer txfrAlias = null;
            using (ITransaction transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();
                
                // build search conditions for transfer entity parameter
                Junction entities = new Disjunction();
                // The Disjunction ORs these two conditions, and the whole group is then ANDed with
                // the date limits.
                entities.Add(() => txfrAlias.FromEntityId == entityId);
                entities.Add(() => txfrAlias.ToEntityId == entityId);
                
                // Both TransferDate bounds are inclusive here, unlike the half-open ReceiveDate
                // range of the other queries, so a transfer dated exactly at End is included.
                var queryOver = Session.QueryOver<TransactionTransferDetail>()
                                        .JoinAlias(x => x.Transfer, () => txfrAlias)
                                        .Where(entities)
                                        .And(() => txfrAlias.TransferDate >= transferDateRange.Start)
                                        .And(() => txfrAlias.TransferDate <= transferDateRange.End);

                var transferDetails = queryOver.List();
                transaction.Commit();

                // These results are not evicted and stay attached to the session.
                return transferDetails;
            }
        }
    }
}
