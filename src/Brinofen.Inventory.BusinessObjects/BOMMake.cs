/*
 * Maps one data reader row into the made quantity and value of an item at an entity, and is typed
 * as IDailyStockAdjust so it can be handled together with other implementers such as Dispatch.
 */
using System.Data;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects.Interfaces;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Quantity and value of an item made by BOM.</summary>
    public class BOMMake : IDailyStockAdjust
    {
        public BOMMake(IDataReader reader)
        {
            EntityID = DataHelper.TryGetValueFromReader<long?>(reader, "EntityID");
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            Quantity = DataHelper.TryGetValueFromReader<double?>(reader, "Quantity");
            Value = DataHelper.TryGetValueFromReader<decimal?>(reader, "Value");
        }

        public long? EntityID { get; set; }
        public long? ItemID { get; set; }
        public double? Quantity { get; set; }
        public decimal? Value { get; set; }
    }
}
