/*
 * Calls Read before each row, so a reader not yet advanced is expected, builds one
 * EntityDailyStockBalance per row, and disposes the reader when the loop ends or throws.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Daily stock balance states of entities.</summary>
    public class EntityDailyStockBalanceList : List<EntityDailyStockBalance>
    {
        public EntityDailyStockBalanceList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new EntityDailyStockBalance(reader));
            }
        }
    }
}
