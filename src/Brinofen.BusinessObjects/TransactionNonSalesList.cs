/*
 * Loads every row of a reader into a list of non-sales lines.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.BusinessObjects
{
    public class TransactionNonSalesList : List<TransactionNonSales>
    {
        /// <summary>Reads every row, then closes the reader.</summary>
        public TransactionNonSalesList(IDataReader reader)
        {
            // Disposes the reader when done, even if a row fails.
            using (reader)
            {
                while (reader.Read())
                    Add(new TransactionNonSales(reader));
            }
        }
    }
}
