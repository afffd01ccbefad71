/*
 * Records one inventory movement of an item at an entity: business day and time, quantity and
 * cost, unit, revenue centre, aggregated flag and the linked sales line id.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An inventory movement of an item (tbTransactionItem).</summary>
    public class TransactionItem
    {
        public virtual long Id { get; set; }
        public virtual long EntityID { get; set; }
        public virtual DateTime BusinessDay { get; set; }
        public virtual DateTime TransactionTime { get; set; }
        /// <summary>
        /// Both the Item reference and the raw ItemID are kept and set independently, so code that
        /// changes one must keep the other matching.
        /// </summary>
        public virtual Brinofen.BusinessObjects.Item Item { get; set; }
        public virtual long ItemID { get; set; }
        public virtual decimal InventoryCost { get; set; }
        public virtual double Quantity { get; set; }
        public virtual long TransactionSalesItemID { get; set; }
        public virtual string InventoryUnit { get; set; }
        public virtual bool Aggregated { get; set; }
        public virtual long RevenueCentreID { get; set; }
    }
}
