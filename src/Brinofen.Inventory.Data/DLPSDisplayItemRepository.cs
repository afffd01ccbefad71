/*
 * Reads and writes DLPS display item rows for an entity and business date. The session reads run
 * an NHibernate query inside a read-uncommitted transaction after clearing the session.
 * GetNoCache, DeleteList and SaveList bypass the session and use DataHelper connections instead.
 * SaveList turns items into insert or update text through CreateInsertSql and CreateUpdateSql,
 * DeleteList builds one delete per id, and both hand a single batch to Execute.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;
using Brinofen.BusinessObjects.Inventory;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects.ClientSpecific.QUAREBEX;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;

namespace Brinofen.Inventory.Data
{
	public class DLPSDisplayItemRepository : BaseRepository<DLPSDisplayItem, long>, IDLPSDisplayItemRepository
	{
		/// <summary>
		/// The session goes to the base class and is reached here through Session; the raw SQL
		/// methods open their own connections instead.
		/// </summary>
		public DLPSDisplayItemRepository(ISession session)
			: base(session)
		{
		}

		/// <summary>
		/// Returns items of one type whose Interval is at or above startingInterval, e.g. a start
		/// of 10.5 returns rows at 10.5, 10.75, 11 and later. BusinessDate is compared exactly, so
		/// its time part must match the stored value.
		/// </summary>
		public IList<DLPSDisplayItem> GetBeginningAtInterval(long entityId, DateTime businessDate, double startingInterval, short displayItemType)
		{
			using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
			{
				// Clear evicts every instance the session holds and cancels unflushed changes, so
				// the query returns freshly loaded rows; any pending edits on this session are
				// lost.
				Session.Clear();
				var criteria = Session.QueryOver<DLPSDisplayItem>()
					.Where(x => x.EntityId == entityId)
					.And(x => x.BusinessDate == businessDate)
					.And(x => x.DisplayItemType == displayItemType)
					.And(x => x.Interval >= startingInterval);

			    var results = criteria.List();
				transaction.Commit();
             	return results;
          	}
       } 

        /// <summary>
        /// Matches rows at exactly interval, plus rows one quarter later with positive
        /// LeadupSeconds: for 10.5 it returns rows at 10.5 and rows at 10.75 whose LeadupSeconds is
        /// above zero, but not 10.75 rows with zero lead-up. Doubles are compared with ==, so
        /// values must match the stored ones exactly.
        /// </summary>
        public IList<DLPSDisplayItem> Get(long entityId, DateTime businessDate, double interval, short displayItemType)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();
                var criteria = Session.QueryOver<DLPSDisplayItem>()
                    .Where(x => x.EntityId == entityId)
                    .And(x => x.BusinessDate == businessDate)
                    .And(x => x.DisplayItemType == displayItemType)
                    .And(x => x.Interval == interval || (x.Interval == (interval + .25) && x.LeadupSeconds > 0));

                var results = criteria.List();
                transaction.Commit();
                return results;
            }
        }

        /// <summary>
        /// Drops the interval condition: every row of the given type for the entity and date.
        /// </summary>
        public IList<DLPSDisplayItem> Get(long entityId, DateTime businessDate, short displayItemType)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();
                var criteria = Session.QueryOver<DLPSDisplayItem>()
                    .Where(x => x.EntityId == entityId)
                    .And(x => x.BusinessDate == businessDate)
                    .And(x => x.DisplayItemType == displayItemType);

                var results = criteria.List();
                transaction.Commit();
                return results;
            }
        }

        /// <summary>
        /// All rows for the entity and business date, regardless of type or interval.
        /// </summary>
        public IList<DLPSDisplayItem> Get(long entityId, DateTime businessDate)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();
                var criteria = Session.QueryOver<DLPSDisplayItem>()
                    .Where(x => x.EntityId == entityId)
                    .And(x => x.BusinessDate == businessDate);

                var results = criteria.List();
                transaction.Commit();
                return results;
            }
        }

	    /// <summary>
	    /// Reads the same rows as Get(entityId, businessDate) over a new DataHelper connection, so
	    /// the NHibernate session cache is neither used nor cleared; the nolock hint gives
	    /// read-uncommitted reads.
	    /// </summary>
	    public IList<DLPSDisplayItem> GetNoCache(long entityId, DateTime businessDate)
	    {
	        IDbConnection conn = null;
	        try
	        {
	            conn = DataHelper.CreateDbConnection();
	            conn.Open();
	            // Aliases rename DLPSDisplayItemId to Id and DisplayItemTypeId to DisplayItemType;
	            // other columns keep their names.
	            IDbCommand cmd = DataHelper.CreateCommand(@"select 
	              DLPSDisplayItemId as Id, 
	              BusinessDate,
	              EntityId, 
	              ProductionItemId, 
	              Alias, 
	              Interval, 
	              PieceCountBatchSize, 
	              BatchValueText, 
	              PanCountText, 
	              DisplayColor, 
	              SortOrder, 
	              LeadupSeconds, 
	              TimeOnDisplay, 
	              TimeOffDisplay, 
	              PreAssemblyValue, 
	              DisplayItemTypeId As DisplayItemType, 
	              SalesItemId 
              from
	              tbDLPSDisplayItem with (nolock)
              where
	              EntityId = @entityId 
              and BusinessDate = @businessDate
", conn, CommandType.Text, null);

	            cmd.Parameters.Add(DataHelper.CreateParameter("@entityId", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityId)));
	            cmd.Parameters.Add(DataHelper.CreateParameter("@businessDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDate)));

	            //execute
	            CommandBehavior commBehavior = CommandBehavior.CloseConnection;
	            // With CloseConnection the connection stays open after this returns and closes
	            // only when the reader handed to DLPSDisplayItemList is closed.
	            return new DLPSDisplayItemList(new MxDataReader(cmd.ExecuteReader(commBehavior)));
	        }
	        catch (Exception ex)
	        {
	            // No reader owns the connection when the command fails, so it is closed here
	            // before HandleException decides whether to rethrow.
	            DataHelper.CloseConnection(conn);
	            if (DataHelper.HandleException(ex)) throw;
	        }

	        // Reached only when HandleException returns false, so callers get null rather than an
	        // empty list.
	        return null;
	    }

        /// <summary>
        /// Unlike the other reads, the date is cut to its Date part, so a businessDate with a time
        /// of day still matches rows stored at midnight; no type filter applies.
        /// </summary>
        public IEnumerable<DLPSDisplayItem> GetByEntityAndDateAndInterval(long entityId, DateTime businessDate, double interval)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();
                var criteria = Session.QueryOver<DLPSDisplayItem>()
                    .Where(x => x.EntityId == entityId)
                    .And(x => x.BusinessDate == businessDate.Date)
                    .And(x => x.Interval == interval);

                var results = criteria.List();
                transaction.Commit();
                return results;
            }
        }

        //Removes all prior DLPS records for this entityId
        public void DeletePrevious(long entityId, DateTime businessDate)
        {
            // Deletes rows with a BusinessDate strictly earlier than the given one, so that date's
            // own rows remain. The native SQL does not update instances the session has already
            // loaded.
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.CreateSQLQuery(
                    "DELETE FROM dbo.tbDLPSDisplayItem WHERE EntityId = :entityId AND BusinessDate < :businessDate")
                    .SetInt64("entityId", entityId)
                    .SetDateTime("businessDate", businessDate)
                    .ExecuteUpdate();
                transaction.Commit();
            }
        }


        //Perform Physical Delete of Records to Delete
        public void DeleteList(IEnumerable<long> ids)
        {
            // Null or empty input returns before any connection is opened.
            if (ids == null || !ids.Any())
                return;
            StringBuilder sb = new StringBuilder();
            // One DELETE per line, sent as one batch; an id with no row, or a repeated id, affects
            // no rows.
            foreach (long id in ids)
            {
                sb.AppendFormat("DELETE FROM dbo.tbDLPSDisplayItem WHERE DLPSDisplayItemId = {0}", id);
                sb.AppendLine();
            }
            // Runs on its own connection through Execute, outside any session transaction; the
            // affected-row count is discarded.
            Execute(sb.ToString());
        }

        //Gets all DLPS records by Entity, Date, and Type
        public IList<DLPSExportItem> GetForExport(long entityId, DateTime businessDate, short displayItemType)
        {
            // Same filter as Get(entityId, businessDate, displayItemType), but loads the
            // DLPSExportItem mapping.
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();
                var criteria = Session.QueryOver<DLPSExportItem>()
                    .Where(x => x.EntityId == entityId)
                    .And(x => x.BusinessDate == businessDate)
                    .And(x => x.DisplayItemType == displayItemType);

                var results = criteria.List();
                transaction.Commit();
                return results;
            }
        }
        

        //Methods to save list of DLPS Display Items
        public void SaveList(IEnumerable<DLPSDisplayItem> list)
        {
            StringBuilder sb = new StringBuilder();
            foreach (var item in list)
            {
                // Null Id means insert; an item with an Id is updated only when IsDirty, and clean
                // items add nothing. Generated ids are not read back, so inserted items keep a
                // null Id.
                if (item.Id == null)
                    sb.AppendLine(CreateInsertSql(item));
                else if (item.IsDirty)
                    sb.AppendLine(CreateUpdateSql(item));
            }
            // Nothing new or dirty means no connection is opened.
            if (sb.Length == 0)
                return;
            Execute(sb.ToString());
        }

        /// <summary>
        /// Runs a SQL batch on a new DataHelper connection and returns the affected-row count; if
        /// HandleException returns false the error is swallowed and 0 is returned. The finally
        /// block closes the connection on every path.
        /// </summary>
        private static int Execute(string sql)
        {
            int recordCount = 0;
            IDbConnection conn = null;
            try
            {
                conn = DataHelper.CreateDbConnection();
                conn.Open();
                IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, null);
                recordCount = cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception ex)
            {
                if (DataHelper.HandleException(ex)) throw;
            }
            finally
            {
                DataHelper.CloseConnection(conn);
            }
            return recordCount;
        }

        /// <summary>
        /// Values go into the text with the invariant culture, so an Interval of 10.25 appears as
        /// 10.25 whatever the thread culture. Alias, BatchValueText and PanCountText must be
        /// non-null because Replace is called on them; a null DisplayColor becomes '', and null
        /// PreAssemblyValue, TimeOnDisplay, TimeOffDisplay and SalesItemId become SQL null. Quotes
        /// are doubled, so a'b is written 'a''b'.
        /// </summary>
        private static string CreateInsertSql(DLPSDisplayItem item)
        {
            //using string.format, embed escaping in sql to avoid sql injection
            return string.Format(CultureInfo.InvariantCulture,
@"Insert Into 
 dbo.tbDLPSDisplayItem (EntityId,
  BusinessDate,
  ProductionItemId,
  Alias,
  Interval,
  PieceCountBatchSize,
  BatchValueText,
  PanCountText,
  DisplayColor,
  SortOrder,
  LeadupSeconds,
  TimeOnDisplay,
  TimeOffDisplay,
  PreAssemblyValue,
  DisplayItemTypeId,
  SalesItemId)
  Values
 ({0},
 '{1:yyyy-MM-ddTHH:mm:ss.fff}',
 {2},
 '{3}',
 {4},
 {5},
 '{6}',
 '{7}',
 '{8}',
 {9},
 {10},
 {11},
 {12},
 {13},
 {14},
 {15})
", //Parameters like so:
item.EntityId,
item.BusinessDate,
item.ProductionItemId,
item.Alias.Replace("'", "''"),  //Escape single quotes
item.Interval,
item.PieceCountBatchSize,
item.BatchValueText.Replace("'", "''"), //Escape single quotes
item.PanCountText.Replace("'", "''"), //Escape single quotes
(item.DisplayColor + string.Empty).Replace("'", "''"), //Escape single quotes
item.SortOrder,
item.LeadupSeconds,
item.TimeOnDisplay.HasValue ? "'" + item.TimeOnDisplay.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'" : "null",
item.TimeOffDisplay.HasValue ? "'" + item.TimeOffDisplay.Value.ToString("yyyy-MM-ddTHH:mm:ss.fff", CultureInfo.InvariantCulture) + "'" : "null",
item.PreAssemblyValue != null ? "'" + item.PreAssemblyValue.Replace("'", "''") + "'" : "null", //Escape single quotes if there is a value else just pass in null
item.DisplayItemType,
item.SalesItemId.HasValue ? item.SalesItemId.Value.ToString(CultureInfo.InvariantCulture) : "null");
        }

        /// <summary>
        /// Sets the insert's columns except EntityId, BusinessDate, TimeOnDisplay and
        /// TimeOffDisplay, which keep their stored values. The row is found by Id, so this applies
        /// only to items with a non-null Id; the same non-null and quote rules as CreateInsertSql
        /// hold.
        /// </summary>
        private static string CreateUpdateSql(DLPSDisplayItem item)
        {
            //using string.format, embed escaping in sql to avoid sql injection
            return string.Format(CultureInfo.InvariantCulture,
@"UPDATE 
 dbo.tbDLPSDisplayItem
                SET
   ProductionItemId = {0},
   Alias = '{1}',
   Interval = {2},
   PieceCountBatchSize = {3},
   BatchValueText = '{4}',
   PanCountText = '{5}',
   DisplayColor = '{6}',
   SortOrder = {7},
   LeadupSeconds = {8},
   PreAssemblyValue = {9},
   DisplayItemTypeId = {10},
   SalesItemId = {11}
 WHERE
   DLPSDisplayItemId = {12}
", //Parameters
item.ProductionItemId,
item.Alias.Replace("'", "''"),  //escape single quotes
item.Interval,
item.PieceCountBatchSize,
item.BatchValueText.Replace("'", "''"), //escape single quotes
item.PanCountText.Replace("'", "''"), //escape single quotes
(item.DisplayColor + string.Empty).Replace("'", "''"), //escape single quotes
item.SortOrder,
item.LeadupSeconds,
item.PreAssemblyValue != null ? "'" + item.PreAssemblyValue.Replace("'", "''") + "'" : "null", //escape single quotes if there is a value else just pass in null
item.DisplayItemType,
item.SalesItemId.HasValue ? item.SalesItemId.Value.ToString(CultureInfo.InvariantCulture) : "null",
item.Id);
        }
    }
}
