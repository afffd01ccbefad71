/*
 * Holds one BOM item line of a transfer export, copied from the current row of a reader that the
 * caller has already advanced with Read. Each column is found by a case-insensitive name search,
 * and a missing or NULL column leaves null.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Custom.Export
{
    /// <summary>A BOM item line of a transfer export.</summary>
    public class InventoryTransferDetailExportData
    {
        /// <summary>
        /// A value that cannot convert, such as text in TransferQuantity, throws a FormatException.
        /// </summary>
        public InventoryTransferDetailExportData(IDataReader reader)
        {
            ItemId = DataHelper.TryGetValueFromReader<long?>(reader, "ItemId");
            ItemCode = DataHelper.TryGetValueFromReader<string>(reader, "ItemCode");
            ItemDescription = DataHelper.TryGetValueFromReader<string>(reader, "ItemDescription");
            ItemGroup = DataHelper.TryGetValueFromReader<string>(reader, "ItemGroup");
            ProductCostClassification = DataHelper.TryGetValueFromReader<string>(reader, "ProductCostClassification");
            ItemType = DataHelper.TryGetValueFromReader<string>(reader, "ItemType");
            // Both figures are stored as double, so a decimal column value 12.50 converts to 12.5.
            TransferQuantity = DataHelper.TryGetValueFromReader<double?>(reader, "TransferQuantity");
            TransferValue = DataHelper.TryGetValueFromReader<double?>(reader, "TransferValue");
        }

        public long? ItemId { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public string ItemGroup { get; set; }
        public string ProductCostClassification { get; set; }
        public string ItemType { get; set; }
        public double? TransferQuantity { get; set; }
        public double? TransferValue { get; set; }
    }
}
