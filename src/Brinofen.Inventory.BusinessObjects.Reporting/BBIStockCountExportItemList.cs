using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>Stock on hand lines; reads every row, then closes the reader.</summary>
    public class BBIStockCountExportItemList : List<BBIStockCountExportItem>
    {
        public BBIStockCountExportItemList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new BBIStockCountExportItem(reader));
            }
        }
    }
}
