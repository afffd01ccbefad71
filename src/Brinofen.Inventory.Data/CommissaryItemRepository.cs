/*
 * Lists the component items that a commissary entity pulls from its stockroom, with unit, cost,
 * stock and location data, in one raw SQL batch. The batch first copies inventory values for the
 * entity and date into a table variable. It then joins that table twice: once for the parent
 * item's stock and once for the child item's stock. NHibernate maps each result column onto a
 * CommissaryItem property by matching the column alias to the property name.
 */
namespace Brinofen.Inventory.Data
{
    using System;
    using System.Collections.Generic;
    using System.Data;

    using Brinofen.Inventory.BusinessObjects;
    using Brinofen.Inventory.Data.Interfaces;
    using Brinofen.Common.Data;

    using NHibernate;
    using NHibernate.Transform;
    using NHibernate.Type;

    using StructureMap;

    /// <summary>
    /// The StructureMap Pluggable attribute gives this class the concrete-type key
    /// "ICommissaryItemRepository" for container lookups.
    /// </summary>
    [Pluggable("ICommissaryItemRepository")]
    public class CommissaryItemRepository : BaseRepository<CommissaryItem, long>, ICommissaryItemRepository
    {
        public CommissaryItemRepository(ISession session)
            : base(session)
        {

        }

        /// <summary>
        /// Returns one row per parent item, BOM child and child location for the given entity;
        /// currentDate only feeds the inventory-value function.
        /// </summary>
        public IEnumerable<CommissaryItem> ListCommissaryItems(long entityId, DateTime currentDate)
        {
            IEnumerable<CommissaryItem> items;

            // ReadUncommitted matches the NOLOCK hints in the query, so the whole read tolerates
            // uncommitted data.
            using (var ctx = this.Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // Parents must be in use and flagged PullFromStockroom. Children come from the
                // parent's BOM. The inner joins to the location tables drop children that have no
                // location in this entity, and they repeat a child once for each location. For
                // example, a parent with 3 BOM children, each stocked in 2 locations, yields 6
                // rows. Missing stock defaults to 0, a missing unit conversion to 1, and a missing
                // reporting unit name to the parent's inventory unit. PullQuantity is always
                // returned as NULL.
                var sqlQuery = @"
DECLARE @IV TABLE 
( 
   ItemID BIGINT 
   ,BusinessDay DATETIME 
   ,EntityID BIGINT 
   ,OpeningStockQty FLOAT 
   ,OpeningStockValue FLOAT 
   ,StockQty FLOAT 
   ,StockValue FLOAT 
   ,PurchaseExclReturnsValue FLOAT 
   ,PurchaseReturnsValue FLOAT 
   ,TransferInValue FLOAT 
   ,TransferOutValue FLOAT 
   ,BOMMakeValue FLOAT 
   ,BOMUseValue FLOAT 
   ,SalesValue FLOAT 
   ,WasteValue FLOAT 
   ,SamplingValue FLOAT 
   ,OtherAdjustValue FLOAT 
   ,DispatchValue FLOAT 
   ,PurchaseExclReturnsQty FLOAT 
   ,PurchaseReturnsQty FLOAT 
   ,TransferInQty FLOAT 
   ,TransferOutQty FLOAT 
   ,BOMMakeQty FLOAT 
   ,BOMUseQty FLOAT 
   ,SalesQty FLOAT 
   ,WasteQty FLOAT 
   ,SamplingQty FLOAT 
   ,OtherAdjustQty FLOAT 
   ,DispatchQty FLOAT 
)

INSERT INTO @IV 
SELECT * FROM fn_ListInventoryValues(:entityId, :currentDate)

SELECT 
    ip.ItemID AS ParentItemId 
    ,ic.ItemID AS ChildItemId 
    ,ip.Description AS ParentDescription 
    ,ic.Description AS ChildDescription 
    ,ig.ItemGroup AS ItemGroup 
    ,eic.InventoryUnitCost AS UnitCost 
    ,ISNULL(uom.UomName, ip.InventoryUnit) AS Uom 
    ,ISNULL(ivp.StockQty, 0) AS ParentOnHand 
    ,ISNULL(ivc.StockQty, 0) AS ChildOnHand 
    ,ISNULL(u.fConversionRate, 1) AS UnitConversionRate 
    ,NULL AS PullQuantity 
    ,eli.TravelPath 
    ,el.Location 
    ,ip.UPTDepletionItem 
    ,eip.UPTQty 

    ,ip.InventoryUnit as InventoryUnit
    ,eic.ReportingUnitID as ReportingUnitID
    ,eic.StocktakeUnit1ID as StockTakeOuterUnitID
    ,eic.StocktakeUnit2ID as StockTakeInnerUnitID
    ,eic.StocktakeUnit4ID as StockTake4UnitID
    ,ip.ProductionUnitID as ProductionUnitID

FROM tbEntityItem AS eip WITH (NOLOCK) 
    INNER JOIN tbItem AS ip WITH (NOLOCK) ON 
        ip.ItemID = eip.ItemID 
    INNER JOIN tbItemBOM AS ib WITH (NOLOCK) ON 
        ip.ItemID = ib.BOMID 
    INNER JOIN tbEntityItem AS eic WITH (NOLOCK) ON 
        eic.ItemID = ib.ItemID 
        AND eic.EntityID = eip.EntityID 
    INNER JOIN tbItem AS ic WITH (NOLOCK) ON 
        ic.ItemID = eic.ItemID 
    LEFT JOIN tbItemGroup AS ig WITH (NOLOCK) ON 
        ig.ItemGroupID = ic.GroupID 
    LEFT JOIN tbUnitOfMeasure AS uom WITH (NOLOCK) ON 
        uom.UnitOfMeasureID = eip.ReportingUnitID 
    LEFT JOIN tbUnitOfMeasure AS iuom WITH (NOLOCK) ON 
        iuom.UomName = ip.InventoryUnit 
    LEFT JOIN tbUnit AS u WITH (NOLOCK) ON 
        u.FromUnit = eip.ReportingUnitID 
        AND u.ToUnit = iuom.UnitOfMeasureID 
    LEFT JOIN @IV AS ivp ON 
        ivp.ItemID = eip.ItemID 
    LEFT JOIN @IV AS ivc ON 
        ivc.ItemID = eic.ItemID 

    INNER JOIN tbEntityLocationItem eli with (NOLOCK)
       ON eli.ItemID = eic.ItemID
    INNER JOIN tbEntityLocation el with (NOLOCK) 
	   ON el.EntityLocationID = eli.EntityLocationID

WHERE 
    eip.InUse = 1 
    AND ip.PullFromStockroom = 1 
    AND eip.EntityID = :entityId
   AND el.EntityID = :entityId";

                // AliasToBean sets properties by alias name, so renaming any alias in the SQL
                // requires a matching CommissaryItem property.
                items = this.Session.CreateSQLQuery(sqlQuery)
                                    .SetInt64("entityId", entityId)
                                    .SetDateTime("currentDate", currentDate)
                                    .SetResultTransformer(Transformers.AliasToBean<CommissaryItem>())
                                    .List<CommissaryItem>();
                ctx.Commit();
            }

            return items;
        }
    }
}
