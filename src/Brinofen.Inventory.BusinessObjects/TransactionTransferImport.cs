/*
 * Holds the two entity ids and both dates of an imported transfer.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An imported transfer to check for.</summary>
    public class TransactionTransferImport
    {
        public long FromEntityID { get; set; }
        public long ToEntityID { get; set; }
        public DateTime TransferDate { get; set; }
        /// <summary>
        /// Unlike TransactionTransfer, this received date is not nullable.
        /// </summary>
        public DateTime ReceivedDate { get; set; }
    }
}
