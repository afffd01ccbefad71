/*
 * Computes sold quantities and costs per item for an entity from tbTransactionItem, and actual
 * used cost per item group or subgroup from a database function of opening and closing stock
 * values. The theoretical-cost methods ask the injected day service for the calendar days covered
 * by the trading-day range. They then filter both on BusinessDay and on TransactionTime within the
 * half-open range from Start up to End. The actual-cost methods pass raw start and end times to
 * the SQL function. The multi-entity variants first fetch each entity's trading day open and close
 * times, then run one cost query per returned row. Results are projected into plain objects or
 * decimals rather than tracked entities.
 */
using NHibernate;
using NHibernate.Criterion;
using NHibernate.Transform;
using System;
using System.Data;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Common.Utils;
using Brinofen.Inventory.Data.Interfaces;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Services.Interfaces;
using StructureMap;

namespace Brinofen.Inventory.Data
{
    /// <summary>
    /// Registered with StructureMap under this name so the container can resolve
    /// ITransactionItemRepository to this class.
    /// </summary>
    [Pluggable("ITransactionItemRepository")]
    public class TransactionItemRepository : BaseRepository<TransactionItem, long>, ITransactionItemRepository
    {
        /// <summary>
        /// Supplies the calendar days that make up a trading-day range; every theoretical-cost and
        /// sold-item query uses it to restrict BusinessDay.
        /// </summary>
        private IMxDayService _mxDayService;
        public TransactionItemRepository(ISession session, IMxDayService mxDayService) : base(session)
        {
            _mxDayService = mxDayService;
        }

        /// <summary>
        /// Returns one TransactionItem per item, holding only ItemID and the summed InventoryCost
        /// and Quantity of its transactions in the range; other properties are left at their
        /// defaults.
        /// </summary>
        public IEnumerable<TransactionItem> GetSoldItemsByEntityInRange(long entityId, DateTimeRange timeRange)
        {
            // Fetched before the transaction opens; the list becomes the IN list for BusinessDay.
            var businessDays = _mxDayService.GetCalendarDayListForTradingDayRange(entityId, timeRange.Start, timeRange.End);
            IEnumerable<TransactionItem> itemList;
             using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                TransactionItem itemAlias = null;
                // A row must pass both the business-day list and the Start-inclusive,
                // End-exclusive time window, so a transaction exactly at End is left out.
                itemList = Session.QueryOver<TransactionItem>(()=>itemAlias)
                           .Where(x=>x.EntityID == entityId)
                           .WhereRestrictionOn(()=>itemAlias.BusinessDay)
                           .IsIn(businessDays)
                           .And(x=>x.TransactionTime >= timeRange.Start && x.TransactionTime < timeRange.End)
                           .SelectList(list => list
                                                            .SelectGroup(x => x.Item.ItemID).WithAlias(()=>itemAlias.ItemID)
                                                            .SelectSum(x => x.InventoryCost).WithAlias(()=>itemAlias.InventoryCost)
                                                            .SelectSum(x => x.Quantity).WithAlias(()=>itemAlias.Quantity)
                                                            
                           ).TransformUsing(Transformers.AliasToBean<TransactionItem>()).List<TransactionItem>();
                trans.Commit();
            }
            return itemList;
        }

        /// <summary>
        /// Sums InventoryCost of the entity's transactions in the range whose item belongs to any
        /// of the given group ids, using the same business-day and time-window filters as
        /// GetSoldItemsByEntityInRange.
        /// </summary>
        public decimal GetTotalTheoreticalCostByGroup(long entityId, DateTimeRange transactionTimeRange, string[] itemGroupIds)
        {
            var businessDays = _mxDayService.GetCalendarDayListForTradingDayRange(entityId, transactionTimeRange.Start, transactionTimeRange.End);

            TransactionItem transactionItemAlias = null;
            Brinofen.BusinessObjects.Item itemAlias = null;
            decimal cost;
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // The join alias on Item is needed so the group id restriction can reach the
                // item's ItemGroup.
                cost = Session.QueryOver(()=>transactionItemAlias)
                                .JoinAlias(()=>transactionItemAlias.Item, () => itemAlias)
                                .Where(() =>transactionItemAlias.TransactionTime >= transactionTimeRange.Start && transactionItemAlias.TransactionTime < transactionTimeRange.End && transactionItemAlias.EntityID == entityId)
                                .AndRestrictionOn(()=>transactionItemAlias.BusinessDay)
                                .IsIn(businessDays)
                                .AndRestrictionOn(()=>itemAlias.ItemGroup.ItemGroupID)
                                .IsIn(itemGroupIds)
                                .Select(Projections.Sum<TransactionItem>(ti => ti.InventoryCost)).SingleOrDefault<decimal>();
                trans.Commit();
            }

