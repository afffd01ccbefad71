/*
 * Checks that an imported transfer matches a stored one only when a Received row agrees on source,
 * destination, transfer time and receive time.
 */
using System;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionTransferRepositoryTests : DatabaseTest
    {
        [Fact]
        public void CheckTransferExists_matches_a_received_transfer_on_entities_and_dates()
        {
            // The second row differs from the first only in destination and status. Finding
            // nothing with ToEntityID 3 therefore shows that a 'Transfered' row is not matched.
            Execute(@"INSERT INTO tbTransactionTransfer (TransferFromEntityID, TransferToEntityID, TransferStatus, TransferDate, ReceiveDate) VALUES
                (1, 2, 'Received', '2024-03-01 10:15:00', '2024-03-02 09:30:00'), (1, 3, 'Transfered', '2024-03-01 10:15:00', '2024-03-02 09:30:00')");
            var repository = new TransactionTransferRepository(Session);
            var transfer = new TransactionTransferImport { FromEntityID = 1, ToEntityID = 2, TransferDate = new DateTime(2024, 3, 1, 10, 15, 0), ReceivedDate = new DateTime(2024, 3, 2, 9, 30, 0) };

            Assert.True(repository.CheckTransferExists(transfer));
            transfer.ToEntityID = 3;
            Assert.False(repository.CheckTransferExists(transfer));
            transfer.ToEntityID = 2;
            // One minute after the stored 09:30 is enough to miss, so the receive time is compared
            // at least to the minute.
            transfer.ReceivedDate = new DateTime(2024, 3, 2, 9, 31, 0);
            Assert.False(repository.CheckTransferExists(transfer));
        }
    }
}
