using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Sampling totals per item; the caller has read the first row.</summary>
    public class SamplingList : List<Sampling>
    {
        public SamplingList(IDataReader reader)
        {
            do
            {
                Add(new Sampling(reader));
            }
            while (reader.Read());
        }
    }
}
