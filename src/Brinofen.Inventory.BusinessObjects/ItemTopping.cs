/*
 * Maps one data reader row into a topping of a break set: the item, its topping count and
 * quantity, and its unit id and name. ItemToppingList calls this constructor once per row.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A topping of a break set.</summary>
    public class ItemTopping
    {
        public ItemTopping(IDataReader reader)
        {
            BreakSetID = DataHelper.TryGetValueFromReader<int?>(reader, "BreakSetID");
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            // ToppingCount is read as int? and ToppingQty as double?, so the count and the
            // quantity are separate columns, and neither is derived from the other here.
            ToppingCount = DataHelper.TryGetValueFromReader<int?>(reader, "ToppingCount");
            ToppingQty = DataHelper.TryGetValueFromReader<double?>(reader, "ToppingQty");
            ToppingUnitID = DataHelper.TryGetValueFromReader<long?>(reader, "ToppingUnitID");
            ToppingUnit = DataHelper.TryGetValueFromReader<string>(reader, "ToppingUnit");
        }

        public int? BreakSetID { get; set; }
        public long? ItemID { get; set; }
        public int? ToppingCount { get; set; }
        public double? ToppingQty { get; set; }
        public long? ToppingUnitID { get; set; }
        public string ToppingUnit { get; set; }
    }
}
