using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Purchase totals per item; the caller has read the first row.</summary>
    public class PurchasesList : List<Purchases>
    {
        public PurchasesList(IDataReader reader)
        {
            do
            {
                Add(new Purchases(reader));
            }
            while (reader.Read());
        }
    }
}
