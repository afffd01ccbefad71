/*
 * Holds one BOM component line, copied from the current row of a reader; it implements
 * IIngredients, which adds no members beyond a nested enum.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects
{
    /// <summary>A component line of a BOM item (tbItemBOM), read from a reader.</summary>
    public class ItemBOM : IIngredients
    {
        public ItemBOM(IDataReader reader, bool flag)
        {
            // Absent or NULL columns give null rather than zero.
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            InventoryUnitAmount = DataHelper.TryGetValueFromReader<double?>(reader, "InventoryUnitAmount");
            InventoryUnitCost = DataHelper.TryGetValueFromReader<double?>(reader, "InventoryUnitCost");
        }

        public long? ItemID { get; set; }
        public double? InventoryUnitAmount { get; set; }
        public double? InventoryUnitCost { get; set; }
    }
}
