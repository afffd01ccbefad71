using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionSalesItemModifierRepositoryTests : DatabaseTest
    {
        [Fact]
        public void ListByTransactionSummaryId_returns_the_modifiers_of_the_transaction_lines()
        {
            Execute(@"INSERT INTO tbTransactionSalesItem (TransactionSalesItemID, SystemTransactionID) VALUES (100, 5), (101, 5), (102, 5), (103, 6);
                INSERT INTO tbTransactionSalesItemModifier (TransactionSalesItemId, ParentId) VALUES (101, 100), (102, 100), (103, 99)");

            var modifiers = new TransactionSalesItemModifierRepository().ListByTransactionSummaryId(5).OrderBy(m => m.TransactionSalesItemId).ToList();

            Assert.Equal(new[] { 101L, 102L }, modifiers.Select(m => m.TransactionSalesItemId));
            Assert.All(modifiers, m => Assert.Equal(100L, m.ParentId));
            // Transaction 7 has no sales lines, so an empty list is expected rather than null.
            Assert.Empty(new TransactionSalesItemModifierRepository().ListByTransactionSummaryId(7));
        }
    }
}
