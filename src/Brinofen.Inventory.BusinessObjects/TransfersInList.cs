using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Transfer-in totals per item; the caller has read the first row.</summary>
    public class TransfersInList : List<TransfersIn>
    {
        public TransfersInList(IDataReader reader)
        {
            do
            {
                Add(new TransfersIn(reader));
            }
            while (reader.Read());
        }
    }
}
