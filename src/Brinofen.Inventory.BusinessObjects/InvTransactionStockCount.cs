/*
 * Holds a stock count's id, entity, apply date and the id of its stock count location, all as
 * virtual non-nullable properties.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A stock count transaction (tbTransactionStockCount).</summary>
    public class InvTransactionStockCount
    {
        public virtual long Id { get; set; }
        public virtual long EntityID { get; set; }
        public virtual DateTime ApplyDate { get; set; }
        public virtual long TransactionStockCountLocationID { get; set; }
    }
}
