/*
 * Checks TransactionSalesInjectionStatusRepository, which reads and writes sales injection
 * requests through ADO.NET, optionally inside a caller's transaction, and which reverses a
 * transaction summary and its sales line into negated copies. The four seeded rows get ids 1 to 4,
 * so new rows in these tests come out as 5. The two reverse methods share one transaction, and the
 * line's reversal takes the id that the summary's reversal returns, so the summary must go first.
 */
using System;
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionSalesInjectionStatusRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// Built for each test instance, with no session or connection passed in.
        /// </summary>
        private readonly TransactionSalesInjectionStatusRepository repository = new TransactionSalesInjectionStatusRepository();

        public TransactionSalesInjectionStatusRepositoryTests()
        {
            // Rows 1 to 3 target entity 7 on March 5 at 08:00, March 5 at 17:30 and March 6 at
            // midnight. Row 2 already has status 30 and an injected date.
            Execute(@"INSERT INTO tbSalesInjectionStatus (SourceEntityId, SourceDate, TargetEntityId, TargetDate, TargetSaleAmount, DeleteTargetDay, ConsumeInventoryItem, Status, UserId, SalesInjectedDate) VALUES
                (3, '2024-02-27 00:00:00', 7, '2024-03-05 08:00:00', 1250.50, 1, 0, 10, 42, NULL),
                (3, '2024-02-28 00:00:00', 7, '2024-03-05 17:30:00', 80, 0, 1, 30, 42, '2024-03-06 02:00:00'),
                (3, '2024-02-29 00:00:00', 7, '2024-03-06 00:00:00', 90, 0, 0, 10, 42, NULL),
                (4, '2024-02-27 00:00:00', 8, '2024-03-05 09:00:00', 70, 0, 0, 10, 42, NULL)");
        }

        [Fact]
        public void GetSalesInjectionByEntityAndDate_matches_the_target_day_whatever_the_time()
        {
            // The 12:00 time is ignored: rows 1 and 2 match at 08:00 and 17:30 on March 5. Row 3
            // at midnight of March 6 and entity 8's row 4 do not match.
            var requests = repository.GetSalesInjectionByEntityAndDate(7, new DateTime(2024, 3, 5, 12, 0, 0));

            Assert.Equal(new long?[] { 1, 2 }, requests.Select(r => r.SalesInjectionStatusId).OrderBy(id => id));
        }

        [Fact]
        public void GetSalesInjectionStatus_reads_every_column_and_GetAll_every_row()
        {
            var request = repository.GetSalesInjectionStatus(2);

            Assert.Equal(3L, request.SourceEntityId);
            Assert.Equal(new DateTime(2024, 3, 5, 17, 30, 0), request.TargetDate);
            Assert.Equal(80m, request.TargetSaleAmount);
            // DeleteTargetDay and ConsumeInventoryItem are bit columns read as bool, and Status is
            // read as a short.
            Assert.False(request.DeleteTargetDay);
            Assert.True(request.ConsumeInventoryItem);
            Assert.Equal((short)30, request.Status);
            Assert.Equal(new DateTime(2024, 3, 6, 2, 0, 0), request.SalesInjectedDate);
            // The two decimal places of 1250.50 survive the read.
            Assert.Equal(1250.50m, repository.GetById(1).TargetSaleAmount);
            Assert.Equal(4, repository.GetAll().Count);
        }

        [Fact]
        public void A_missing_request_is_null()
        {
            // An unknown id gives null from both getters rather than an exception.
            Assert.Null(repository.GetSalesInjectionStatus(99));
            Assert.Null(repository.GetById(99));
        }

        [Fact]
        public void Save_inserts_a_new_request_with_its_identity_then_updates_and_Delete_removes_it()
        {
            var request = new TransactionSalesInjectionStatus { SourceEntityId = 5, TargetEntityId = 6, TargetDate = new DateTime(2024, 4, 1), TargetSaleAmount = 12.5m, Status = 10 };

            // Insert returns the affected row count and writes the new identity, 5, back into the
            // object.
            Assert.Equal(1, repository.InsertSalesInjectionStatus(request));
            Assert.Equal(5L, request.SalesInjectionStatusId);

            request.TargetSaleAmount = 99m;
            // Save with an id set updates the row instead of inserting, so the count stays at 5.
            Assert.Equal(1, repository.Save(request));
            Assert.Equal(99m, repository.GetById(5).TargetSaleAmount);
            Assert.Equal(5, repository.GetAll().Count);

            // Delete removes the row by the object's id and reports one row.
            Assert.Equal(1, repository.Delete(request));
            Assert.Null(repository.GetById(5));
        }

        [Fact]
        public void Save_runs_inside_the_given_transaction()
        {
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                // The transaction is disposed without Commit, which rolls back everything done on
                // it.
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    var request = new TransactionSalesInjectionStatus { TargetEntityId = 6, Status = 10 };
                    // Save runs on the transaction's connection, and id 5 is assigned even though
                    // the row is never committed.
                    repository.Save(request, transaction);

                    Assert.Equal(5L, request.SalesInjectionStatusId);
                }
            }
            // After the rollback the row is gone.
            Assert.Null(repository.GetById(5));
        }

        [Fact]
        public void GetByExample_is_not_supported()
        {
            // GetByExample throws NotSupportedException instead of querying.
            Assert.Throws<NotSupportedException>(() => repository.GetByExample(new TransactionSalesInjectionStatus()));
        }

        [Fact]
        public void SetSalesInjectionStatus_changes_the_status_unless_it_is_30()
        {
            // Row 1 has status 10 and is updated. Row 2 has status 30, so the update touches no
            // row and returns 0.
            Assert.Equal(1, repository.SetSalesInjectionStatus(1, 20));
            Assert.Equal(0, repository.SetSalesInjectionStatus(2, 20));

            Assert.Equal((short)20, repository.GetById(1).Status);
            Assert.Equal((short)30, repository.GetById(2).Status);
        }

        [Fact]
        public void Reverse_copies_the_summary_and_its_line_negated_under_a_new_version()
        {
            Execute(@"INSERT INTO tbTransactionSummary (EntityID, SalesItemCount, Sales_Incl_GST_INCL, GSTAmount, Discount, TransactionDate, TransactionVersion) VALUES (7, 3, 110, 10, 5, '2024-03-05 12:00:00', 1);
                INSERT INTO tbTransactionSalesItem (TransactionSalesItemID, EntityID, SalesItemID, Quantity, Sales_Incl_GST, Sales_Excl_GST, SystemTransactionID) VALUES (20, 7, 55, 2, 22, 20, 1)");
            long summaryId, lineId;
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    // Summary 1 is copied under version 2, and the copy's new id, 2, is returned.
                    summaryId = repository.ReverseTransactionSummaryRecord(1, 2, transaction);
                    lineId = repository.ReverseTransactionSalesItemRecord(20, summaryId, transaction);
                    // Commit is needed here, because the check below reads on a separate
                    // connection.
                    transaction.Commit();
                }
            }

            Assert.Equal(2L, summaryId);
            Assert.Equal(21L, lineId);
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                using (IDataReader reader = DataHelper.CreateCommand(@"SELECT s.EntityID, s.SalesItemCount, s.Sales_Incl_GST_INCL, s.GSTAmount, s.Discount, s.TransactionVersion, i.SalesItemID, i.Quantity, i.Sales_Incl_GST, i.Sales_Excl_GST
                    FROM tbTransactionSummary s JOIN tbTransactionSalesItem i ON i.SystemTransactionID = s.TransactionSummaryID WHERE s.TransactionSummaryID = 2", connection, CommandType.Text, null).ExecuteReader())
                {
                    Assert.True(reader.Read());
                    // Counts, ids and the sales item stay as they were, amounts and quantity turn
                    // negative, and the version becomes 2. So 110, 10 and 5 become -110, -10 and
                    // -5, and the line's 2, 22 and 20 become -2, -22 and -20. The boxed values
                    // also fix the column types.
                    Assert.Equal(new object[] { 7L, 3, -110m, -10m, -5m, 2, 55L, -2d, -22m, -20m }, Enumerable.Range(0, 10).Select(reader.GetValue));
                }
            }
        }
    }
}
