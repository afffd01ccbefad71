/*
 * Reads and writes the per-entity row holding the last business day, last sent business day and
 * blocked-until business day, and reads per-item stock movement totals for an entity over a date
 * range. The public instance methods turn the static helpers' results into list objects, a single
 * EntityDailyStockBalance or a boolean from the affected-row count. Each static helper has an
 * overload without a transaction. Without one, the helper opens and owns a connection; with one,
 * it borrows transaction.Connection and enlists the command. When DataHelper.HandleException
 * returns false, a helper swallows the error and returns null or 0.
 */
namespace Brinofen.Inventory.Data
{
	using StructureMap;
	using System.Data;
	using System.Data.SqlClient;
	using Brinofen.Common.Data;
	using Brinofen.Inventory.BusinessObjects;
	using Brinofen.Inventory.Data.Interfaces;

	/// <summary>
	/// The StructureMap Pluggable attribute registers this class under the given name, so the
	/// container can hand it out for IEntityDailyStockBalanceRepository.
	/// </summary>
	[Pluggable("IEntityDailyStockBalanceRepository")]
	public class EntityDailyStockBalanceRepository : IEntityDailyStockBalanceRepository
	{
		#region public functions

		/// <summary>
		/// Runs without a transaction, so the reader owns its connection. That connection closes
		/// when the reader is closed.
		/// </summary>
		public EntityDailyStockBalanceList SelectAllOpenStores()
		{
			return new EntityDailyStockBalanceList(SelectAllOpenStores_Reader());
		}

		/// <summary>
		/// Same as SelectAllOpenStores, but lists every balance row whatever the entity's status.
		/// </summary>
		public EntityDailyStockBalanceList SelectAllStores()
		{
			return new EntityDailyStockBalanceList(SelectAllStores_Reader());
		}
		
		/// <summary>
		/// True only when the insert affected at least one row. A swallowed failure yields 0, so it
		/// also returns false.
		/// </summary>
		public bool Insert(EntityDailyStockBalance entityStockBalance)
		{
			return InsertEntityDailyStockBalance(
				entityStockBalance.EntityID,
				entityStockBalance.LastBusinessDay,
				entityStockBalance.LastSentBusinessDay,
				entityStockBalance.BlockedUntilBusinessDay) > 0;
		}

		/// <summary>
		/// Reads inside the caller's transaction, or opens a connection when transaction is null.
		/// Only the first row is used, and null means no balance row exists for the entity.
		/// </summary>
		public EntityDailyStockBalance Select(long entityID, IDbTransaction transaction)
		{
			// Disposing the reader here also closes a connection the helper opened itself, through
			// CommandBehavior.CloseConnection. A borrowed transaction connection stays open.
			using (IDataReader dr = SelectEntityDailyStockBalance_Reader(entityID, transaction))
			{
				if (dr.Read())
				{
					return new EntityDailyStockBalance(dr);
				}
				else
				{
					return null;
				}
			}
		}

		/// <summary>
		/// Same shape as Select, but always on its own connection and with a NOLOCK read. It can
		/// therefore see uncommitted rows and does not wait on writers.
		/// </summary>
		public EntityDailyStockBalance SelectWithNoLock(long entityID)
		{
			using (IDataReader dr = SelectWithNoLock_Reader(entityID))
			{
				if (dr.Read())
				{
					return new EntityDailyStockBalance(dr);
				}
				else
				{
					return null;
				}
			}
		}
		
		/// <summary>
		/// Overwrites all three date columns, nulls included, so pass the full current state. True
		/// when at least one row matched EntityID.
		/// </summary>
		public bool Update(EntityDailyStockBalance entityStockBalance, IDbTransaction transaction)
		{
			return UpdateEntityDailyStockBalance(
				entityStockBalance.EntityID,
				entityStockBalance.LastBusinessDay,
				entityStockBalance.LastSentBusinessDay,
				entityStockBalance.BlockedUntilBusinessDay,
				transaction) > 0;
		}

