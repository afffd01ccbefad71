/*
 * Holds the daily stock balance dates of one item at one entity next to the entity's own last and
 * last sent business days, so a single row carries both the item and the entity dates. It is built
 * empty or from the current reader row, which EntityItemDailyStockBalanceList supplies once per
 * row.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The daily stock balance state of an item at an entity.</summary>
    public class EntityItemDailyStockBalance
    {
        public EntityItemDailyStockBalance()
        {
        }

        public EntityItemDailyStockBalance(IDataReader reader)
        {
            EntityID = DataHelper.TryGetValueFromReader<long?>(reader, "EntityID");
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            LastBusinessDay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastBusinessDay");
            // The correction date is item-level, while the two Entity-prefixed dates below repeat
            // the entity's LastBusinessDay and LastSentBusinessDay kept by
            // EntityDailyStockBalance.
            LastSentCorrectionBusinessDay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastSentCorrectionBusinessDay");
            EntityLastBusinessDay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "EntityLastBusinessDay");
            EntityLastSentBusinessDay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "EntityLastSentBusinessDay");
        }

        public long? EntityID { get; set; }
        public long? ItemID { get; set; }
        public DateTime? LastBusinessDay { get; set; }
        public DateTime? LastSentCorrectionBusinessDay { get; set; }
        public DateTime? EntityLastBusinessDay { get; set; }
        public DateTime? EntityLastSentBusinessDay { get; set; }
    }
}
