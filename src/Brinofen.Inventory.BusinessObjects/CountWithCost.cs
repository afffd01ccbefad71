using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A stock count quantity of an item with its unit cost.</summary>
    public class CountWithCost
    {
        public long ItemId { get; set; }
        public double Count { get; set; }
        public decimal UnitCost { get; set; }
        public string CountStatus { get; set; }
        public double? OnHandQuantity { get; set; }
        public DateTime? ReadyToApplyTime { get; set; }
    }
}
