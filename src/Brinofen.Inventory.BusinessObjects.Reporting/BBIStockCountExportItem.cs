/*
 * Holds one stock on hand line of the stock count export, copied from the reader's current row;
 * BBIStockCountExportItemList builds one per row and disposes the reader afterwards.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>A stock on hand line of the stock count export.</summary>
    public class BBIStockCountExportItem
    {
        public BBIStockCountExportItem(IDataReader reader)
        {
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            // Amount is decimal while Quantity is double, so a decimal quantity 3.50 becomes 3.5.
            Amount = DataHelper.TryGetValueFromReader<decimal?>(reader, "Amount");
            Quantity = DataHelper.TryGetValueFromReader<double?>(reader, "Quantity");
            Description = DataHelper.TryGetValueFromReader<string>(reader, "Description");
            ItemType = DataHelper.TryGetValueFromReader<string>(reader, "ItemType");
            // PeriodEnd stays null when the column is missing or NULL.
            PeriodEnd = DataHelper.TryGetValueFromReader<DateTime?>(reader, "PeriodEnd");
        }

        public long? ItemID { get; set; }
        public decimal? Amount { get; set; }
        public double? Quantity { get; set; }
        public string Description { get; set; }
        public string ItemType { get; set; }
        public DateTime? PeriodEnd { get; set; }
    }
}
