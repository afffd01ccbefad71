using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>Stock count location lines; reads every row, then closes the reader.</summary>
    public class TransactionStockCountDetailWithVarianceList : List<TransactionStockCountDetailWithVariance>
    {
        public TransactionStockCountDetailWithVarianceList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new TransactionStockCountDetailWithVariance(reader));
            }
        }
    }
}
