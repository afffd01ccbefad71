/*
 * Fills the list in one pass over a data reader, building one detail per row; it owns the reader
 * and disposes it even when a row fails.
 */
using System.Collections.Generic;
using System.Data;

namespace Mx.BusinessObjects
{
    public class TransactionStockCountLocationDetailList : List<TransactionStockCountLocationDetail>
    {
        /// <summary>Reads every row, then closes the reader.</summary>
        public TransactionStockCountLocationDetailList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new TransactionStockCountLocationDetail(reader));
            }
        }
    }
}
