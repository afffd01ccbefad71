using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Spoilage totals per item; the caller has read the first row.</summary>
    public class WasteList : List<Waste>
    {
        public WasteList(IDataReader reader)
        {
            do
            {
                Add(new Waste(reader));
            }
            while (reader.Read());
        }
    }
}
