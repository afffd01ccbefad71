/*
 * Checks that ItemToppingRepository lists a break set's toppings with the name of their unit. It
 * also checks that, given a transaction, the repository reads through that transaction's
 * connection and leaves it open. The repository takes no session; its second argument is the
 * transaction or null.
 */
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ItemToppingRepositoryTests : DatabaseTest
    {
        public ItemToppingRepositoryTests()
        {
            // Units 1 and 2 are named g and slice. Break set 10 holds items 100 and 101, and break
            // set 11 holds another row for item 100.
            Execute(@"INSERT INTO tbUnitOfMeasure (UnitOfMeasureID, UomName) VALUES (1, 'g'), (2, 'slice');
                INSERT INTO tbItemTopping (BreakSetID, ItemID, ToppingCount, ToppingQty, ToppingUnitID) VALUES (10, 100, 2, 30.5, 1), (10, 101, 1, 2, 2), (11, 100, 3, 45, 1)");
        }

        [Fact]
        public void GetByBreakSetID_lists_the_toppings_with_their_unit()
        {
            var toppings = new ItemToppingRepository().GetByBreakSetID(10, null).OrderBy(t => t.ItemID).ToList();

            Assert.Equal(new long?[] { 100, 101 }, toppings.Select(t => t.ItemID));
            Assert.Equal(new[] { "g", "slice" }, toppings.Select(t => t.ToppingUnit));
            Assert.Equal(30.5, toppings[0].ToppingQty);
            Assert.Equal(2, toppings[0].ToppingCount);
            Assert.Empty(new ItemToppingRepository().GetByBreakSetID(12, null));
        }

        [Fact]
        public void GetByBreakSetID_reads_inside_the_given_transaction()
        {
            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    // The row for break set 12 exists only inside this uncommitted transaction, so
                    // finding it shows the read went through the transaction. Disposing the
                    // transaction without a commit discards the row.
                    DataHelper.CreateCommand("INSERT INTO tbItemTopping (BreakSetID, ItemID, ToppingCount, ToppingQty, ToppingUnitID) VALUES (12, 102, 1, 1, 2)",
                        connection, CommandType.Text, transaction).ExecuteNonQuery();

                    Assert.Equal("slice", new ItemToppingRepository().GetByBreakSetID(12, transaction).Single().ToppingUnit);
                    Assert.Equal(ConnectionState.Open, connection.State);
                }
            }
        }
    }
}
