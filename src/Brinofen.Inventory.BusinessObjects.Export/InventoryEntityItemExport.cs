/*
 * Holds one row of the inventory entity item export, read from the reader's current row;
 * InventoryEntityItemExportList builds one per row and then disposes the reader.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>A row of the inventory entity item attributes export.</summary>
    public class InventoryEntityItemExport
    {
        public InventoryEntityItemExport(IDataReader reader)
        {
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            ItemCode = DataHelper.TryGetValueFromReader<string>(reader, "ItemCode");
            ItemDescription = DataHelper.TryGetValueFromReader<string>(reader, "ItemDescription");
            InventoryUnit = DataHelper.TryGetValueFromReader<string>(reader, "InventoryUnit");
            PurchaseUnit = DataHelper.TryGetValueFromReader<string>(reader, "PurchaseUnit");
            // A NULL cost stays null instead of becoming 0m.
            InventoryUnitCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "InventoryUnitCost");
            // InUse is an int?; if the column arrives as a bit, Convert turns true into 1 and
            // false into 0.
            InUse = DataHelper.TryGetValueFromReader<int?>(reader, "InUse");
        }

        public long? ItemID { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public string InventoryUnit { get; set; }
        public string PurchaseUnit { get; set; }
        public decimal? InventoryUnitCost { get; set; }
        public int? InUse { get; set; }
    }
}
