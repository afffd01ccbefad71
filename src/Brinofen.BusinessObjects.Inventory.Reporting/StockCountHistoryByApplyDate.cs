/*
 * Turns the current row of an IDataReader into one closing-stock record: the constructor reads
 * each column by name through DataHelper.TryGetValueFromReader and stores it in the matching
 * property. StockCountHistoryByApplyDateList drives it, advancing the reader and building one
 * instance per row.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>The closing stock of an item by stock count apply date.</summary>
    public class StockCountHistoryByApplyDate
    {
        /// <summary>
        /// Reads only the reader's current row and never calls Read, so the caller must advance the
        /// reader first; this constructor does not close or dispose the reader.
        /// </summary>
        public StockCountHistoryByApplyDate(IDataReader reader)
        {
            // ItemID is long? here, unlike the plain long ItemID of StockCountBatchWorksheet, so
            // this record can hold no item key.
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            // The text columns from WithinPeriod through Units are read as string, and each column
            // name repeats its property name exactly.
            WithinPeriod = DataHelper.TryGetValueFromReader<string>(reader, "WithinPeriod");
            Entity = DataHelper.TryGetValueFromReader<string>(reader, "Entity");
            StockTakeGroup = DataHelper.TryGetValueFromReader<string>(reader, "StockTakeGroup");
            ItemSubGroup = DataHelper.TryGetValueFromReader<string>(reader, "ItemSubGroup");
            ItemCode = DataHelper.TryGetValueFromReader<string>(reader, "ItemCode");
            ItemName = DataHelper.TryGetValueFromReader<string>(reader, "ItemName");
            InventoryUnit = DataHelper.TryGetValueFromReader<string>(reader, "InventoryUnit");
            ReportingUnit = DataHelper.TryGetValueFromReader<string>(reader, "ReportingUnit");
            StockUnit1 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit1");
            StockUnit2 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit2");
            StockUnit3 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit3");
            StockUnit4 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit4");
            BaseUnits = DataHelper.TryGetValueFromReader<string>(reader, "BaseUnits");
            Units = DataHelper.TryGetValueFromReader<string>(reader, "Units");
            // Date, quantities and money are read as nullable types: ApplyDate as DateTime?, the
            // four StockOnHand columns and both closing quantities as double?, and Closing_Value
            // and InvUnitCost as decimal?, which keeps money out of binary floating point.
            ApplyDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "ApplyDate");
            StockOnHand1 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand1");
            StockOnHand2 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand2");
            StockOnHand3 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand3");
            StockOnHand4 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand4");
            ClosingStock = DataHelper.TryGetValueFromReader<double?>(reader, "ClosingStock");
            Closing_Quantity = DataHelper.TryGetValueFromReader<double?>(reader, "Closing_Quantity");
            Closing_Value = DataHelper.TryGetValueFromReader<decimal?>(reader, "Closing_Value");
            InvUnitCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "InvUnitCost");
            // Modified is the only flag column and comes in as bool?.
            Modified = DataHelper.TryGetValueFromReader<bool?>(reader, "Modified");
        }

        /// <summary>
        /// Setters are public, so an instance can also be filled or corrected after construction
        /// without a reader.
        /// </summary>
        public long? ItemID { get; set; }
        public string WithinPeriod { get; set; }
        public string Entity { get; set; }
        public string StockTakeGroup { get; set; }
        public string ItemSubGroup { get; set; }
        public string ItemCode { get; set; }
        public string ItemName { get; set; }
        public string InventoryUnit { get; set; }
        public string ReportingUnit { get; set; }
        public string StockUnit1 { get; set; }
        public string StockUnit2 { get; set; }
        public string StockUnit3 { get; set; }
        public string StockUnit4 { get; set; }
        public string BaseUnits { get; set; }
        public string Units { get; set; }
        public DateTime? ApplyDate { get; set; }
        public double? StockOnHand1 { get; set; }
        public double? StockOnHand2 { get; set; }
        public double? StockOnHand3 { get; set; }
        public double? StockOnHand4 { get; set; }
        public double? ClosingStock { get; set; }
        public double? Closing_Quantity { get; set; }
        public decimal? Closing_Value { get; set; }
        public decimal? InvUnitCost { get; set; }
        public bool? Modified { get; set; }
    }
}
