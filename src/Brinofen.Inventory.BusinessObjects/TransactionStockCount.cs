/*
 * Reads one stock count line of an item from the current row of a data reader, covering five ids,
 * seven dates, counted and on-hand quantities in up to four stock units, adjustment, inventory and
 * unit cost amounts, fiscal labels and a modified flag. Every property is nullable or a string, so
 * each can hold null on its own. The constructor only reads the row the reader is on and leaves
 * advancing to the caller, such as TransactionStockCountList, which calls Read before each row.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A stock count line of an item (tbTransactionStockCount).</summary>
    public class TransactionStockCount
    {
        /// <summary>
        /// Every column is looked up by name, so the query's column order does not matter, but each
        /// name read here must be present in it.
        /// </summary>
        public TransactionStockCount(IDataReader reader)
        {
            TransactionStockCountID = DataHelper.TryGetValueFromReader<long?>(reader, "TransactionStockCountID");
            EntityID = DataHelper.TryGetValueFromReader<long?>(reader, "EntityID");
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            ClerkID = DataHelper.TryGetValueFromReader<long?>(reader, "ClerkID");
            TransactionStockCountLocationID = DataHelper.TryGetValueFromReader<long?>(reader, "TransactionStockCountLocationID");
            // Seven separate dates are read from separate columns; ApplyDate and OriginalApplyDate
            // in particular are independent, so they can differ.
            StartDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "StartDate");
            EndDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "EndDate");
            StockCountDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "StockCountDate");
            ApplyDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "ApplyDate");
            CreateDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "CreateDate");
            BusinessDay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "BusinessDay");
            OriginalApplyDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "OriginalApplyDate");
            // Quantities are doubles while amounts are decimals, so arithmetic mixing them needs
            // an explicit cast, and the double values can carry binary rounding.
            StockCount = DataHelper.TryGetValueFromReader<double?>(reader, "StockCount");
            Adjust_qty = DataHelper.TryGetValueFromReader<double?>(reader, "Adjust_qty");
            Inventory_qty = DataHelper.TryGetValueFromReader<double?>(reader, "Inventory_qty");
            // The four StockOnHand quantities and the four StockUnit strings are read
            // independently; nothing here ties a quantity to a unit.
            StockOnHand1 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand1");
            StockOnHand2 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand2");
            StockOnHand3 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand3");
            StockOnHand4 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand4");
            ApplyAdjust_qty = DataHelper.TryGetValueFromReader<double?>(reader, "ApplyAdjust_qty");
            CountTimeQty = DataHelper.TryGetValueFromReader<double?>(reader, "CountTimeQty");
            OnHandQuantity = DataHelper.TryGetValueFromReader<double?>(reader, "OnHandQuantity");
            // Each amount is read from its own column, so Adjust_amt is not derived here from
            // Adjust_qty and UnitCost and may not equal their product.
            Adjust_amt = DataHelper.TryGetValueFromReader<decimal?>(reader, "Adjust_amt");
            Inventory_amt = DataHelper.TryGetValueFromReader<decimal?>(reader, "Inventory_amt");
            ApplyAdjust_amt = DataHelper.TryGetValueFromReader<decimal?>(reader, "ApplyAdjust_amt");
            UnitCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "UnitCost");
            // FiscalYear is read as text, while PeriodNo is a nullable int.
            FiscalYear = DataHelper.TryGetValueFromReader<string>(reader, "FiscalYear");
            ClerkName = DataHelper.TryGetValueFromReader<string>(reader, "ClerkName");
            StockUnit1 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit1");
            StockUnit2 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit2");
            StockUnit3 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit3");
            StockUnit4 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit4");
            PeriodNo = DataHelper.TryGetValueFromReader<int?>(reader, "PeriodNo");
            // A nullable flag, so null, false and true are three distinct states.
            Modified = DataHelper.TryGetValueFromReader<bool?>(reader, "Modified");
        }

        /// <summary>
        /// Setters are public, so callers can change any value after the row is read; nothing here
        /// writes changes back.
        /// </summary>
        public long? TransactionStockCountID { get; set; }
        public long? EntityID { get; set; }
        public long? ItemID { get; set; }
        public long? ClerkID { get; set; }
        public long? TransactionStockCountLocationID { get; set; }
        public DateTime? StartDate { get; set; }
        public DateTime? EndDate { get; set; }
        public DateTime? StockCountDate { get; set; }
        public DateTime? ApplyDate { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? BusinessDay { get; set; }
        public DateTime? OriginalApplyDate { get; set; }
        public double? StockCount { get; set; }
        public double? Adjust_qty { get; set; }
        public double? Inventory_qty { get; set; }
        public double? StockOnHand1 { get; set; }
        public double? StockOnHand2 { get; set; }
        public double? StockOnHand3 { get; set; }
        public double? StockOnHand4 { get; set; }
        public double? ApplyAdjust_qty { get; set; }
        public double? CountTimeQty { get; set; }
        public double? OnHandQuantity { get; set; }
        public decimal? Adjust_amt { get; set; }
        public decimal? Inventory_amt { get; set; }
        public decimal? ApplyAdjust_amt { get; set; }
        public decimal? UnitCost { get; set; }
        public string FiscalYear { get; set; }
        public string ClerkName { get; set; }
        public string StockUnit1 { get; set; }
        public string StockUnit2 { get; set; }
        public string StockUnit3 { get; set; }
        public string StockUnit4 { get; set; }
        public int? PeriodNo { get; set; }
        public bool? Modified { get; set; }
    }
}
