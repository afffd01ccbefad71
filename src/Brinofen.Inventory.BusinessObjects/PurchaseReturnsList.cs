using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Purchase-return totals per item; the caller has read the first row.</summary>
    public class PurchaseReturnsList : List<PurchaseReturns>
    {
        public PurchaseReturnsList(IDataReader reader)
        {
            do
            {
                Add(new PurchaseReturns(reader));
            }
            while (reader.Read());
        }
    }
}
