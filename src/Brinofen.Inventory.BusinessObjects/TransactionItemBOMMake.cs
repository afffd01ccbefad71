/*
 * Identifies a BOM make transaction by its id, entity and time.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A BOM make transaction (tbTransactionItemBOMMake).</summary>
    public class TransactionItemBOMMake
    {
        public virtual long Id { get; set; }
        public virtual long EntityId { get; set; }
        public virtual DateTime TransactionTime { get; set; }
    }
}
