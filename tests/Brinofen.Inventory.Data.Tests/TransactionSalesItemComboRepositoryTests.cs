/*
 * Checks that TransactionSalesItemComboRepository lists the combo split rows of a transaction
 * summary, choosing them by the summary of each combo row's own sales line.
 */
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionSalesItemComboRepositoryTests : DatabaseTest
    {
        public TransactionSalesItemComboRepositoryTests()
        {
            Execute(@"INSERT INTO tbTransactionSalesItem (TransactionSalesItemID, SystemTransactionID) VALUES (100, 5), (101, 5), (102, 6);
                INSERT INTO tbTransactionSalesItemCombo (TransactionSalesItemId, ParentId, NotionalPrice, NotionalCost, CombinedChildPrice, ChildPrice) VALUES
                    (101, 100, 4.50, 1.20, 6.00, 3.00), (102, 100, 9.99, 9.99, 9.99, 9.99)");
        }

        [Fact]
        public void ListByTransactionSummaryId_returns_the_combo_split_of_the_transaction_lines()
        {
            var combo = new TransactionSalesItemComboRepository().ListByTransactionSummaryId(5).Single();

            // The nullable amounts are unwrapped with Value, so a null here would throw instead of
            // failing the compare.
            Assert.Equal((101L, 100L, 4.50m, 1.20m, 6.00m, 3.00m), (combo.TransactionSalesItemId, combo.ParentId,
                combo.NotionalPrice.Value, combo.NotionalCost.Value, combo.CombinedChildPrice.Value, combo.ChildPrice.Value));
        }

        [Fact]
        public void ListByTransactionSummaryId_is_empty_for_a_transaction_without_combos()
        {
            // Summary 7 has no lines, so the list is empty.
            Assert.Empty(new TransactionSalesItemComboRepository().ListByTransactionSummaryId(7));
        }
    }
}
