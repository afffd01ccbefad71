/*
 * Builds the list of injection statuses, one per reader row, in row order.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Sales injection statuses; reads every row, then closes the reader.</summary>
    public class TransactionSalesInjectionStatusList : List<TransactionSalesInjectionStatus>
    {
        public TransactionSalesInjectionStatusList(IDataReader reader)
        {
            // Disposes the reader when the loop ends, even if a row throws, so the caller must not
            // use it afterwards.
            using (reader)
            {
                // An empty result gives an empty list.
                while (reader.Read())
                    Add(new TransactionSalesInjectionStatus(reader));
            }
        }
    }
}
