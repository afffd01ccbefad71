/*
 * Moves inventory transaction rows for one entity and a date window to a new apply date or
 * business day, and reports whether any rows sit past the close of their recorded business day.
 * Each public instance method forwards to a static Perform method. That method's short overload
 * passes a null transaction to the full overload. The full overload either opens, uses and closes
 * its own connection, or runs on the caller's transaction connection and leaves it open. Apply
 * date moves keep the first prior value in an Original column. Each Check query and its matching
 * BusinessDay update share the same joins to tbMXDay, so a Check result shows whether that update
 * would change rows.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;

using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;

namespace Brinofen.Inventory.Data
{
	/// <summary>
	/// Implements IInventoryProcessRepository and holds no fields, so calls do not share state. The
	/// static Perform overloads are public and take an IDbTransaction, so several of these updates
	/// can run on one caller-owned transaction.
	/// </summary>
	public class InventoryProcessRepository : IInventoryProcessRepository
	{
		#region UPDATE PROCEDURES
		/// <summary>
		/// Moves receive log rows of the entity whose ApplyDate lies inside the inclusive window to
		/// applyDate and stamps businessDay on them. Returns the affected row count, or 0 when the
		/// error handler swallows a failure.
		/// </summary>
		public int UpdateReceiveLogApplyDate(long entityId, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, DateTime businessDay) 
		{
			return PerformUpdateReceiveLogApplyDate(entityId, applyDate, searchStartDate, searchEndDate, businessDay);
		}
		#endregion
		
		#region UPDATE PROCEDURES
		/// <summary>
		/// Supply order rows have no business day column in this update, so this call takes none;
		/// their date column is iApply_dt.
		/// </summary>
		public int UpdateTransactionSupplyOrderApplyDate(long entityId, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformUpdateTransactionSupplyOrderApplyDate(entityId, applyDate, searchStartDate, searchEndDate);
		}
		#endregion
		
		#region UPDATE PROCEDURES
		/// <summary>
		/// Moves stock adjust rows in the window to applyDate and writes the single given
		/// businessDay on every moved row. Runs outside any transaction.
		/// </summary>
		public int UpdateTransactionStockAdjustApplyDate(long entityId, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, DateTime businessDay) 
		{
			return PerformUpdateTransactionStockAdjustApplyDate(entityId, applyDate, searchStartDate, searchEndDate, businessDay);
		}
		#endregion
		
		#region UPDATE PROCEDURES
		/// <summary>
		/// Moves both the outgoing and the incoming dates of transfers that involve the entity and
		/// fall in the window. The Perform overload lists which statuses each side needs.
		/// </summary>
		public int UpdateTransactionTransferApplyDate(long entityId, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformUpdateTransactionTransferApplyDate(entityId, applyDate, searchStartDate, searchEndDate);
		}
		#endregion
		
		#region UPDATE PROCEDURES
		/// <summary>
		/// Keyed by one stock count location id instead of an entity and a window, so every row
		/// tied to that location moves whatever its current date is.
		/// </summary>
		public int UpdateTransactionStockCountApplyDate(long transactionStockCountLocationId, DateTime applyDate, DateTime businessDay) 
		{
			return PerformUpdateTransactionStockCountApplyDate(transactionStockCountLocationId, applyDate, businessDay);
		}
		#endregion
		
		#region UPDATE PROCEDURES
		/// <summary>
		/// The value given here is written into TransactionTime of tbTransactionItemBOMMake rows
		/// and plays the same role applyDate plays in the other moves.
		/// </summary>
		public int UpdateTransactionItemBomMakeApplyDate(long entityId, DateTime transactionTime, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformUpdateTransactionItemBomMakeApplyDate(entityId, transactionTime, searchStartDate, searchEndDate);
		}
		#endregion
		
		#region UPDATE PROCEDURES
		/// <summary>
		/// Moves DispatchDate of the entity's dispatch log rows inside the window to dispatchDate.
		/// </summary>
		public int UpdateTransactionFulfillmentDispatchLogApplyDate(long entityId, DateTime dispatchDate, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformUpdateTransactionFulfillmentDispatchLogApplyDate(entityId, dispatchDate, searchStartDate, searchEndDate);
		}
		#endregion
		
		#region UPDATE PROCEDURES
		/// <summary>
		/// Rebases BusinessDay of receive log rows whose ApplyDate is at or after the close of
		/// their recorded day. The new day for each row is looked up in tbMXDay from that row's own
		/// ApplyDate.
		/// </summary>
		public int UpdateReceiveLogBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformUpdateReceiveLogBusinessDay(entityId, businessDay, searchStartDate, searchEndDate);
		}
		#endregion
		
		#region UPDATE PROCEDURES
		/// <summary>
		/// Stock adjust counterpart of the receive log rebase, with the same window and day lookup.
		/// </summary>
		public int UpdateTransactionStockAdjustBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformUpdateTransactionStockAdjustBusinessDay(entityId, businessDay, searchStartDate, searchEndDate);
		}
		#endregion
		
		#region UPDATE PROCEDURES
		/// <summary>
		/// Stock count counterpart of the receive log rebase; rows of tbTransactionStockCount only.
		/// </summary>
		public int UpdateTransactionStockCountBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformUpdateTransactionStockCountBusinessDay(entityId, businessDay, searchStartDate, searchEndDate);
		}
		#endregion
		
		#region SELECT PROCEDURES
		/// <summary>
		/// Returns the earliest current business day among the receive log rows that
		/// UpdateReceiveLogBusinessDay would change with the same window, or null when none would.
		/// Calling this first tells whether that update has work to do.
		/// </summary>
		public DateTime? CheckReceiveLogBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformCheckReceiveLogBusinessDay_Scalar(entityId, businessDay, searchStartDate, searchEndDate);
		}
		#endregion
		
		#region SELECT PROCEDURES
		/// <summary>
		/// Earliest current business day among stock adjust rows that the stock adjust rebase would
		/// move, or null.
		/// </summary>
		public DateTime? CheckTransactionStockAdjustBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformCheckTransactionStockAdjustBusinessDay_Scalar(entityId, businessDay, searchStartDate, searchEndDate);
		}
		#endregion
		
		#region SELECT PROCEDURES
		/// <summary>
		/// Earliest current business day among stock count rows that the stock count rebase would
		/// move, or null.
		/// </summary>
		public DateTime? CheckTransactionStockCountBusinessDay(long entityId, DateTime businessDay, DateTime searchStartDate, DateTime searchEndDate) 
		{
			return PerformCheckTransactionStockCountBusinessDay_Scalar(entityId, businessDay, searchStartDate, searchEndDate);
		}
		#endregion
	
		#region PerformUpdateReceiveLogApplyDate
		/// <summary>
		/// Full overload. With a null transaction it opens its own connection, so the update stands
		/// on its own. With a transaction it runs on transaction.Connection, which is already open,
		/// and leaves commit, rollback and closing to whoever owns that transaction.
		/// </summary>
		public static int PerformUpdateReceiveLogApplyDate(long entityID, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, DateTime businessDay, IDbTransaction transaction)
		{
			// Stays 0 if HandleException swallows an exception, which is the same value a window
			// with no matching rows produces.
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				// This branch decides who owns the connection. The finally block tests the same
				// condition, so only a connection opened here is closed here.
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// In one UPDATE every SET expression reads the row as it was before the update.
				// The CASE therefore copies the old ApplyDate even though ApplyDate is reassigned
				// in the same statement. Because OriginalApplyDate is filled only while null, it
				// keeps the first date ever held: a row at 09:00 moved to 14:00 records 09:00, and
				// a later move to 16:00 still leaves 09:00. Both window bounds are inclusive.
				// AppendFormat gets no arguments, so any brace added to this text is read as a
				// format item and throws.
				queryStatement.AppendFormat("UPDATE tbTransactionReceiveLog\r\n           SET \r\n              OriginalApplyDate = (Case When OriginalApplyDate is null Then ApplyDate Else OriginalApplyDate End),\r\n              ApplyDate = @ApplyDate,\r\n              BusinessDay=@BusinessDay\r\n           WHERE\r\n              EntityID = @EntityID  AND\r\n              ApplyDate >= @SearchStartDate AND\r\n              ApplyDate <= @SearchEndDate\r\n");
				
					
				// The same transaction, null or not, goes to the command, so the statement runs
				// inside the caller's unit of work when one is given.
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				// Each name added here must match an @ name in the SQL text. Values pass through
				// DataHelper.ParameterDbValue before binding.
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));
				
				// Number of rows the UPDATE changed; an empty window gives 0, not an error.
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				// HandleException decides whether the exception propagates. When it returns false,
				// execution continues to the return with returnValue still 0.
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					// Reached on success and on failure, so a connection this call opened is
					// released even when the command throws.
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateReceiveLogApplyDate
		/// <summary>
		/// For callers without a transaction; each call then stands alone and is not grouped with
		/// other updates.
		/// </summary>
		public static int PerformUpdateReceiveLogApplyDate(long entityID, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, DateTime businessDay)
		{
			return PerformUpdateReceiveLogApplyDate(entityID, applyDate, searchStartDate, searchEndDate, businessDay, null);
		}
		#endregion
	
		#region PerformUpdateTransactionSupplyOrderApplyDate
		/// <summary>
		/// Same connection ownership and error handling as the receive log move. Only the table,
		/// the date column and the lack of a BusinessDay write differ.
		/// </summary>
		public static int PerformUpdateTransactionSupplyOrderApplyDate(long entityID, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, IDbTransaction transaction)
		{
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// The window filters on iApply_dt, the same column being moved. Rows moved to an
				// applyDate outside the window are therefore not matched again by a repeat call
				// with that window, while OriginalApplyDate keeps the first iApply_dt.
				queryStatement.AppendFormat("UPDATE tbTransactionSupplyOrder\r\n           SET \r\n              OriginalApplyDate = (Case When OriginalApplyDate is null Then iApply_dt Else OriginalApplyDate End),\r\n              iApply_dt = @ApplyDate\r\n           WHERE\r\n              EntityID = @EntityID  AND\r\n              iApply_dt >= @SearchStartDate AND\r\n              iApply_dt <= @SearchEndDate\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				
				// Count of supply order rows moved, or 0 if none matched.
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateTransactionSupplyOrderApplyDate
		/// <summary>
		/// Passes a null transaction, so the full overload opens and closes its own connection.
		/// </summary>
		public static int PerformUpdateTransactionSupplyOrderApplyDate(long entityID, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate)
		{
			return PerformUpdateTransactionSupplyOrderApplyDate(entityID, applyDate, searchStartDate, searchEndDate, null);
		}
		#endregion
	
		#region PerformUpdateTransactionStockAdjustApplyDate
		/// <summary>
		/// Stock adjust version of the receive log move, with the same five inputs and the same
		/// parameter set.
		/// </summary>
		public static int PerformUpdateTransactionStockAdjustApplyDate(long entityID, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, DateTime businessDay, IDbTransaction transaction)
		{
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// Every row in the window gets the one given ApplyDate and BusinessDay, so moved
				// rows share a business day whatever days they had before. Only the first
				// ApplyDate survives in OriginalApplyDate.
				queryStatement.AppendFormat("UPDATE tbTransactionStockAdjust\r\n           SET \r\n              OriginalApplyDate = (Case When OriginalApplyDate is null Then ApplyDate Else OriginalApplyDate End),\r\n              ApplyDate = @ApplyDate,\r\n              BusinessDay=@BusinessDay\r\n           WHERE\r\n              EntityID = @EntityID  AND\r\n              ApplyDate >= @SearchStartDate AND\r\n              ApplyDate <= @SearchEndDate\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));
				
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateTransactionStockAdjustApplyDate
		/// <summary>
		/// Standalone form of the stock adjust move.
		/// </summary>
		public static int PerformUpdateTransactionStockAdjustApplyDate(long entityID, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, DateTime businessDay)
		{
			return PerformUpdateTransactionStockAdjustApplyDate(entityID, applyDate, searchStartDate, searchEndDate, businessDay, null);
		}
		#endregion
	
		#region PerformUpdateTransactionTransferApplyDate
		/// <summary>
		/// Runs two UPDATE statements in one batch on one command, so both sides of the entity's
		/// transfers move in a single round trip.
		/// </summary>
		public static int PerformUpdateTransactionTransferApplyDate(long entityID, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate, IDbTransaction transaction)
		{
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// The first statement moves the sending side: transfers from the entity with
				// TransferDate in the window and a status in the listed pair, keeping the first
				// TransferDate. The second statement moves the receiving side: transfers to the
				// entity with ReceiveDate in the window, only in the Received status, keeping the
				// first ReceiveDate. Both sides take the same @ApplyDate. A row whose from and to
				// entity are both this entity can be changed by both statements.
				queryStatement.AppendFormat("UPDATE tbTransactionTransfer\r\n           SET \r\n              OriginalTransferDate = (Case When OriginalTransferDate is null Then TransferDate Else OriginalTransferDate End),\r\n              TransferDate  = @ApplyDate\r\n           WHERE\r\n              TransferFromEntityID = @EntityID  AND\r\n              TransferDate >= @SearchStartDate AND\r\n              TransferDate <= @SearchEndDate  AND\r\n              TransferStatus in ( 'Transfered' , 'Received' )\r\n           \r\n           UPDATE tbTransactionTransfer\r\n           SET \r\n              OriginalReceiveDate = (Case When OriginalReceiveDate is null Then ReceiveDate Else OriginalReceiveDate End),\r\n              ReceiveDate = @ApplyDate\r\n           WHERE\r\n              TransferToEntityID = @EntityID  AND\r\n              ReceiveDate >= @SearchStartDate AND\r\n              ReceiveDate <= @SearchEndDate  AND\r\n              TransferStatus = 'Received'\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				
				// The count reflects the batch as a whole and does not show how many rows came
				// from each side.
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateTransactionTransferApplyDate
		/// <summary>
		/// Standalone form of the two-sided transfer move.
		/// </summary>
		public static int PerformUpdateTransactionTransferApplyDate(long entityID, DateTime applyDate, DateTime searchStartDate, DateTime searchEndDate)
		{
			return PerformUpdateTransactionTransferApplyDate(entityID, applyDate, searchStartDate, searchEndDate, null);
		}
		#endregion
	
		#region PerformUpdateTransactionStockCountApplyDate
		/// <summary>
		/// Takes no entity or date window; the location id alone selects rows in both tables.
		/// </summary>
		public static int PerformUpdateTransactionStockCountApplyDate(long transactionStockCountLocationId, DateTime applyDate, DateTime businessDay, IDbTransaction transaction)
		{
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// The first statement moves the single location row. The second moves every
				// tbTransactionStockCount row that carries the same location id and also sets
				// BusinessDay there. Both keep the first ApplyDate in OriginalApplyDate. Because
				// they run in one batch, the location and its stock count rows end up on the same
				// ApplyDate.
				queryStatement.AppendFormat("UPDATE tbTransactionStockCountLocation\r\n           SET \r\n              OriginalApplyDate = (Case When OriginalApplyDate is null Then ApplyDate Else OriginalApplyDate End),\r\n              ApplyDate = @ApplyDate\r\n           WHERE\r\n              TransactionStockCountLocationId = @TransactionStockCountLocationId   \r\n           \r\n           UPDATE tbTransactionStockCount\r\n           SET \r\n              OriginalApplyDate = (Case When OriginalApplyDate is null Then ApplyDate Else OriginalApplyDate End),\r\n              ApplyDate = @ApplyDate,\r\n              BusinessDay=@BusinessDay\r\n           WHERE\r\n              TransactionStockCountLocationId = @TransactionStockCountLocationId\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				// One id parameter serves both statements; no search bounds are bound because the
				// SQL has none.
				command.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountLocationId", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountLocationId)));
				command.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));
				
				// Covers both statements of the batch, so it is not the count of stock count rows
				// alone.
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateTransactionStockCountApplyDate
		/// <summary>
		/// Standalone form of the location-based stock count move.
		/// </summary>
		public static int PerformUpdateTransactionStockCountApplyDate(long transactionStockCountLocationId, DateTime applyDate, DateTime businessDay)
		{
			return PerformUpdateTransactionStockCountApplyDate(transactionStockCountLocationId, applyDate, businessDay, null);
		}
		#endregion
	
		#region PerformUpdateTransactionItemBomMakeApplyDate
		/// <summary>
		/// Same pattern as the other moves, over tbTransactionItemBOMMake, with TransactionTime as
		/// both the window column and the moved value.
		/// </summary>
		public static int PerformUpdateTransactionItemBomMakeApplyDate(long entityID, DateTime transactionTime, DateTime searchStartDate, DateTime searchEndDate, IDbTransaction transaction)
		{
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// OriginalTransactionTime keeps the first TransactionTime. Rows are matched on
				// their current TransactionTime, inclusive at both ends.
				queryStatement.AppendFormat("UPDATE tbTransactionItemBOMMake\r\n           SET \r\n              OriginalTransactionTime = (Case When OriginalTransactionTime is null Then TransactionTime Else OriginalTransactionTime End),\r\n              TransactionTime = @TransactionTime\r\n           WHERE\r\n              EntityID = @EntityID  AND\r\n              TransactionTime >= @SearchStartDate AND\r\n              TransactionTime <= @SearchEndDate\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				// Bound as @TransactionTime, the name this SQL uses, instead of @ApplyDate;
				// renaming only one of the two breaks the command.
				command.Parameters.Add(DataHelper.CreateParameter("@TransactionTime", SqlDbType.DateTime, DataHelper.ParameterDbValue(transactionTime)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateTransactionItemBomMakeApplyDate
		/// <summary>
		/// Standalone form of the TransactionTime move.
		/// </summary>
		public static int PerformUpdateTransactionItemBomMakeApplyDate(long entityID, DateTime transactionTime, DateTime searchStartDate, DateTime searchEndDate)
		{
			return PerformUpdateTransactionItemBomMakeApplyDate(entityID, transactionTime, searchStartDate, searchEndDate, null);
		}
		#endregion
	
		#region PerformUpdateTransactionFulfillmentDispatchLogApplyDate
		/// <summary>
		/// Same pattern as the other moves, over tbTransactionFulfillmentDispatchLog, with
		/// DispatchDate as the moved column.
		/// </summary>
		public static int PerformUpdateTransactionFulfillmentDispatchLogApplyDate(long entityID, DateTime dispatchDate, DateTime searchStartDate, DateTime searchEndDate, IDbTransaction transaction)
		{
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// OriginalDispatchDate keeps the first DispatchDate, and the inclusive window is
				// tested against the current DispatchDate.
				queryStatement.AppendFormat("UPDATE tbTransactionFulfillmentDispatchLog\r\n           SET \r\n              OriginalDispatchDate = (Case When OriginalDispatchDate is null Then DispatchDate Else OriginalDispatchDate End),\r\n              DispatchDate = @DispatchDate\r\n           WHERE\r\n              EntityID = @EntityID  AND\r\n              DispatchDate >= @SearchStartDate AND\r\n              DispatchDate <= @SearchEndDate\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				// Bound as @DispatchDate to match the SQL text.
				command.Parameters.Add(DataHelper.CreateParameter("@DispatchDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(dispatchDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateTransactionFulfillmentDispatchLogApplyDate
		/// <summary>
		/// Standalone form of the dispatch date move.
		/// </summary>
		public static int PerformUpdateTransactionFulfillmentDispatchLogApplyDate(long entityID, DateTime dispatchDate, DateTime searchStartDate, DateTime searchEndDate)
		{
			return PerformUpdateTransactionFulfillmentDispatchLogApplyDate(entityID, dispatchDate, searchStartDate, searchEndDate, null);
		}
		#endregion
	
		#region PerformCheckReceiveLogBusinessDay_Scalar
		/// <summary>
		/// Read-only probe. Its arguments are nullable and forwarded through ParameterDbValue like
		/// the non-null ones.
		/// </summary>
		public static DateTime? PerformCheckReceiveLogBusinessDay_Scalar(long? entityID, DateTime? businessDayToCheck, DateTime? searchStartDate, DateTime? searchEndDate, IDbTransaction transaction)
		{
			// null covers both outcomes: no qualifying rows, and a failure swallowed by
			// HandleException.
			DateTime? returnValue = null;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// oldD is the entity's tbMXDay row whose CalendarDay equals the row's current
				// BusinessDay. newD is the day whose half-open window DayOpen <= ApplyDate <
				// DayClose holds the ApplyDate. A row qualifies when its ApplyDate is at or after
				// the close of its recorded day. Example: day D closes at D+1 04:00 and ApplyDate
				// is D+1 06:00, which falls inside day D+1 opening at 04:00, so the row counts and
				// adds D to the MIN. Rows with no covering newD drop out.
				queryStatement.AppendFormat("SELECT MIN(oldD.CalendarDay)\r\nFROM tbTransactionReceiveLog trl\r\nJOIN tbMXDay oldD\r\n    ON trl.BusinessDay = oldD.CalendarDay AND trl.EntityID = oldD.EntityID\r\nJOIN tbMXDay newD\r\n    ON trl.ApplyDate >= newD.DayOpen AND trl.ApplyDate < newD.DayClose AND newD.EntityID = trl.EntityID\r\nWHERE trl.EntityID = @EntityID AND trl.ApplyDate BETWEEN @SearchStartDate AND @SearchEndDate\r\nAND trl.ApplyDate >= oldD.DayClose\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@BusinessDayToCheck", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDayToCheck)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				object result = command.ExecuteScalar();
				// MIN over no rows is SQL NULL, which arrives as DBNull.Value and becomes null.
				// Otherwise the boxed DateTime is unboxed into DateTime?.
				returnValue = (result != null && result != DBNull.Value) ? (DateTime?)result : null;
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformCheckReceiveLogBusinessDay_Scalar
		/// <summary>
		/// Standalone form of the receive log probe.
		/// </summary>
		public static DateTime? PerformCheckReceiveLogBusinessDay_Scalar(long? entityID, DateTime? businessDayToCheck, DateTime? searchStartDate, DateTime? searchEndDate)
		{
			return PerformCheckReceiveLogBusinessDay_Scalar(entityID, businessDayToCheck, searchStartDate, searchEndDate, null);
		}
		#endregion
	
		#region PerformUpdateReceiveLogBusinessDay
		/// <summary>
		/// Writes each qualifying row's new BusinessDay from tbMXDay and records its previous day.
		/// </summary>
		public static int PerformUpdateReceiveLogBusinessDay(long entityID, DateTime businessDayToCheck, DateTime searchStartDate, DateTime searchEndDate, IDbTransaction transaction)
		{
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// Uses the same FROM, JOINs and WHERE as the receive log probe, so it changes the
				// rows that probe finds. OriginalBusinessDay is overwritten on every run, not only
				// when null. Afterwards BusinessDay is newD, whose DayClose is later than
				// ApplyDate, so the row no longer passes ApplyDate >= oldD.DayClose. A second run
				// with the same window therefore changes 0 rows. In the example above the row goes
				// from D to D+1 and records D.
				queryStatement.AppendFormat("UPDATE trl\r\nSET trl.OriginalBusinessDay = oldD.CalendarDay,\r\n    trl.BusinessDay = newD.CalendarDay\r\nFROM tbTransactionReceiveLog trl\r\nJOIN tbMXDay oldD\r\n    ON trl.BusinessDay = oldD.CalendarDay AND trl.EntityID = oldD.EntityID\r\nJOIN tbMXDay newD\r\n    ON trl.ApplyDate >= newD.DayOpen AND trl.ApplyDate < newD.DayClose AND newD.EntityID = trl.EntityID\r\nWHERE trl.EntityID = @EntityID AND trl.ApplyDate BETWEEN @SearchStartDate AND @SearchEndDate\r\nAND trl.ApplyDate >= oldD.DayClose\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@BusinessDayToCheck", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDayToCheck)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				
				// Number of receive log rows rebased; 0 means nothing sat past its day's close.
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateReceiveLogBusinessDay
		/// <summary>
		/// Standalone form of the receive log rebase.
		/// </summary>
		public static int PerformUpdateReceiveLogBusinessDay(long entityID, DateTime businessDayToCheck, DateTime searchStartDate, DateTime searchEndDate)
		{
			return PerformUpdateReceiveLogBusinessDay(entityID, businessDayToCheck, searchStartDate, searchEndDate, null);
		}
		#endregion
	
		#region PerformCheckTransactionStockAdjustBusinessDay_Scalar
		/// <summary>
		/// Same probe as the receive log one, over tbTransactionStockAdjust.
		/// </summary>
		public static DateTime? PerformCheckTransactionStockAdjustBusinessDay_Scalar(long? entityID, DateTime? businessDayToCheck, DateTime? searchStartDate, DateTime? searchEndDate, IDbTransaction transaction)
		{
			DateTime? returnValue = null;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// Each row's current day is judged by that day's DayClose, not by its CalendarDay.
				// An ApplyDate late on the calendar day can still belong to the recorded day if
				// that day closes after midnight.
				queryStatement.AppendFormat("SELECT MIN(oldD.CalendarDay)\r\nFROM tbTransactionStockAdjust tsa\r\nJOIN tbMXDay oldD\r\n    ON tsa.BusinessDay = oldD.CalendarDay AND tsa.EntityID = oldD.EntityID\r\nJOIN tbMXDay newD\r\n    ON tsa.ApplyDate >= newD.DayOpen AND tsa.ApplyDate < newD.DayClose AND newD.EntityID = tsa.EntityID\r\nWHERE tsa.EntityID = @EntityID AND tsa.ApplyDate BETWEEN @SearchStartDate AND @SearchEndDate\r\nAND tsa.ApplyDate >= oldD.DayClose\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@BusinessDayToCheck", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDayToCheck)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				object result = command.ExecuteScalar();
				// Empty result maps to null exactly as in the receive log probe.
				returnValue = (result != null && result != DBNull.Value) ? (DateTime?)result : null;
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformCheckTransactionStockAdjustBusinessDay_Scalar
		/// <summary>
		/// Standalone form of the stock adjust probe.
		/// </summary>
		public static DateTime? PerformCheckTransactionStockAdjustBusinessDay_Scalar(long? entityID, DateTime? businessDayToCheck, DateTime? searchStartDate, DateTime? searchEndDate)
		{
			return PerformCheckTransactionStockAdjustBusinessDay_Scalar(entityID, businessDayToCheck, searchStartDate, searchEndDate, null);
		}
		#endregion
	
		#region PerformUpdateTransactionStockAdjustBusinessDay
		/// <summary>
		/// Rebases stock adjust business days. The probe with the same window shows beforehand
		/// whether any rows qualify.
		/// </summary>
		public static int PerformUpdateTransactionStockAdjustBusinessDay(long entityID, DateTime businessDayToCheck, DateTime searchStartDate, DateTime searchEndDate, IDbTransaction transaction)
		{
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// Unlike the stock adjust apply date move, which stamps one given business day,
				// this derives each row's day from its own ApplyDate. Rows in one window can
				// therefore land on different days.
				queryStatement.AppendFormat("UPDATE tsa\r\nSET tsa.OriginalBusinessDay = oldD.CalendarDay,\r\n    tsa.BusinessDay = newD.CalendarDay\r\nFROM tbTransactionStockAdjust tsa\r\nJOIN tbMXDay oldD\r\n    ON tsa.BusinessDay = oldD.CalendarDay AND tsa.EntityID = oldD.EntityID\r\nJOIN tbMXDay newD\r\n    ON tsa.ApplyDate >= newD.DayOpen AND tsa.ApplyDate < newD.DayClose AND newD.EntityID = tsa.EntityID\r\nWHERE tsa.EntityID = @EntityID AND tsa.ApplyDate BETWEEN @SearchStartDate AND @SearchEndDate\r\nAND tsa.ApplyDate >= oldD.DayClose\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@BusinessDayToCheck", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDayToCheck)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateTransactionStockAdjustBusinessDay
		/// <summary>
		/// Standalone form of the stock adjust rebase.
		/// </summary>
		public static int PerformUpdateTransactionStockAdjustBusinessDay(long entityID, DateTime businessDayToCheck, DateTime searchStartDate, DateTime searchEndDate)
		{
			return PerformUpdateTransactionStockAdjustBusinessDay(entityID, businessDayToCheck, searchStartDate, searchEndDate, null);
		}
		#endregion
	
		#region PerformCheckTransactionStockCountBusinessDay_Scalar
		/// <summary>
		/// Same probe over tbTransactionStockCount; qualifying rows are those the stock count
		/// rebase would change.
		/// </summary>
		public static DateTime? PerformCheckTransactionStockCountBusinessDay_Scalar(long? entityID, DateTime? businessDayToCheck, DateTime? searchStartDate, DateTime? searchEndDate, IDbTransaction transaction)
		{
			DateTime? returnValue = null;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// MIN picks the earliest old day when several rows with different recorded days
				// qualify. Rows on days D and D+2 both past their closes return D.
				queryStatement.AppendFormat("SELECT Min(oldD.CalendarDay)\r\nFROM tbTransactionStockCount tsc\r\nJOIN tbMXDay oldD\r\n    ON tsc.BusinessDay = oldD.CalendarDay AND tsc.EntityID = oldD.EntityID\r\nJOIN tbMXDay newD\r\n    ON tsc.ApplyDate >= newD.DayOpen AND tsc.ApplyDate < newD.DayClose AND newD.EntityID = tsc.EntityID\r\nWHERE tsc.EntityID = @EntityID AND tsc.ApplyDate BETWEEN @SearchStartDate AND @SearchEndDate\r\nAND tsc.ApplyDate >= oldD.DayClose\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@BusinessDayToCheck", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDayToCheck)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				object result = command.ExecuteScalar();
				// DBNull from an empty MIN becomes null; any date returned is an old business day,
				// not a new one.
				returnValue = (result != null && result != DBNull.Value) ? (DateTime?)result : null;
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformCheckTransactionStockCountBusinessDay_Scalar
		/// <summary>
		/// Standalone form of the stock count probe.
		/// </summary>
		public static DateTime? PerformCheckTransactionStockCountBusinessDay_Scalar(long? entityID, DateTime? businessDayToCheck, DateTime? searchStartDate, DateTime? searchEndDate)
		{
			return PerformCheckTransactionStockCountBusinessDay_Scalar(entityID, businessDayToCheck, searchStartDate, searchEndDate, null);
		}
		#endregion
	
		#region PerformUpdateTransactionStockCountBusinessDay
		/// <summary>
		/// Rebases stock count business days with the same day lookup as the other two rebases.
		/// </summary>
		public static int PerformUpdateTransactionStockCountBusinessDay(long entityID, DateTime businessDayToCheck, DateTime searchStartDate, DateTime searchEndDate, IDbTransaction transaction)
		{
			int returnValue = 0;
			IDbConnection connection = null;
			
			try
			{
				if (transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
				
				StringBuilder queryStatement = new StringBuilder();
				// Acts on tbTransactionStockCount only; tbTransactionStockCountLocation is not
				// touched here. Rerunning with the same window changes nothing, for the same
				// reason as the receive log rebase.
				queryStatement.AppendFormat("UPDATE tsc\r\nSET tsc.OriginalBusinessDay = oldD.CalendarDay,\r\n    tsc.BusinessDay = newD.CalendarDay\r\nFROM tbTransactionStockCount tsc\r\nJOIN tbMXDay oldD\r\n    ON tsc.BusinessDay = oldD.CalendarDay AND tsc.EntityID = oldD.EntityID\r\nJOIN tbMXDay newD\r\n    ON tsc.ApplyDate >= newD.DayOpen AND tsc.ApplyDate < newD.DayClose AND newD.EntityID = tsc.EntityID\r\nWHERE tsc.EntityID = @EntityID AND tsc.ApplyDate BETWEEN @SearchStartDate AND @SearchEndDate\r\nAND tsc.ApplyDate >= oldD.DayClose\r\n");
				
					
				IDbCommand command = DataHelper.CreateCommand(queryStatement.ToString(), connection, CommandType.Text, transaction);
					
				command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				command.Parameters.Add(DataHelper.CreateParameter("@BusinessDayToCheck", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDayToCheck)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchStartDate)));
				command.Parameters.Add(DataHelper.CreateParameter("@SearchEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(searchEndDate)));
				
				returnValue = command.ExecuteNonQuery();
				
				command.Dispose();
			}
			catch (Exception ex)
			{
				if (DataHelper.HandleException(ex))
				{
					throw;
				}
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
			}
			
			return returnValue;
		}
		#endregion
	
		#region PerformUpdateTransactionStockCountBusinessDay
		/// <summary>
		/// Standalone form of the stock count rebase.
		/// </summary>
		public static int PerformUpdateTransactionStockCountBusinessDay(long entityID, DateTime businessDayToCheck, DateTime searchStartDate, DateTime searchEndDate)
		{
			return PerformUpdateTransactionStockCountBusinessDay(entityID, businessDayToCheck, searchStartDate, searchEndDate, null);
		}
		#endregion
		
	}
}
