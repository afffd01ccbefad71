/*
 * Checks TransactionNonSalesRepository's listing by transaction summary and its save, get and
 * delete round trip, against three seeded non-sales lines: two on summary 5 and one on summary 6.
 */
using System.Linq;
using Brinofen.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransactionNonSalesRepositoryTests : DatabaseTest
    {
        public TransactionNonSalesRepositoryTests()
        {
            Execute(@"INSERT INTO tbTransactionNonSales (TransactionNonSalesID, TransactionSummaryID, TransactionSalesItemID, SalesItemID, Amount, Quantity, SequenceNo)
                VALUES (1, 5, 100, 10, 2.50, 1, 1), (2, 5, 101, 11, 0.75, 3, 2), (3, 6, 102, 10, 1.00, 1, 1)");
        }

        [Fact]
        public void ListByTransactionSummaryId_returns_the_non_sales_lines_of_the_summary()
        {
            // Sorted by SequenceNo so that lines[1] is row 2.
            var lines = new TransactionNonSalesRepository().ListByTransactionSummaryId(5).OrderBy(l => l.SequenceNo).ToList();

            Assert.Equal(new long?[] { 1, 2 }, lines.Select(l => l.TransactionNonSalesID));
            // Boxed values are compared with Equals, so the property types count as well as the
            // values: long ids, decimal Amount, double Quantity and int SequenceNo.
            Assert.Equal(new object[] { 5L, 101L, 11L, 0.75m, 3.0, 2 },
                new object[] { lines[1].TransactionSummaryID, lines[1].TransactionSalesItemID, lines[1].SalesItemID, lines[1].Amount, lines[1].Quantity, lines[1].SequenceNo });
            // Summary 7 has no lines, which gives an empty list.
            Assert.Empty(new TransactionNonSalesRepository().ListByTransactionSummaryId(7));
        }

        [Fact]
        public void Save_inserts_with_a_new_id_updates_by_id_and_Delete_removes()
        {
            var repository = new TransactionNonSalesRepository();
            var added = new TransactionNonSales { TransactionSummaryID = 6, SalesItemID = 12, Amount = 4.00m, Quantity = 2, SequenceNo = 2 };

            // A line without an id is inserted, returns one affected row and receives the next id,
            // 4.
            Assert.Equal(1, repository.Save(added));
            Assert.Equal(4L, added.TransactionNonSalesID);
            var changed = repository.GetById(2);
            changed.Amount = 0.50m;
            // A line that has an id is updated in place, again affecting one row.
            Assert.Equal(1, repository.Save(changed));
            // Delete also reports one row.
            Assert.Equal(1, repository.Delete(repository.GetById(1)));

            // Row 1 is gone, row 3 is untouched and the new row 4 exists.
            Assert.Equal(new long?[] { 2, 3, 4 }, repository.GetAll().Select(l => l.TransactionNonSalesID).OrderBy(id => id));
            Assert.Equal(0.50m, repository.GetById(2).Amount);
            Assert.Equal(12L, repository.GetById(4).SalesItemID);
            Assert.Null(repository.GetById(1));
        }
    }
}
