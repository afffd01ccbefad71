using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>Rows of the vendor entity item export; reads every row, then closes the reader.</summary>
    public class VendorEntityItemExportList : List<VendorEntityItemExport>
    {
        public VendorEntityItemExportList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new VendorEntityItemExport(reader));
            }
        }
    }
}
