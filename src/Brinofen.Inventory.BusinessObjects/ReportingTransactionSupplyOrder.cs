/*
 * Holds one supply-order invoice header with its line items, so a report can show line costs under
 * the invoice that carries them.
 */
using System;
using System.Collections.Generic;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A supply-order invoice header for reporting (tbTransactionSupplyOrder).</summary>
    public class ReportingTransactionSupplyOrder
    {
        public virtual long Id { get; set; }
        public virtual long EntityId { get; set; }
        public virtual string InvoiceNumber { get; set; }
        public virtual string VendorName { get; set; }
        public virtual DateTime InvoiceDate { get; set; }
        public virtual decimal InvoiceTotal { get; set; }
        /// <summary>
        /// No constructor creates this list, so it stays null until a caller assigns it.
        /// </summary>
        public virtual IList<ReportingTransactionSupplyOrderDetail> LineItems { get; set; }
    }
}
