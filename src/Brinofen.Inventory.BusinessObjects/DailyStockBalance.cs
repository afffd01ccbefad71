/*
 * Holds the stock movements of one item at one entity for one business day, each kind of movement
 * as a decimal value paired with a double quantity, ending with the closing stock. An instance is
 * built either empty, for callers that set the properties in code, or from the current row of a
 * data reader. DailyStockBalanceList builds one instance per row.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The stock movements of an item at an entity on a business day.</summary>
    public class DailyStockBalance
    {
        /// <summary>
        /// Leaves every property null, since all of them are nullable, for callers that fill the
        /// balance in code rather than from a reader.
        /// </summary>
        public DailyStockBalance()
        {
        }

        /// <summary>
        /// Reads only the current row of the reader, which the caller must already have advanced;
        /// it neither calls Read nor closes the reader. Each column is fetched by name through
        /// DataHelper.TryGetValueFromReader with the property's own type, so renaming a column or
        /// changing a property type needs the matching change on both sides.
        /// </summary>
        public DailyStockBalance(IDataReader reader)
        {
            EntityID = DataHelper.TryGetValueFromReader<long?>(reader, "EntityID");
            BusinessDay = DataHelper.TryGetValueFromReader<DateTime?>(reader, "BusinessDay");
            ItemId = DataHelper.TryGetValueFromReader<long?>(reader, "ItemId");
            // Value columns are read as decimal? and quantity columns as double?, so for each kind
            // of movement the money figure and the quantity use different numeric types.
            SamplingValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "SamplingValue");
            PurchaseExclReturnsValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "PurchaseExclReturnsValue");
            PurchaseReturnsValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "PurchaseReturnsValue");
            TransferInValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "TransferInValue");
            TransferOutValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "TransferOutValue");
            BOMMakeValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "BOMMakeValue");
            BOMUseValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "BOMUseValue");
            SalesValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "SalesValue");
            WasteValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "WasteValue");
            OtherAdjustValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "OtherAdjustValue");
            ClosingStockValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "ClosingStockValue");
            DispatchValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "DispatchValue");
            FinishedWasteValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "FinishedWasteValue");
            // The quantities follow the same order as the values above, ending with finished
            // waste.
            SamplingQty = DataHelper.TryGetValueFromReader<double?>(reader, "SamplingQty");
            PurchaseExclReturnsQty = DataHelper.TryGetValueFromReader<double?>(reader, "PurchaseExclReturnsQty");
            PurchaseReturnsQty = DataHelper.TryGetValueFromReader<double?>(reader, "PurchaseReturnsQty");
            TransferInQty = DataHelper.TryGetValueFromReader<double?>(reader, "TransferInQty");
            TransferOutQty = DataHelper.TryGetValueFromReader<double?>(reader, "TransferOutQty");
            BOMMakeQty = DataHelper.TryGetValueFromReader<double?>(reader, "BOMMakeQty");
            BOMUseQty = DataHelper.TryGetValueFromReader<double?>(reader, "BOMUseQty");
            SalesQty = DataHelper.TryGetValueFromReader<double?>(reader, "SalesQty");
            WasteQty = DataHelper.TryGetValueFromReader<double?>(reader, "WasteQty");
            OtherAdjustQty = DataHelper.TryGetValueFromReader<double?>(reader, "OtherAdjustQty");
            ClosingStockQty = DataHelper.TryGetValueFromReader<double?>(reader, "ClosingStockQty");
            DispatchQty = DataHelper.TryGetValueFromReader<double?>(reader, "DispatchQty");
            FinishedWasteQty = DataHelper.TryGetValueFromReader<double?>(reader, "FinishedWasteQty");
            // The raw waste pair is read after the quantity group instead of within it; each
            // column is looked up by name, so the order of these calls does not change the result.
            RawWasteValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "RawWasteValue");
            RawWasteQty = DataHelper.TryGetValueFromReader<double?>(reader, "RawWasteQty");
        }

        public long? EntityID { get; set; }
        public DateTime? BusinessDay { get; set; }
        public long? ItemId { get; set; }
        public decimal? SamplingValue { get; set; }
        public decimal? PurchaseExclReturnsValue { get; set; }
        public decimal? PurchaseReturnsValue { get; set; }
        public decimal? TransferInValue { get; set; }
        public decimal? TransferOutValue { get; set; }
        public decimal? BOMMakeValue { get; set; }
        public decimal? BOMUseValue { get; set; }
        public decimal? SalesValue { get; set; }
        public decimal? WasteValue { get; set; }
        public decimal? OtherAdjustValue { get; set; }
        public decimal? ClosingStockValue { get; set; }
        public decimal? DispatchValue { get; set; }
        public decimal? FinishedWasteValue { get; set; }
        public double? SamplingQty { get; set; }
        public double? PurchaseExclReturnsQty { get; set; }
        public double? PurchaseReturnsQty { get; set; }
        public double? TransferInQty { get; set; }
        public double? TransferOutQty { get; set; }
        public double? BOMMakeQty { get; set; }
        public double? BOMUseQty { get; set; }
        public double? SalesQty { get; set; }
        public double? WasteQty { get; set; }
        public double? OtherAdjustQty { get; set; }
        public double? ClosingStockQty { get; set; }
        public double? DispatchQty { get; set; }
        public double? FinishedWasteQty { get; set; }
        public decimal? RawWasteValue { get; set; }
        public double? RawWasteQty { get; set; }
    }
}
