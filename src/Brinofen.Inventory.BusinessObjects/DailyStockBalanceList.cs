/*
 * Calls Read before each row, builds one DailyStockBalance per row, and disposes the reader
 * afterwards, even when mapping a row throws.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Daily stock balance rows.</summary>
    public class DailyStockBalanceList : List<DailyStockBalance>
    {
        public DailyStockBalanceList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new DailyStockBalance(reader));
            }
        }
    }
}
