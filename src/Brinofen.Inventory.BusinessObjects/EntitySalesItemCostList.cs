/*
 * Calls Read before each row, builds one EntitySalesItemCost per row, and disposes the reader
 * afterwards, even when mapping throws, so the caller must not reuse it.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Sales costs of sales items at entities.</summary>
    public class EntitySalesItemCostList : List<EntitySalesItemCost>
    {
        public EntitySalesItemCostList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new EntitySalesItemCost(reader));
            }
        }
    }
}
