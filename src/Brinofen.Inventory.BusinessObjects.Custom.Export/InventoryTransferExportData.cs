/*
 * Holds one item line of a transfer export, copied column by column from the reader's current row,
 * so the caller must have advanced the reader with Read before constructing it. Each property is
 * looked up by a case-insensitive scan of the column names, takes the first match, and converts
 * the value to the property's type with the invariant culture; a missing or NULL column leaves
 * null. InventoryTransferExportDataList builds one per row.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Custom.Export
{
    /// <summary>An item line of a transfer export.</summary>
    public class InventoryTransferExportData
    {
        public InventoryTransferExportData(IDataReader reader)
        {
            TransferID = DataHelper.TryGetValueFromReader<long?>(reader, "TransferID");
            TransferFromStoreNumber = DataHelper.TryGetValueFromReader<string>(reader, "TransferFromStoreNumber");
            TransferToStoreNumber = DataHelper.TryGetValueFromReader<string>(reader, "TransferToStoreNumber");
            TransferStatus = DataHelper.TryGetValueFromReader<string>(reader, "TransferStatus");
            ItemCode = DataHelper.TryGetValueFromReader<string>(reader, "ItemCode");
            ItemDescription = DataHelper.TryGetValueFromReader<string>(reader, "ItemDescription");
            ItemGroup = DataHelper.TryGetValueFromReader<string>(reader, "ItemGroup");
            ProductCostClassification = DataHelper.TryGetValueFromReader<string>(reader, "ProductCostClassification");
            TransferQuantity = DataHelper.TryGetValueFromReader<double?>(reader, "TransferQuantity");
            // TransferValue is read as decimal, unlike the double of the BOM detail line; a double
            // column value 12.5 converts to 12.5m.
            TransferValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "TransferValue");
            TransferUnit2 = DataHelper.TryGetValueFromReader<string>(reader, "TransferUnit2");
            // Dates convert from DateTime columns directly; a string column would be parsed with
            // the invariant culture, and unparsable text throws a FormatException.
            CreateDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "CreateDate");
            ReceiveDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "ReceiveDate");
            TransferUnit3 = DataHelper.TryGetValueFromReader<string>(reader, "TransferUnit3");
            ItemType = DataHelper.TryGetValueFromReader<string>(reader, "ItemType");
            ItemId = DataHelper.TryGetValueFromReader<long?>(reader, "ItemId");
            ReasonCode = DataHelper.TryGetValueFromReader<string>(reader, "ReasonCode");
            // ReasonCodeId accepts any integral column: an int 7 becomes 7L, while a decimal
            // outside long's range throws an OverflowException.
            ReasonCodeId = DataHelper.TryGetValueFromReader<long?>(reader, "ReasonCodeId");
        }

        public long? TransferID { get; set; }
        public string TransferFromStoreNumber { get; set; }
        public string TransferToStoreNumber { get; set; }
        public string TransferStatus { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public string ItemGroup { get; set; }
        public string ProductCostClassification { get; set; }
        public double? TransferQuantity { get; set; }
        public decimal? TransferValue { get; set; }
        public string TransferUnit2 { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? ReceiveDate { get; set; }
        public string TransferUnit3 { get; set; }
        public string ItemType { get; set; }
        public long? ItemId { get; set; }
        public string ReasonCode { get; set; }
        public long? ReasonCodeId { get; set; }
    }
}
