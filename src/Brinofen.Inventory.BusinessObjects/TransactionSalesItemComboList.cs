/*
 * Collects combo lines from every row of a reader, in row order.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Combo lines; reads every row, then closes the reader.</summary>
    public class TransactionSalesItemComboList : List<TransactionSalesItemCombo>
    {
        public TransactionSalesItemComboList(IDataReader reader)
        {
            // A null reader yields an empty list instead of throwing.
            if (reader == null)
                return;

            // The list takes over the reader and disposes it, so the caller must not read from it
            // again.
            using (reader)
            {
                while (reader.Read())
                    Add(new TransactionSalesItemCombo(reader));
            }
        }
    }
}
