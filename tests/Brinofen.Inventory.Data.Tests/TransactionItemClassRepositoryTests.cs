/*
 * Checks that TransactionItemClassRepository returns the item class rows of one transaction sales
 * line.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionItemClassRepositoryTests : DatabaseTest
    {
        [Fact]
        public void GetTransactionItemClass_returns_the_item_class_rows_of_the_sales_line()
        {
            Execute("INSERT INTO tbTransactionItemClass (TransactionItemClassID, TransactionSalesItemID) VALUES (1, 100), (2, 101), (3, 100)");
            var repository = new TransactionItemClassRepository(Session);

            Assert.Equal(new[] { 1, 3 }, repository.GetTransactionItemClass(100).Select(c => c.Id).OrderBy(id => id));
            Assert.Empty(repository.GetTransactionItemClass(102));
        }
    }
}
