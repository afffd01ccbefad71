/*
 * Holds, per entity, its last business day, its last sent business day and the business day it is
 * blocked until, built empty or from the current reader row.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The daily stock balance state of an entity.</summary>
    public class EntityDailyStockBalance
    {
        public EntityDailyStockBalance()
        {
        }

        /// <summary>
        /// Reads only the current row; EntityDailyStockBalanceList does the advancing and disposes
        /// the reader.
        /// </summary>
        public EntityDailyStockBalance(IDataReader reader)
        {
            EntityID = DataHelper.TryGetValueFromReader<long?>(reader, "EntityID");
            LastBusinessDay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastBusinessDay");
            LastSentBusinessDay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastSentBusinessDay");
            BlockedUntilBusinessDay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "BlockedUntilBusinessDay");
        }

        public long? EntityID { get; set; }
        public DateTime? LastBusinessDay { get; set; }
        public DateTime? LastSentBusinessDay { get; set; }
        public DateTime? BlockedUntilBusinessDay { get; set; }
    }
}
