using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>Rows of the inventory entity item export; reads every row, then closes the reader.</summary>
    public class InventoryEntityItemExportList : List<InventoryEntityItemExport>
    {
        public InventoryEntityItemExportList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new InventoryEntityItemExport(reader));
            }
        }
    }
}
