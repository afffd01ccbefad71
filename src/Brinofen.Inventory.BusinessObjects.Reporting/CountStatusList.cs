using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>Stock count statuses; reads every row, then closes the reader.</summary>
    public class CountStatusList : List<CountStatus>
    {
        public CountStatusList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new CountStatus(reader));
            }
        }
    }
}
