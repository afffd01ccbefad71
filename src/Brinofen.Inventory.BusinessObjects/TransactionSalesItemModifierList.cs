/*
 * Builds modifier lines from every row of a reader, in row order.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Modifier lines; reads every row, then closes the reader.</summary>
    public class TransactionSalesItemModifierList : List<TransactionSalesItemModifier>
    {
        public TransactionSalesItemModifierList(IDataReader reader)
        {
            // Takes over the reader: it is disposed after the last row or when a row throws.
            using (reader)
            {
                // No rows gives an empty list.
                while (reader.Read())
                    Add(new TransactionSalesItemModifier(reader));
            }
        }
    }
}
