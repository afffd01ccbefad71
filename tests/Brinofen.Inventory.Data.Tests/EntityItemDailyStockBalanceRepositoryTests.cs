/*
 * Exercises EntityItemDailyStockBalanceRepository, which keeps a last business day and a last sent
 * correction day for each entity and item, beside the entity-level markers. Entity 1 is at Mar10
 * and unblocked; entity 2 is also at Mar10 but blocked until a later day. Item balances sit at
 * Mar5 or Mar10. The tests cover single-row reads and writes, listing items behind their entity,
 * the block on advancing an item, and rolling markers back in a caller's transaction.
 */
using System;
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class EntityItemDailyStockBalanceRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Mar5 = new DateTime(2024, 3, 5), Mar7 = new DateTime(2024, 3, 7), Mar10 = new DateTime(2024, 3, 10);
        private readonly EntityItemDailyStockBalanceRepository repository = new EntityItemDailyStockBalanceRepository();

        public EntityItemDailyStockBalanceRepositoryTests()
        {
            Execute(@"INSERT INTO tbEntityDailyStockBalance (EntityID, LastBusinessDay, LastSentBusinessDay, BlockedUntilBusinessDay) VALUES
                (1, '2024-03-10 00:00:00', '2024-03-10 00:00:00', NULL), (2, '2024-03-10 00:00:00', '2024-03-10 00:00:00', '2024-03-12 00:00:00');
                INSERT INTO tbEntityItem (EntityID, ItemID, InUse) VALUES (1, 10, 1), (1, 11, 1), (1, 12, 0), (2, 10, 1);
                INSERT INTO tbEntityItemDailyStockBalance (EntityID, ItemID, LastBusinessDay, LastSentCorrectionBusinessDay) VALUES
                (1, 10, '2024-03-05 00:00:00', '2024-03-05 00:00:00'), (1, 11, '2024-03-10 00:00:00', '2024-03-10 00:00:00'),
                (1, 12, '2024-03-05 00:00:00', '2024-03-05 00:00:00'), (2, 10, '2024-03-05 00:00:00', '2024-03-05 00:00:00')");
        }

        [Fact]
        public void Insert_select_and_update_the_row_of_an_item()
        {
            var balance = new EntityItemDailyStockBalance { EntityID = 1, ItemID = 13, LastBusinessDay = Mar5, LastSentCorrectionBusinessDay = Mar7 };

            // Item 13 has no tbEntityItem row, and the insert still succeeds.
            Assert.True(repository.Insert(balance));
            Assert.Equal(Mar7, repository.Select(1, 13).LastSentCorrectionBusinessDay);
            balance.LastBusinessDay = Mar10;
            Assert.True(repository.Update(balance));
            Assert.Equal(Mar10, repository.Select(1, 13).LastBusinessDay);
            Assert.Null(repository.Select(1, 14));
            // Item 14 has no balance row, so Update returns false.
            Assert.False(repository.Update(new EntityItemDailyStockBalance { EntityID = 1, ItemID = 14, LastBusinessDay = Mar5, LastSentCorrectionBusinessDay = Mar5 }));
        }

        [Fact]
        public void ListForDailyCorrection_returns_in_use_items_behind_the_entity()
        {
            // Item 11 is already at the entity's Mar10 and item 12 is not in use, which leaves
            // only item 10 at Mar5. Entity 3 has no rows and gives an empty list.
            var item = repository.ListForDailyCorrection(1).Single();

            Assert.Equal(10L, item.ItemID);
            Assert.Equal(Mar5, item.LastBusinessDay);
            Assert.Equal(Mar10, item.EntityLastBusinessDay);
            Assert.Equal(Mar10, item.EntityLastSentBusinessDay);
            Assert.Empty(repository.ListForDailyCorrection(3));
        }

        [Fact]
        public void UpdateLastBusinessDay_advances_the_marker_unless_the_entity_is_blocked()
        {
            Assert.True(repository.UpdateLastBusinessDay(1, 10, Mar7));
            // Entity 2 is blocked beyond Mar7, so its item is not advanced. The correction marker
            // is written regardless of the block.
            Assert.False(repository.UpdateLastBusinessDay(2, 10, Mar7));
            Assert.True(repository.UpdateLastSentCorrectionBusinessDay(2, 10, Mar7));

            Assert.Equal(Mar7, repository.Select(1, 10).LastBusinessDay);
            Assert.Equal(Mar5, repository.Select(2, 10).LastBusinessDay);
            Assert.Equal(Mar7, repository.Select(2, 10).LastSentCorrectionBusinessDay);
        }

        [Fact]
        public void Reset_rolls_later_markers_back_inside_the_callers_transaction()
        {
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    // Only item 11's markers lie after Mar7, and both are set back to Mar7; items
                    // at Mar5 are left alone. A second reset to Mar10 finds nothing later and
                    // returns false.
                    Assert.True(repository.Reset(1, Mar7, transaction));
                    Assert.False(repository.Reset(1, Mar10, transaction));
                    // Committing keeps the reset, because disposing the transaction without a
                    // commit would roll it back.
                    transaction.Commit();
                }
            }

            Assert.Equal(Mar7, repository.Select(1, 11).LastBusinessDay);
            Assert.Equal(Mar7, repository.Select(1, 11).LastSentCorrectionBusinessDay);
            Assert.Equal(Mar5, repository.Select(1, 10).LastBusinessDay);
        }
    }
}
