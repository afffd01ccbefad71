/*
 * Holds the SQL access for tbEntityItemDailyStockBalance as static methods, each with an overload
 * that passes a null transaction. With no transaction, a method opens a new connection and closes
 * it itself. With a transaction, it borrows transaction.Connection and leaves it open for the
 * caller. Reader methods hand a connection they opened to the returned reader through
 * CommandBehavior.CloseConnection, so callers must dispose the reader. Write methods return the
 * ExecuteNonQuery count. Exceptions go to DataHelper.HandleException, and when it does not
 * rethrow, writers return 0 and readers return null.
 */
using System;
using System.Collections.Generic;
using System.Data;

using Brinofen.Common.Data;

namespace Brinofen.Inventory.Data
{
	public partial class EntityItemDailyStockBalanceRepository
	{
		#region ListForDailyCorrectionByEntityID_Reader
		/// <summary>
		/// List rows matching the specified entityID.
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="transaction">The transaction or null if no transaction</param>
		/// <returns>IDataReader</returns>
		public static IDataReader ListForDailyCorrectionByEntityID_Reader(long? entityID, IDbTransaction transaction)
		{
			IDbConnection conn = null;
			try
			{
				// This transaction check also decides, at the end, whether this method or the
				// returned reader owns the connection.
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
				{
					conn = transaction.Connection;
				}
				// A row qualifies only when the item is in use for the entity and both of its days
				// trail the entity's days. For example, entity days 10 and 9 with item days 8 and
				// 7 qualify, but an item LastBusinessDay equal to the entity's excludes the row.
				// The inner joins drop items that have no tbEntityDailyStockBalance or
				// tbEntityItem row.
				IDbCommand cmd = DataHelper.CreateCommand(@"Select
          ei.EntityID,
          ei.ItemID,
          e.LastBusinessDay as EntityLastBusinessDay,
          e.LastSentBusinessDay as EntityLastSentBusinessDay,
          ei.LastBusinessDay As LastBusinessDay,
          ei.LastSentCorrectionBusinessDay AS LastSentCorrectionBusinessDay
        From
          tbEntityDailyStockBalance e with (nolock)
        join tbEntityItemDailyStockBalance ei with (nolock)
        on e.EntityID=ei.EntityID
        join tbEntityItem enti with (nolock) on enti.EntityID = ei.EntityID and enti.ItemID = ei.ItemID
        Where
          ei.EntityID = @EntityID
          and enti.InUse = 1
        and ei.LastBusinessDay < e.LastBusinessDay
        and ei.LastSentCorrectionBusinessDay < e.LastSentBusinessDay
", conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));

				// When the connection was opened here, CloseConnection ties its lifetime to the
				// reader. With a transaction, Default keeps the caller's connection open after the
				// reader closes.
				CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(cmd.ExecuteReader(behavior));
			}
			catch (Exception ex)
			{
				// The connection is closed here only on failure, because on success the reader
				// takes ownership of it. A borrowed transaction connection is never closed here.
				if (transaction == null)
					DataHelper.CloseConnection(conn);
				// rethrow
				if (DataHelper.HandleException(ex))
					throw;
			}
			finally
			{
				// IDataReader is responsible for closing connection if fetching list of objects
			}

			// Reached only when HandleException declines to rethrow, so callers can receive null
			// instead of a reader.
			return null;
		}
		/// <summary>
		/// With a null transaction, the returned reader closes its own connection when disposed.
		/// </summary>
		public static IDataReader ListForDailyCorrectionByEntityID_Reader(long? entityID)
		{
			return ListForDailyCorrectionByEntityID_Reader(entityID, null);
		}
		#endregion
		#region Update_LastBusinessDay
		/// <summary>
		/// Update the row using the primary key.
		/// </summary>
		/// <param name="entityID">entityID</param>
		/// <param name="itemID">itemID</param>
		/// <param name="lastBusinessDay">lastBusinessDay</param>
		/// <param name="transaction">transaction</param>
		/// <returns>(int)result</returns>
		public static int Update_LastBusinessDay(long entityID, long itemID, DateTime lastBusinessDay, IDbTransaction transaction)
		{
			// Stays 0 if the command fails and HandleException swallows the error.
			int retVal = 0;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
				{
					conn = transaction.Connection;
				}
				// The NOT EXISTS guard skips the update while the entity's
				// tbEntityDailyStockBalance row has BlockedUntilBusinessDay set. In that case the
				// method returns 0 even though the item row exists.
				IDbCommand cmd = DataHelper.CreateCommand(@"UPDATE tbEntityItemDailyStockBalance
      SET LastBusinessDay = @LastBusinessDay
      WHERE EntityID = @EntityID
      AND ItemID = @ItemID
      AND NOT EXISTS (SELECT * FROM tbEntityDailyStockBalance WITH (NOLOCK) WHERE EntityID=@EntityID AND BlockedUntilBusinessDay IS NOT NULL)
", conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@LastBusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(lastBusinessDay)));
				// The affected-row count is 1 for a matched pair and 0 when the pair is missing or
				// the entity is blocked.
				retVal = cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
			catch (Exception ex)
			{
				// rethrow
				if (DataHelper.HandleException(ex))
					throw;
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			return retVal;
		}
		public static int Update_LastBusinessDay(long entityID, long itemID, DateTime lastBusinessDay)
		{
			return Update_LastBusinessDay(entityID, itemID, lastBusinessDay, null);
		}
		#endregion
		#region Update_LastSentCorrectionBusinessDay
		/// <summary>
		/// Update the row using the primary key.
		/// </summary>
		/// <param name="entityID">entityID</param>
		/// <param name="itemID">itemID</param>
		/// <param name="lastSentCorrectionBusinessDay">lastSentCorrectionBusinessDay</param>
		/// <param name="transaction">transaction</param>
		/// <returns>(int)result</returns>
		public static int Update_LastSentCorrectionBusinessDay(long entityID, long itemID, DateTime lastSentCorrectionBusinessDay, IDbTransaction transaction)
		{
			int retVal = 0;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
				{
					conn = transaction.Connection;
				}
				// Unlike Update_LastBusinessDay, this update has no blocking check, so it applies
				// whenever the entity and item pair exists.
				IDbCommand cmd = DataHelper.CreateCommand(@"UPDATE tbEntityItemDailyStockBalance
      SET LastSentCorrectionBusinessDay = @LastSentCorrectionBusinessDay
      WHERE EntityID = @EntityID
      AND ItemID = @ItemID
", conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@LastSentCorrectionBusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(lastSentCorrectionBusinessDay)));
				retVal = cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
			catch (Exception ex)
			{
				// rethrow
				if (DataHelper.HandleException(ex))
					throw;
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			return retVal;
		}
		public static int Update_LastSentCorrectionBusinessDay(long entityID, long itemID, DateTime lastSentCorrectionBusinessDay)
		{
			return Update_LastSentCorrectionBusinessDay(entityID, itemID, lastSentCorrectionBusinessDay, null);
		}
		#endregion
		#region ResetEntityItemDailyStockBalance
		/// <summary>
		/// Update the rows using the key for this specific stored procedure.
		/// </summary>
		/// <param name="entityID">entityID</param>
		/// <param name="resetDay">resetDay</param>
		/// <param name="transaction">transaction</param>
		/// <returns>(int)result</returns>
		public static int ResetEntityItemDailyStockBalance(long entityID, DateTime resetDay, IDbTransaction transaction)
		{
			int retVal = 0;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
				{
					conn = transaction.Connection;
				}
				// Only rows with either day after @ResetDay are touched, and LastBusinessDay is
				// capped at @ResetDay rather than overwritten. With @ResetDay as day 5, a row at
				// days 7 and 6 becomes days 5 and 5. A row at days 3 and 6 keeps day 3 and gets
				// day 5. Rows at or before day 5 in both columns are left alone and not counted.
				IDbCommand cmd = DataHelper.CreateCommand(@"UPDATE tbEntityItemDailyStockBalance
      SET 
      LastBusinessDay = (SELECT CASE WHEN LastBusinessDay > @ResetDay THEN @ResetDay ELSE LastBusinessDay END),
      -- No case staement around this a LastSentCorrectionDay should never be less than LastBusinessDay
      LastSentCorrectionBusinessDay = @ResetDay
      WHERE EntityID = @EntityID AND (LastBusinessDay > @ResetDay or LastSentCorrectionBusinessDay > @ResetDay)
", conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ResetDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(resetDay)));
				retVal = cmd.ExecuteNonQuery();
				// The count is the number of the entity's rows that were moved back to @ResetDay.
				cmd.Dispose();
			}
			catch (Exception ex)
			{
				// rethrow
				if (DataHelper.HandleException(ex))
					throw;
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			return retVal;
		}
		/// <summary>
		/// Runs the reset on a connection of its own, outside any caller transaction; the
		/// repository's Reset passes its transaction argument to the other overload instead.
		/// </summary>
		public static int ResetEntityItemDailyStockBalance(long entityID, DateTime resetDay)
		{
			return ResetEntityItemDailyStockBalance(entityID, resetDay, null);
		}
		#endregion
		#region UpdateEntityItemDailyStockBalance
		/// <summary>
		/// Update the row using the primary key.
		/// </summary>
		/// <param name="entityID">entityID</param>
		/// <param name="itemID">itemID</param>
		/// <param name="lastBusinessDay">lastBusinessDay</param>
		/// <param name="lastSentCorrectionBusinessDay">lastSentCorrectionBusinessDay</param>
		/// <param name="transaction">transaction</param>
		/// <returns>(int)result</returns>
		public static int UpdateEntityItemDailyStockBalance(long? entityID, long? itemID, DateTime? lastBusinessDay, DateTime? lastSentCorrectionBusinessDay, IDbTransaction transaction)
		{
			int retVal = 0;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
				{
					conn = transaction.Connection;
				}
				// Both day columns are overwritten in one statement for the entity and item pair;
				// the count is 0 when the pair does not exist.
				IDbCommand cmd = DataHelper.CreateCommand(@"Update tbEntityItemDailyStockBalance Set 
        [LastBusinessDay] = @LastBusinessDay,
        [LastSentCorrectionBusinessDay] = @LastSentCorrectionBusinessDay
 Where 
    EntityID = @EntityID And
    ItemID = @ItemID
", conn, CommandType.Text, transaction);
				// These parameters pass an explicit size of 8 to CreateParameter, unlike the
				// helpers above.
				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(itemID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@LastBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastBusinessDay)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@LastSentCorrectionBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastSentCorrectionBusinessDay)));
				retVal = cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
			catch (Exception ex)
			{
				// rethrow
				if (DataHelper.HandleException(ex))
					throw;
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			return retVal;
		}
		public static int UpdateEntityItemDailyStockBalance(long? entityID, long? itemID, DateTime? lastBusinessDay, DateTime? lastSentCorrectionBusinessDay)
		{
			return UpdateEntityItemDailyStockBalance(entityID, itemID, lastBusinessDay, lastSentCorrectionBusinessDay, null);
		}
		#endregion
		#region InsertEntityItemDailyStockBalance
		/// <summary>
		/// Insert the new row.
		/// </summary>
		/// <param name="entityID">entityID</param>
		/// <param name="itemID">itemID</param>
		/// <param name="lastBusinessDay">lastBusinessDay</param>
		/// <param name="lastSentCorrectionBusinessDay">lastSentCorrectionBusinessDay</param>
		/// <param name="transaction">transaction</param>
		/// <returns>(int)result</returns>
		public static int InsertEntityItemDailyStockBalance(long? entityID, long? itemID, DateTime? lastBusinessDay, DateTime? lastSentCorrectionBusinessDay, IDbTransaction transaction)
		{
			int retVal = 0;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
				{
					conn = transaction.Connection;
				}
				// Any database error goes through HandleException; if it is swallowed, the method
				// returns 0, which the repository's Insert reports as false.
				IDbCommand cmd = DataHelper.CreateCommand(@"Insert into tbEntityItemDailyStockBalance (
    [EntityID],
    [ItemID],
    [LastBusinessDay],
    [LastSentCorrectionBusinessDay]
) Values (
    @EntityID,
    @ItemID,
    @LastBusinessDay,
    @LastSentCorrectionBusinessDay)
", conn, CommandType.Text, transaction);
				// The parameters mirror the column list one for one, so a new column needs both a
				// SQL placeholder and a parameter here.
				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(itemID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@LastBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastBusinessDay)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@LastSentCorrectionBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastSentCorrectionBusinessDay)));
				retVal = cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
			catch (Exception ex)
			{
				// rethrow
				if (DataHelper.HandleException(ex))
					throw;
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			return retVal;
		}
		public static int InsertEntityItemDailyStockBalance(long? entityID, long? itemID, DateTime? lastBusinessDay, DateTime? lastSentCorrectionBusinessDay)
		{
			return InsertEntityItemDailyStockBalance(entityID, itemID, lastBusinessDay, lastSentCorrectionBusinessDay, null);
		}
		#endregion
		#region SelectEntityItemDailyStockBalance_Reader
		/// <summary>
		/// Get the row.
		/// </summary>
		/// <param name="entityID">entityID</param>
		/// <param name="itemID">itemID</param>
		/// <param name="transaction">The transaction to use or null if no transaction</param>
		/// <returns>IDataReader</returns>
		public static IDataReader SelectEntityItemDailyStockBalance_Reader(long? entityID, long? itemID, IDbTransaction transaction)
		{
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
				{
					conn = transaction.Connection;
				}
				// Filters on the full entity and item pair; the repository's Select reads only the
				// first row the reader yields.
				IDbCommand cmd = DataHelper.CreateCommand(@"Select 
        [EntityID],
        [ItemID],
        [LastBusinessDay],
        [LastSentCorrectionBusinessDay]
     From tbEntityItemDailyStockBalance 
  Where 
    EntityID = @EntityID And
    ItemID = @ItemID
", conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(itemID)));
				CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(cmd.ExecuteReader(behavior));
			}
			catch (Exception ex)
			{
				// Same ownership rule as the list reader: close on failure, and only a connection
				// opened here.
				if (transaction == null)
					DataHelper.CloseConnection(conn);
				// rethrow
				if (DataHelper.HandleException(ex))
					throw;
			}
			finally
			{
				// IDataReader is responsible for closing connection
			}

			// Null when an exception is swallowed, matching the list reader.
			return null;
		}
		public static IDataReader SelectEntityItemDailyStockBalance_Reader(long? entityID, long? itemID)
		{
			return SelectEntityItemDailyStockBalance_Reader(entityID, itemID, null);
		}
		#endregion
	}
}
