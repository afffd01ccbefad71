/*
 * Checks TransactionSalesItemCostRepository's cost lookup by transaction summary, both through the
 * repository and through its static reader used on a caller's transaction. The reader's rows feed
 * a TransactionSalesItemCostList.
 */
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionSalesItemCostRepositoryTests : DatabaseTest
    {
        public TransactionSalesItemCostRepositoryTests()
        {
            Execute(@"INSERT INTO tbTransactionSalesItem (TransactionSalesItemID, SystemTransactionID) VALUES (100, 5), (101, 5), (102, 6);
                INSERT INTO tbTransactionSalesItemCost (TransactionSalesItemId, SalesCost) VALUES (100, 1.25), (101, 3.40), (102, 9.99)");
        }

        [Fact]
        public void ListByTransactionSummaryId_returns_the_costs_of_the_transaction_lines()
        {
            var costs = new TransactionSalesItemCostRepository().ListByTransactionSummaryId(5);

            Assert.Equal(new[] { 100L, 101L }, costs.Select(c => c.TransactionSalesItemId).OrderBy(id => id));
            // The sum is 1.25 + 3.40 = 4.65.
            Assert.Equal(4.65m, costs.Sum(c => c.SalesCost));
        }

        [Fact]
        public void The_reader_runs_inside_the_given_transaction()
        {
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                // The transaction is disposed without Commit, so both inserts below are rolled
                // back.
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    // The cost row goes in before its sales line, and neither is committed, so
                    // only work on this transaction can see them.
                    DataHelper.CreateCommand("INSERT INTO tbTransactionSalesItemCost (TransactionSalesItemId, SalesCost) VALUES (103, 2)",
                        connection, CommandType.Text, transaction).ExecuteNonQuery();
                    DataHelper.CreateCommand("INSERT INTO tbTransactionSalesItem (TransactionSalesItemID, SystemTransactionID) VALUES (103, 7)",
                        connection, CommandType.Text, transaction).ExecuteNonQuery();

                    var costs = new TransactionSalesItemCostList(
                        TransactionSalesItemCostRepository.GetTransactionSalesItemCostByTransactionSummary_Reader(7, transaction));

                    Assert.Equal(2m, costs.Single().SalesCost);
                    // Reading through the list leaves the caller's connection open; that
                    // connection is still owned and disposed by the using block.
                    Assert.Equal(ConnectionState.Open, connection.State);
                }
            }
        }
    }
}