		/// <summary>
		/// Returns false both when the entity has no row and when its BlockedUntilBusinessDay is
		/// set, because the UPDATE skips blocked rows.
		/// </summary>
		public bool UpdateLastBusinessDay(long entityID, System.DateTime lastBusinessDay)
		{
			return Update_LastBusinessDay(entityID, lastBusinessDay) > 0;
		}

		/// <summary>
		/// Also clears BlockedUntilBusinessDay. After this succeeds, UpdateLastBusinessDay can
		/// change the row again.
		/// </summary>
		public bool UpdateLastSentBusinessDay(long entityID, System.DateTime lastSentBusinessDay)
		{
			return Update_LastSentBusinessDay(entityID, lastSentBusinessDay) > 0;
		}

		/// <summary>
		/// Per-item totals for the range, limited to items whose own last business day has reached
		/// the entity's. The rows come ordered by ItemID.
		/// </summary>
		public DailyStockBalanceList GetTotalsByEntityForRange(long entityID, System.DateTime startDate, System.DateTime endDate)
		{
			return new DailyStockBalanceList(GetTotalsByEntityForRange_Reader(entityID, startDate, endDate));
		}

		/// <summary>
		/// Per-item totals measured from each item's latest stock count inside the range, with that
		/// count's closing value and quantity.
		/// </summary>
		public DailyStockBalanceList GetTotalsByEntityWithCount(long entityID, System.DateTime startDate, System.DateTime endDate)
		{
			return new DailyStockBalanceList(GetTotalsByEntityWithCount_Reader(entityID, startDate, endDate));
		}

		/// <summary>
		/// Totals from dayOpen up to one specific stock count, for each item counted on exactly
		/// applyDate.
		/// </summary>
		public DailyStockBalanceList GetTotalsFromDayOpenToCountApplyDate(long entityID, System.DateTime dayOpen, System.DateTime applyDate)
		{
			return new DailyStockBalanceList(GetTotalsFromDayOpenToCountApplyDate_Reader(entityID, dayOpen, applyDate));
		}

		#endregion


		#region public helper fuctions

