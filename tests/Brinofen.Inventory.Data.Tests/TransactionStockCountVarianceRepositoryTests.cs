/*
 * Tests the stock count variance repository on three counts of item 9 at entity 5: two on 5 March,
 * at 10:00 and 18:00, and one on 6 March. Each count has a variance row whose apply figures or
 * adjust figures differ from the count's own. The tests insert, update and read variances, and
 * check stored columns through a scalar helper.
 */
using System;
using System.Data;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionStockCountVarianceRepositoryTests : DatabaseTest
    {
        private readonly ITransactionStockCountVarianceRepository repository = new TransactionStockCountVarianceRepository();

        public TransactionStockCountVarianceRepositoryTests()
        {
            Execute(@"INSERT INTO tbTransactionStockCount (TransactionStockCountID, EntityID, ItemID, ApplyDate, BusinessDay, Adjust_qty, Adjust_amt, ApplyAdjust_qty, ApplyAdjust_amt, Inventory_qty, Inventory_amt) VALUES
                (1, 5, 9, '2024-03-05 10:00:00', '2024-03-05 00:00:00', 2, 4, 2, 4, 40, 80),
                (2, 5, 9, '2024-03-05 18:00:00', '2024-03-05 00:00:00', 1, 2, 1, 2, 41, 82),
                (3, 5, 9, '2024-03-06 10:00:00', '2024-03-06 00:00:00', 3, 6, 3, 6, 44, 88);
                INSERT INTO tbTransactionStockCountVariance (TransactionStockCountID, Adjust_qty, Adjust_amt, ApplyAdjust_qty, ApplyAdjust_amt) VALUES
                (1, 2, 4, 1.5, 3), (2, 1, 2, 0.5, 1), (3, 5, 10, 5, 10)");
        }

        /// <summary>
        /// Returns the value boxed, so each expected value must carry the column's type: decimal
        /// for amounts, double for quantities and DateTime for dates.
        /// </summary>
        private static object Column(string column, long id)
        {
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                return DataHelper.CreateCommand("SELECT " + column + " FROM tbTransactionStockCountVariance WHERE TransactionStockCountID = " + id, connection, CommandType.Text, null).ExecuteScalar();
            }
        }

        [Fact]
        public void Insert_adds_the_variance_of_a_new_stock_count_and_overwrites_an_existing_one()
        {
            // Count 4 exists but has no variance row, so the first insert creates one. The second
            // insert targets count 1, which already has a row, and overwrites it.
            Execute("INSERT INTO tbTransactionStockCount (TransactionStockCountID, EntityID, ItemID) VALUES (4, 5, 9)");

            Assert.Equal(1, repository.Insert(new TransactionStockCountVariance { TransactionStockCountID = 4, Adjust_qty = 7, Adjust_amt = 14m, LastUpdateDate = new DateTime(2024, 3, 7) }));
            repository.Insert(new TransactionStockCountVariance { TransactionStockCountID = 1, Adjust_qty = 8, Adjust_amt = 16m, ApplyAdjust_qty = 8, ApplyAdjust_amt = 16m });

            Assert.Equal(14m, Column("Adjust_amt", 4));
            Assert.Equal(new DateTime(2024, 3, 7), Column("LastUpdateDate", 4));
            Assert.Equal(8d, Column("Adjust_qty", 1));
            Assert.Equal(16m, Column("ApplyAdjust_amt", 1));
        }

        [Fact]
        public void An_inventory_message_updates_Adjust_only_and_a_stock_count_message_ApplyAdjust_too()
        {
            Assert.Equal(1, repository.UpdateForInventoryMessage(1, 6, 12m, new DateTime(2024, 3, 8)));
            Assert.Equal(1, repository.UpdateForStockCountMessage(2, 7, 14m, null));

            // The inventory message set Adjust_amt to 12 and set the date, but left
            // ApplyAdjust_amt at its seeded 3. The stock count message set both apply figures of
            // count 2.
            Assert.Equal(12m, Column("Adjust_amt", 1));
            Assert.Equal(3m, Column("ApplyAdjust_amt", 1));
            Assert.Equal(new DateTime(2024, 3, 8), Column("LastUpdateDate", 1));
            Assert.Equal(7d, Column("ApplyAdjust_qty", 2));
            Assert.Equal(14m, Column("ApplyAdjust_amt", 2));
        }

        [Fact]
        public void GetByEntityItemApplyDate_returns_the_variance_and_inventory_of_that_count()
        {
            // The 18:00 time picks count 2. The figures 0.5 and 2 come from its variance row (the
            // count itself holds 1 as apply quantity), and the inventory 41 and 82 come from the
            // count.
            var count = repository.GetByEntityItemApplyDate(5, 9, new DateTime(2024, 3, 5, 18, 0, 0));

            Assert.Equal(0.5, count.ApplyAdjust_qty);
            Assert.Equal(2m, count.Adjust_amt);
            Assert.Equal(41d, count.Inventory_qty);
            Assert.Equal(82m, count.Inventory_amt);
            // Midnight on 5 March matches neither count's apply time.
            Assert.Null(repository.GetByEntityItemApplyDate(5, 9, new DateTime(2024, 3, 5)));
        }

        [Fact]
        public void GetStockCountVarianceForBusinessDay_sums_the_variances_of_the_day()
        {
            // Counts 1 and 2 share business day 5 March, so the sums are 2 + 1 = 3, 4 + 2 = 6, 1.5
            // + 0.5 = 2 and 3 + 1 = 4.
            var variance = repository.GetStockCountVarianceForBusinessDay(5, 9, new DateTime(2024, 3, 5));

            Assert.Equal(3d, variance.Adjust_qty);
            Assert.Equal(6m, variance.Adjust_amt);
            Assert.Equal(2d, variance.ApplyAdjust_qty);
            Assert.Equal(4m, variance.ApplyAdjust_amt);
            Assert.Equal(6m, repository.GetByEntityItemBusinessDay(5, 9, new DateTime(2024, 3, 5)).Adjust_amt);
        }

        [Fact]
        public void GetByEntityItemBusinessDay_is_null_when_the_variance_differs_from_the_stock_count()
        {
            // On 6 March the variance row holds Adjust 5 and 10 against the count's 3 and 6, and
            // the business day read returns null. On 5 March both Adjust sums are 3 and 6, and the
            // read returns a row.
            Assert.NotNull(repository.GetStockCountVarianceForBusinessDay(5, 9, new DateTime(2024, 3, 6)));
            Assert.Null(repository.GetByEntityItemBusinessDay(5, 9, new DateTime(2024, 3, 6)));
        }
    }
}
