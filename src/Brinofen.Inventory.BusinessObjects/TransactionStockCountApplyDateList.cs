using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Stock count apply dates; reads every row, then closes the reader.</summary>
    public class TransactionStockCountApplyDateList : List<TransactionStockCountApplyDate>
    {
        public TransactionStockCountApplyDateList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new TransactionStockCountApplyDate(reader));
            }
        }
    }
}
