/*
 * Checks the PurchaseRepository totals of receipts and stock adjustments for an entity, item and
 * period, both per item and as lists. It also covers invoice export and closing connections when a
 * query fails. The repository takes no session and is built fresh in each test.
 */
using System;
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class PurchaseRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// The period starts at Start and stops before End: a row at 2024-03-07 23:00 counts and
        /// one at 2024-03-08 does not.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 3, 1), End = new DateTime(2024, 3, 8);

        public PurchaseRepositoryTests()
        {
            // As quantity/value for entity 10: item 1 has receipts 5/10, 3/6, 100/100 (dated End)
            // and −2/−4, and item 2 has 4/8. The adjustments are item 1 purchase 1/2 and purchase
            // return 1/3, and item 2 purchase 4/8 and spoilage 9/9.
            Execute(@"INSERT INTO tbTransactionReceiveLog (EntityID, ItemID, ApplyDate, InventoryAmt, TotalInventoryCost) VALUES
                    (10, 1, '2024-03-01', 5, 10), (10, 1, '2024-03-07 23:00', 3, 6), (10, 1, '2024-03-08', 100, 100), (10, 1, '2024-03-02', -2, -4),
                    (10, 2, '2024-03-03', 4, 8), (11, 1, '2024-03-03', 50, 50);
                INSERT INTO tbTransactionStockAdjust (EntityID, ItemID, ApplyDate, StockAdjustType, StockAdjust_Qty, StockAdjust_Amt) VALUES
                    (10, 1, '2024-03-04', 'TRX_PURCHASE_TYPE', 1, 2), (10, 1, '2024-03-04', 'TRX_IV_PURCHASE_RETURN_TYPE', 1, 3),
                    (10, 2, '2024-03-04', 'TRX_PURCHASE_TYPE', 4, 8), (10, 2, '2024-03-05', 'TRX_SPOILAGE_TYPE', 9, 9)");
        }

        [Fact]
        public void Purchases_add_the_receipts_and_purchase_adjustments_of_the_period()
        {
            var repository = new PurchaseRepository();

            var item = (Purchases)repository.GetItemPurchases(10, 1, Start, End);
            // For item 1, the positive receipts 5+3 and 10+6 plus the purchase adjustment 1 and 2
            // give 9 and 18. The negative receipt, the return and entity 11 are left out.
            Assert.Equal(new object[] { 10L, 1L, 9d, 18m }, new object[] { item.EntityID, item.ItemID, item.Quantity, item.Value });

            PurchasesList all = repository.GetAllItemPurchases(10, Start, End);
            Assert.Equal(new long?[] { 1, 2 }, all.Select(p => p.ItemID).OrderBy(id => id));
            Assert.Equal(18m, all.Single(p => p.ItemID == 1).Value);
        }

        [Fact] // UNION dropped a receive-log subtotal equal to the adjustment subtotal
        public void Equal_receipt_and_adjustment_subtotals_both_count()
        {
            var repository = new PurchaseRepository();

            var item = (Purchases)repository.GetItemPurchases(10, 2, Start, End);
            // Receipts 4/8 plus the adjustment 4/8 give 8/16. Spoilage is not a purchase.
            Assert.Equal(8d, item.Quantity);
            Assert.Equal(16m, item.Value);
            Assert.Equal(16m, repository.GetAllItemPurchases(10, Start, End).Single(p => p.ItemID == 2).Value);
        }

        [Fact]
        public void Purchase_returns_add_the_negative_receipts_negated_and_return_adjustments()
        {
            var repository = new PurchaseRepository();

            var item = (PurchaseReturns)repository.GetItemPurchaseReturns(10, 1, Start, End);
            // For item 1, the −2/−4 receipt negated plus the 1/3 return adjustment give 3 and 7.
            // Item 2 is still listed, with 0.
            Assert.Equal(3d, item.Quantity);
            Assert.Equal(7m, item.Value);

            PurchaseReturnsList all = repository.GetAllItemPurchaseReturns(10, Start, End);
            Assert.Equal(7m, all.Single(p => p.ItemID == 1).Value);
            Assert.Equal(0m, all.Single(p => p.ItemID == 2).Value);
        }

        [Fact]
        public void A_period_without_rows_gives_zero_totals_for_an_item_and_no_list()
        {
            var repository = new PurchaseRepository();

            // Entity 12 has no rows, yet the single-item call still returns an object holding
            // zeros, while the list calls return null.
            var item = (Purchases)repository.GetItemPurchases(12, 1, Start, End);
            Assert.Equal(0m, item.Value);
            Assert.Equal(0d, item.Quantity);
            Assert.Null(repository.GetAllItemPurchases(12, Start, End));
            Assert.Null(repository.GetAllItemPurchaseReturns(12, Start, End));
        }

        [Fact]
        public void GetPurchasesForExportBRARITIA_returns_the_invoices_of_the_period()
        {
            Execute(@"INSERT INTO tbTransactionSupplyOrder (EntityID, InvoiceNumber, VendorName, InvoiceDate, InvoiceTotal) VALUES
                (10, 'B-2', 'Bakery', '2024-03-05', 40.5), (10, 'A-1', 'Dairy', '2024-03-02', 12), (10, 'C-3', 'Dairy', '2024-03-08', 9), (11, 'D-4', 'Dairy', '2024-03-03', 7)");
            var repository = new PurchaseRepository();

            // C-3, dated at End, and entity 11's D-4 are excluded. Each invoice carries the export
            // date passed as the last argument.
            var invoices = repository.GetPurchasesForExportBRARITIA(10, Start, End, new DateTime(2024, 3, 9));

            Assert.Equal(new[] { "A-1", "B-2" }, invoices.Select(i => i.InvoiceNumber));
            Assert.Equal(40.5m, invoices[1].InvoiceTotal);
            Assert.Equal(new DateTime(2024, 3, 5), invoices[1].InvoiceDate);
            Assert.All(invoices, i => Assert.Equal(new DateTime(2024, 3, 9), i.ExportDate));
            Assert.Null(repository.GetPurchasesForExportBRARITIA(12, Start, End, End));
        }

        [Fact]
        public void GetItemPurchases_closes_its_connection_when_the_query_fails()
        {
            Execute("DROP TABLE tbTransactionReceiveLog");

            AssertFailsAndClosesItsConnections(() => new PurchaseRepository().GetItemPurchases(10, 1, Start, End));
        }
    }
}
