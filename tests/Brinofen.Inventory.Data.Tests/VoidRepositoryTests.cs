/*
 * Checks that void orders for a store and period are the transaction summaries that carry an
 * adjustment reason.
 */
using System;
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class VoidRepositoryTests : DatabaseTest
    {
        [Fact]
        public void GetVoidOrders_returns_the_entitys_adjusted_transactions_of_the_period()
        {
            // Only row 1 should match. Row 2 has no AdjustmentReasonID, row 3 falls on 10 March
            // after the 7 March end, and row 4 belongs to entity 2.
            Execute(@"INSERT INTO tbTransactionSummary (TransactionSummaryID, EntityID, BusinessDay, TransactionDate, POSTransactionID, RegisterNumber, AdjustmentReasonID, Sales_Incl_GST_INCL) VALUES
                (1, 1, '2024-03-01', '2024-03-01 12:30', 'A1', 'R1', 2, 12.50), (2, 1, '2024-03-01', '2024-03-01 13:00', 'A2', 'R1', NULL, 8.00),
                (3, 1, '2024-03-10', '2024-03-10 09:00', 'A3', 'R1', 2, 5.00), (4, 2, '2024-03-01', '2024-03-01 10:00', 'B1', 'R2', 2, 7.00)");

            var order = new VoidRepository(Session).GetVoidOrders(1, new DateTime(2024, 3, 1), new DateTime(2024, 3, 7)).Single();

            // Amount is read from Sales_Incl_GST_INCL, which is 12.50 for row 1.
            Assert.Equal((1L, "A1", "R1", new DateTime(2024, 3, 1, 12, 30, 0), 2, 12.50m),
                (order.TransactionSummaryID, order.POSTransactionID, order.RegisterNumber, order.TransactionDate.Value, order.AdjustmentReasonID.Value, order.Amount.Value));
        }
    }
}
