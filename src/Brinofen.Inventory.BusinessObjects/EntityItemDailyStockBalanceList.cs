/*
 * Calls Read before each row and builds one EntityItemDailyStockBalance per row, but unlike
 * DailyStockBalanceList it leaves the reader open, so the caller must dispose it.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Daily stock balance states of items at entities.</summary>
    public class EntityItemDailyStockBalanceList : List<EntityItemDailyStockBalance>
    {
        public EntityItemDailyStockBalanceList(IDataReader reader)
        {
            while (reader.Read())
                Add(new EntityItemDailyStockBalance(reader));
        }
    }
}