		/// <summary>
		/// Each reader helper follows the same shape: choose the connection, build the text
		/// command, execute, and wrap the result in MxDataReader. The caller must close the
		/// returned reader.
		/// </summary>
		public static IDataReader SelectAllOpenStores_Reader(IDbTransaction transaction) 
		{
			IDbConnection sqlConnection = null;
			try
			{
				// A null transaction means this method owns the connection. It must open it here
				// and make sure it gets closed, either by the reader or in the catch block.
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					// The command must run on the transaction's own connection to enlist in it.
					// That connection belongs to the caller and is never closed here.
					sqlConnection = transaction.Connection;
				}

				// The inner join drops balance rows with no tbEntity row. ISNULL makes a NULL
				// Status count as open, because NULL <> 'Closed' alone would exclude those
				// entities.
				IDbCommand sqlCmd = DataHelper.CreateCommand(
					@"SELECT
        stock.EntityID,
        stock.LastBusinessDay,
        stock.LastSentBusinessDay,
        stock.BlockedUntilBusinessDay
      FROM
        tbEntityDailyStockBalance as stock with (NOLOCK) 
      JOIN tbEntity with (NOLOCK)
      ON tbEntity.EntityID=stock.EntityID
      AND ISNULL(tbEntity.Status,'')<>'Closed'
", sqlConnection, CommandType.Text, transaction);
				// CloseConnection ties the owned connection's lifetime to the reader. Default
				// leaves a borrowed transaction connection open for further commands.
				CommandBehavior option = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(sqlCmd.ExecuteReader(option));
			}
			catch (System.Exception exception)
			{
				// The reader was never handed out, so nothing else will close an owned connection.
				// A borrowed one is left for the caller.
				if (transaction == null)
					DataHelper.CloseConnection(sqlConnection);
				// HandleException decides whether the error propagates. When it returns false,
				// execution falls through to return null.
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			// Reached only after a swallowed exception, so callers can receive null rather than a
			// reader.
			return null;
		}

		/// <summary>
		/// Convenience overload that runs on a connection of its own.
		/// </summary>
		public static IDataReader SelectAllOpenStores_Reader()
		{
			return SelectAllOpenStores_Reader(null);
		}

		public static IDataReader SelectAllStores_Reader(IDbTransaction transaction) 
		{
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// No join or filter here, so closed entities are included, unlike
				// SelectAllOpenStores_Reader.
				IDbCommand sqlCmd = DataHelper.CreateCommand(
					@"SELECT
        stock.EntityID,
        stock.LastBusinessDay,
        stock.LastSentBusinessDay,
        stock.BlockedUntilBusinessDay
      FROM
        tbEntityDailyStockBalance as stock with (NOLOCK)
", sqlConnection, CommandType.Text, transaction);
				CommandBehavior option = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(sqlCmd.ExecuteReader(option));
			}
			catch (System.Exception exception)
			{
				if (transaction == null)
					DataHelper.CloseConnection(sqlConnection);
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			return null;
		}

		public static IDataReader SelectAllStores_Reader()
		{
			return SelectAllStores_Reader(null);
		}

		/// <summary>
		/// All three arguments are nullable and go through DataHelper.ParameterDbValue before
		/// binding.
		/// </summary>
		public static IDataReader GetTotalsByEntityForRange_Reader(System.Nullable<long> entityID, System.Nullable<System.DateTime> startDate, System.Nullable<System.DateTime> endDate, IDbTransaction transaction) 
		{
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// Items whose row in tbEntityItemDailyStockBalance has a LastBusinessDay earlier
				// than the entity's are excluded. The inner joins also drop items or entities
				// missing from either balance table. For example, with an entity at day 10 and an
				// item at day 9, that item's totals are left out.
				IDbCommand sqlCmd =  DataHelper.CreateCommand(
					@"SELECT
            dcb.ItemId,
            dcb.EntityID,
            dcb.PurchaseExclReturnsValue,
            dcb.PurchaseExclReturnsQty,
            dcb.PurchaseReturnsValue,
            dcb.PurchaseReturnsQty,
            dcb.TransferInValue,
            dcb.TransferInQty,
            dcb.TransferOutValue,
            dcb.TransferOutQty,
            dcb.BOMMakeValue,
            dcb.BOMMakeQty,
            dcb.BOMUseValue,
            dcb.BOMUseQty,
            dcb.SalesValue,
            dcb.SalesQty,
            dcb.WasteValue,
            dcb.WasteQty,
            dcb.SamplingValue,
            dcb.SamplingQty,
            dcb.OtherAdjustValue,
            dcb.OtherAdjustQty,
            dcb.DispatchValue,
            dcb.DispatchQty,
            dcb.FinishedWasteValue,
            dcb.FinishedWasteQty
          FROM dbo.fn_PopulateDailyClosingBalance(@EntityID, @StartDate, @EndDate) AS dcb
          JOIN tbEntityDailyStockBalance AS e with (nolock)
            ON dcb.EntityID=e.EntityID
          JOIN tbEntityItemDailyStockBalance AS ei with (nolock)
            ON dcb.EntityID=ei.EntityID
            AND dcb.ItemID=ei.ItemID
          WHERE ei.LastBusinessDay>=e.LastBusinessDay
          ORDER BY dcb.ItemID
", sqlConnection, CommandType.Text, transaction);
				// Parameter names must match the @-placeholders in the SQL text exactly.
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));    
				// Same ownership rule as the other readers: close the connection with the reader
				// only when no transaction was given.
				CommandBehavior option = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(sqlCmd.ExecuteReader(option));
			}
			catch (System.Exception exception)
			{
				if (transaction == null)
					DataHelper.CloseConnection(sqlConnection);
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			return null;
		}

		/// <summary>
		/// Runs on an owned connection, which closes when the returned reader is closed.
		/// </summary>
		public static IDataReader GetTotalsByEntityForRange_Reader(System.Nullable<long> entityID, System.Nullable<System.DateTime> startDate, System.Nullable<System.DateTime> endDate) 
		{
			return GetTotalsByEntityForRange_Reader(entityID, startDate, endDate, null);
		}

		/// <summary>
		/// startDate is inclusive and endDate exclusive when choosing each item's latest stock
		/// count.
		/// </summary>
		public static IDataReader GetTotalsByEntityWithCount_Reader(System.Nullable<long> entityID, System.Nullable<System.DateTime> startDate, System.Nullable<System.DateTime> endDate, IDbTransaction transaction) 
		{
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// The inner query finds MAX(ApplyDate) per item in the range and joins back for
				// that count's amounts. The per-item function then sums movements from that date
				// to @EndDate. CROSS APPLY drops any item for which the function returns no rows.
				// Raw waste is total waste minus finished waste: WasteQty 10 and FinishedWasteQty
				// 4 give RawWasteQty 6.
				IDbCommand sqlCmd =  DataHelper.CreateCommand(
					@"SELECT
	          stockCount.ItemID,
            EntityID,
            stockCount.ClosingStockValue,
            stockCount.ClosingStockQty,
	          PurchaseExclReturnsValue,
	          PurchaseExclReturnsQty,
	          PurchaseReturnsValue,
	          PurchaseReturnsQty,
	          TransferInValue,
	          TransferInQty,
	          TransferOutValue,
	          TransferOutQty,
	          BOMMakeValue,
	          BOMMakeQty,
	          BOMUseValue,
	          BOMUseQty,
	          SalesValue,
	          SalesQty,
	          WasteValue,
	          WasteQty,
	          SamplingValue,
	          SamplingQty,
	          OtherAdjustValue,
	          OtherAdjustQty,
	          DispatchValue,
	          DispatchQty,
            FinishedWasteValue,
	          FinishedWasteQty,
            (WasteValue - FinishedWasteValue) RawWasteValue,
	          (WasteQty - FinishedWasteQty) RawWasteQty
          FROM
          (
            -- get beginning count values from last ApplyDate for ItemID
            SELECT
                  lastStockCount.ItemID,
                  lastStockCount.ApplyDate,
                  lastStockCount.Inventory_Amt AS ClosingStockValue,
                  lastStockCount.Inventory_Qty AS ClosingStockQty
            FROM tbTransactionStockCount AS lastStockCount WITH (NOLOCK)
            JOIN
	          (
              SELECT ItemID, EntityID, MAX(ApplyDate) AS ApplyDate
	            FROM tbTransactionStockCount WITH (nolock)
	            WHERE EntityID=@EntityID
	            AND ApplyDate>=@StartDate
	            AND ApplyDate<@EndDate
	            GROUP BY ItemID, EntityID
            ) AS lastStockCountTime
            ON lastStockCount.ItemID=lastStockCountTime.ItemID
            AND lastStockCount.ApplyDate=lastStockCountTime.ApplyDate
            AND lastStockCount.EntityID=lastStockCountTime.EntityID
          ) AS stockCount
          CROSS APPLY fn_PopulateDailyClosingBalanceByItem(@EntityID, stockCount.ItemID, stockCount.ApplyDate, @EndDate) AS stockUsage
", sqlConnection, CommandType.Text, transaction);
				// @EntityID is used both in the inner filter and as the function's entity
				// argument, so one value drives both.
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));    
				CommandBehavior option = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(sqlCmd.ExecuteReader(option));
			}
			catch (System.Exception exception)
			{
				if (transaction == null)
					DataHelper.CloseConnection(sqlConnection);
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			return null;
		}