            return cost;

        }

        /// <summary>
        /// Same as GetTotalTheoreticalCostByGroup, but the item is matched by its subgroup id
        /// instead of its group id.
        /// </summary>
        public decimal GetTotalTheoreticalCostBySubGroup(long entityId, DateTimeRange transactionTimeRange, string[] itemSubGroupIds)
        {
            var businessDays = _mxDayService.GetCalendarDayListForTradingDayRange(entityId, transactionTimeRange.Start, transactionTimeRange.End);

            TransactionItem transactionItemAlias = null;
            Brinofen.BusinessObjects.Item itemAlias = null;

            decimal cost;

            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                    cost = Session.QueryOver(()=>transactionItemAlias)
                                .JoinAlias(()=>transactionItemAlias.Item, () => itemAlias)
                                .Where(() =>transactionItemAlias.TransactionTime >= transactionTimeRange.Start && transactionItemAlias.TransactionTime < transactionTimeRange.End && transactionItemAlias.EntityID == entityId)
                                .AndRestrictionOn(()=>transactionItemAlias.BusinessDay)
                                .IsIn(businessDays)
                                .AndRestrictionOn(()=>itemAlias.ItemSubGroup.ItemSubGroupID)
                                .IsIn(itemSubGroupIds)
                                .Select(Projections.Sum<TransactionItem>(ti => ti.InventoryCost)).SingleOrDefault<decimal>();
                trans.Commit();
            }

            return cost;
        }

        /// <summary>
        /// Returns the actual used cost of the entity's stock items whose GroupID is in the list,
        /// over the given start and end times, rounded to four decimal places.
        /// </summary>
        public decimal GetCostByGroupByEntityForRange(long entityId, string[] itemGroupIds, DateTimeRange timeRange)
        {
            // Per item, used cost is opening value plus purchases plus transfers in plus transfers
            // out minus closing value, for example 100 + 40 + 0 + 0 - 60 = 80. Only items with
            // ClassCode 'IV' are summed, and ISNULL makes the result 0 when no item matches.
            string sql = "SELECT CAST(isnull(SUM(s.UsedCost),0) AS DECIMAL(19,4)) AS ActualCost " +
                "FROM ( " +
                "	SELECT	 " +
                "		t1.ItemID,      " +
                "		( t1.TotalOpeningAdjustedStockValue +  " +
                "t1.PurchaseValue + t1.TransferInValue + t1.TransferOutValue - " +
                "t1.TotalClosingAdjustedStockValue )  " +
                "UsedCost " +
                "	FROM dbo.fn_ListOpeningAndClosingStockValuesUsingSubGroupsCurrentCost(:entityId, :startDate, :endDate)  t1 " +
                " )  s  " +
                "INNER JOIN  " +
                "	tbItem  tbi  WITH (NOLOCK) " +
                "		on s.ItemId = tbi.ItemID " +
                "WHERE  " +
                "	tbi.GroupID in (:itemGroupIds) AND" +
                "	tbi.ClassCode = 'IV'";

             // SetParameterList expands the group id array into separate values for the IN clause;
             // this query runs without an explicit transaction.
             return this.Session.CreateSQLQuery(sql).SetParameter<long>("entityId", entityId)
                     .SetDateTime("startDate", timeRange.Start)
                     .SetDateTime("endDate", timeRange.End).SetParameterList("itemGroupIds", itemGroupIds).List<decimal>().SingleOrDefault();
        }

        /// <summary>
        /// Same calculation as GetCostByGroupByEntityForRange, but items are matched by SubGroupID.
        /// </summary>
        public decimal GetCostBySubGroupByEntityForRange(long entityId, string[] itemSubGroupIds, DateTimeRange timeRange)
        {
            string sql = "SELECT CAST(isnull(SUM(s.UsedCost),0) AS DECIMAL(19,4)) AS ActualCost " +
                        "FROM ( " +
                        "	SELECT	 " +
                        "		t1.ItemID,      " +
                        "		( t1.TotalOpeningAdjustedStockValue +  " +
                        "t1.PurchaseValue + t1.TransferInValue + t1.TransferOutValue - " +
                        "t1.TotalClosingAdjustedStockValue )  " +
                        "UsedCost " +
                        "	FROM dbo.fn_ListOpeningAndClosingStockValuesUsingSubGroupsCurrentCost(:entityId, :startDate, :endDate)  t1 " +
                        " )  s  " +
                        "INNER JOIN  " +
                        "	tbItem  tbi  WITH (NOLOCK) " +
                        "		on s.ItemId = tbi.ItemID " +
                        "WHERE  " +
                        "	tbi.SubGroupID in (:itemSubGroupIds) AND" +
                        "	tbi.ClassCode = 'IV' ";

             return this.Session.CreateSQLQuery(sql).SetParameter<long>("entityId", entityId)
                     .SetDateTime("startDate", timeRange.Start)
                     .SetDateTime("endDate", timeRange.End).SetParameterList("itemSubGroupIds", itemSubGroupIds).List<decimal>().SingleOrDefault();

        }

        /// <summary>
        /// Returns a map from entity id to actual used cost for the given groups, computed over
        /// each entity's own trading day open and close times rather than the calendar range
        /// itself.
        /// </summary>
        public Dictionary<long, decimal> GetCostByGroupForMultipleEntitiesForRange(List<long> entityIds, string[] itemGroupIds, DateTimeRange timeRange)
        {
            //define the collection to fill the cost
            Dictionary<long, decimal> entityCost = new Dictionary<long, decimal>();
            // The ids are joined into one comma-separated text value, for example "3, 7, 12",
            // because the SQL function takes them as a single string parameter.
            string entityIdString = string.Join(", ", entityIds.Select(i => Convert.ToString(i)).ToArray());

            // Returns one row per trading day the function finds for the entities in the range,
            // with the entity id and that day's open and close times.
            string sqlGetTradingDays = "SELECT EntityID AS EntityId,DayOpen, DayClose " +
                                       " FROM dbo.fn_GetTradingForCalendarDayRangeForMultipleEntities(:entityIds,  :startDate, :endDate) ";

            var tradingDays = Session.CreateSQLQuery(sqlGetTradingDays).SetParameter<string>("entityIds", entityIdString)
                                                            .SetDateTime("startDate", timeRange.Start)
                                                            .SetDateTime("endDate", timeRange.End)
                                                            .SetResultTransformer(Transformers.AliasToBean<SimpleEntityTransactionDay>())
                                                            .List<SimpleEntityTransactionDay>();
            if (tradingDays.Any())
            {
                // One cost query runs per returned row, so the number of database calls grows with
                // the number of rows.
                foreach (var tradingDay in tradingDays)
                {
                    decimal cost = new decimal();
                    // Same used-cost query as GetCostByGroupByEntityForRange, bounded by this
                    // row's DayOpen and DayClose instead of the caller's range.
                    cost = this.Session.CreateSQLQuery("SELECT CAST(isnull(SUM(s.UsedCost),0) AS DECIMAL(19,4)) AS ActualCost " +
                                                                                "FROM ( " +
                                                                                "	SELECT	 " +
                                                                                "		t1.ItemID,      " +
                                                                                "		( t1.TotalOpeningAdjustedStockValue +  " +
                                                                                "t1.PurchaseValue + t1.TransferInValue + t1.TransferOutValue - " +
                                                                                "t1.TotalClosingAdjustedStockValue )  " +
                                                                                "UsedCost " +
                                                                                "	FROM dbo.fn_ListOpeningAndClosingStockValuesUsingSubGroupsCurrentCost(:entityId, :startDate, :endDate)  t1 " +
                                                                                " )  s  " +
                                                                                "INNER JOIN  " +
                                                                                "	tbItem  tbi  WITH (NOLOCK) " +
                                                                                "		on s.ItemId = tbi.ItemID " +
                                                                                "WHERE  " +
                                                                                "	tbi.GroupID in (:itemGroupIds) AND" +
                                                                                "	tbi.ClassCode = 'IV' ")
                                                                .SetParameter<long>("entityId", tradingDay.EntityId)
                                                                .SetDateTime("startDate", tradingDay.DayOpen)
                                                                .SetDateTime("endDate", tradingDay.DayClose)
                                                                .SetParameterList("itemGroupIds", itemGroupIds)
                                                                .List<decimal>()
                                                                .SingleOrDefault();
                    // Dictionary.Add throws if an entity id repeats, so this relies on the
                    // function returning at most one row per entity; entities with no row are
                    // absent from the result.
                    entityCost.Add(tradingDay.EntityId, cost);
                }
            }
            return entityCost;
        }

        /// <summary>
        /// Subgroup counterpart of GetCostByGroupForMultipleEntitiesForRange: it follows the same
        /// trading-day lookup, runs one query per row and has the same one-row-per-entity
        /// requirement.
        /// </summary>
        public Dictionary<long, decimal> GetCostBySubGroupForMultipleEntitiesForRange(List<long> entityIds, string[] itemSubGroupIds, DateTimeRange timeRange)
        {
            //define the collection to fill the cost
            Dictionary<long, decimal> entityCost = new Dictionary<long, decimal>();
            string entityIdString = string.Join(", ", entityIds.Select(i => Convert.ToString(i)).ToArray());

            string sqlGetTradingDays = "SELECT EntityID AS EntityId,DayOpen, DayClose " +
                                       " FROM dbo.fn_GetTradingForCalendarDayRangeForMultipleEntities(:entityIds,  :startDate, :endDate) ";

            var tradingDays = Session.CreateSQLQuery(sqlGetTradingDays).SetParameter<string>("entityIds", entityIdString)
                                                            .SetDateTime("startDate", timeRange.Start)
                                                            .SetDateTime("endDate", timeRange.End)
                                                            .SetResultTransformer(Transformers.AliasToBean<SimpleEntityTransactionDay>())
                                                            .List<SimpleEntityTransactionDay>();

            if (tradingDays.Any())
            {
                foreach (var tradingDay in tradingDays)
                {
                    decimal cost = new decimal();
                    cost = this.Session.CreateSQLQuery("SELECT CAST(isnull(SUM(s.UsedCost),0) AS DECIMAL(19,4)) AS ActualCost " +
                                                                                            "FROM ( " +
                                                                                            "	SELECT	 " +
                                                                                            "		t1.ItemID,      " +
                                                                                            "		( t1.TotalOpeningAdjustedStockValue +  " +
                                                                                            "t1.PurchaseValue + t1.TransferInValue + t1.TransferOutValue - " +
                                                                                            "t1.TotalClosingAdjustedStockValue )  " +
                                                                                            "UsedCost " +
                                                                                            "	FROM dbo.fn_ListOpeningAndClosingStockValuesUsingSubGroupsCurrentCost(:entityId, :startDate, :endDate)  t1 " +
                                                                                            " )  s  " +
                                                                                            "INNER JOIN  " +
                                                                                            "	tbItem  tbi  WITH (NOLOCK) " +
                                                                                            "		ON s.ItemId = tbi.ItemID " +
                                                                                            "WHERE  " +
                                                                                            "	 tbi.SubGroupID in (:itemSubGroupIds) AND" +
                                                                                            "	tbi.ClassCode = 'IV' ")
                                                                            .SetParameter<long>("entityId", tradingDay.EntityId)
                                                                            .SetDateTime("startDate", tradingDay.DayOpen)
                                                                            .SetDateTime("endDate", tradingDay.DayClose)
                                                                            .SetParameterList("itemSubGroupIds", itemSubGroupIds)
                                                                            .List<decimal>()
                                                                            .SingleOrDefault();
                    entityCost.Add(tradingDay.EntityId, cost);
                }
            }
            return entityCost;
        }

        /// <summary>
        /// Returns the item lines of one sales transaction for the entity whose TransactionTime
        /// equals transactionDateTime exactly.
        /// </summary>
        public IEnumerable<TransactionItem> ListByEntityIdTransactionDateAndTransactionSummaryId(long transactionSummaryId, long entityId, DateTime transactionDateTime)
        {
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // The join to tbTransactionSalesItem finds the lines by SystemTransactionID. The
                // business-day subquery asks the database function for the calendar days of a
                // trading range starting and ending at that same instant. ItemID > 0 drops lines
                // without a positive item id, and the selected column names match TransactionItem
                // properties so AliasToBean can fill them.
                IList<TransactionItem> list =
                    Session.CreateSQLQuery(
                        @"SELECT ti.[EntityID] ,ti.[ItemID] ,ti.[Quantity],ti.[TransactionTime],ti.[InventoryCost],ti.[TransactionSalesItemID],ti.[InventoryUnit],ti.[BusinessDay] ,ti.[Aggregated] ,ti.[RevenueCentreID] FROM [dbo].[tbTransactionItem] ti WITH (NOLOCK) JOIN tbTransactionSalesItem ts WITH (NOLOCK) ON ts.TransactionSalesItemId=ti.TransactionSalesItemId  WHERE ti.EntityId= :entityId AND ti.BusinessDay IN (SELECT CalendarDay FROM fn_GetCalendarDayListForTradingDayRange(:entityId, :transactionDateTime, :transactionDateTime)) AND ti.ItemID>0 AND ti.TransactionTime= :transactionDateTime AND ts.SystemTransactionID = :transactionSummaryId")
                        .SetInt64("entityId", entityId)
                        .SetDateTime("transactionDateTime", transactionDateTime)
                        .SetInt64("transactionSummaryId", transactionSummaryId)
                        .SetResultTransformer(Transformers.AliasToBean<TransactionItem>())
                        .List<TransactionItem>();
                // The commit happens before the return, inside the using block, so the transaction
                // is closed normally rather than disposed while still open.
                trans.Commit();
                return list;
            }
        }
    }
}
