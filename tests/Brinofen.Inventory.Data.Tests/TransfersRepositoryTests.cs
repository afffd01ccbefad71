/*
 * Exercises the transfers reporting repository with three stores, three items in two groups and
 * six transfers, mostly read for store 1 from 1 to 4 March. It covers per-item and all-item
 * totals, report lines for sent, received, cancelled and declined transfers, and a per-item in/out
 * summary. It also covers export rows and the check for a configured export. The tests show that
 * the different queries disagree on which statuses and dates count.
 */
using System;
using System.Data;
using System.Linq;
using Brinofen.BusinessObjects;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class TransfersRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Start = new DateTime(2024, 3, 1);
        private static readonly DateTime End = new DateTime(2024, 3, 4);
        private readonly TransfersRepository repository = new TransfersRepository();

        public TransfersRepositoryTests()
        {
            // Transfer 1 brings items 10 and 20 into store 1, and transfer 6 brings 100 more of
            // item 10 after the period. From store 1, transfer 2 is in transit, transfer 3 is
            // received exactly on End, transfer 4 is cancelled and transfer 5 is declined, with
            // one line each.
            Execute(@"INSERT INTO tbEntity (EntityID, Entity, StoreNumber) VALUES (1, 'Store A', '101'), (2, 'Store B', '102'), (3, 'Store C', '103');
                INSERT INTO tbItemGroup (ItemGroupID, ItemGroup) VALUES (1, 'Dry'), (2, 'Dairy');
                INSERT INTO tbItem (ItemID, ItemCode, Description, ItemType, GroupID, IncludeInForecast) VALUES
                    (10, 'FL01', 'Flour', 'Regular', 1, 0), (20, 'SU01', 'Sugar', 'Regular', 1, 0), (30, 'MI01', 'Milk', 'Regular', 2, 0);
                INSERT INTO tbTransactionTransfer (TransactionTransferID, TransferFromEntityID, TransferToEntityID, TransferStatus, TransferDate, ReceiveDate, CancelStoreDateTime, ReturnStoreDateTime) VALUES
                    (1, 2, 1, 'Received', '2024-03-01', '2024-03-02', NULL, NULL),
                    (2, 1, 2, 'Transfered', '2024-03-03', NULL, NULL, NULL),
                    (3, 1, 3, 'Received', '2024-03-02', '2024-03-04', NULL, NULL),
                    (4, 1, 2, 'Cancelled', '2024-03-02', NULL, '2024-03-03', NULL),
                    (5, 1, 3, 'Declined', '2024-03-02', NULL, '2024-03-03', '2024-03-05'),
                    (6, 2, 1, 'Received', '2024-03-09', '2024-03-10', NULL, NULL);
                INSERT INTO tbTransactionTransferDetail (TransactionTransferID, ItemID, TransferQty, TransferCost, TransferUnit2, Code, ReasonCodeId) VALUES
                    (1, 10, 5, 10.00, 'kg', 'V10', 7), (1, 20, 2, 3.00, 'kg', 'V20', NULL), (2, 10, 4, 8.00, 'kg', 'V10', NULL),
                    (3, 30, 1.5, 6.00, 'l', 'V30', NULL), (4, 10, 7, 14.00, 'kg', 'V10', NULL), (5, 20, 9, 13.50, 'kg', 'V20', NULL),
                    (6, 10, 100, 200.00, 'kg', 'V10', NULL)");
        }

        [Fact]
        public void Item_totals_count_received_in_by_ReceiveDate_and_sent_out_by_TransferDate_in_a_half_open_period()
        {
            // Only transfer 1 counts in, giving 5 units worth 10. Transfer 6's 100 units are
            // dropped for their 10 March ReceiveDate.
            var itemIn = (TransfersIn)repository.GetItemTransfersIn(1, 10, Start, End);
            // Out gives transfer 2's 4 units worth 8 although that transfer is not received.
            // Cancelled transfer 4's 7 units of the same item are left out.
            var itemOut = (TransfersOut)repository.GetItemTransfersOut(1, 10, Start, End);
            var allIn = repository.GetAllItemTransfersIn(1, Start, End);
            var allOut = repository.GetAllItemTransfersOut(1, Start, End);

            Assert.Equal((1L, 10L, 5.0, 10m), (itemIn.EntityID.Value, itemIn.ItemID.Value, itemIn.Quantity.Value, itemIn.Value.Value));
            Assert.Equal((4.0, 8m), (itemOut.Quantity.Value, itemOut.Value.Value));
            Assert.Equal(new[] { (10L, 5.0), (20L, 2.0) }, allIn.Select(t => (t.ItemID.Value, t.Quantity.Value)).OrderBy(t => t));
            // Item 30 appears from transfer 3, whose 2 March TransferDate is in the period
            // although its ReceiveDate equals End. Declined transfer 5's item 20 does not appear.
            Assert.Equal(new[] { (10L, 4.0), (30L, 1.5) }, allOut.Select(t => (t.ItemID.Value, t.Quantity.Value)).OrderBy(t => t));
        }

        [Fact]
        public void Item_totals_are_zero_for_one_item_and_null_for_all_items_without_transfers()
        {
            // Store 3 receives item 30 only on 4 March, which equals End and so lies outside the
            // half-open period.
            var itemIn = (TransfersIn)repository.GetItemTransfersIn(3, 30, Start, End);

            // For a single item the result is a zero-filled total, not null.
            Assert.Equal((0.0, 0m), (itemIn.Quantity.Value, itemIn.Value.Value));
            // The all-items call gives null rather than an empty list when nothing matches. Moving
            // the end one day later brings in the transfer received on 4 March.
            Assert.Null(repository.GetAllItemTransfersIn(3, Start, End));
            Assert.Single(repository.GetAllItemTransfersIn(3, Start, End.AddDays(1)));
        }

        [Fact]
        public void Report_lines_list_received_out_and_in_and_cancelled_and_declined_transfers_of_the_entity()
        {
            // Only transfer 3 is listed as sent. In-transit transfer 2 is absent here even though
            // the item totals count it.
            var sent = repository.GetAllTransfersOut(1, Start, End).Single();
            var received = repository.GetAllTransfersIn(1, Start, End);
            var cancelled = repository.GetAllCancelledTransfersOut(1, Start, End).Single();
            var declined = repository.GetAllDeclinedTransfersOut(1, Start, End).Single();

            Assert.Equal(("Store A", "Store C", "MI01", 1.5, 6m, new DateTime(2024, 3, 4)),
                (sent.Entity, sent.ToStore, sent.ItemCode, sent.TransferQty.Value, sent.TransferCost.Value, sent.ReceiveDate.Value));
            // The order is asserted as returned, FL01 before SU01, because the test does no
            // sorting.
            Assert.Equal(new[] { ("Store B", "FL01", 5.0), ("Store B", "SU01", 2.0) }, received.Select(r => (r.FromStore, r.ItemCode, r.TransferQty.Value)));
            Assert.Equal(("Store B", "Cancelled", "FL01", new DateTime(2024, 3, 3)),
                (cancelled.ToStore, cancelled.TransferStatus, cancelled.ItemCode, cancelled.CancelStoreDateTime.Value));
            // Declined transfer 5 is returned although its 5 March return date lies after End.
            Assert.Equal(("Store C", "SU01", 9.0, new DateTime(2024, 3, 5)),
                (declined.ToStore, declined.ItemCode, declined.TransferQty.Value, declined.ReturnStoreDateTime.Value));
        }

        [Fact]
        public void Transferred_items_sum_quantities_in_and_out_per_group_and_item()
        {
            var lines = repository.GetAllTransferredItemsForStore(1, Start, End);

            // Rows come back ordered by category and then item code. Flour goes out as 0 because
            // in-transit transfer 2 is not counted here, unlike in GetItemTransfersOut. A
            // direction with no movement reads 0.
            Assert.Equal(new[] { ("Dairy", "MI01", "Milk", 0.0, 1.5), ("Dry", "FL01", "Flour", 5.0, 0.0), ("Dry", "SU01", "Sugar", 2.0, 0.0) },
                lines.Select(l => (l.Category, l.ItemCode, l.ItemName, l.TransferInQuantity.Value, l.TransferOutQuantity.Value)));
        }

        [Fact]
        public void Export_rows_give_the_transfer_lines_and_a_BOM_component_line()
        {
            // Gives item 10 a cost classification and makes list option 7 the reason of transfer
            // 1's flour line. The sugar line is left without either, so its nulls can be checked.
            Execute(@"INSERT INTO tbProductCostClassification (ProductCostClassificationID, Name) VALUES (1, 'Food');
                INSERT INTO tbItemProductCostClassificiation (ItemID, ProductCostClassificationID) VALUES (10, 1);
                INSERT INTO tbConfigurableListOption (ListOptionId, Description) VALUES (7, 'Damaged')");

            var lines = repository.GetTransferExportByTransferId(1);
            // 0.123456 units of item 20 come out as 0.1235, rounded to four places. The cost 1.75
            // passes through as the value and is not multiplied by the amount.
            var detail = repository.GetTransferDetailExport(Bom(20, 0.123456, 1.75)).Single();

            Assert.Equal(new[] { ("FL01", "Food", 5.0, 10m, "Damaged"), ("SU01", null, 2.0, 3m, null) },
                lines.Select(l => (l.ItemCode, l.ProductCostClassification, l.TransferQuantity.Value, l.TransferValue.Value, l.ReasonCode)));
            // Store numbers come from tbEntity: transfer 1 runs from store 2 (102) to store 1
            // (101).
            Assert.All(lines, l => Assert.Equal(("102", "101", "Dry"), (l.TransferFromStoreNumber, l.TransferToStoreNumber, l.ItemGroup)));
            Assert.Equal(7L, lines[0].ReasonCodeId);
            Assert.Equal(("SU01", "Dry", 0.1235, 1.75), (detail.ItemCode, detail.ItemGroup, detail.TransferQuantity.Value, detail.TransferValue.Value));
            // A null transfer id yields an empty list rather than null.
            Assert.Empty(repository.GetTransferExportByTransferId(null));
        }

        [Fact]
        public void Transfer_export_exists_only_when_its_XSLT_is_configured_and_active()
        {
            // The row must name this exact service method; the test then changes only its Active
            // flag.
            const string method = "Brinofen.Inventory.Services.ExportService,Brinofen.Inventory.Services:GetInventoryTransferExportData";
            Assert.False(repository.InventoryTransferExportExist());

            Execute("INSERT INTO tbXSLTManager (ServiceMethod, Active) VALUES ('" + method + "', 0)");
            Assert.False(repository.InventoryTransferExportExist());

            Execute("UPDATE tbXSLTManager SET Active = 1");
            Assert.True(repository.InventoryTransferExportExist());
        }

        /// <summary>
        /// Builds an ItemBOM from a single in-memory row with the three columns the table defines.
        /// Read is called first so the reader sits on that row when the constructor receives it.
        /// The ItemBOM is later used after the reader has been disposed.
        /// </summary>
        private static ItemBOM Bom(long itemId, double amount, double cost)
        {
            var table = new DataTable();
            table.Columns.Add("ItemID", typeof(long));
            table.Columns.Add("InventoryUnitAmount", typeof(double));
            table.Columns.Add("InventoryUnitCost", typeof(double));
            table.Rows.Add(itemId, amount, cost);
            using (var reader = table.CreateDataReader())
            {
                reader.Read();
                return new ItemBOM(reader, false);
            }
        }
    }
}
