/*
 * Holds one row of the vendor entity item export, with vendor, store, item and price columns all
 * copied from the reader's current row. VendorEntityItemExportList builds one per row and disposes
 * the reader after the last one.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>A row of the vendor entity item export.</summary>
    public class VendorEntityItemExport
    {
        public VendorEntityItemExport(IDataReader reader)
        {
            VendorID = DataHelper.TryGetValueFromReader<long?>(reader, "VendorID");
            VendorName = DataHelper.TryGetValueFromReader<string>(reader, "VendorName");
            City = DataHelper.TryGetValueFromReader<string>(reader, "City");
            Ownership = DataHelper.TryGetValueFromReader<string>(reader, "Ownership");
            // Store codes are strings, so a numeric column converts through the invariant culture,
            // e.g. 1042 becomes "1042".
            StoreCode = DataHelper.TryGetValueFromReader<string>(reader, "StoreCode");
            GlobalStoreCode = DataHelper.TryGetValueFromReader<string>(reader, "GlobalStoreCode");
            ItemCode = DataHelper.TryGetValueFromReader<string>(reader, "ItemCode");
            ItemDescription = DataHelper.TryGetValueFromReader<string>(reader, "ItemDescription");
            // UnitPrice is decimal; a missing UnitPrice column and a NULL value both leave null.
            UnitPrice = DataHelper.TryGetValueFromReader<decimal?>(reader, "UnitPrice");
            VendorAccountName = DataHelper.TryGetValueFromReader<string>(reader, "VendorAccountName");
            VendorAccountCode = DataHelper.TryGetValueFromReader<string>(reader, "VendorAccountCode");
        }

        public long? VendorID { get; set; }
        public string VendorName { get; set; }
        public string City { get; set; }
        public string Ownership { get; set; }
        public string StoreCode { get; set; }
        public string GlobalStoreCode { get; set; }
        public string ItemCode { get; set; }
        public string ItemDescription { get; set; }
        public decimal? UnitPrice { get; set; }
        public string VendorAccountName { get; set; }
        public string VendorAccountCode { get; set; }
    }
}
