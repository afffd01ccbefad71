/*
 * Exercises EntityDailyStockBalanceRepository, which keeps a last business day, a last sent
 * business day and an optional block date for each entity. The constructor seeds entity 1 as Open,
 * entity 2 as Closed and entity 3 with no status, all on the same days, with only entity 3
 * blocked. The tests cover the store lists, reads inside and outside a caller's transaction,
 * whole-row writes, and the block that holds back UpdateLastBusinessDay until
 * UpdateLastSentBusinessDay clears it. They also cover the range totals.
 */
using System;
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class EntityDailyStockBalanceRepositoryTests : DatabaseTest
    {
        private static readonly DateTime March1 = new DateTime(2024, 3, 1);
        private readonly EntityDailyStockBalanceRepository repository = new EntityDailyStockBalanceRepository();

        public EntityDailyStockBalanceRepositoryTests()
        {
            Execute(@"INSERT INTO tbEntity (EntityID, Entity, Status) VALUES (1, 'A', 'Open'), (2, 'B', 'Closed'), (3, 'C', NULL);
                INSERT INTO tbEntityDailyStockBalance (EntityID, LastBusinessDay, LastSentBusinessDay, BlockedUntilBusinessDay) VALUES
                    (1, '2024-03-01 00:00:00', '2024-02-28 00:00:00', NULL), (2, '2024-03-01 00:00:00', '2024-02-28 00:00:00', NULL),
                    (3, '2024-03-01 00:00:00', '2024-02-28 00:00:00', '2024-03-05 00:00:00')");
        }

        [Fact]
        public void SelectAllStores_and_SelectAllOpenStores_leave_out_only_closed_entities_when_asked()
        {
            Assert.Equal(new long?[] { 1, 2, 3 }, repository.SelectAllStores().Select(s => s.EntityID).OrderBy(id => id));
            // Entity 3 has a NULL status yet counts as open; only the 'Closed' entity is dropped.
            Assert.Equal(new long?[] { 1, 3 }, repository.SelectAllOpenStores().Select(s => s.EntityID).OrderBy(id => id));
        }

        [Fact]
        public void Select_reads_in_the_callers_transaction_and_SelectWithNoLock_gives_null_for_a_missing_entity()
        {
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                // The transaction is disposed without a commit, so ADO.NET rolls the update back.
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    DataHelper.CreateCommand("UPDATE tbEntityDailyStockBalance SET BlockedUntilBusinessDay = '2024-03-09 00:00:00' WHERE EntityID = 1",
                        connection, CommandType.Text, transaction).ExecuteNonQuery();

                    // Select is given the transaction, so it sees the uncommitted block date
                    // written on the same connection.
                    Assert.Equal(new DateTime(2024, 3, 9), repository.Select(1, transaction).BlockedUntilBusinessDay);
                    Assert.Null(repository.Select(9, transaction));
                }
            }
            // Entity 3 still shows its seeded block and is unaffected by the rolled-back change to
            // entity 1.
            Assert.Equal(new DateTime(2024, 3, 5), repository.SelectWithNoLock(3).BlockedUntilBusinessDay);
            Assert.Null(repository.SelectWithNoLock(9));
        }

        [Fact]
        public void Insert_then_Update_write_the_whole_state()
        {
            var state = new EntityDailyStockBalance { EntityID = 4, LastBusinessDay = March1, LastSentBusinessDay = March1, BlockedUntilBusinessDay = March1 };

            Assert.True(repository.Insert(state));
            state.LastBusinessDay = March1.AddDays(1);
            state.BlockedUntilBusinessDay = null;
            // Update writes every column, including the null block and the unchanged
            // LastSentBusinessDay, as the reads below confirm.
            Assert.True(repository.Update(state, null));

            var saved = repository.SelectWithNoLock(4);
            Assert.Equal(March1.AddDays(1), saved.LastBusinessDay);
            Assert.Equal(March1, saved.LastSentBusinessDay);
            Assert.Null(saved.BlockedUntilBusinessDay);
            // With no row for entity 9, Update returns false and inserts nothing.
            Assert.False(repository.Update(new EntityDailyStockBalance { EntityID = 9 }, null));
        }

        [Fact]
        public void UpdateLastBusinessDay_waits_for_the_block_that_UpdateLastSentBusinessDay_clears()
        {
            var day = new DateTime(2024, 3, 2);

            Assert.True(repository.UpdateLastBusinessDay(1, day));
            // Entity 3 is blocked until a later day than the one given, so the update is refused
            // and returns false.
            Assert.False(repository.UpdateLastBusinessDay(3, day));
            // Setting the last sent day also clears entity 3's block, which lets the retried
            // UpdateLastBusinessDay succeed.
            Assert.True(repository.UpdateLastSentBusinessDay(3, day));
            Assert.True(repository.UpdateLastBusinessDay(3, day));

            var unblocked = repository.SelectWithNoLock(3);
            Assert.Equal(day, unblocked.LastSentBusinessDay);
            Assert.Null(unblocked.BlockedUntilBusinessDay);
            Assert.Equal(day, unblocked.LastBusinessDay);
            Assert.Equal(day, repository.SelectWithNoLock(1).LastBusinessDay);
        }

        [Fact]
        public void GetTotalsByEntityForRange_sums_the_movements_of_the_items_whose_balance_is_current()
        {
            Execute(@"INSERT INTO tbEntityItemDailyStockBalance (EntityID, ItemID, LastBusinessDay) VALUES (1, 100, '2024-03-01 00:00:00'), (1, 101, '2024-02-20 00:00:00');
                INSERT INTO tbDailyStockBalance (EntityID, BusinessDay, ItemId, SalesValue, SalesQty, WasteValue, WasteQty) VALUES
                    (1, '2024-03-01 00:00:00', 100, 2.5, 1, 0.5, 0.25), (1, '2024-03-02 00:00:00', 100, 5, 2, 0, 0),
                    (1, '2024-03-03 00:00:00', 100, 50, 20, 0, 0), (1, '2024-03-01 00:00:00', 101, 7, 7, 0, 0)");

            // Item 100's balance day matches the entity's, but item 101's is older, so only item
            // 100 comes back. Its rows in [March1, 2024-03-03) give sales 2.5 + 5 = 7.5, quantity
            // 1 + 2 = 3 and waste 0.25. The row on the end date is excluded.
            var total = repository.GetTotalsByEntityForRange(1, March1, new DateTime(2024, 3, 3)).Single();

            Assert.Equal(100, total.ItemId);
            Assert.Equal(7.5m, total.SalesValue);
            Assert.Equal(3d, total.SalesQty);
            Assert.Equal(0.25d, total.WasteQty);
        }

        [Fact] // CROSS APPLY of a table-valued function needs a real SQL Server
        public void Totals_with_count_pass_the_servers_error_on_to_the_caller()
        {
            // The test asserts only that some exception reaches the caller, whatever its type.
            Assert.ThrowsAny<Exception>(() => repository.GetTotalsByEntityWithCount(1, March1, March1.AddDays(2)));
            Assert.ThrowsAny<Exception>(() => repository.GetTotalsFromDayOpenToCountApplyDate(1, March1, March1.AddDays(1)));
        }
    }
}
