/*
 * Turns every row of a reader into a TransactionSalesItemCost, in row order.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    public class TransactionSalesItemCostList : List<TransactionSalesItemCost>
    {
        /// <summary>Reads every row, then closes the reader.</summary>
        public TransactionSalesItemCostList(IDataReader reader)
        {
            // Disposal also runs if a row's constructor throws, so the caller gives up the reader
            // either way.
            using (reader)
            {
                while (reader.Read())
                    Add(new TransactionSalesItemCost(reader));
            }
        }
    }
}
