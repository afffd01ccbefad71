using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Custom.Export
{
    /// <summary>Item lines of a transfer export; the caller disposes the reader.</summary>
    public class InventoryTransferExportDataList : List<InventoryTransferExportData>
    {
        public InventoryTransferExportDataList(IDataReader reader)
        {
            while (reader.Read())
                Add(new InventoryTransferExportData(reader));
        }
    }
}
