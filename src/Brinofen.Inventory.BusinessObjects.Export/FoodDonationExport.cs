/*
 * Holds one row of the food donations export, read from the reader's current row;
 * FoodDonationExportList builds one per row and then disposes the reader.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>A row of the food donations export.</summary>
    public class FoodDonationExport
    {
        public FoodDonationExport(IDataReader reader)
        {
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            ItemCode = DataHelper.TryGetValueFromReader<string>(reader, "ItemCode");
            ItemDescription = DataHelper.TryGetValueFromReader<string>(reader, "ItemDescription");
            // Quantity is double and Value decimal; a missing or NULL column leaves either one
            // null rather than zero.
            Quantity = DataHelper.TryGetValueFromReader<double?>(reader, "Quantity");
            Value = DataHelper.TryGetValueFromReader<decimal?>(reader, "Value");
        }

        public long? ItemID { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public double? Quantity { get; set; }
        public decimal? Value { get; set; }
    }
}
