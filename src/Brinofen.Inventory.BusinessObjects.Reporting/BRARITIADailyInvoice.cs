/*
 * Holds one row of the BRARITIA daily invoices export, copied from the reader's current row by
 * looking up each column by name, ignoring case, and converting it to the property's type.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>A row of the BRARITIA daily invoices export.</summary>
    public class BRARITIADailyInvoice
    {
        public BRARITIADailyInvoice(IDataReader reader)
        {
            // The reader must already be on a row; a column the query omits leaves its property
            // null instead of throwing.
            EntityID = DataHelper.TryGetValueFromReader<long?>(reader, "EntityID");
            InvoiceNumber = DataHelper.TryGetValueFromReader<string>(reader, "InvoiceNumber");
            VendorName = DataHelper.TryGetValueFromReader<string>(reader, "VendorName");
            InvoiceDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "InvoiceDate");
            InvoiceTotal = DataHelper.TryGetValueFromReader<decimal?>(reader, "InvoiceTotal");
            ExportDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "ExportDate");
        }

        public long? EntityID { get; set; }
        public string InvoiceNumber { get; set; }
        public string VendorName { get; set; }
        public DateTime? InvoiceDate { get; set; }
        public decimal? InvoiceTotal { get; set; }
        public DateTime? ExportDate { get; set; }
    }
}
