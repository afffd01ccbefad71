/*
 * A repository for per-entity item rows that runs everything on one NHibernate session. Raw SQL
 * reads are projected onto plain objects with alias-to-bean transformers, and QueryOver reads load
 * mapped EntityItem entities. Bulk SQL statements sync order types, fill a missing stocktake unit
 * and switch items in or out of use. Some methods open their own transaction and clear the session
 * first, while others start no transaction. The select and the update for missing stocktake units
 * share one FROM/WHERE fragment, so both act on the same set of rows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Brinofen.BusinessObjects;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Transform;
using RENVATEC.Utilities;

namespace Brinofen.Inventory.Data
{
    /// <summary>
    /// Inherits the generic repository keyed by int, while its own methods take long entity and
    /// item ids and bind them with SetInt64.
    /// </summary>
    public class EntityItemRepository : BaseRepository<EntityItem, int>, IEntityItemRepository
    {
        /// <summary>
        /// The session goes to the base class, and every method here reaches it through Session.
        /// </summary>
        public EntityItemRepository(ISession session)
            : base(session)
        {
        }

        /// <summary>
        /// Returns the entity's item rows whose unqualified UPTDepletionItem column equals 1.
        /// Because tbItem and tbItemQty are inner joined, an entity item with no tbItemQty row for
        /// the same entity is left out.
        /// </summary>
        public IList<EntityItem> ListItemsForUPTDepletion(long entityId)
        {
            // AliasToBean maps each column to the EntityItem property whose name matches the
            // column name or alias, so renaming a column here breaks the mapping. The CASTs to BIT
            // hand bool values to InUse, Waste, MultiOrder and Locked. Prefixed columns are read
            // from tbEntityItem, and unprefixed ones resolve to whichever joined table holds them.
            // NOLOCK lets the read see uncommitted rows.
            const string sql = @"select
                ei.EntityID,
                ei.ItemID,
                ItemCode,
                Description,
                ei.InventoryUnitCost,
                CAST(InUse AS BIT) as InUse,
                IntroductionDate,
                DiscontinueDate,
                ForecastSimilarItemID,
                DistributorID,
                ei.SalesUnitPrice,
                SpotCheck,
                CAST(Waste AS BIT) as Waste,
                StocktakeSortOrder,
                VarianceCheck,
                ei.LastPriceChange,
                ei.LastPriceChangeUpdatedBy,
                ApplyPriceChangeToPOS,
                ei.AverageCost,
                ei.LastCost,
                LastPurchaseDate,
                ei.LastVendor,
                StandardCost,
                ei.LastSalesDate,
                ei.LastSalesReturnDate,
                LastPurchaseReturnDate,
                SafetyStockNumber,
                SafetyStockAutoCalc,
                SafetyStockUnit,
                CountTypeDefault,
                CountTypeSpecific,
                CountType,
                AutoOrderTypeID,
                CostChangeUpdate,
                SortOrder,
                ClearProduction,
                ei.EasyOrderFlag,
                CAST(MultiOrder AS BIT) as MultiOrder,
                PerformStockCount,
                ReportingUnitID,
                StocktakeUnit1ID,
                StocktakeUnit2ID,
                StocktakeUnit4ID,
                BuildToLevel_qty,
                MinLevel_qty,
                MaxLevel_qty,
                ReorderLevel_qty,
                fOnOrder_qty,
                fOnHand_qty,
                LastAuthoriseOrderQty,
                LastAuthoriseOrderDate,
                RestrictedOrder,
                Transferable,
                ei.OrderCategoryID,
                LastTransferDate,
                LastStockAdjustDate,
                LastStockCountDate,
                UPT,
                UPTAutoCalc,
                UPTQty,
                NewItemForCountLocation,
                ReceiveUnitID,
                DisableCountStkUnit1,
                DisableCountStkUnit2,
                DisableCountStkInvUnit,
                DisableCountStkUnit4,
                CanSample,
                AutoStockCount,
                ItemState,
                ei.ZeroLineOnDeliveryFlag,
                PurchaseUnit,
                InventoryUnit,
                CAST(Locked AS BIT) as Locked,
                ei.TaxableFlag,
                TaxCodeID,
                TaxEffectiveFrom,
                TaxDiscontinueFrom
            FROM
                tbEntityItem AS ei WITH (NOLOCK)
                INNER JOIN tbItem AS i WITH (NOLOCK) ON i.ItemID = ei.ItemID
                INNER JOIN tbItemQty AS iq WITH (NOLOCK) ON iq.ItemID = ei.ItemID and iq.EntityID = ei.EntityID
                WHERE
                ei.EntityID = :entityId
                and UPTDepletionItem = 1";

            // The transformer builds plain objects from the rows. They are not session-tracked
            // entities, so changing them saves nothing.
            IQuery query = Session.CreateSQLQuery(sql)
                .SetInt64("entityId", entityId)
                .SetResultTransformer(Transformers.AliasToBean<EntityItem>());

            return query.List<EntityItem>();
        }

        /// <summary>
        /// Returns report data for every item of the entity. The inner join on the inventory unit
        /// drops items whose InventoryUnit matches no tbUnitOfMeasure name.
        /// </summary>
        public IEnumerable<StockCountEntityItem> GetEntityItemCommonDataForStockReports(long entityId)
        {
            // Uom prefers the entity's reporting unit and falls back to the item's inventory unit.
            // RtoIConversionRate uses the direct reporting-to-inventory rate if it is non-zero,
            // otherwise the inverse of the reverse rate, otherwise 1. ItoRConversionRate mirrors
            // this. Example: only the inventory-to-reporting row exists, with rate 4, so RtoI =
            // 1/4 = 0.25 and ItoR = 4. An item with several cost-classification rows comes back
            // once per row.
            const string sql = @"SELECT 
                ISNULL(ig.ItemGroup, 'Unknown') AS ItemGroup,
                ISNULL(isg.ItemSubGroup, 'Unknown') AS ItemSubGroup,
                ISNULL(isg.ItemSubGroupId, 0) As ItemSubGroupId,
                i.ItemID AS ItemId,
                i.ItemCode AS ItemCode, 
                i.ItemType AS ItemType,
                i.[Description] AS Description,
                ISNULL(i.Flavour_Model, '') AS FlavourModel,
                ISNULL(eiuom.UomName, iuom.UomName) AS Uom,
                CASE WHEN eiuom.UomName IS NOT NULL THEN ISNULL(eiuom.UomDescription, eiuom.UomName)
                    ELSE ISNULL(iuom.UomDescription, iuom.UomName) END As UomDescription,
                CASE WHEN ISNULL(u.fConversionRate, 0) <> 0 THEN
                    u.fConversionRate ELSE CASE WHEN ISNULL(ur.fConversionRate, 0) <> 0 THEN
                    1 / ur.fConversionRate ELSE 1 END END AS RtoIConversionRate,
                CASE WHEN ISNULL(ur.fConversionRate, 0) <> 0 THEN
                    ur.fConversionRate ELSE CASE WHEN ISNULL(u.fConversionRate, 0) <> 0 THEN
                    1 / u.fConversionRate ELSE 1 END END AS ItoRConversionRate,
                ISNULL(ei.InventoryUnitCost, 0) AS UnitCost,
                ISNULL(ig.SalesItemGroupID, 0) AS SalesItemGroupId,
                ISNULL(ig.SortOrder, 0) AS SortOrder,
                ISNULL(pcc.Description, '') AS ProductCostClassification,
                ISNULL(b.Brand, '') AS Brand
            FROM
                tbEntityItem AS ei WITH (NOLOCK)
                INNER JOIN tbItem AS i WITH (NOLOCK) ON i.ItemID = ei.ItemID
                INNER JOIN tbUnitOfMeasure AS iuom WITH (NOLOCK) ON iuom.UomName = i.InventoryUnit
                LEFT JOIN tbUnitOfMeasure AS eiuom WITH (NOLOCK) ON
                    eiuom.UnitOfMeasureID = ei.ReportingUnitID
                LEFT JOIN tbUnit AS u WITH (NOLOCK) ON
                    u.FromUnit = ei.ReportingUnitID AND
                    u.ToUnit = iuom.UnitOfMeasureID
                LEFT JOIN tbUnit AS ur WITH (NOLOCK) ON
                    ur.FromUnit = iuom.UnitOfMeasureID AND
                    ur.ToUnit = ei.ReportingUnitID
                LEFT JOIN tbItemGroup AS ig WITH (NOLOCK) ON
                    ig.ItemGroupID = i.GroupID
                LEFT JOIN tbItemSubGroup AS isg WITH (NOLOCK) ON
                    isg.ItemSubGroupID = i.SubGroupID
                LEFT JOIN tbItemProductCostClassificiation AS ipcc WITH (NOLOCK) ON i.itemid = ipcc.itemid
                LEFT JOIN tbProductCostClassification AS pcc WITH (NOLOCK) ON
                    ipcc.ProductCostClassificationID = pcc.ProductCostClassificationId
                LEFT JOIN tbBrand b ON b.BrandID = i.BrandID
            WHERE
                ei.EntityID = :entityId";

            // List runs the query at once, so the caller gets a materialized list typed as
            // IEnumerable.
            return Session
                .CreateSQLQuery(sql)
                .SetInt64("entityId", entityId)
                .SetResultTransformer(Transformers.AliasToBean<StockCountEntityItem>())
                .List<StockCountEntityItem>();
        }

        /// <summary>
        /// Works like the stock-report query, but it also returns InventoryUnit and uses outer
        /// joins for both units, so an unmatched inventory unit does not drop the item. It keeps
        /// only rows with PerformStockCount = 1 that pass the count-type mask test.
        /// </summary>
        public IEnumerable<StockCountEntityItem> GetEntityItemCommonDataForStockCountReportsByCountType(long entityId, long countTypeMask)
        {
            // An item passes if (mask & default & item count type) > 0, or if (mask & ~default &
            // specific) > 0. A null CountTypeDefault becomes all 30 low bits, a null item
            // CountType becomes 4, and a null CountTypeSpecific becomes 0. Example: mask 4 with
            // all nulls gives 4 & (2^30-1) & 4 = 4, so the item passes. Example: mask 2, default
            // 1, specific 2 gives a first test of 0, but 2 & ~1 & 2 = 2, so it passes.
            const string sql = @"SELECT
                ISNULL(ig.ItemGroup, 'Unknown') AS ItemGroup,
                ISNULL(isg.ItemSubGroup, 'Unknown') AS ItemSubGroup,
                ISNULL(isg.ItemSubGroupId, 0) As ItemSubGroupId,
                i.ItemID AS ItemId,
                i.ItemCode AS ItemCode,
                i.ItemType AS ItemType,
                i.[Description] AS Description,
                ISNULL(i.Flavour_Model, '') AS FlavourModel,
                ISNULL(eiuom.UomName, iuom.UomName) AS Uom,
                CASE WHEN eiuom.UomName IS NOT NULL THEN ISNULL(eiuom.UomDescription, eiuom.UomName)
                    ELSE ISNULL(iuom.UomDescription, iuom.UomName) END As UomDescription,
                CASE WHEN ISNULL(u.fConversionRate, 0) <> 0 THEN
                    u.fConversionRate ELSE CASE WHEN ISNULL(ur.fConversionRate, 0) <> 0 THEN
                    1 / ur.fConversionRate ELSE 1 END END AS RtoIConversionRate,
                CASE WHEN ISNULL(ur.fConversionRate, 0) <> 0 THEN
                    ur.fConversionRate ELSE CASE WHEN ISNULL(u.fConversionRate, 0) <> 0 THEN
                    1 / u.fConversionRate ELSE 1 END END AS ItoRConversionRate,
                ISNULL(ei.InventoryUnitCost, 0) AS UnitCost,
                ISNULL(ig.SalesItemGroupID, 0) AS SalesItemGroupId,
                ISNULL(ig.SortOrder, 0) AS SortOrder, 
                i.InventoryUnit AS InventoryUnit,
                ISNULL(pcc.Description, '') AS ProductCostClassification,
                ISNULL(b.Brand, '') AS Brand
            FROM
                tbEntityItem AS ei WITH (NOLOCK)
                INNER JOIN tbItem AS i WITH (NOLOCK) ON
                    i.ItemID = ei.ItemID
                LEFT OUTER JOIN tbUnitOfMeasure AS iuom WITH (NOLOCK) ON
                    iuom.UomName = i.InventoryUnit
                LEFT OUTER JOIN tbUnitOfMeasure AS eiuom WITH (NOLOCK) ON
                    eiuom.UnitOfMeasureID = ei.ReportingUnitID
                LEFT JOIN tbUnit AS u WITH (NOLOCK) ON
                    u.FromUnit = ei.ReportingUnitID AND
                    u.ToUnit = iuom.UnitOfMeasureID
                LEFT JOIN tbUnit AS ur WITH (NOLOCK) ON
                    ur.FromUnit = iuom.UnitOfMeasureID AND
                    ur.ToUnit = ei.ReportingUnitID
                LEFT JOIN tbItemGroup AS ig WITH (NOLOCK) ON
                    ig.ItemGroupID = i.GroupID
                LEFT JOIN tbItemSubGroup AS isg WITH (NOLOCK) ON
                    isg.ItemSubGroupID = i.SubGroupID
                LEFT JOIN tbItemProductCostClassificiation AS ipcc WITH (NOLOCK) ON i.itemid = ipcc.itemid
                LEFT JOIN tbProductCostClassification AS pcc WITH (NOLOCK) ON
                    ipcc.ProductCostClassificationID = pcc.ProductCostClassificationId
                LEFT JOIN tbBrand b ON b.BrandID = i.BrandID
            WHERE
                ei.EntityID = :entityId
                AND ei.PerformStockCount = 1
                AND (((:countTypeMask & COALESCE(ei.CountTypeDefault, POWER(2, 30) - 1) & COALESCE(i.CountType, 4)) > 0)
                     OR ((:countTypeMask & ~COALESCE(ei.CountTypeDefault, POWER(2, 30) - 1) & COALESCE(ei.CountTypeSpecific, 0)) > 0))";

            // Both parameters are bound as 64-bit values. The mask's bitwise AND therefore runs on
            // bigint in SQL Server.
            return Session
                .CreateSQLQuery(sql)
                .SetInt64("entityId", entityId)
                .SetInt64("countTypeMask", countTypeMask)
                .SetResultTransformer(Transformers.AliasToBean<StockCountEntityItem>())
                .List<StockCountEntityItem>();
        }

        /// <summary>
        /// Lists, across all entities, the rows that UpdateEntityItemsMissingStockTakeUnit1Uom
        /// would change, along with the unit each would receive.
        /// </summary>
        public IEnumerable<EntityItemWithMissingStockTakeUnit1Values> GetEntityItemsMissingStockTakeUnit1Uom()
        {
            // The fragment appended here starts with a newline, which keeps it apart from the last
            // selected column. Unaliased columns such as ItemCode and UomName map to properties of
            // the same name.
            string sql = @"SELECT ei.EntityID as EntityId
                    ,e.Entity as EntityName 
                    ,ei.ItemID as ItemId 
                    ,ei.StocktakeUnit1ID as StocktakeUnit1Id 
                    ,ei.ReportingUnitID as ReportingUnitId 
                    ,i.PurchaseUnit AS CorporatePurchaseUnit 
                    ,i.ItemCode 
                    ,i.Description 
                    ,uom.UnitOfMeasureID as UnitOfMeasureId 
                    ,uom.UomName " +
                GetCommonFromAndWhereForEntityItemsMissingStocktakeUnit1Uom();


            IList<EntityItemWithMissingStockTakeUnit1Values> results;
            // Runs at ReadUncommitted and is never committed. Disposing the transaction rolls it
            // back, which does not matter for a read.
            using (Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                results = Session.CreateSQLQuery(sql)
                    .SetResultTransformer(Transformers.AliasToBean<EntityItemWithMissingStockTakeUnit1Values>())
                    .List<EntityItemWithMissingStockTakeUnit1Values>();
            }
            return results;
        }

        /// <summary>
        /// Sets both the stocktake unit 1 and the reporting unit to the item's purchase unit on the
        /// rows chosen by the shared fragment. It returns true after a commit and false after a
        /// logged SqlException. Any other exception is logged and rethrown.
        /// </summary>
        public bool UpdateEntityItemsMissingStockTakeUnit1Uom()
        {
            var taskCompleted = false;
            // The new unit id comes from tbUnitOfMeasure, matched by name to the item's
            // PurchaseUnit through the shared FROM clause.
            string sql = @"UPDATE tbEntityItem
                                SET 
	                                StocktakeUnit1ID = uom.UnitOfMeasureID,
	                                ReportingUnitID = uom.UnitOfMeasureID " +
                                GetCommonFromAndWhereForEntityItemsMissingStocktakeUnit1Uom();
            try
            {
                // If ExecuteUpdate throws, Commit is skipped and disposing the transaction rolls
                // the update back before the catch runs.
                using (var transaction = Session.BeginTransaction())
                {
                    Session.CreateSQLQuery(sql).ExecuteUpdate();
                    transaction.Commit();
                    taskCompleted = true;
                }
            }
            catch (SqlException e)
            {
                MxLogger.LogWarning(MxLogger.LogCategory.General, "Unable to update StocktakeUnit1Uom. SQL Error: {0}", e.ToString());
                taskCompleted = false;
            }
            catch (Exception e)
            {
                MxLogger.LogWarning(MxLogger.LogCategory.General, "Unable to update StocktakeUnit1Uom. SQL Error: {0}", e.ToString());
                throw;
            }

            return taskCompleted;
        }

        /// <summary>
        /// Selects in-use Regular items that have no tbVendorEntityItem row for the same entity (a
        /// LEFT JOIN with IS NULL), no StocktakeUnit1ID, and a PurchaseUnit that names an existing
        /// unit of measure. A purchase unit name held by several unit rows yields one row per
        /// match.
        /// </summary>
        private string GetCommonFromAndWhereForEntityItemsMissingStocktakeUnit1Uom()
        {
            return @"
                                    FROM tbEntityItem ei
                                    LEFT JOIN tbVendorEntityItem vei ON vei.EntityID = ei.EntityID AND vei.ItemID = ei.ItemID
                                    JOIN tbItem i ON i.ItemID = ei.ItemID
                                    JOIN tbEntity e on e.EntityID = ei.EntityID
                                    JOIN tbUnitOfMeasure uom on uom.UomName = i.PurchaseUnit
                                    WHERE 	
		                                    vei.ItemID IS NULL 
	                                    AND ei.InUse = 1 
	                                    AND i.ItemType = 'Regular'
	                                    AND ei.StocktakeUnit1ID IS NULL
	                                    AND i.PurchaseUnit IS NOT NULL
	                                    ";
        }

        /// <summary>
        /// Sets each item's AutoOrderTypeID to the Usage Per Thousand order type when
        /// UPTDepletionItem = 1, and to the Projected Order type otherwise. Only rows whose value
        /// is null or different are written. It opens no transaction of its own.
        /// </summary>
        public void SyncAutoOrderTypeForSuggestedOrderEntityItems(long entityId)
        {
            // Each order type id is the first match on its OrderFunction text, with no ORDER BY.
            // If no row matches, the variable is null: the <> test is then unknown, so only rows
            // that are already null are touched, and they stay null.
            const string sql = @"declare @UPTOrderID int = (select top 1 OrderTypeID from tbOrderType (nolock) where OrderFunction = 'Usage Per Thousand') 
                        declare @ProjectedOrderId int = (select top 1 OrderTypeID from tbOrderType (nolock)  where OrderFunction = 'Projected Order') 
                        update EI
	                        set AutoOrderTypeID = case when UPTDepletionItem=1 then @UPTOrderID else @ProjectedOrderId end
	                    from tbEntityItem EI (nolock)
		                    join tbItem i (nolock) on ei.ItemID = i.itemid
	                    where EntityID = :entityId
		                    and (AutoOrderTypeID is NULL or AutoOrderTypeID <> case when UPTDepletionItem=1 then @UPTOrderID else @ProjectedOrderId end)";
            var editquery = Session.CreateSQLQuery(sql)
                .SetInt64("entityId", entityId);
            editquery.ExecuteUpdate();
        }

        /// <summary>
        /// Points every item of the entity at the Usage Per Thousand order type, whatever its UPT
        /// flag. Rows already holding that id are skipped.
        /// </summary>
        public void SyncAutoOrderTypeForUsageOrderEntityItems(long entityId)
        {
            const string sql = @"declare @UPTOrderID int = (select top 1 OrderTypeID from tbOrderType (nolock) where OrderFunction = 'Usage Per Thousand') 
                            update tbEntityItem 
                            set AutoOrderTypeID = @UPTOrderID
                        where EntityID=:entityId and (AutoOrderTypeID is NULL or AutoOrderTypeID <> @UPTOrderID)";
            var editquery = Session.CreateSQLQuery(sql)
                .SetInt64("entityId", entityId);
            editquery.ExecuteUpdate();
        }

        /// <summary>
        /// Lists in-use items whose DiscontinueDate lies between the fixed lower bound and the
        /// current server time. BETWEEN also excludes a null date. Only items in entities with
        /// Status 'Open' and EntityTypeID 4 are included, ordered by EntityID. No rows are changed.
        /// </summary>
        public IEnumerable<EntityItem> GetActiveEntityItemsToBeDiscontinued()
        {
            const string sql = @"select
                                        EntityID,
                                        ItemID,
                                        InventoryUnitCost,
                                        CAST(InUse AS BIT) as InUse,
                                        IntroductionDate,
                                        DiscontinueDate,
                                        ForecastSimilarItemID,
                                        DistributorID,
                                        SalesUnitPrice,
                                        SpotCheck,
                                        CAST(Waste AS BIT) as Waste,
                                        StocktakeSortOrder,
                                        VarianceCheck,
                                        LastPriceChange,
                                        LastPriceChangeUpdatedBy,
                                        ApplyPriceChangeToPOS,
                                        AverageCost,
                                        LastCost,
                                        LastPurchaseDate,
                                        LastVendor,
                                        StandardCost,
                                        LastSalesDate,
                                        LastSalesReturnDate,
                                        LastPurchaseReturnDate,
                                        SafetyStockNumber,
                                        SafetyStockAutoCalc,
                                        SafetyStockUnit,
                                        CountTypeDefault,
                                        CountTypeSpecific,
                                        AutoOrderTypeID,
                                        CostChangeUpdate,
                                        SortOrder,
                                        ClearProduction,
                                        EasyOrderFlag,
                                        PerformStockCount,
                                        ReportingUnitID,
                                        StocktakeUnit1ID,
                                        StocktakeUnit2ID,
                                        StocktakeUnit4ID,
                                        LastAuthoriseOrderQty,
                                        LastAuthoriseOrderDate,
                                        RestrictedOrder,
                                        Transferable,
                                        OrderCategoryID,
                                        LastTransferDate,
                                        LastStockAdjustDate,
                                        LastStockCountDate,
                                        UPT,
                                        UPTAutoCalc,
                                        UPTQty,
                                        NewItemForCountLocation,
                                        ReceiveUnitID,
                                        DisableCountStkUnit1,
                                        DisableCountStkUnit2,
                                        DisableCountStkInvUnit,
                                        DisableCountStkUnit4,
                                        CanSample,
                                        AutoStockCount,
                                        ItemState,
                                        ZeroLineOnDeliveryFlag,
                                        CAST(Locked AS BIT) as Locked,
                                        TaxableFlag,
                                        TaxCodeID,
                                        TaxEffectiveFrom,
                                        TaxDiscontinueFrom
                                    from tbEntityItem (nolock)  
                                     where InUse = 1
                                     and DiscontinueDate between  '1/1/1753 12:00:00' and GETDATE()
                                     and EntityID in (select entityId from tbEntity (nolock) where Status = 'Open' and EntityTypeID = 4)
                                     order by EntityID asc 
	                                 ";

            // The results are plain transformed objects, not tracked entities. The column list
            // omits item-level fields such as ItemCode, so those properties keep their defaults.
            return Session.CreateSQLQuery(sql)
                                   .SetResultTransformer(Transformers.AliasToBean<EntityItem>())
                                   .List<EntityItem>();
        }

        /// <summary>
        /// Loads tracked entities for the given entity and item ids in a ReadCommitted transaction.
        /// itemIds is enumerated once into an array for the IN clause.
        /// </summary>
        public IEnumerable<EntityItem> GetEntityItems(long entityId, IEnumerable<long> itemIds)
        {
            IList<EntityItem> entityItems;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                // Clearing the session evicts every object it tracks, so the rows are read fresh
                // from the database. Any unflushed changes held by this session are discarded.
                Session.Clear();
                entityItems = Session.QueryOver<EntityItem>()
                    .Where(x => x.EntityID == entityId)
                    .AndRestrictionOn(x => x.ItemID)
                    .IsIn(itemIds.ToArray())
                    .List();
                transaction.Commit();
            }
            return entityItems;
        }


        /// <summary>
        /// Returns the single row for the entity and item, or null if none exists. SingleOrDefault
        /// throws if the criteria match more than one row.
        /// </summary>
        public EntityItem GetEntityItem(long entityId, long itemId)
        {
            EntityItem entityItem;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();
                entityItem = Session.QueryOver<EntityItem>()
                    .Where(x => x.EntityID == entityId)
                    .And(x => x.ItemID == itemId)
                    .SingleOrDefault();
                transaction.Commit();
            }
            return entityItem;
        }

        /// <summary>
        /// Despite the name, this returns only in-use entity items whose joined Item has ItemType
        /// "BOM".
        /// </summary>
        public IEnumerable<EntityItem> ListInUseItems(long entityId)
        {
            // These null locals only name aliases inside the QueryOver expressions and are never
            // dereferenced.
            EntityItem eiAlias = null;
            Item item = null;

            IList<EntityItem> entityItems;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();
                entityItems = Session.QueryOver<EntityItem>(() => eiAlias)
                    .JoinAlias(() => eiAlias.Item, () => item, JoinType.InnerJoin)
                    .Where(x => x.EntityID == entityId)
                    .And(x => x.InUse == true)
                    .And(() => item.ItemType == "BOM")
                    .List();
                transaction.Commit();
            }
            return entityItems;
        }

        /// <summary>
        /// The inner join to Item drops entity items without a matching Item. The joined item is
        /// not used for filtering.
        /// </summary>
        public IEnumerable<EntityItem> GetEntityItemsByEntityId(long entityId)
        {
            EntityItem eiAlias = null;
            Item item = null;

            IList<EntityItem> entityItems;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();
                entityItems = Session.QueryOver<EntityItem>(() => eiAlias)
                    .JoinAlias(() => eiAlias.Item, () => item, JoinType.InnerJoin)
                    .Where(x => x.EntityID == entityId)
                    .List();
                transaction.Commit();
            }
            return entityItems;
        }

        /// <summary>
        /// Takes the entity's in-use items whose discontinue date is strictly before now out of
        /// use. It returns the affected row count as a string.
        /// </summary>
        public string DiscontinueEntityItems(long entityId)
        {
            // The trailing SELECT @@ROWCOUNT runs in the same batch right after the UPDATE, so it
            // reports that UPDATE's count. UniqueResult reads that single value.
            const string sql = @"update tbEntityItem
                        set InUse = 0
                        where EntityId = :entityId 
                        and InUse = 1 
                        and  discontinuedate < getdate()
                        select @@ROWCOUNT NumberOfRows";

            var numberOfRows = Session.CreateSQLQuery(sql)
                                      .SetInt64("entityId", entityId)
                                      .UniqueResult();
            return numberOfRows.ToString();
        }

        /// <summary>
        /// Runs the stored procedure for the entity and returns its single result value as text.
        /// </summary>
        public string DiscontinueEntityItemFromVendorEntityItems(long entityId)
        {
            const string sql = @"EXEC qryRENVATECTask_DiscontinueEntityItemsFromVendorItem @EntityID=:entityId";
            var queryResult = Session.CreateSQLQuery(sql)
                                      .SetInt64("entityId", entityId)
                                      .UniqueResult();
            // A null result from the procedure is reported as "0".
            var intResult = "0";
            if (queryResult != null)
            {
                intResult = queryResult.ToString();
            }
            return intResult;
        }

        /// <summary>
        /// Works like DiscontinueEntityItemFromVendorEntityItems but runs the activation procedure.
        /// A null result also becomes "0".
        /// </summary>
        public string ActivateEntityItemFromVendorEntityItems(long entityId)
        {
            const string sql = @"EXEC qryRENVATECTask_ActivateEntityItemsFromVendorItem @EntityID=:entityId";
            var queryResult = Session.CreateSQLQuery(sql)
                                      .SetInt64("entityId", entityId)
                                      .UniqueResult();
            var intResult = "0";
            if (queryResult != null)
            {
                intResult = queryResult.ToString();
            }
            return intResult;
        }
    }
}
