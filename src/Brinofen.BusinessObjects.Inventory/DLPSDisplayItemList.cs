/*
 * Builds display items from a whole result set: each row becomes one DLPSDisplayItem, filled
 * column by column through DataHelper.TryGetValueFromReader, and the list owns the reader it
 * receives.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects.Inventory
{
    /// <summary>
    /// Extends List&lt;DLPSDisplayItem&gt;, so callers get the ordinary list members; items keep
    /// the order in which the reader returned them.
    /// </summary>
    public class DLPSDisplayItemList : List<DLPSDisplayItem>
    {
        /// <summary>Reads every row, then closes the reader.</summary>
        public DLPSDisplayItemList(IDataReader reader)
        {
            // The using block disposes the reader even when a column read throws partway through,
            // so a failed build still releases it; callers must not use the reader afterwards.
            using (reader)
            {
                while (reader.Read())
                {
                    // Only Id, TimeOnDisplay, TimeOffDisplay and SalesItemId are read as nullable
                    // types; the other value columns use plain types, and IsDirty is never set, so
                    // it stays false.
                    Add(new DLPSDisplayItem
                    {
                        Id = DataHelper.TryGetValueFromReader<long?>(reader, "Id"),
                        BusinessDate = DataHelper.TryGetValueFromReader<DateTime>(reader, "BusinessDate"),
                        EntityId = DataHelper.TryGetValueFromReader<long>(reader, "EntityId"),
                        ProductionItemId = DataHelper.TryGetValueFromReader<long>(reader, "ProductionItemId"),
                        Alias = DataHelper.TryGetValueFromReader<string>(reader, "Alias"),
                        Interval = DataHelper.TryGetValueFromReader<double>(reader, "Interval"),
                        PieceCountBatchSize = DataHelper.TryGetValueFromReader<int>(reader, "PieceCountBatchSize"),
                        BatchValueText = DataHelper.TryGetValueFromReader<string>(reader, "BatchValueText"),
                        PanCountText = DataHelper.TryGetValueFromReader<string>(reader, "PanCountText"),
                        DisplayColor = DataHelper.TryGetValueFromReader<string>(reader, "DisplayColor"),
                        SortOrder = DataHelper.TryGetValueFromReader<int>(reader, "SortOrder"),
                        LeadupSeconds = DataHelper.TryGetValueFromReader<int>(reader, "LeadupSeconds"),
                        TimeOnDisplay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "TimeOnDisplay"),
                        TimeOffDisplay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "TimeOffDisplay"),
                        PreAssemblyValue = DataHelper.TryGetValueFromReader<string>(reader, "PreAssemblyValue"),
                        DisplayItemType = DataHelper.TryGetValueFromReader<short>(reader, "DisplayItemType"),
                        SalesItemId = DataHelper.TryGetValueFromReader<long?>(reader, "SalesItemId")
                    });
                }
            }
        }
    }
}
