/*
 * Records a stock transfer from one entity to another with a text status, a transfer date and an
 * optional receive date.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A stock transfer between two entities (tbTransactionTransfer).</summary>
    public class TransactionTransfer
    {
        public virtual long Id { get; set; }
        public virtual long FromEntityId { get; set; }
        public virtual long ToEntityId { get; set; }
        public virtual string Status { get; set; }
        public virtual DateTime TransferDate { get; set; }
        /// <summary>
        /// Nullable, so a transfer can exist without a receive date.
        /// </summary>
        public virtual DateTime? ReceiveDate { get; set; }
    }
}
