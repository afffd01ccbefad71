using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The open and close times of a trading day of an entity.</summary>
    public class SimpleEntityTransactionDay
    {
        public long EntityId { get; set; }
        public DateTime DayOpen { get; set; }
        public DateTime DayClose { get; set; }
    }
}
