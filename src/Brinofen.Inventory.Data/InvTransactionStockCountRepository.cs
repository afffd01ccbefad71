/*
 * Reads stock count rows for one entity from tbTransactionStockCount and its location table
 * through the shared NHibernate session. Some methods return mapped entities via QueryOver. Others
 * run raw SQL and map aliased columns by name onto InvTransactionStockCountView or CountWithCost
 * objects. Most reads run inside a read-uncommitted transaction that is committed as soon as the
 * list is fetched, so results can include rows that other transactions have not yet committed. No
 * method here writes data.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using Brinofen.Common.Data;
using NHibernate;
using NHibernate.Transform;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate.Linq;
using Brinofen.Inventory.BusinessObjects;
using System.Data;
using Brinofen.Common.Utils;
using System.Linq;

namespace Brinofen.Inventory.Data
{
    public class InvTransactionStockCountRepository : BaseRepository<InvTransactionStockCount, long>, IInvTransactionStockCountRepository
    {
        
        public InvTransactionStockCountRepository(ISession session) : base(session) { }
       
        /// <summary>
        /// Returns one row per stock count location whose counted lines for the entity, date range
        /// and count type include at least one adjustment larger than the given percentage of the
        /// inventory quantity, in either direction.
        /// </summary>
        public IEnumerable<InvTransactionStockCountView> CheckVarianceExceedTolerance(long entityId, DateTimeRange range, int minVariancePercent, int countType)
        {
            // Turns the whole-number percentage into a fraction, for example 10 becomes 0.1;
            // dividing by 100.0 rather than 100 keeps the fraction from truncating to 0.
            double varianceMargin = (minVariancePercent / 100.0);
            // With a margin of 0.1 and Inventory_qty 50 the threshold is 5, so adjustments of 6 or
            // -6 flag the location and 4 does not; rows with a zero adjustment or zero inventory
            // never match, countType 0 disables the type filter, and DISTINCT collapses several
            // matching lines into one row per location.
            return Session.CreateSQLQuery(
                "SELECT DISTINCT " +
                " tscl.StockCountName AS StockCountName,  " +
                " tscl.TransactionStockCountLocationID AS StockCountLocationID,  " +
                " tscl.EntityID AS EntityID" +
                " FROM tbTransactionStockCount AS tsc  " +
                " INNER JOIN tbTransactionStockCountLocation tscl ON   " +
                " tscl.TransactionStockCountLocationID = tsc.TransactionStockCountLocationID" +
                " WHERE  " +
                " tsc.EntityID = :entityId AND  " +
                " tsc.ApplyDate BETWEEN :startDate AND :endDate  " +
                " and (:countType = 0 or StockCountTypeID = :countType)  " +
                " and not (tsc.ApplyAdjust_qty = 0)  " +
                " and not (tsc.Inventory_qty = 0)  " +
                " and (ApplyAdjust_qty > Inventory_qty * :minVariance    " +
                " or ApplyAdjust_qty < -(Inventory_qty * :minVariance)) "
               )
               .SetInt64("entityId", entityId)
               .SetDateTime("startDate", range.Start)
               .SetDateTime("endDate", range.End)
               .SetString("minVariance", varianceMargin.ToString(CultureInfo.InvariantCulture))
               .SetInt32("countType", countType)
               .SetResultTransformer(Transformers.AliasToBean<InvTransactionStockCountView>())
               .List<InvTransactionStockCountView>();
        }
        
        /// <summary>
        /// Matches only rows whose ApplyDate equals exactly the range start or exactly the range
        /// end; rows dated between the two are not returned.
        /// </summary>
        public IEnumerable<InvTransactionStockCount> GetStockCountByEntityAndRange(long entityId, DateTimeRange timeRange)
        {
            IList<InvTransactionStockCount> list;
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // Clearing the session drops every entity it already tracks, so the rows are
                // loaded fresh from the database instead of being served from the first-level
                // cache; any unflushed changes held by the session are discarded as well.
                Session.Clear();
                list = Session                    
                    .QueryOver<InvTransactionStockCount>()
                    .Where(x => x.EntityID == entityId)
                    .And(x => x.ApplyDate == timeRange.Start || x.ApplyDate == timeRange.End)
                    .List();

                trans.Commit();
            }
            
            return list;
        }
                
        /// <summary>
        /// For each item, returns the stock count line with the latest ApplyDate inside the range
        /// for this entity, giving its count and unit cost.
        /// </summary>
        public IEnumerable<CountWithCost> GetCountAndCostByEntityAndRange(long entityId, DateTimeRange timeRange)
        {
            IList<CountWithCost> list;
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            { 
                // The inner query finds each item's latest apply date in the range. The join back
                // keeps only the lines at that date, so an item counted on the 3rd and the 20th
                // yields only the 20th. The outer WHERE repeats the entity and range filter so
                // lines from other entities with the same item and date are not joined in. If two
                // lines of one item share that latest date, both are returned.
                list = Session.CreateSQLQuery(
                "SELECT " +
                "  tsc.ItemID AS ItemId, " +
                "  tsc.StockCount AS [Count], " +
                "  tsc.UnitCost AS UnitCost " +
                "FROM tbTransactionStockCount AS tsc " +
                "  INNER JOIN ( " +
                "    SELECT " +
                "      tsc.ItemID AS ItemId, " +
                "      MAX(tsc.ApplyDate) AS ApplyDate " +
                "    FROM tbTransactionStockCount AS tsc " +
                "    WHERE " +
                "      tsc.EntityID = :entityId AND " +
                "      tsc.ApplyDate BETWEEN :startDate AND :endDate " +
                "    GROUP BY ItemID " +
                "    ) AS ad ON " +
                "    ad.ItemId = tsc.ItemID AND " +
                "    ad.ApplyDate = tsc.ApplyDate " +
                "WHERE " +
                "  tsc.EntityID = :entityId AND " +
                "  tsc.ApplyDate BETWEEN :startDate AND :endDate"

                )
                .SetInt64("entityId", entityId)
                .SetDateTime("startDate", timeRange.Start)
                .SetDateTime("endDate", timeRange.End)
                .SetResultTransformer(Transformers.AliasToBean<CountWithCost>())
                .List<CountWithCost>();

                trans.Commit();
            }

            return list;               
        }

        /// <summary>
        /// Returns every line of the most recent applied location of type 4 for the entity dated
        /// strictly before currentDate; the list is empty if no such location exists. Unlike the
        /// methods around it, this query runs without an explicit transaction.
        /// </summary>
        public IEnumerable<CountWithCost> GetMonthlyCountAndCostByEntityAndRange(long entityId, DateTime currentDate)
        {
            // TOP 1 with ORDER BY ApplyDate DESC picks a single location, so all returned lines
            // belong to one count; the outer select has no entity filter of its own and relies on
            // the chosen location being the entity's.
            return Session.CreateSQLQuery(
           "SELECT " +

           "  tsc.ItemID AS ItemId, " +
           "  tsc.StockCount AS [Count], " +
           "  tsc.UnitCost AS UnitCost " +
           "FROM tbTransactionStockCount AS tsc " +
           "  INNER JOIN ( " +
           "    SELECT " +
                "      top 1 tscl.TransactionStockCountLocationID " +

           "      FROM tbTransactionStockCountLocation  AS tscl" +
           "     WHERE " +
           "      tscl.EntityID = :entityId AND " +
           "      tscl.Status = 'Applied' AND " +
           "      tscl.StockCountTypeId = 4 AND " +

           "      tscl.ApplyDate < :currentDate " +
                "    ORDER BY tscl.ApplyDate desc " +
           "   ) AS ad ON " +
           "    ad.TransactionStockCountLocationID = tsc.TransactionStockCountLocationID"
       )
       .SetInt64("entityId", entityId)
       .SetDateTime("currentDate", currentDate)
       .SetResultTransformer(Transformers.AliasToBean<CountWithCost>())
       .List<CountWithCost>();
    
       

        }

        /// <param name="entityId">Entity Id</param>
        /// <param name="timeRange">Date Time Range</param>
        /// <param name="countTypeID">Stock count type Id</param>
        /// <returns>List of Count with cost</returns>
        public IEnumerable<CountWithCost> GetCountAndCostByEntityAndRangeAndCountType(long entityId, DateTimeRange timeRange, int countTypeID)
        {
            IList<CountWithCost> list;
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // Same latest-line-per-item query as GetCountAndCostByEntityAndRange, except that
                // the inner query also joins the location so that only counts of the given type
                // decide each item's latest date.
                StringBuilder sqlBuilder = new StringBuilder();
                sqlBuilder.AppendLine("SELECT ");
                sqlBuilder.AppendLine("  tsc.ItemID AS ItemId, ");
                sqlBuilder.AppendLine("  tsc.StockCount AS [Count], ");
                sqlBuilder.AppendLine("  tsc.UnitCost AS UnitCost ");
                sqlBuilder.AppendLine("FROM tbTransactionStockCount AS tsc ");
                sqlBuilder.AppendLine("  INNER JOIN ( ");
                sqlBuilder.AppendLine("    SELECT ");
                sqlBuilder.AppendLine("      tsc.ItemID AS ItemId, ");
                sqlBuilder.AppendLine("      MAX(tsc.ApplyDate) AS ApplyDate ");
                sqlBuilder.AppendLine("    FROM tbTransactionStockCount AS tsc ");
                sqlBuilder.AppendLine("    JOIN tbTransactionStockCountLocation tscl ");
                sqlBuilder.AppendLine("     ON tsc.TransactionStockCountLocationID = tscl.TransactionStockCountLocationID ");
                sqlBuilder.AppendLine("    WHERE ");
                sqlBuilder.AppendLine("      tsc.EntityID = :entityId AND ");
                sqlBuilder.AppendLine("      tsc.ApplyDate BETWEEN :startDate AND :endDate ");
                // The type filter applies only inside the subquery that picks the date; the outer
                // select keeps any line of that item, entity and date.
                sqlBuilder.AppendLine("      AND tscl.StockCountTypeID = :countTypeID");
                sqlBuilder.AppendLine("    GROUP BY ItemID ");
                sqlBuilder.AppendLine("    ) AS ad ON ");
                sqlBuilder.AppendLine("    ad.ItemId = tsc.ItemID AND ");
                sqlBuilder.AppendLine("    ad.ApplyDate = tsc.ApplyDate ");
                sqlBuilder.AppendLine("  WHERE ");
                sqlBuilder.AppendLine("  tsc.EntityID = :entityId AND ");
                sqlBuilder.AppendLine("  tsc.ApplyDate BETWEEN :startDate AND :endDate");
                string sql = sqlBuilder.ToString();
        
                     list = Session.CreateSQLQuery(sql)
                    .SetInt64("entityId", entityId)
                    .SetDateTime("startDate", timeRange.Start)
                    .SetDateTime("endDate", timeRange.End)
                    .SetInt32("countTypeID", countTypeID)
                    .SetResultTransformer(Transformers.AliasToBean<CountWithCost>())
                    .List<CountWithCost>();

                    trans.Commit();
            }

            return list;
        }


        /// <summary>
        /// Returns the location's lines for the entity whose ApplyDate falls after the date 90 days
        /// before applyDate; there is no upper bound, so lines dated after applyDate are included
        /// too.
        /// </summary>
        public IEnumerable<InvTransactionStockCount> GetByStockCountLocationId(long stockCountLocationId, long entityID, DateTime applyDate)
        {


            IList<InvTransactionStockCount> list;
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // Cleared for the same reason as in GetStockCountByEntityAndRange: entities are
                // reloaded from the database rather than from the session cache.
                Session.Clear();
                list = Session
                    .QueryOver<InvTransactionStockCount>()
                    .Where(x => x.TransactionStockCountLocationID == stockCountLocationId)
                    .And(x => x.EntityID == entityID)
                    .And(x => x.ApplyDate > applyDate.AddDays(-90))   // set to 90 days for one quarter period
                    .List();

                trans.Commit();
            }

            return list;
        }
         
    }
}
