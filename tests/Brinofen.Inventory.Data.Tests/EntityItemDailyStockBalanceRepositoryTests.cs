using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class EntityItemDailyStockBalanceRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 1, 10);

        public EntityItemDailyStockBalanceRepositoryTests()
        {
            Execute(@"INSERT INTO tbEntityDailyStockBalance (EntityID, LastBusinessDay, LastSentBusinessDay, BlockedUntilBusinessDay)
                    VALUES (5, '2024-01-10', '2024-01-10', NULL), (6, '2024-01-10', '2024-01-10', '2024-01-12');
                INSERT INTO tbEntityItem (EntityID, ItemID, InUse) VALUES (5, 1, 1), (5, 2, 1), (5, 3, 0), (5, 4, 1);
                INSERT INTO tbEntityItemDailyStockBalance (EntityID, ItemID, LastBusinessDay, LastSentCorrectionBusinessDay)
                    VALUES (5, 1, '2024-01-08', '2024-01-08'), (5, 2, '2024-01-10', '2024-01-10'), (5, 3, '2024-01-08', '2024-01-08'), (5, 4, '2024-01-05', '2024-01-12'),
                    (6, 1, '2024-01-08', '2024-01-08')");
        }

        private static EntityItemDailyStockBalance Select(long entityId, long itemId)
        {
            using (IDataReader reader = EntityItemDailyStockBalanceRepository.SelectEntityItemDailyStockBalance_Reader(entityId, itemId))
                return reader.Read() ? new EntityItemDailyStockBalance(reader) : null;
        }

        [Fact] // G2.8
        public void Insert_Select_and_Update_keep_the_markers_of_an_item()
        {
            Assert.Equal(1, EntityItemDailyStockBalanceRepository.InsertEntityItemDailyStockBalance(5, 9, Day, Day.AddDays(-1)));
            Assert.Equal(Day.AddDays(-1), Select(5, 9).LastSentCorrectionBusinessDay);

            Assert.Equal(1, EntityItemDailyStockBalanceRepository.UpdateEntityItemDailyStockBalance(5, 9, Day.AddDays(1), null));
            EntityItemDailyStockBalance stored = Select(5, 9);
            Assert.Equal(Day.AddDays(1), stored.LastBusinessDay);
            Assert.Null(stored.LastSentCorrectionBusinessDay);
            Assert.Null(Select(5, 8));
        }

        [Fact] // G2.9
        public void Update_LastBusinessDay_waits_while_the_entity_is_blocked()
        {
            Assert.Equal(1, EntityItemDailyStockBalanceRepository.Update_LastBusinessDay(5, 1, Day));
            Assert.Equal(0, EntityItemDailyStockBalanceRepository.Update_LastBusinessDay(6, 1, Day));
            Assert.Equal(1, EntityItemDailyStockBalanceRepository.Update_LastSentCorrectionBusinessDay(6, 1, Day));

            Assert.Equal(Day, Select(5, 1).LastBusinessDay);
            Assert.Equal(new DateTime(2024, 1, 8), Select(6, 1).LastBusinessDay);
            Assert.Equal(Day, Select(6, 1).LastSentCorrectionBusinessDay);
        }

        [Fact] // G2.10
        public void ResetEntityItemDailyStockBalance_rolls_the_entity_markers_back_to_the_reset_day()
        {
            DateTime resetDay = new DateTime(2024, 1, 9);
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    Assert.Equal(2, EntityItemDailyStockBalanceRepository.ResetEntityItemDailyStockBalance(5, resetDay, transaction));
                    transaction.Commit();
                }
            }

            Assert.Equal(resetDay, Select(5, 2).LastBusinessDay);
            Assert.Equal(resetDay, Select(5, 2).LastSentCorrectionBusinessDay);
            Assert.Equal(new DateTime(2024, 1, 5), Select(5, 4).LastBusinessDay);
            Assert.Equal(resetDay, Select(5, 4).LastSentCorrectionBusinessDay);
            Assert.Equal(new DateTime(2024, 1, 8), Select(5, 1).LastSentCorrectionBusinessDay);
        }

        [Fact] // G2.11
        public void ListForDailyCorrectionByEntityID_returns_in_use_items_behind_the_entity()
        {
            var rows = new List<EntityItemDailyStockBalance>();
            using (IDataReader reader = EntityItemDailyStockBalanceRepository.ListForDailyCorrectionByEntityID_Reader(5))
            {
                while (reader.Read())
                    rows.Add(new EntityItemDailyStockBalance(reader));
            }

            EntityItemDailyStockBalance row = Assert.Single(rows);
            Assert.Equal(1L, row.ItemID);
            Assert.Equal(Day, row.EntityLastSentBusinessDay);
            using (IDataReader reader = EntityItemDailyStockBalanceRepository.ListForDailyCorrectionByEntityID_Reader(7))
                Assert.False(reader.Read());
        }
    }
}
