/*
 * Describes an item as configured at one entity: costs and prices, stock-count and ordering flags,
 * unit links, activity dates and quantities. An instance is built either empty by the
 * parameterless constructor or filled from the current row of an IDataReader. Two instances count
 * as the same when EntityID and ItemID match, and Equals and GetHashCode stay consistent with each
 * other for hashed collections.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects
{
    /// <summary>An item at an entity (tbEntityItem), keyed by EntityID and ItemID.</summary>
    public class EntityItem
    {
        /// <summary>
        /// Builds an instance with every property at its default: keys 0, InUse false, and every
        /// nullable and reference property null.
        /// </summary>
        public EntityItem()
        {
        }

        /// <summary>
        /// Reads the reader's current row and never calls Read, so the caller must advance the
        /// reader first and keeps ownership of it. Only the columns named below are read; Item,
        /// ItemCode, Description, PurchaseUnit, InventoryUnit, CountType, MultiOrder, and the
        /// level, on-order and on-hand quantities keep their defaults, so code needing them must
        /// set them elsewhere.
        /// </summary>
        public EntityItem(IDataReader reader, bool flag)
        {
            // The two key columns and InUse are read as non-nullable types; everything after them
            // is nullable or a string.
            EntityID = DataHelper.TryGetValueFromReader<long>(reader, "EntityID");
            ItemID = DataHelper.TryGetValueFromReader<long>(reader, "ItemID");
            InUse = DataHelper.TryGetValueFromReader<bool>(reader, "InUse");
            // Money columns use decimal?, keeping costs and prices out of binary floating point;
            // each of the five can lack a value independently.
            InventoryUnitCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "InventoryUnitCost");
            SalesUnitPrice = DataHelper.TryGetValueFromReader<decimal?>(reader, "SalesUnitPrice");
            AverageCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "AverageCost");
            LastCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "LastCost");
            StandardCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "StandardCost");
            // From Waste through TaxableFlag come the item's switches, each a bool?, whose null is
            // distinct from false.
            Waste = DataHelper.TryGetValueFromReader<bool?>(reader, "Waste");
            Locked = DataHelper.TryGetValueFromReader<bool?>(reader, "Locked");
            SpotCheck = DataHelper.TryGetValueFromReader<bool?>(reader, "SpotCheck");
            VarianceCheck = DataHelper.TryGetValueFromReader<bool?>(reader, "VarianceCheck");
            ApplyPriceChangeToPOS = DataHelper.TryGetValueFromReader<bool?>(reader, "ApplyPriceChangeToPOS");
            SafetyStockAutoCalc = DataHelper.TryGetValueFromReader<bool?>(reader, "SafetyStockAutoCalc");
            CostChangeUpdate = DataHelper.TryGetValueFromReader<bool?>(reader, "CostChangeUpdate");
            ClearProduction = DataHelper.TryGetValueFromReader<bool?>(reader, "ClearProduction");
            EasyOrderFlag = DataHelper.TryGetValueFromReader<bool?>(reader, "EasyOrderFlag");
            PerformStockCount = DataHelper.TryGetValueFromReader<bool?>(reader, "PerformStockCount");
            RestrictedOrder = DataHelper.TryGetValueFromReader<bool?>(reader, "RestrictedOrder");
            Transferable = DataHelper.TryGetValueFromReader<bool?>(reader, "Transferable");
            UPTAutoCalc = DataHelper.TryGetValueFromReader<bool?>(reader, "UPTAutoCalc");
            NewItemForCountLocation = DataHelper.TryGetValueFromReader<bool?>(reader, "NewItemForCountLocation");
            DisableCountStkUnit1 = DataHelper.TryGetValueFromReader<bool?>(reader, "DisableCountStkUnit1");
            DisableCountStkUnit2 = DataHelper.TryGetValueFromReader<bool?>(reader, "DisableCountStkUnit2");
            DisableCountStkInvUnit = DataHelper.TryGetValueFromReader<bool?>(reader, "DisableCountStkInvUnit");
            DisableCountStkUnit4 = DataHelper.TryGetValueFromReader<bool?>(reader, "DisableCountStkUnit4");
            CanSample = DataHelper.TryGetValueFromReader<bool?>(reader, "CanSample");
            AutoStockCount = DataHelper.TryGetValueFromReader<bool?>(reader, "AutoStockCount");
            ZeroLineOnDeliveryFlag = DataHelper.TryGetValueFromReader<bool?>(reader, "ZeroLineOnDeliveryFlag");
            TaxableFlag = DataHelper.TryGetValueFromReader<bool?>(reader, "TaxableFlag");
            // Count types, the auto-order type and the two sort orders are read as int? values.
            CountTypeDefault = DataHelper.TryGetValueFromReader<int?>(reader, "CountTypeDefault");
            CountTypeSpecific = DataHelper.TryGetValueFromReader<int?>(reader, "CountTypeSpecific");
            AutoOrderTypeID = DataHelper.TryGetValueFromReader<int?>(reader, "AutoOrderTypeID");
            StocktakeSortOrder = DataHelper.TryGetValueFromReader<int?>(reader, "StocktakeSortOrder");
            SortOrder = DataHelper.TryGetValueFromReader<int?>(reader, "SortOrder");
            // Keys of related rows follow: forecast-similar item, distributor, order category, tax
            // code, and the reporting, stocktake and receive units, each as long?.
            ForecastSimilarItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ForecastSimilarItemID");
            DistributorID = DataHelper.TryGetValueFromReader<long?>(reader, "DistributorID");
            OrderCategoryID = DataHelper.TryGetValueFromReader<long?>(reader, "OrderCategoryID");
            TaxCodeID = DataHelper.TryGetValueFromReader<long?>(reader, "TaxCodeID");
            ReportingUnitID = DataHelper.TryGetValueFromReader<long?>(reader, "ReportingUnitID");
            StocktakeUnit1ID = DataHelper.TryGetValueFromReader<long?>(reader, "StocktakeUnit1ID");
            StocktakeUnit2ID = DataHelper.TryGetValueFromReader<long?>(reader, "StocktakeUnit2ID");
            StocktakeUnit4ID = DataHelper.TryGetValueFromReader<long?>(reader, "StocktakeUnit4ID");
            ReceiveUnitID = DataHelper.TryGetValueFromReader<long?>(reader, "ReceiveUnitID");
            // Dates of introduction, discontinuation, the last price change and the last activity
            // of each kind, plus the tax window, all come in as DateTime?.
            IntroductionDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "IntroductionDate");
            DiscontinueDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "DiscontinueDate");
            LastPriceChange = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastPriceChange");
            LastPurchaseDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastPurchaseDate");
            LastSalesDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastSalesDate");
            LastSalesReturnDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastSalesReturnDate");
            LastPurchaseReturnDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastPurchaseReturnDate");
            LastAuthoriseOrderDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastAuthoriseOrderDate");
            LastTransferDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastTransferDate");
            LastStockAdjustDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastStockAdjustDate");
            LastStockCountDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "LastStockCountDate");
            TaxEffectiveFrom = DataHelper.TryGetValueFromReader<DateTime?>(reader, "TaxEffectiveFrom");
            TaxDiscontinueFrom = DataHelper.TryGetValueFromReader<DateTime?>(reader, "TaxDiscontinueFrom");
            // Safety stock and UPT figures are double?; SafetyStockUnit, read below, is text
            // rather than a unit key.
            SafetyStockNumber = DataHelper.TryGetValueFromReader<double?>(reader, "SafetyStockNumber");
            LastAuthoriseOrderQty = DataHelper.TryGetValueFromReader<double?>(reader, "LastAuthoriseOrderQty");
            UPT = DataHelper.TryGetValueFromReader<double?>(reader, "UPT");
            UPTQty = DataHelper.TryGetValueFromReader<double?>(reader, "UPTQty");
            // The last four columns come in as strings.
            LastPriceChangeUpdatedBy = DataHelper.TryGetValueFromReader<string>(reader, "LastPriceChangeUpdatedBy");
            LastVendor = DataHelper.TryGetValueFromReader<string>(reader, "LastVendor");
            SafetyStockUnit = DataHelper.TryGetValueFromReader<string>(reader, "SafetyStockUnit");
            ItemState = DataHelper.TryGetValueFromReader<string>(reader, "ItemState");
        }

        /// <summary>
        /// EntityID and ItemID together form the identity used by Equals and GetHashCode. Changing
        /// either one while the instance sits in a HashSet or serves as a Dictionary key leaves it
        /// under its old hash, where lookups no longer find it.
        /// </summary>
        public virtual long EntityID { get; set; }
        public virtual long ItemID { get; set; }
        /// <summary>
        /// InUse is the only non-key value-type property that is not nullable, so it defaults to
        /// false on an empty instance.
        /// </summary>
        public virtual bool InUse { get; set; }
        /// <summary>
        /// Item and the other properties are virtual, so a subclass can override any of them;
        /// Equals still reads EntityID and ItemID through those overrides.
        /// </summary>
        public virtual Item Item { get; set; }
        public virtual decimal? InventoryUnitCost { get; set; }
        public virtual decimal? SalesUnitPrice { get; set; }
        public virtual decimal? AverageCost { get; set; }
        public virtual decimal? LastCost { get; set; }
        public virtual decimal? StandardCost { get; set; }
        public virtual bool? Waste { get; set; }
        public virtual bool? Locked { get; set; }
        public virtual bool? SpotCheck { get; set; }
        public virtual bool? VarianceCheck { get; set; }
        public virtual bool? ApplyPriceChangeToPOS { get; set; }
        public virtual bool? SafetyStockAutoCalc { get; set; }
        public virtual bool? CostChangeUpdate { get; set; }
        public virtual bool? ClearProduction { get; set; }
        public virtual bool? EasyOrderFlag { get; set; }
        public virtual bool? PerformStockCount { get; set; }
        public virtual bool? RestrictedOrder { get; set; }
        public virtual bool? Transferable { get; set; }
        public virtual bool? UPTAutoCalc { get; set; }
        public virtual bool? NewItemForCountLocation { get; set; }
        public virtual bool? DisableCountStkUnit1 { get; set; }
        public virtual bool? DisableCountStkUnit2 { get; set; }
        public virtual bool? DisableCountStkInvUnit { get; set; }
        public virtual bool? DisableCountStkUnit4 { get; set; }
        public virtual bool? CanSample { get; set; }
        public virtual bool? AutoStockCount { get; set; }
        public virtual bool? ZeroLineOnDeliveryFlag { get; set; }
        public virtual bool? TaxableFlag { get; set; }
        public virtual int? CountTypeDefault { get; set; }
        public virtual int? CountTypeSpecific { get; set; }
        public virtual int? AutoOrderTypeID { get; set; }
        public virtual int? StocktakeSortOrder { get; set; }
        public virtual int? SortOrder { get; set; }
        public virtual long? ForecastSimilarItemID { get; set; }
        public virtual long? DistributorID { get; set; }
        public virtual long? OrderCategoryID { get; set; }
        public virtual long? TaxCodeID { get; set; }
        public virtual long? ReportingUnitID { get; set; }
        public virtual long? StocktakeUnit1ID { get; set; }
        public virtual long? StocktakeUnit2ID { get; set; }
        public virtual long? StocktakeUnit4ID { get; set; }
        public virtual long? ReceiveUnitID { get; set; }
        public virtual DateTime? IntroductionDate { get; set; }
        public virtual DateTime? DiscontinueDate { get; set; }
        public virtual DateTime? LastPriceChange { get; set; }
        public virtual DateTime? LastPurchaseDate { get; set; }
        public virtual DateTime? LastSalesDate { get; set; }
        public virtual DateTime? LastSalesReturnDate { get; set; }
        public virtual DateTime? LastPurchaseReturnDate { get; set; }
        public virtual DateTime? LastAuthoriseOrderDate { get; set; }
        public virtual DateTime? LastTransferDate { get; set; }
        public virtual DateTime? LastStockAdjustDate { get; set; }
        public virtual DateTime? LastStockCountDate { get; set; }
        public virtual DateTime? TaxEffectiveFrom { get; set; }
        public virtual DateTime? TaxDiscontinueFrom { get; set; }
        public virtual double? SafetyStockNumber { get; set; }
        public virtual double? LastAuthoriseOrderQty { get; set; }
        public virtual double? UPT { get; set; }
        public virtual double? UPTQty { get; set; }
        public virtual string LastPriceChangeUpdatedBy { get; set; }
        public virtual string LastVendor { get; set; }
        public virtual string SafetyStockUnit { get; set; }
        public virtual string ItemState { get; set; }
        /// <summary>
        /// ItemCode, Description, PurchaseUnit and InventoryUnit are strings here, while the unit
        /// columns read earlier are long? keys.
        /// </summary>
        public virtual string ItemCode { get; set; }
        public virtual string Description { get; set; }
        public virtual string PurchaseUnit { get; set; }
        public virtual string InventoryUnit { get; set; }
        public virtual int? CountType { get; set; }
        public virtual bool? MultiOrder { get; set; }
        /// <summary>
        /// The four level quantities and the on-order and on-hand figures are double?, so an empty
        /// instance has no value for any of them.
        /// </summary>
        public virtual double? BuildToLevel_qty { get; set; }
        public virtual double? MinLevel_qty { get; set; }
        public virtual double? MaxLevel_qty { get; set; }
        public virtual double? ReorderLevel_qty { get; set; }
        public virtual double? fOnOrder_qty { get; set; }
        public virtual double? fOnHand_qty { get; set; }

        /// <summary>
        /// Two instances are equal when both keys match, whatever their other values. For example,
        /// EntityID 7 with ItemID 42 equals another 7/42 even if one has InUse true and the other
        /// false, while 7/43 does not.
        /// </summary>
        public override bool Equals(object obj)
        {
            // The as cast yields null for a null argument or for any type that is neither
            // EntityItem nor derived from it, so those cases return false instead of throwing; an
            // instance of a subclass still compares by its keys.
            EntityItem other = obj as EntityItem;
            return other != null && other.EntityID == EntityID && other.ItemID == ItemID;
        }

        /// <summary>
        /// Hashes the same two keys that Equals compares, so equal instances always hash alike.
        /// HashCode.Combine is order sensitive, so (7, 42) and (42, 7) usually differ, and its
        /// values vary between process runs, so a hash must not be stored.
        /// </summary>
        public override int GetHashCode()
        {
            // Only the two keys decide the hash; properties such as InUse never affect it, so
            // editing them leaves the hash unchanged.
            return HashCode.Combine(EntityID, ItemID);
        }
    }
}
