/*
 * Exercises each export query of the export repository against a seeded test database. The
 * constructor stores three items and entity-item settings for entities 10 and 11, and each test
 * adds the transaction or vendor rows it needs. The tests then check which rows the entity, vendor
 * and date filters keep and what totals come back. Every test builds its own repository with no
 * arguments, unlike the session-based repositories in the other tests. The product-sales test
 * reads through an IDataReader, and the safety-stock test reads a DataSet table.
 */
using System;
using System.Data;
using System.Linq;
using Brinofen.Inventory.Data.Export;
using Brinofen.Inventory.Data.Interfaces;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ExportRepositoryTests : DatabaseTest
    {
        public ExportRepositoryTests()
        {
            // Entity 10 holds MILK (in use) and BUN (not in use), and entity 11 holds CUP. The
            // MILK row, with cost 1.25 and safety stock 4 crate, is what the inventory and
            // safety-stock tests read back.
            Execute(@"INSERT INTO tbItem (ItemID, ItemCode, Description, InventoryUnit, PurchaseUnit, IncludeInForecast) VALUES
                    (1, 'MILK', 'Milk', 'lt', 'crate', 0), (2, 'BUN', 'Bun', 'ea', 'bag', 0), (3, 'CUP', 'Cup', 'ea', 'box', 0);
                INSERT INTO tbEntityItem (EntityID, ItemID, InventoryUnitCost, InUse, SafetyStockNumber, SafetyStockUnit, SafetyStockAutoCalc) VALUES
                    (10, 1, 1.25, 1, 4, 'crate', 0), (10, 2, 0.3, 0, 20, 'bag', 1), (11, 3, 0.05, 1, 1, 'box', 0)");
        }

        [Fact]
        public void GetInternalSalesExportData_returns_the_transfer_lines_sent_in_the_period()
        {
            // Only the transfer from entity 10 to 11 on 2 March lies in the 1 to 8 March window
            // and is sent by entity 10. The one on 9 March falls after the window, and the third
            // one is sent by entity 11.
            Execute(@"INSERT INTO tbTransactionTransfer (TransferFromEntityID, TransferToEntityID, TransferDate) VALUES
                    (10, 11, '2024-03-02'), (10, 12, '2024-03-09'), (11, 10, '2024-03-03');
                INSERT INTO tbTransactionTransferDetail (TransactionTransferID, ItemID, TransferQty, TransferCost) VALUES (1, 1, 2, 2.5), (1, 2, 10, 3), (2, 1, 1, 1), (3, 3, 5, 5)");

            var rows = new ExportRepository().GetInternalSalesExportData(10, new DateTime(2024, 3, 1), new DateTime(2024, 3, 8));

            // The lines come back in the order their detail rows were inserted: MILK (2 at 2.5),
            // then BUN (10 at 3).
            Assert.Equal(new[] { "MILK", "BUN" }, rows.Select(r => r.ItemCode));
            Assert.All(rows, r => Assert.Equal(11L, r.ToEntityID));
            Assert.Equal(new decimal?[] { 2.5m, 3m }, rows.Select(r => r.Cost));
            Assert.Equal(10d, rows[1].Quantity);
        }

        [Fact]
        public void GetVendorEntityItemExportData_returns_the_vendor_items_with_the_SUN_A_account()
        {
            // Vendor 7 bills through vendor 6, which has one account for SUN A and one for SUN B.
            // Vendor 8 has only a SUN B account. Vendor 9 also supplies BUN to entity 10, and the
            // row for entity 11 must be left out by the entity filter.
            Execute(@"INSERT INTO tbEntityOwnership (EntityOwnershipID, Ownership) VALUES (1, 'Franchise');
                INSERT INTO tbEntity (EntityID, City, StoreNumber, GlobalStoreNumber, EntityOwnershipID) VALUES (10, 'Leeds', 'S10', 'G10', 1);
                INSERT INTO tbVendor (VendorID, VendorName) VALUES (7, 'Dairy Co'), (8, 'Paper Co'), (9, 'Bakery Co'), (6, 'Dairy Billing');
                INSERT INTO tbAccSystem (AccSystemId, AccSystem) VALUES (1, 'SUN B'), (2, 'SUN A');
                INSERT INTO tbVendorItem (VendorID, ItemID, VendorCode, BillingVendorID) VALUES (7, 1, 'MILK', 6);
                INSERT INTO tbEntityAccSystemVendorMapping (VendorID, AccSystemId, AccountName, AccountNumber) VALUES (6, 2, 'Dairy billing', 'D-6'), (6, 1, 'Other', 'X'), (8, 1, 'Paper', 'P-8');
                INSERT INTO tbVendorEntityItem (EntityID, ItemID, VendorID, PurchasePrice) VALUES (10, 1, 7, 4.5), (10, 2, 8, 2), (10, 2, 9, 3), (11, 3, 8, 1)");

            // With 9 as the second argument, vendor 9's row for entity 10 does not appear. The
            // rows are sorted by vendor so the assertions can index them.
            var rows = new ExportRepository().GetVendorEntityItemExportData(10, 9).OrderBy(r => r.VendorID).ToList();

            Assert.Equal(new long?[] { 7, 8 }, rows.Select(r => r.VendorID));
            // The account name and code come from the billing vendor's SUN A mapping ("Dairy
            // billing", "D-6"), not from the SUN B row "Other". City, ownership and store numbers
            // come from entity 10.
            Assert.Equal(new[] { "Dairy Co", "Leeds", "Franchise", "S10", "G10", "MILK", "Milk", "Dairy billing", "D-6" },
                new[] { rows[0].VendorName, rows[0].City, rows[0].Ownership, rows[0].StoreCode, rows[0].GlobalStoreCode, rows[0].ItemCode, rows[0].ItemDescription, rows[0].VendorAccountName, rows[0].VendorAccountCode });
            Assert.Equal(4.5m, rows[0].UnitPrice);
            // Vendor 8 has no SUN A mapping, so its account code is null and its row is still
            // returned.
            Assert.Null(rows[1].VendorAccountCode);
        }

        [Fact]
        public void GetInventoryEntityItemExportData_returns_the_items_of_the_entity_with_their_attributes()
        {
            // Entity 10 has two items, so CUP, which belongs to entity 11, is not returned.
            var rows = new ExportRepository().GetInventoryEntityItemExportData(10);

            // BUN comes first even though MILK has the lower item id, so the rows are not in
            // item-id order. BUN is returned even though it is not in use.
            Assert.Equal(new[] { "BUN", "MILK" }, rows.Select(r => r.ItemCode));
            Assert.Equal(new[] { "Milk", "lt", "crate" }, new[] { rows[1].ItemDescription, rows[1].InventoryUnit, rows[1].PurchaseUnit });
            Assert.Equal(1.25m, rows[1].InventoryUnitCost);
            // InUse is read as 0 for BUN, not filtered out.
            Assert.Equal(0, rows[0].InUse);
        }

        [Fact]
        public void GetProductSalesDataReader_returns_the_sales_item_totals_of_the_period()
        {
            // For entity 10, LATTE sells on 1 and 7 March and MUFFIN on 8 March. Entity 11's LATTE
            // row is there to test the entity filter.
            Execute(@"INSERT INTO tbSalesItem (SalesItemID, ItemCode, Description) VALUES (100, 'LATTE', 'Latte'), (101, 'MUFFIN', 'Muffin');
                INSERT INTO tbTransactionSalesItem (EntityID, SalesItemID, Quantity, Sales_Incl_GST, Sales_Excl_GST, BusinessDay, SystemTransactionID) VALUES
                    (10, 100, 2, 7, 6, '2024-03-01', 1), (10, 100, 1, 3.5, 3, '2024-03-07', 2), (10, 101, 1, 2.2, 2, '2024-03-08', 3), (11, 100, 5, 5, 5, '2024-03-02', 4)");

            // The reader is disposed by the using block, which closes it before the test ends.
            using (IDataReader reader = new ExportRepository().GetProductSalesDataReader(10, new DateTime(2024, 3, 1), new DateTime(2024, 3, 8)))
            {
                Assert.True(reader.Read());
                Assert.Equal("LATTE", reader["ItemCode"]);
                // Quantity 2 + 1 = 3 and sales excluding GST 6 + 3 = 9 from the two LATTE rows.
                // The 8 March MUFFIN row does not count, so no second row is read.
                Assert.Equal(3d, reader["Quantity"]);
                Assert.Equal(9m, reader["SalesExclGST"]);
                Assert.False(reader.Read());
            }
        }

        [Fact]
        public void GetSafetyStockExportData_fills_table0_with_the_vendor_items_safety_stock()
        {
            // Entity 10 buys MILK and BUN from different vendors, and vendor 7 also supplies CUP
            // to entity 11. Vendor 7 at entity 10 therefore matches MILK alone.
            Execute("INSERT INTO tbVendorEntityItem (EntityID, ItemID, VendorID, VendorCode) VALUES (10, 1, 7, 'D-MILK'), (10, 2, 8, 'P-BUN'), (11, 3, 7, 'D-CUP')");

            // The call goes through IExportRepository, and the result is a DataSet whose rows sit
            // in a table named "table0".
            DataTable table = ((IExportRepository)new ExportRepository()).GetSafetyStockExportData(10, 7).Tables["table0"];

            DataRow row = table.Rows.Cast<DataRow>().Single();
            Assert.Equal("D-MILK", row["VendorCode"]);
            // The safety stock number and unit come from entity 10's tbEntityItem row for MILK (4
            // crate).
            Assert.Equal(4d, row["SafetyStockNumber"]);
            Assert.Equal("crate", row["SafetyStockUnit"]);
        }

        [Fact]
        public void GetFoodDonationExportData_totals_the_donations_of_the_day_per_item()
        {
            // Two BUN donations on 1 March, at 09:00 and 21:00, both fall on the requested day.
            // The 2 March donation, the spoilage row and entity 11's row must all be left out.
            Execute(@"INSERT INTO tbTransactionStockAdjust (EntityID, ItemID, ApplyDate, StockAdjustType, StockAdjust_Qty, StockAdjust_Amt) VALUES
                (10, 2, '2024-03-01 09:00', 'TRX_FOOD_DONATION_TYPE', 6, 1.8), (10, 2, '2024-03-01 21:00', 'TRX_FOOD_DONATION_TYPE', 4, 1.2),
                (10, 2, '2024-03-02', 'TRX_FOOD_DONATION_TYPE', 9, 9), (10, 1, '2024-03-01', 'TRX_SPOILAGE_TYPE', 9, 9), (11, 3, '2024-03-01', 'TRX_FOOD_DONATION_TYPE', 9, 9)");

            var rows = new ExportRepository().GetFoodDonationExportData(10, new DateTime(2024, 3, 1));

            Assert.Equal("BUN", rows.Single().ItemCode);
            // Quantity is 6 + 4 = 10 and value is 1.8 + 1.2 = 3, both summed into one row for the
            // item.
            Assert.Equal(10d, rows[0].Quantity);
            Assert.Equal(3m, rows[0].Value);
        }
    }
}
