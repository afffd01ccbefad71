using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Transfer-out totals per item; the caller has read the first row.</summary>
    public class TransfersOutList : List<TransfersOut>
    {
        public TransfersOutList(IDataReader reader)
        {
            do
            {
                Add(new TransfersOut(reader));
            }
            while (reader.Read());
        }
    }
}
