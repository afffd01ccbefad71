using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Stock count lines; reads every row, then closes the reader.</summary>
    public class TransactionStockCountList : List<TransactionStockCount>
    {
        public TransactionStockCountList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new TransactionStockCount(reader));
            }
        }
    }
}
