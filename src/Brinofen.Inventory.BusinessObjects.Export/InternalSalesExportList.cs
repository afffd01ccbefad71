using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>Rows of the internal sales export; reads every row, then closes the reader.</summary>
    public class InternalSalesExportList : List<InternalSalesExport>
    {
        public InternalSalesExportList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new InternalSalesExport(reader));
            }
        }
    }
}
