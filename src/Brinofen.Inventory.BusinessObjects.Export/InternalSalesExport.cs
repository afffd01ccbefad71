/*
 * Holds one row of the internal sales export, copied from the reader's current row by a
 * case-insensitive column-name lookup with invariant-culture conversion; InternalSalesExportList
 * builds one per row and disposes the reader afterwards.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>A row of the internal sales export.</summary>
    public class InternalSalesExport
    {
        public InternalSalesExport(IDataReader reader)
        {
            TransactionTransferID = DataHelper.TryGetValueFromReader<long?>(reader, "TransactionTransferID");
            // Entity IDs convert from any integral column, so an int 12 becomes 12L; NULL leaves
            // null.
            ToEntityID = DataHelper.TryGetValueFromReader<long?>(reader, "ToEntityID");
            TransferDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "TransferDate");
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            ItemCode = DataHelper.TryGetValueFromReader<string>(reader, "ItemCode");
            ItemDescription = DataHelper.TryGetValueFromReader<string>(reader, "ItemDescription");
            Quantity = DataHelper.TryGetValueFromReader<double?>(reader, "Quantity");
            // Cost is decimal, so a float column 1.25 converts to 1.25m.
            Cost = DataHelper.TryGetValueFromReader<decimal?>(reader, "Cost");
        }

        public long? TransactionTransferID { get; set; }
        public long? ToEntityID { get; set; }
        public DateTime? TransferDate { get; set; }
        public long? ItemID { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public double? Quantity { get; set; }
        public decimal? Cost { get; set; }
    }
}
