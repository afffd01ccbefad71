/*
 * Turns one row of a data reader into a plain object of nullable values. The constructor copies
 * each named column through DataHelper.TryGetValueFromReader into its matching property, and no
 * other logic runs afterwards. TransactionStockCountLocationDetailList drives the reader and calls
 * the constructor once per row, so the constructor only reads the current row and never moves the
 * reader.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Mx.BusinessObjects
{
    /// <summary>An item counted at a location of a stock count (tbTransactionStockCountLocationDetail).</summary>
    public class TransactionStockCountLocationDetail
    {
        /// <summary>
        /// Expects the reader to be positioned on a row already by a call to Read. Each column is
        /// requested by name as the nullable type of its property, so a column added to the query
        /// needs a matching line here.
        /// </summary>
        public TransactionStockCountLocationDetail(IDataReader reader)
        {
            TransactionStockCountLocationDetailID = DataHelper.TryGetValueFromReader<long?>(reader, "TransactionStockCountLocationDetailID");
            TransactionStockCountLocationID = DataHelper.TryGetValueFromReader<long?>(reader, "TransactionStockCountLocationID");
            LocationID = DataHelper.TryGetValueFromReader<long?>(reader, "LocationID");
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            UpdatedBy = DataHelper.TryGetValueFromReader<long?>(reader, "UpdatedBy");
            VendorEntityItemID = DataHelper.TryGetValueFromReader<long?>(reader, "VendorEntityItemID");
            StockCount = DataHelper.TryGetValueFromReader<double?>(reader, "StockCount");
            // The four StockOnHand amounts and the four StockUnit strings are separate columns,
            // and the code ties them together only by their shared number.
            StockOnHand1 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand1");
            StockOnHand2 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand2");
            StockOnHand3 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand3");
            StockOnHand4 = DataHelper.TryGetValueFromReader<double?>(reader, "StockOnHand4");
            StockUnit1 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit1");
            StockUnit2 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit2");
            StockUnit3 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit3");
            StockUnit4 = DataHelper.TryGetValueFromReader<string>(reader, "StockUnit4");
            // Apply, ReadyToApply and ReadyToChange are read as nullable int rather than bool,
            // unlike HasVariance, so their values are kept as numbers.
            Apply = DataHelper.TryGetValueFromReader<int?>(reader, "Apply");
            ReadyToApply = DataHelper.TryGetValueFromReader<int?>(reader, "ReadyToApply");
            ReadyToChange = DataHelper.TryGetValueFromReader<int?>(reader, "ReadyToChange");
            CreateDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "CreateDate");
            CountTime = DataHelper.TryGetValueFromReader<DateTime?>(reader, "CountTime");
            ReadyToApplyTime = DataHelper.TryGetValueFromReader<DateTime?>(reader, "ReadyToApplyTime");
            HasVariance = DataHelper.TryGetValueFromReader<bool?>(reader, "HasVariance");
        }

        /// <summary>
        /// Each property has a public setter, so callers can change a value after reading, and
        /// nothing here writes it back to the database.
        /// </summary>
        public long? TransactionStockCountLocationDetailID { get; set; }
        public long? TransactionStockCountLocationID { get; set; }
        public long? LocationID { get; set; }
        public long? ItemID { get; set; }
        public long? UpdatedBy { get; set; }
        public long? VendorEntityItemID { get; set; }
        public double? StockCount { get; set; }
        public double? StockOnHand1 { get; set; }
        public double? StockOnHand2 { get; set; }
        public double? StockOnHand3 { get; set; }
        public double? StockOnHand4 { get; set; }
        public string StockUnit1 { get; set; }
        public string StockUnit2 { get; set; }
        public string StockUnit3 { get; set; }
        public string StockUnit4 { get; set; }
        public int? Apply { get; set; }
        public int? ReadyToApply { get; set; }
        public int? ReadyToChange { get; set; }
        public DateTime? CreateDate { get; set; }
        public DateTime? CountTime { get; set; }
        public DateTime? ReadyToApplyTime { get; set; }
        public bool? HasVariance { get; set; }
    }
}
