/*
 * Maps the current row of an IDataReader onto one transfer report line, reading every column by
 * name through DataHelper.TryGetValueFromReader; TransferRequestSummaryReportList advances the
 * reader and builds one instance per row. Every value property is either nullable or a string.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>A row of a transfer summary report; each report fills the columns it selects.</summary>
    public class TransferRequestSummaryReport
    {
        /// <summary>
        /// Reads only the current row and never calls Read or closes the reader; the caller
        /// positions it and owns it.
        /// </summary>
        public TransferRequestSummaryReport(IDataReader reader)
        {
            // Store, status and item description columns arrive as strings, from Entity down to
            // Unit.
            Entity = DataHelper.TryGetValueFromReader<string>(reader, "Entity");
            ToStore = DataHelper.TryGetValueFromReader<string>(reader, "ToStore");
            FromStore = DataHelper.TryGetValueFromReader<string>(reader, "FromStore");
            TransferStatus = DataHelper.TryGetValueFromReader<string>(reader, "TransferStatus");
            ItemCode = DataHelper.TryGetValueFromReader<string>(reader, "ItemCode");
            Description = DataHelper.TryGetValueFromReader<string>(reader, "Description");
            TransferUnit2 = DataHelper.TryGetValueFromReader<string>(reader, "TransferUnit2");
            Category = DataHelper.TryGetValueFromReader<string>(reader, "Category");
            ItemName = DataHelper.TryGetValueFromReader<string>(reader, "ItemName");
            Unit = DataHelper.TryGetValueFromReader<string>(reader, "Unit");
            // Quantities are read as double? and TransferCost as decimal?, so money stays out of
            // binary floating point.
            TransferQty = DataHelper.TryGetValueFromReader<double?>(reader, "TransferQty");
            TransferInQuantity = DataHelper.TryGetValueFromReader<double?>(reader, "TransferInQuantity");
            TransferOutQuantity = DataHelper.TryGetValueFromReader<double?>(reader, "TransferOutQuantity");
            TransferCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "TransferCost");
            // Four timestamps follow a transfer: sent, received, cancelled at the store and
            // returned to it; each is read as DateTime?.
            TransferDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "TransferDate");
            ReceiveDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "ReceiveDate");
            CancelStoreDateTime = DataHelper.TryGetValueFromReader<DateTime?>(reader, "CancelStoreDateTime");
            ReturnStoreDateTime = DataHelper.TryGetValueFromReader<DateTime?>(reader, "ReturnStoreDateTime");
        }

        /// <summary>
        /// All setters are public, so a report line can be edited after it is read.
        /// </summary>
        public string Entity { get; set; }
        public string ToStore { get; set; }
        public string FromStore { get; set; }
        public string TransferStatus { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public string TransferUnit2 { get; set; }
        public string Category { get; set; }
        public string ItemName { get; set; }
        public string Unit { get; set; }
        public double? TransferQty { get; set; }
        public double? TransferInQuantity { get; set; }
        public double? TransferOutQuantity { get; set; }
        public decimal? TransferCost { get; set; }
        public DateTime? TransferDate { get; set; }
        public DateTime? ReceiveDate { get; set; }
        public DateTime? CancelStoreDateTime { get; set; }
        public DateTime? ReturnStoreDateTime { get; set; }
    }
}
