/*
 * Holds an item's id, code, description, group and subgroup with its last stock count date; it has
 * no reader constructor, so callers set its properties directly.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>The last stock count date of an item.</summary>
    public class InventoryOnHand
    {
        public long ItemId { get; set; }
        public DateTime StockCountDate { get; set; }
        public string Description { get; set; }
        public string ItemGroup { get; set; }
        public string ItemSubGroup { get; set; }
        public string ItemCode { get; set; }
    }
}