		/// <summary>
		/// Convenience overload without a transaction.
		/// </summary>
		public static IDataReader GetTotalsByEntityWithCount_Reader(System.Nullable<long> entityID, System.Nullable<System.DateTime> startDate, System.Nullable<System.DateTime> endDate) 
		{
			return GetTotalsByEntityWithCount_Reader(entityID, startDate, endDate, null);
		}

		/// <summary>
		/// Unlike GetTotalsByEntityWithCount_Reader, this matches ApplyDate by equality. Only
		/// counts applied at exactly that timestamp are returned.
		/// </summary>
		public static IDataReader GetTotalsFromDayOpenToCountApplyDate_Reader(System.Nullable<long> entityID, System.Nullable<System.DateTime> dayOpen, System.Nullable<System.DateTime> applyDate, IDbTransaction transaction) 
		{
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// The per-item function runs from @DayOpen to each count's ApplyDate. It has no
				// RawWaste columns, unlike the WithCount query.
				IDbCommand sqlCmd =  DataHelper.CreateCommand(
					@"SELECT
	          stockCount.ItemID,
            EntityID,
            stockCount.ClosingStockValue,
            stockCount.ClosingStockQty,
	          PurchaseExclReturnsValue,
	          PurchaseExclReturnsQty,
	          PurchaseReturnsValue,
	          PurchaseReturnsQty,
	          TransferInValue,
	          TransferInQty,
	          TransferOutValue,
	          TransferOutQty,
	          BOMMakeValue,
	          BOMMakeQty,
	          BOMUseValue,
	          BOMUseQty,
	          SalesValue,
	          SalesQty,
	          WasteValue,
	          WasteQty,
	          SamplingValue,
	          SamplingQty,
	          OtherAdjustValue,
	          OtherAdjustQty,
	          DispatchValue,
	          DispatchQty,
            FinishedWasteValue,
	          FinishedWasteQty 
          FROM
          (
            -- Get items for a specific count, get totals from day open until the applydate
            SELECT
              ItemID,
              ApplyDate,
              Inventory_Amt AS ClosingStockValue,
              Inventory_Qty AS ClosingStockQty
            FROM tbTransactionStockCount WITH (NOLOCK)
            WHERE
              EntityID=@EntityID
            AND ApplyDate=@ApplyDate
          ) AS stockCount
          CROSS APPLY fn_PopulateDailyClosingBalanceByItem(@EntityID, stockCount.ItemID, @DayOpen, stockCount.ApplyDate) AS stockUsage
", sqlConnection, CommandType.Text, transaction);
				// @DayOpen feeds only the function call, and @ApplyDate only the count filter.
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@DayOpen", SqlDbType.DateTime, DataHelper.ParameterDbValue(dayOpen)));
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));
				CommandBehavior option = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(sqlCmd.ExecuteReader(option));
			}
			catch (System.Exception exception)
			{
				if (transaction == null)
					DataHelper.CloseConnection(sqlConnection);
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			return null;
		}

