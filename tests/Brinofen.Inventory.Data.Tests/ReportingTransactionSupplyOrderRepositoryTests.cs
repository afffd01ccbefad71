/*
 * Checks the invoice tracker lines of ReportingTransactionSupplyOrderRepository for an entity and
 * range. There is one line per supply order, with its detail costs summed into Food, Drink and
 * Consumables columns through each item's product cost classification.
 */
using System;
using System.Linq;
using Brinofen.Common.Utils;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ReportingTransactionSupplyOrderRepositoryTests : DatabaseTest
    {
        [Fact]
        public void Invoice_tracker_splits_each_invoice_of_the_range_into_cost_classifications()
        {
            // From insert order, the classifications get ids 1 Food, 2 Drink, 3 Consumables and 4
            // Equipment, and the orders get ids 1 INV-2, 2 INV-1, 3 INV-3 and 4 INV-4. The detail
            // rows refer to those ids.
            Execute(@"INSERT INTO tbProductCostClassification (Description) VALUES ('Food'), ('Drink'), ('Consumables'), ('Equipment');
                INSERT INTO tbItemProductCostClassificiation (ItemID, ProductCostClassificationID) VALUES (1, 1), (2, 2), (3, 3), (4, 4), (5, 1);
                INSERT INTO tbTransactionSupplyOrder (EntityID, InvoiceNumber, VendorName, InvoiceDate, InvoiceTotal) VALUES
                    (10, 'INV-2', 'Bakery', '2024-03-05', 30), (10, 'INV-1', 'Dairy', '2024-03-01', 55.5), (10, 'INV-3', 'Dairy', '2024-03-08', 9), (11, 'INV-4', 'Dairy', '2024-03-02', 9);
                INSERT INTO tbTransactionSupplyOrderDetail (TransactionSupplyOrderDetailID, TransactionSupplyOrderID, ItemID, TotalCost) VALUES
                    (1, 2, 1, 20), (2, 2, 5, 5.5), (3, 2, 2, 12), (4, 2, 3, 8), (5, 2, 4, 10), (6, 1, 3, 30), (7, 3, 1, 9), (8, 4, 1, 9)");

            var lines = new ReportingTransactionSupplyOrderRepository(Session)
                .GetInvoiceTrackerLineItemsByEntityAndDateRange(10, new DateTimeRange(new DateTime(2024, 3, 1), new DateTime(2024, 3, 8))).ToList();

            Assert.Equal(new[] { "INV-1", "INV-2" }, lines.Select(l => l.InvoiceNumber));
            // INV-1 (order 2): Food is 20 + 5.5 from items 1 and 5 = 25.5, Drink is 12 and
            // Consumables is 8. The 10 for Equipment item 4 has no column. INV-3, dated at the
            // range end, and entity 11's INV-4 give no line.
            Assert.Equal(new object[] { "Dairy", new DateTime(2024, 3, 1), 55.5m, 25.5m, 12m, 8m },
                new object[] { lines[0].Supplier, lines[0].InvoiceDate, lines[0].InvoiceTotalAmount, lines[0].FoodCostOfSales, lines[0].DrinkCostOfSales, lines[0].ConsumableCostOfSales });
            Assert.Equal(new[] { 0m, 0m, 30m }, new[] { lines[1].FoodCostOfSales, lines[1].DrinkCostOfSales, lines[1].ConsumableCostOfSales });
        }

        [Fact]
        public void A_range_without_invoices_gives_no_lines()
        {
            // With no supply orders seeded, the result is empty rather than null.
            Assert.Empty(new ReportingTransactionSupplyOrderRepository(Session)
                .GetInvoiceTrackerLineItemsByEntityAndDateRange(10, new DateTimeRange(new DateTime(2024, 3, 1), new DateTime(2024, 3, 8))));
        }

        [Fact]
        public void Invoices_of_two_suppliers_with_one_number_stay_apart()
        {
            // Orders 1 (Dairy) and 2 (Bakery) share the number INV-1, and each has one Food and
            // one Drink detail.
            Execute(@"INSERT INTO tbProductCostClassification (Description) VALUES ('Food'), ('Drink');
                INSERT INTO tbItemProductCostClassificiation (ItemID, ProductCostClassificationID) VALUES (1, 1), (2, 2);
                INSERT INTO tbTransactionSupplyOrder (EntityID, InvoiceNumber, VendorName, InvoiceDate, InvoiceTotal) VALUES
                    (10, 'INV-1', 'Dairy', '2024-03-01', 20), (10, 'INV-1', 'Bakery', '2024-03-02', 7);
                INSERT INTO tbTransactionSupplyOrderDetail (TransactionSupplyOrderDetailID, TransactionSupplyOrderID, ItemID, TotalCost) VALUES
                    (1, 1, 1, 15), (2, 1, 2, 5), (3, 2, 1, 4), (4, 2, 2, 3)");

            var lines = new ReportingTransactionSupplyOrderRepository(Session)
                .GetInvoiceTrackerLineItemsByEntityAndDateRange(10, new DateTimeRange(new DateTime(2024, 3, 1), new DateTime(2024, 3, 8))).ToList();

            // The two invoices stay separate lines; merged, they would read 27, 19 and 8.
            Assert.Equal(new[] { "Bakery:7:4:3", "Dairy:20:15:5" },
                lines.Select(l => l.Supplier + ":" + l.InvoiceTotalAmount + ":" + l.FoodCostOfSales + ":" + l.DrinkCostOfSales).OrderBy(s => s));
        }
    }
}
