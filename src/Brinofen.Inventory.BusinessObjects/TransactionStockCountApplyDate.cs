/*
 * Reads an entity id and an apply date, both nullable, from the reader's current row.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An apply date of the stock counts of an entity.</summary>
    public class TransactionStockCountApplyDate
    {
        /// <summary>
        /// Does not advance the reader; the caller must have positioned it on a row first, as
        /// TransactionStockCountApplyDateList does.
        /// </summary>
        public TransactionStockCountApplyDate(IDataReader reader)
        {
            EntityID = DataHelper.TryGetValueFromReader<long?>(reader, "EntityID");
            ApplyDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "ApplyDate");
        }

        public long? EntityID { get; set; }
        public DateTime? ApplyDate { get; set; }
    }
}
