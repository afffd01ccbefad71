/*
 * Reads inventory reporting data for one entity over a date range through a SQL table-valued
 * function or stored procedures, each inside a read-uncommitted transaction. The first method
 * loads rows as InventoryActivity entities on the shared session after clearing it; the others
 * build plain result objects by matching column aliases to property names. The last three open a
 * stateless session from the shared session's factory, so their reads neither use nor fill the
 * shared session's cache.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brinofen.BusinessObjects.Inventory.Reporting;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using NHibernate.Proxy;
using StructureMap;

namespace Brinofen.Inventory.Data
{
    /// <summary>    
    /// A repository for all Inventory Activity
    /// </summary>
    [Pluggable("IInventoryActivityRepository")]
    public class InventoryActivityRepository : BaseRepository<InventoryActivity, int>, IInventoryActivityRepository
    {
        public InventoryActivityRepository(ISession session)
            : base(session) { }

        /// <summary>
        /// Clear runs first because AddEntity makes the rows session entities, and the session
        /// would otherwise return already loaded instances for the same ids instead of the new
        /// values; clearing also drops any unflushed changes. weekendDate is bound to the
        /// WeekEndDate parameter.
        /// </summary>
        public IList<InventoryActivity> GetInventoryActivityDataBRARITIA(long entityId, DateTime weekStartDate, DateTime weekendDate)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();
                var results = Session.CreateSQLQuery(
                   "select * from fn_InventoryActivity_GetInventoryData_BRARITIA(:EntityID, :WeekStartDate, :WeekEndDate)")
                   .AddEntity(typeof(InventoryActivity))
                   .SetParameter("EntityID", entityId)
                   .SetParameter("WeekStartDate", weekStartDate)
                   .SetParameter("WeekEndDate", weekendDate)
                   .List<InventoryActivity>();
                transaction.Commit();
                return results;
            }
        }

        /// <summary>
        /// Have a new object for this proc.  The old one has a lot of extra mappings that need to go away.  DA-250
        /// </summary>
        /// <param name="entityId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="groupList"></param>
        /// <returns></returns>
        public IList<InventoryActivityDA> GetInventoryActivityDataForDa(long entityId, DateTime startDate, DateTime endDate,
                                            string groupList)
        {
            // groupList goes to the procedure as one string parameter. Unlike the first method the
            // session is not cleared; AliasToBeanResultTransformer builds new InventoryActivityDA
            // objects by matching each column alias to a property of the same name, and these are
            // not tracked.
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                var results = Session.CreateSQLQuery(
                   "exec qryMMSInventoryActivity_DA :EntityID, :StartDate, :EndDate,:GroupList")
                   .SetParameter("EntityID", entityId)
                   .SetParameter("StartDate", startDate)
                   .SetParameter("EndDate", endDate)
                   .SetParameter("GroupList", groupList)
                   .SetResultTransformer(
                       new NHibernate.Transform.AliasToBeanResultTransformer(typeof(InventoryActivityDA)))
                   .List<InventoryActivityDA>();
                transaction.Commit();
                return results;
            }
        }

        /// <summary>
        /// Same pattern for the stock count procedure; each column the procedure returns must match
        /// a settable StockCountBatchWorksheet property, or the transformer throws.
        /// </summary>
        public IEnumerable<StockCountBatchWorksheet> GetInventoryCountDataBRARITIA(long entityId, DateTime startDate, DateTime endDate)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                var results = Session.CreateSQLQuery(
                    "exec qryMMSReportData_InventoryStockCount :EntityId, :StartDate, :EndDate")
                    .SetParameter("EntityId", entityId)
                    .SetParameter("StartDate", startDate)
                    .SetParameter("EndDate", endDate)
                    .SetResultTransformer(new NHibernate.Transform.AliasToBeanResultTransformer(typeof(StockCountBatchWorksheet)))
                    .List<StockCountBatchWorksheet>();
                transaction.Commit();
                return results;
            }
        }

        /// <summary>
        /// The using declaration disposes the stateless session at method end, after the explicit
        /// Close; List has already loaded every row, so the returned collection stays usable once
        /// the session is closed.
        /// </summary>
        public IEnumerable<CommissaryInventoryActivity> GetInventoryActivityForCommissary(long entityId, DateTime startDate,
            DateTime endDate)
        {
            IEnumerable<CommissaryInventoryActivity> results;
            using var statelessSession = Session.SessionFactory.OpenStatelessSession();
            // The transaction block ends after Commit, so the reads are committed before the
            // session is closed.
            using (var transaction = statelessSession.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                results = statelessSession.CreateSQLQuery("EXEC qryMMSReportData_InventoryActivityCommissary :entityId, :startDate, :endDate")
                    .SetParameter("entityId", entityId)
                    .SetParameter("startDate", startDate)
                    .SetParameter("endDate", endDate)
                    .SetResultTransformer(new NHibernate.Transform.AliasToBeanResultTransformer(typeof(CommissaryInventoryActivity)))
                    .List<CommissaryInventoryActivity>();
                transaction.Commit();
            }
            statelessSession.Close();
            return results;
        }

        /// <summary>
        /// Same stateless-session pattern as GetInventoryActivityForCommissary, mapping each row
        /// onto PLARShift by column alias.
        /// </summary>
        public IEnumerable<PLARShift> GetPLARShiftData(long entityId, DateTime startDate, DateTime endDate)
        {
            IEnumerable<PLARShift> results;
            using var statelessSession = Session.SessionFactory.OpenStatelessSession();
            using (var transaction = statelessSession.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                results = statelessSession.CreateSQLQuery("EXEC qryMMSReportData_InventoryActivityCommissary :entityId, :startDate, :endDate")
                    .SetParameter("entityId", entityId)
                    .SetParameter("startDate", startDate)
                    .SetParameter("endDate", endDate)
                    .SetResultTransformer(new NHibernate.Transform.AliasToBeanResultTransformer(typeof(PLARShift)))
                    .List<PLARShift>();
                transaction.Commit();
            }
            statelessSession.Close();
            return results;
        }

        /// <summary>
        /// Same stateless-session pattern, mapping rows onto PLARFourWall; startDate and endDate
        /// pass through unchanged.
        /// </summary>
        public IEnumerable<PLARFourWall> GetPLARFourWallData(long entityId, DateTime startDate, DateTime endDate)
        {
            IEnumerable<PLARFourWall> results;
            using var statelessSession = Session.SessionFactory.OpenStatelessSession();
            using (var transaction = statelessSession.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                results = statelessSession.CreateSQLQuery("EXEC qryMMSReportData_InventoryActivityCommissary :entityId, :startDate, :endDate")
                    .SetParameter("entityId", entityId)
                    .SetParameter("startDate", startDate)
                    .SetParameter("endDate", endDate)
                    .SetResultTransformer(new NHibernate.Transform.AliasToBeanResultTransformer(typeof(PLARFourWall)))
                    .List<PLARFourWall>();
                transaction.Commit();
            }
            statelessSession.Close();
            return results;
        }
    }
}
