/*
 * Reads one item's spoilage totals at an entity from the reader's current row and exposes them
 * through the IDailyStockAdjust interface.
 */
using System.Data;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects.Interfaces;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Spoilage totals of one item of an entity over a period.</summary>
    public class Waste : IDailyStockAdjust
    {
        /// <summary>
        /// Does not advance the reader; WasteList relies on its caller having read the first row
        /// before this runs.
        /// </summary>
        public Waste(IDataReader reader)
        {
            EntityID = DataHelper.TryGetValueFromReader<long?>(reader, "EntityID");
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            // Quantity is a double and Value a decimal, both nullable.
            Quantity = DataHelper.TryGetValueFromReader<double?>(reader, "Quantity");
            Value = DataHelper.TryGetValueFromReader<decimal?>(reader, "Value");
        }

        public long? EntityID { get; set; }
        public long? ItemID { get; set; }
        public double? Quantity { get; set; }
        public decimal? Value { get; set; }
    }
}
