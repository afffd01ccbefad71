/*
 * Tests the inventory-process repository's re-dating updates and business-day checks on
 * transaction tables. The tbMXDay rows in the constructor set the opening and closing time of each
 * business day for entity 1. Each test seeds rows, calls an update or check, and reads single
 * values back through a separate connection. The assertions check row counts, moved dates, saved
 * original dates and rows that must be left alone.
 */
using System;
using System.Data;
using Brinofen.Common.Data;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class InventoryProcessRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Mar1 = new DateTime(2024, 3, 1), Mar2 = new DateTime(2024, 3, 2), Mar3 = new DateTime(2024, 3, 3);
        private static readonly DateTime NewDate = new DateTime(2024, 3, 5, 8, 0, 0);

        public InventoryProcessRepositoryTests()
        {
            // Each business day opens at 06:00 and closes at 02:00 the next morning. For example,
            // 2 March covers 2 March 06:00 to 3 March 02:00.
            Execute(@"INSERT INTO tbMXDay (EntityID, CalendarDay, DayOpen, DayClose) VALUES
                (1, '2024-03-01 00:00:00', '2024-03-01 06:00:00', '2024-03-02 02:00:00'),
                (1, '2024-03-02 00:00:00', '2024-03-02 06:00:00', '2024-03-03 02:00:00'),
                (1, '2024-03-03 00:00:00', '2024-03-03 06:00:00', '2024-03-04 02:00:00')");
        }

        /// <summary>
        /// The value is read on a new connection through DataHelper, so it reflects what the
        /// updates wrote. A SQL NULL comes back as DBNull.Value.
        /// </summary>
        private static object Scalar(string sql)
        {
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                return DataHelper.CreateCommand(sql, connection, CommandType.Text, null).ExecuteScalar();
            }
        }

        [Fact]
        public void UpdateReceiveLogApplyDate_moves_the_window_and_keeps_the_first_original_date()
        {
            // Rows 1 and 2 belong to entity 1 on 1 March. Row 2 already has an original date. Row
            // 3 lies outside the window and row 4 belongs to entity 2.
            Execute(@"INSERT INTO tbTransactionReceiveLog (TransactionReceiveLogID, EntityID, ApplyDate, OriginalApplyDate, BusinessDay) VALUES
                (1, 1, '2024-03-01 10:00:00', NULL, '2024-03-01 00:00:00'),
                (2, 1, '2024-03-01 12:00:00', '2024-02-27 09:00:00', '2024-03-01 00:00:00'),
                (3, 1, '2024-03-03 10:00:00', NULL, '2024-03-03 00:00:00'),
                (4, 2, '2024-03-01 11:00:00', NULL, '2024-03-01 00:00:00')");

            // Two rows change. The new apply date is set, and the last argument, 3 March, becomes
            // their business day.
            Assert.Equal(2, new InventoryProcessRepository().UpdateReceiveLogApplyDate(1, NewDate, Mar1, Mar2, Mar3));

            Assert.Equal(NewDate, Scalar("SELECT ApplyDate FROM tbTransactionReceiveLog WHERE TransactionReceiveLogID = 1"));
            Assert.Equal(Mar3, Scalar("SELECT BusinessDay FROM tbTransactionReceiveLog WHERE TransactionReceiveLogID = 1"));
            // Row 1 had no original date, so its old apply date of 10:00 is saved.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), Scalar("SELECT OriginalApplyDate FROM tbTransactionReceiveLog WHERE TransactionReceiveLogID = 1"));
            // Row 2 keeps its earlier original date of 27 February instead of taking 12:00.
            Assert.Equal(new DateTime(2024, 2, 27, 9, 0, 0), Scalar("SELECT OriginalApplyDate FROM tbTransactionReceiveLog WHERE TransactionReceiveLogID = 2"));
            Assert.Equal(DBNull.Value, Scalar("SELECT OriginalApplyDate FROM tbTransactionReceiveLog WHERE TransactionReceiveLogID = 3"));
            Assert.Equal(DBNull.Value, Scalar("SELECT OriginalApplyDate FROM tbTransactionReceiveLog WHERE TransactionReceiveLogID = 4"));
        }

        [Fact]
        public void The_other_apply_date_updates_move_their_own_date_column_in_the_window()
        {
            // Each table gets one row on 1 March in the window. The others lie outside it: 3 March
            // for supply orders, 2 March for BOM make and 28 February for dispatch.
            Execute(@"INSERT INTO tbTransactionSupplyOrder (EntityID, iApply_dt) VALUES (1, '2024-03-01 10:00:00'), (1, '2024-03-03 10:00:00');
                INSERT INTO tbTransactionStockAdjust (EntityID, ApplyDate, BusinessDay) VALUES (1, '2024-03-01 10:00:00', '2024-03-01 00:00:00');
                INSERT INTO tbTransactionItemBOMMake (EntityID, TransactionTime) VALUES (1, '2024-03-01 10:00:00'), (1, '2024-03-02 10:00:00');
                INSERT INTO tbTransactionFulfillmentDispatchLog (EntityID, DispatchDate) VALUES (1, '2024-03-01 10:00:00'), (1, '2024-02-28 10:00:00')");
            var repository = new InventoryProcessRepository();
            DateTime end = new DateTime(2024, 3, 1, 23, 59, 59);

            // The window ends at 23:59:59 on 1 March, so each update moves exactly one row.
            Assert.Equal(1, repository.UpdateTransactionSupplyOrderApplyDate(1, NewDate, Mar1, end));
            Assert.Equal(1, repository.UpdateTransactionStockAdjustApplyDate(1, NewDate, Mar1, end, Mar3));
            Assert.Equal(1, repository.UpdateTransactionItemBomMakeApplyDate(1, NewDate, Mar1, end));
            Assert.Equal(1, repository.UpdateTransactionFulfillmentDispatchLogApplyDate(1, NewDate, Mar1, end));

            // The supply-order, BOM-make and dispatch rows that moved are found by their
            // now-filled original-date columns.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), Scalar("SELECT OriginalApplyDate FROM tbTransactionSupplyOrder WHERE OriginalApplyDate IS NOT NULL"));
            Assert.Equal(Mar3, Scalar("SELECT BusinessDay FROM tbTransactionStockAdjust WHERE EntityID = 1"));
            Assert.Equal(NewDate, Scalar("SELECT TransactionTime FROM tbTransactionItemBOMMake WHERE OriginalTransactionTime IS NOT NULL"));
            Assert.Equal(NewDate, Scalar("SELECT DispatchDate FROM tbTransactionFulfillmentDispatchLog WHERE OriginalDispatchDate IS NOT NULL"));
        }

        [Fact]
        public void UpdateTransactionTransferApplyDate_moves_sent_dates_as_sender_and_receive_dates_of_received_transfers_as_receiver()
        {
            // Entity 1 sends transfers 1 and 4 and receives transfers 2 and 3. Transfer 2 is
            // Received, while transfers 1 and 3 are Transfered and transfer 4 is Requested.
            Execute(@"INSERT INTO tbTransactionTransfer (TransactionTransferID, TransferFromEntityID, TransferToEntityID, TransferStatus, TransferDate, ReceiveDate) VALUES
                (1, 1, 2, 'Transfered', '2024-03-01 10:00:00', NULL),
                (2, 2, 1, 'Received', '2024-02-20 10:00:00', '2024-03-01 11:00:00'),
                (3, 2, 1, 'Transfered', '2024-02-20 10:00:00', '2024-03-01 11:00:00'),
                (4, 1, 2, 'Requested', '2024-03-01 10:00:00', NULL)");

            // Two rows change: the transfer date of sent transfer 1 and the receive date of
            // received transfer 2.
            Assert.Equal(2, new InventoryProcessRepository().UpdateTransactionTransferApplyDate(1, NewDate, Mar1, Mar2));

            Assert.Equal(NewDate, Scalar("SELECT TransferDate FROM tbTransactionTransfer WHERE TransactionTransferID = 1"));
            Assert.Equal(NewDate, Scalar("SELECT ReceiveDate FROM tbTransactionTransfer WHERE TransactionTransferID = 2"));
            Assert.Equal(new DateTime(2024, 3, 1, 11, 0, 0), Scalar("SELECT OriginalReceiveDate FROM tbTransactionTransfer WHERE TransactionTransferID = 2"));
            // Transfer 3 has a receive date in the window, but its status is not Received, so the
            // date stays.
            Assert.Equal(new DateTime(2024, 3, 1, 11, 0, 0), Scalar("SELECT ReceiveDate FROM tbTransactionTransfer WHERE TransactionTransferID = 3"));
            // Transfer 4 is only Requested, so its transfer date is not moved.
            Assert.Equal(new DateTime(2024, 3, 1, 10, 0, 0), Scalar("SELECT TransferDate FROM tbTransactionTransfer WHERE TransactionTransferID = 4"));
        }

        [Fact]
        public void UpdateTransactionStockCountApplyDate_redates_the_header_and_its_count_lines()
        {
            Execute(@"INSERT INTO tbTransactionStockCountLocation (TransactionStockCountLocationID, EntityID, ApplyDate) VALUES (7, 1, '2024-03-01 22:00:00'), (8, 1, '2024-03-01 22:00:00');
                INSERT INTO tbTransactionStockCount (EntityID, ItemID, TransactionStockCountLocationID, ApplyDate, BusinessDay) VALUES
                (1, 10, 7, '2024-03-01 22:00:00', '2024-03-01 00:00:00'), (1, 11, 7, '2024-03-01 22:00:00', '2024-03-01 00:00:00'), (1, 10, 8, '2024-03-01 22:00:00', '2024-03-01 00:00:00')");

            // The count of 3 is location 7's header plus its two count lines. Location 8's line
            // with the same timestamp is not touched.
            Assert.Equal(3, new InventoryProcessRepository().UpdateTransactionStockCountApplyDate(7, NewDate, Mar3));

            Assert.Equal(new DateTime(2024, 3, 1, 22, 0, 0), Scalar("SELECT OriginalApplyDate FROM tbTransactionStockCountLocation WHERE TransactionStockCountLocationID = 7"));
            Assert.Equal(NewDate, Scalar("SELECT MIN(ApplyDate) FROM tbTransactionStockCount WHERE TransactionStockCountLocationID = 7"));
            Assert.Equal(Mar3, Scalar("SELECT MAX(BusinessDay) FROM tbTransactionStockCount WHERE TransactionStockCountLocationID = 7"));
            // The line of location 8 keeps its 1 March business day.
            Assert.Equal(Mar1, Scalar("SELECT BusinessDay FROM tbTransactionStockCount WHERE TransactionStockCountLocationID = 8"));
        }

        /// <summary>
        /// The receive-log row at 2 March 10:00 is stale for 1 March, which closed at 2 March
        /// 02:00. The stock-adjust row at 3 March 01:00 is still inside 2 March's day, which closes
        /// at 02:00. The stock-count row at 3 March 07:00 is stale for 1 March.
        /// </summary>
        private static void SeedBusinessDays()
        {
            // Row 1 of each table applies after its business day closed (stale); row 2 is in its day.
            Execute(@"INSERT INTO tbTransactionReceiveLog (TransactionReceiveLogID, EntityID, ApplyDate, BusinessDay) VALUES
                (1, 1, '2024-03-02 10:00:00', '2024-03-01 00:00:00'), (2, 1, '2024-03-02 12:00:00', '2024-03-02 00:00:00');
                INSERT INTO tbTransactionStockAdjust (TransactionStockAdjustID, EntityID, ApplyDate, BusinessDay) VALUES
                (1, 1, '2024-03-03 10:00:00', '2024-03-02 00:00:00'), (2, 1, '2024-03-03 01:00:00', '2024-03-02 00:00:00');
                INSERT INTO tbTransactionStockCount (TransactionStockCountID, EntityID, ApplyDate, BusinessDay) VALUES
                (1, 1, '2024-03-03 07:00:00', '2024-03-01 00:00:00'), (2, 1, '2024-03-01 07:00:00', '2024-03-01 00:00:00')");
        }

        [Fact]
        public void Check_business_day_returns_the_earliest_stale_business_day_or_null()
        {
            SeedBusinessDays();
            var repository = new InventoryProcessRepository();
            DateTime end = new DateTime(2024, 3, 4);

            // Each check returns the business day of its stale row. That is 1 March for the
            // receive log and the stock count, and 2 March for the stock adjustment.
            Assert.Equal(Mar1, repository.CheckReceiveLogBusinessDay(1, Mar3, Mar1, end));
            Assert.Equal(Mar2, repository.CheckTransactionStockAdjustBusinessDay(1, Mar3, Mar1, end));
            Assert.Equal(Mar1, repository.CheckTransactionStockCountBusinessDay(1, Mar3, Mar1, end));
            // Starting the check at 3 March leaves the stale 1 March row outside the scan, so the
            // result is null.
            Assert.Null(repository.CheckReceiveLogBusinessDay(1, Mar3, Mar3, end));
        }

        [Fact]
        public void Update_business_day_moves_stale_rows_to_the_day_containing_their_apply_date()
        {
            SeedBusinessDays();
            var repository = new InventoryProcessRepository();
            DateTime end = new DateTime(2024, 3, 4);

            // Each update moves only its stale row, so every call returns 1.
            Assert.Equal(1, repository.UpdateReceiveLogBusinessDay(1, Mar3, Mar1, end));
            Assert.Equal(1, repository.UpdateTransactionStockAdjustBusinessDay(1, Mar3, Mar1, end));
            Assert.Equal(1, repository.UpdateTransactionStockCountBusinessDay(1, Mar3, Mar1, end));

            // 2 March 10:00 falls inside 2 March's window, so that becomes the new business day,
            // and the old 1 March is saved as the original.
            Assert.Equal(Mar2, Scalar("SELECT BusinessDay FROM tbTransactionReceiveLog WHERE TransactionReceiveLogID = 1"));
            Assert.Equal(Mar1, Scalar("SELECT OriginalBusinessDay FROM tbTransactionReceiveLog WHERE TransactionReceiveLogID = 1"));
            Assert.Equal(Mar3, Scalar("SELECT BusinessDay FROM tbTransactionStockAdjust WHERE TransactionStockAdjustID = 1"));
            // The 3 March 01:00 row was already in its day and keeps 2 March.
            Assert.Equal(Mar2, Scalar("SELECT BusinessDay FROM tbTransactionStockAdjust WHERE TransactionStockAdjustID = 2"));
            Assert.Equal(Mar3, Scalar("SELECT BusinessDay FROM tbTransactionStockCount WHERE TransactionStockCountID = 1"));
            // Once the stale rows are moved, the check finds nothing.
            Assert.Null(repository.CheckTransactionStockCountBusinessDay(1, Mar3, Mar1, end));
        }
    }
}
