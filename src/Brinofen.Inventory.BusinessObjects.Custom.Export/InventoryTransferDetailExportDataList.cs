using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Custom.Export
{
    /// <summary>BOM item lines of a transfer export; the caller disposes the reader.</summary>
    public class InventoryTransferDetailExportDataList : List<InventoryTransferDetailExportData>
    {
        public InventoryTransferDetailExportDataList(IDataReader reader)
        {
            while (reader.Read())
                Add(new InventoryTransferDetailExportData(reader));
        }
    }
}
