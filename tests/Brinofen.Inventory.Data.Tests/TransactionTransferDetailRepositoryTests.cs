/*
 * Checks the transfer detail repository's queries against four seeded transfers. The sent and
 * received lookups filter on ReceiveDate, another lookup filters on TransferDate in either
 * direction, and the eager option loads item and sub-group. xUnit builds a new class instance for
 * each test, so the constructor's seed runs again before every test.
 */
using System;
using System.Linq;
using Brinofen.Common.Utils;
using NHibernate;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionTransferDetailRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// Runs from 1 March to 1 April. The first test shows that a ReceiveDate equal to the end
        /// (transfer 2) falls outside. The second shows that a TransferDate equal to the end
        /// (transfer 4) falls inside.
        /// </summary>
        private static readonly DateTimeRange March = new DateTimeRange(new DateTime(2024, 3, 1), new DateTime(2024, 4, 1));

        public TransactionTransferDetailRepositoryTests()
        {
            // Transfer 1 was sent in February but received on 1 March, and transfer 2 is received
            // exactly at the range end. Transfer 4 is still in transit with no ReceiveDate. Item 2
            // has no sub-group, which the eager loading test relies on.
            Execute(@"INSERT INTO tbTransactionTransfer (TransactionTransferID, TransferFromEntityID, TransferToEntityID, TransferStatus, TransferDate, ReceiveDate)
                    VALUES (1, 1, 2, 'Received', '2024-02-28', '2024-03-01'), (2, 1, 3, 'Received', '2024-03-10', '2024-04-01'),
                           (3, 2, 1, 'Received', '2024-03-05', '2024-03-06'), (4, 1, 2, 'Transfered', '2024-04-01', NULL);
                INSERT INTO tbTransactionTransferDetail (TransactionTransferDetailID, TransactionTransferID, ItemID)
                    VALUES (11, 1, 1), (12, 1, 2), (21, 2, 1), (31, 3, 2), (41, 4, 1);
                INSERT INTO tbItemSubGroup (ItemSubGroupID, ItemSubGroup) VALUES (5, 'Frozen');
                INSERT INTO tbItem (ItemID, ItemType, SubGroupID, IncludeInForecast) VALUES (1, 'Regular', 5, 0), (2, 'Regular', NULL, 0)");
        }

        [Fact]
        public void Sent_and_received_details_are_the_received_transfers_by_receive_date_in_the_range()
        {
            var repository = new TransactionTransferDetailRepository(Session);

            // Entity 1 sent transfers 1, 2 and 4, yet only transfer 1's details come back:
            // transfer 2 is received on the end bound and transfer 4 is unreceived.
            Assert.Equal(new[] { 11L, 12L }, repository.GetSentTransfersFromEntityByRange(1, March).Select(d => d.Id).OrderBy(id => id));
            Assert.Equal(new[] { 11L, 12L }, repository.GetReceivedTransfersToEntityByRange(2, March).Select(d => d.Id).OrderBy(id => id));
            Assert.Equal(new[] { 31L }, repository.GetReceivedTransfersToEntityByRange(1, March).Select(d => d.Id));
        }

        [Fact]
        public void GetTransferDetailsByEntityAndTransferDate_takes_either_direction_and_any_status_with_both_ends_included()
        {
            // Transfer 1 is dropped for its 28 February TransferDate. Transfers 2 and 4 were sent
            // by entity 1 and transfer 3 was sent to it, so both directions and the unreceived
            // status count.
            var details = new TransactionTransferDetailRepository(Session).GetTransferDetailsByEntityAndTransferDate(1, March);

            Assert.Equal(new[] { 21L, 31L, 41L }, details.Select(d => d.Id).OrderBy(id => id));
        }

        [Fact]
        public void Eager_loading_fetches_item_and_sub_group_and_the_details_leave_the_session()
        {
            var details = new TransactionTransferDetailRepository(Session).GetSentTransfersFromEntityByRange(1, March, true).OrderBy(d => d.Id).ToList();

            // IsInitialized is true only when the item was loaded rather than left as a lazy
            // proxy.
            Assert.True(NHibernateUtil.IsInitialized(details[0].Item));
            Assert.Equal(5L, details[0].Item.ItemSubGroup.ItemSubGroupID);
            Assert.Null(details[1].Item.ItemSubGroup);
            // Checked after the navigations above, which therefore worked on objects the session
            // no longer contains.
            Assert.All(details, d => Assert.False(Session.Contains(d)));
        }
    }
}