		/// <summary>
		/// Convenience overload without a transaction.
		/// </summary>
		public static IDataReader GetTotalsFromDayOpenToCountApplyDate_Reader(System.Nullable<long> entityID, System.Nullable<System.DateTime> dayOpen, System.Nullable<System.DateTime> applyDate) 
		{
			return GetTotalsFromDayOpenToCountApplyDate_Reader(entityID, dayOpen, applyDate, null);
		}

		/// <summary>
		/// Returns the affected-row count: 0 when the entity has no row, when it is blocked, or
		/// when the error was swallowed.
		/// </summary>
		public static int Update_LastBusinessDay(long entityID, System.DateTime lastBusinessDay, IDbTransaction transaction)
		{
			int retVal = 0;
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// The BlockedUntilBusinessDay IS NULL guard makes a blocked row ignore this
				// update. Only Update_LastSentBusinessDay or a full update clears the block.
				IDbCommand sqlCmd = DataHelper.CreateCommand(
					@"UPDATE tbEntityDailyStockBalance
      SET LastBusinessDay = @LastBusinessDay
      WHERE EntityID = @EntityID
      AND BlockedUntilBusinessDay IS NULL
", sqlConnection, CommandType.Text, transaction);
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@LastBusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(lastBusinessDay))); 
				// ExecuteNonQuery returns the number of rows changed, which the wrapper compares
				// with zero.
				retVal = sqlCmd.ExecuteNonQuery();
				sqlCmd.Dispose();
			}
			catch(System.Exception exception)
			{
				// Unlike the reader helpers, the connection is not closed here; the finally block
				// handles it on every path.
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			finally
			{
				// Closes only a connection this method opened, whether the update succeeded, threw
				// or was swallowed.
				if (transaction == null) DataHelper.CloseConnection(sqlConnection);
			}
			return retVal;
		}

		public static int Update_LastBusinessDay(long entityID, System.DateTime lastBusinessDay)
		{
			return Update_LastBusinessDay(entityID, lastBusinessDay, null);
		}

		/// <summary>
		/// Setting the last sent day and nulling BlockedUntilBusinessDay happen in one statement,
		/// so both change together.
		/// </summary>
		public static int Update_LastSentBusinessDay(long entityID, System.DateTime lastSentBusinessDay, IDbTransaction transaction)
		{
			int retVal = 0;
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// There is no block guard here, so this update applies whatever
				// BlockedUntilBusinessDay holds.
				IDbCommand sqlCmd = DataHelper.CreateCommand(
					@"UPDATE tbEntityDailyStockBalance
      SET 
      LastSentBusinessDay = @LastSentBusinessDay,
      BlockedUntilBusinessDay = NULL
      WHERE EntityID = @EntityID
", sqlConnection, CommandType.Text, transaction);
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@LastSentBusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(lastSentBusinessDay)));
				retVal = sqlCmd.ExecuteNonQuery();
				sqlCmd.Dispose();
			}
			catch(System.Exception exception)
			{
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null) DataHelper.CloseConnection(sqlConnection);
			}
			return retVal;
		}

		/// <summary>
		/// Convenience overload on an owned connection.
		/// </summary>
		public static int Update_LastSentBusinessDay(long entityID, System.DateTime lastSentBusinessDay)
		{
			return Update_LastSentBusinessDay(entityID, lastSentBusinessDay, null);
		}

		/// <summary>
		/// Dirty-read variant of SelectEntityDailyStockBalance_Reader, because of the NOLOCK hint.
		/// </summary>
		public static IDataReader SelectWithNoLock_Reader(long entityID, IDbTransaction transaction) 
		{
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// The query filters by EntityID only, so at most the rows for one entity come
				// back, and callers read just the first.
				IDbCommand sqlCmd =  DataHelper.CreateCommand(
					@"SELECT
        EntityID,
        LastBusinessDay,
        LastSentBusinessDay,
        BlockedUntilBusinessDay
      FROM
        tbEntityDailyStockBalance as stock with (NOLOCK) 
      WHERE EntityID = @EntityID
", sqlConnection, CommandType.Text, transaction);
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));    
				// Same connection-ownership choice as the other readers.
				CommandBehavior option = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(sqlCmd.ExecuteReader(option));
			}
			catch (System.Exception exception)
			{
				if (transaction == null)
					DataHelper.CloseConnection(sqlConnection);
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			return null;
		}

		public static IDataReader SelectWithNoLock_Reader(long entityID) 
		{
			return SelectWithNoLock_Reader(entityID, null);
		}

		/// <summary>
		/// Writes all three date columns as given. A null argument stores a null value rather than
		/// leaving the column unchanged.
		/// </summary>
		public static int UpdateEntityDailyStockBalance(System.Nullable<long> entityID, System.Nullable<System.DateTime> lastBusinessDay, System.Nullable<System.DateTime> lastSentBusinessDay, System.Nullable<System.DateTime> blockedUntilBusinessDay, IDbTransaction transaction)
		{
			int retVal = 0;
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// Matches by EntityID only, with no block guard, so it can set or clear
				// BlockedUntilBusinessDay directly.
				IDbCommand sqlCmd = DataHelper.CreateCommand(
					@"Update tbEntityDailyStockBalance Set 
        [LastBusinessDay] = @LastBusinessDay,
        [LastSentBusinessDay] = @LastSentBusinessDay,
        [BlockedUntilBusinessDay] = @BlockedUntilBusinessDay
 Where 
    EntityID = @EntityID
", sqlConnection, CommandType.Text, transaction);
				// These parameters use the CreateParameter overload that also takes a size, here
				// 8.
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID))); 
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@LastBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastBusinessDay))); 
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@LastSentBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastSentBusinessDay))); 
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@BlockedUntilBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(blockedUntilBusinessDay))); 
				retVal = sqlCmd.ExecuteNonQuery();
				sqlCmd.Dispose();
			}
			catch(System.Exception exception)
			{
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null) DataHelper.CloseConnection(sqlConnection);
			}
			return retVal;
		}

		/// <summary>
		/// Convenience overload without a transaction.
		/// </summary>
		public static int UpdateEntityDailyStockBalance(System.Nullable<long> entityID, System.Nullable<System.DateTime> lastBusinessDay, System.Nullable<System.DateTime> lastSentBusinessDay, System.Nullable<System.DateTime> blockedUntilBusinessDay)
		{
			return UpdateEntityDailyStockBalance(entityID, lastBusinessDay, lastSentBusinessDay, blockedUntilBusinessDay, null);
		}

		/// <summary>
		/// Inserts one balance row with the given values and returns the affected-row count, or 0
		/// when the error is swallowed.
		/// </summary>
		public static int InsertEntityDailyStockBalance(System.Nullable<long> entityID, System.Nullable<System.DateTime> lastBusinessDay, System.Nullable<System.DateTime> lastSentBusinessDay, System.Nullable<System.DateTime> blockedUntilBusinessDay, IDbTransaction transaction)
		{
			int retVal = 0;
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// Column list and values are in the same order, so they must be kept aligned when
				// adding a column.
				IDbCommand sqlCmd = DataHelper.CreateCommand(
					@"Insert into tbEntityDailyStockBalance (
    [EntityID],
    [LastBusinessDay],
    [LastSentBusinessDay],
    [BlockedUntilBusinessDay]
) Values (
    @EntityID,
    @LastBusinessDay,
    @LastSentBusinessDay,
    @BlockedUntilBusinessDay)
", sqlConnection, CommandType.Text, transaction);
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID))); 
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@LastBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastBusinessDay))); 
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@LastSentBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastSentBusinessDay))); 
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@BlockedUntilBusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(blockedUntilBusinessDay))); 
				retVal = sqlCmd.ExecuteNonQuery();
				sqlCmd.Dispose();
			}
			catch(System.Exception exception)
			{
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			finally
			{
				// Closes the owned connection on every path, as in the update helpers.
				if (transaction == null) DataHelper.CloseConnection(sqlConnection);
			}
			return retVal;
		}

		/// <summary>
		/// Convenience overload on an owned connection.
		/// </summary>
		public static int InsertEntityDailyStockBalance(System.Nullable<long> entityID, System.Nullable<System.DateTime> lastBusinessDay, System.Nullable<System.DateTime> lastSentBusinessDay, System.Nullable<System.DateTime> blockedUntilBusinessDay)
		{
			return InsertEntityDailyStockBalance(entityID, lastBusinessDay, lastSentBusinessDay, blockedUntilBusinessDay, null);
		}

		/// <summary>
		/// Plain read with no NOLOCK hint. Inside a transaction, it sees that transaction's own
		/// uncommitted writes.
		/// </summary>
		public static IDataReader SelectEntityDailyStockBalance_Reader(System.Nullable<long> entityID, IDbTransaction transaction) 
		{
			IDbConnection sqlConnection = null;
			try
			{
				if (transaction == null)
				{
					sqlConnection = DataHelper.CreateDbConnection();
					sqlConnection.Open();
				}
				else
				{
					sqlConnection = transaction.Connection;
				}

				// Selects the same four columns as the other single-row readers, so
				// EntityDailyStockBalance can be built from any of them.
				IDbCommand sqlCmd =  DataHelper.CreateCommand(
					@"Select 
        [EntityID],
        [LastBusinessDay],
        [LastSentBusinessDay],
        [BlockedUntilBusinessDay]
     From tbEntityDailyStockBalance 
  Where 
    EntityID = @EntityID
", sqlConnection, CommandType.Text, transaction);
				sqlCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));    
				// Select disposes this reader in a using block, which closes an owned connection
				// immediately after the first row is read.
				CommandBehavior option = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(sqlCmd.ExecuteReader(option));
			}
			catch (System.Exception exception)
			{
				if (transaction == null)
					DataHelper.CloseConnection(sqlConnection);
				if (DataHelper.HandleException(exception))
				{
					throw;
				}
			}
			// Null is returned only after HandleException has chosen not to rethrow.
			return null;
		}

		/// <summary>
		/// Convenience overload without a transaction.
		/// </summary>
		public static IDataReader SelectEntityDailyStockBalance_Reader(System.Nullable<long> entityID) 
		{
			return SelectEntityDailyStockBalance_Reader(entityID, null);
		}

		#endregion

	}
}
