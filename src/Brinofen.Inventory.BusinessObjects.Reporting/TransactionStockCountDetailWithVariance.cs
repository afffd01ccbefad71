/*
 * Maps one data reader row into a stock count location line that carries the current count, up to
 * four stock-on-hand figures with their units, the applied adjustment quantity and amount, and the
 * previous count. Each property is filled from the column of the same name through
 * DataHelper.TryGetValueFromReader. TransactionStockCountDetailWithVarianceList calls this
 * constructor once per row after advancing the reader, so the reader must already be positioned on
 * a row when it runs.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>A stock count location line with its variance and last count.</summary>
    public class TransactionStockCountDetailWithVariance
    {
        public TransactionStockCountDetailWithVariance(IDataReader reader)
        {
            Entity = DataHelper.TryGetValueFromReader<string>(reader, "Entity");
            StockCountName = DataHelper.TryGetValueFromReader<string>(reader, "StockCountName");
            Location = DataHelper.TryGetValueFromReader<string>(reader, "Location");
            Description = DataHelper.TryGetValueFromReader<string>(reader, "Description");
            InventoryUnit = DataHelper.TryGetValueFromReader<string>(reader, "InventoryUnit");
            ItemCode = DataHelper.TryGetValueFromReader<string>(reader, "ItemCode");
            ClerkName = DataHelper.TryGetValueFromReader<string>(reader, "ClerkName");
            // The four stock-on-hand figures are read as double? and their four units as strings
            // below; the code links each figure to its unit only by the number in the column name.
            StockOnHand1 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand1");
            StockOnHand2 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand2");
            StockOnHand3 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand3");
            StockOnHand4 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand4");
            StockUnit1 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit1");
            StockUnit2 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit2");
            StockUnit3 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit3");
            StockUnit4 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit4");
            StockCount = DataHelper.TryGetValueFromReader<double?>(reader, "StockCount");
            // The adjustment quantity is a double while the adjustment amount on the next line is
            // a decimal, the type used for money values elsewhere, so the two cannot be combined
            // without a conversion.
            ApplyAdjust_qty = DataHelper.TryGetValueFromReader<double?>(reader, "ApplyAdjust_qty");
            ApplyAdjust_amt = DataHelper.TryGetValueFromReader<decimal?>(reader, "ApplyAdjust_amt");
            GroupDescription = DataHelper.TryGetValueFromReader<string>(reader, "GroupDescription");
            // The last three columns are read into nullable or reference types, so a line can be
            // built without any previous count data.
            LastApplyDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastApplyDate");
            LastCountName = DataHelper.TryGetValueFromReader<string>(reader, "LastCountName");
            LastStockCount = DataHelper.TryGetValueFromReader<double?>(reader, "LastStockCount");
        }

        public string Entity { get; set; }
        public string StockCountName { get; set; }
        public string Location { get; set; }
        public string Description { get; set; }
        public string InventoryUnit { get; set; }
        public string ItemCode { get; set; }
        public string ClerkName { get; set; }
        public double? StockOnHand1 { get; set; }
        public double? StockOnHand2 { get; set; }
        public double? StockOnHand3 { get; set; }
        public double? StockOnHand4 { get; set; }
        public string StockUnit1 { get; set; }
        public string StockUnit2 { get; set; }
        public string StockUnit3 { get; set; }
        public string StockUnit4 { get; set; }
        public double? StockCount { get; set; }
        public double? ApplyAdjust_qty { get; set; }
        public decimal? ApplyAdjust_amt { get; set; }
        public string GroupDescription { get; set; }
        public DateTime? LastApplyDate { get; set; }
        public string LastCountName { get; set; }
        public double? LastStockCount { get; set; }
    }
}
