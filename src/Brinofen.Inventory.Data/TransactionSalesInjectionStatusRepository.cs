/*
 * Reads and writes rows of tbSalesInjectionStatus and creates sign-reversed copies of
 * tbTransactionSummary and tbTransactionSalesItem rows, using ADO.NET commands built by
 * DataHelper. The instance methods serve ITransactionSalesInjectionStatusRepository and IDao and
 * hand the work to public static methods. Most static methods come in pairs: one takes an
 * IDbTransaction, and a shorter overload passes null for it. With null, a method opens its own
 * connection and closes it afterwards, or for readers when the reader is closed; with a
 * transaction it runs on transaction.Connection and leaves that connection open. Exceptions go to
 * DataHelper.HandleException, which decides whether they are rethrown; if not, the method returns
 * 0 or null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using StructureMap;
using Brinofen.Common.Data;
using Brinofen.Inventory.Data.Interfaces;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data
{
	/// <summary>
	/// Holds no fields, so an instance carries no state between calls. Every instance method can be
	/// called in any order, and all data lives in the database.
	/// </summary>
	public class TransactionSalesInjectionStatusRepository: ITransactionSalesInjectionStatusRepository, IDao<TransactionSalesInjectionStatus, TransactionSalesInjectionStatusList, long?>
	{
		/// <summary>
		/// Builds the list straight from the open reader, with no transaction. The query keeps only
		/// rows whose TargetEntityId equals entityId and whose TargetDate matches targetDate after
		/// both are passed through dbo.fn_DateOnly.
		/// </summary>
		public TransactionSalesInjectionStatusList GetSalesInjectionByEntityAndDate(long entityId, DateTime targetDate)
		{
			return new TransactionSalesInjectionStatusList(GetSalesInjectionByEntityAndDate_Reader(entityId, targetDate));
		}

		/// <summary>
		/// Uses the guarded two-argument update, so a row whose Status is already 30 is left alone
		/// and the method returns 0 for it instead of 1.
		/// </summary>
		public int SetSalesInjectionStatus(long salesInjectionStatusId, short status)
		{
			return UpdateSalesInjectionStatus(salesInjectionStatusId, status);
		}

		/// <summary>
		/// Goes through Save, so the choice between insert and update depends on
		/// SalesInjectionStatusId. An entity that already carries an id is updated, not inserted.
		/// After a real insert, the new key is written back onto the passed entity.
		/// </summary>
		public int InsertSalesInjectionStatus(TransactionSalesInjectionStatus transactionSalesInjectionStatus)
		{
			return Save(transactionSalesInjectionStatus);
		}

		/// <summary>
		/// Inserts a negated copy of the given summary row under transactionVersion and returns the
		/// new row's identity. The decimal from the scalar becomes a long, so 1234m becomes 1234.
		/// It runs on the given transaction, so the copy commits or rolls back with the caller's
		/// other work.
		/// </summary>
		public long ReverseTransactionSummaryRecord(long originalTransactionSummaryId, int transactionVersion, IDbTransaction transaction)
		{
			return Convert.ToInt64(ReverseTransactionSummary_Scalar(originalTransactionSummaryId, transactionVersion, transaction));
		}

		/// <summary>
		/// Copies one sales item as a negated row that points at newTransactionSummaryId, for
		/// example the id returned by ReverseTransactionSummaryRecord. It returns the new item's
		/// identity as a long. Passing the same transaction as the summary reversal keeps the
		/// summary and its items in one unit of work.
		/// </summary>
		public long ReverseTransactionSalesItemRecord(long originalTransactionSalesItemId, long newTransactionSummaryId, IDbTransaction transaction)
		{
			return Convert.ToInt64(ReverseTransactionSalesItem_Scalar(originalTransactionSalesItemId, newTransactionSummaryId, transaction));
		}

		/// <summary>
		/// Runs the same single-row lookup as GetById. The using block disposes the reader, which
		/// closes the connection opened for it because no transaction is passed. Only the first row
		/// is read.
		/// </summary>
		public TransactionSalesInjectionStatus GetSalesInjectionStatus(long salesInjectionStatusId)
		{
			using (IDataReader reader = SelectSalesInjectionStatus_Reader(salesInjectionStatusId))
			{
				if (reader.Read())
				{
					return new TransactionSalesInjectionStatus(reader);
				}
			}
			// Reached when the key matches no row.
			return null;
		}


		#region Generated Code

		/// <summary>
		/// Returns an open reader that the caller must dispose. Without a transaction, disposing it
		/// is also what closes the connection opened here.
		/// </summary>
		public static IDataReader GetSalesInjectionByEntityAndDate_Reader(Nullable<Int64> entityID , Nullable<DateTime> targetDate , IDbTransaction transaction)
		{
		IDbConnection conn = null;
		try
		{
			// A null transaction means this call owns a fresh connection. Otherwise the command
			// must use the transaction's own connection, because a command enlisted in a
			// transaction has to share its connection.
			if (transaction == null)
			{
				conn = DataHelper.CreateDbConnection();
				conn.Open();
			}
			else
			{
				conn = transaction.Connection;
			}
			// The table is read WITH (NOLOCK), so rows being written by other, uncommitted
			// transactions can appear in the result. Both sides of the date test go through
			// dbo.fn_DateOnly before being compared.
			IDbCommand cmd = DataHelper.CreateCommand(
               "SELECT [SalesInjectionStatusId]\r\n" +
               "                  ,[SourceEntityId]\r\n" +
               "                  ,[SourceDate]\r\n" +
               "                  ,[TargetEntityId]\r\n" +
               "                  ,[TargetDate]\r\n" +
               "                  ,[TargetSaleAmount]\r\n" +
               "                  ,[DeleteTargetDay]\r\n" +
               "                  ,[ConsumeInventoryItem]\r\n" +
               "                  ,[Status]\r\n" +
               "                  ,[UserId]\r\n" +
               "                  ,[SalesInjectedDate]\r\n" +
               "            FROM [dbo].[tbSalesInjectionStatus] with (Nolock)   \r\n" +
               "            WHERE  \r\n" +
               "              TargetEntityId = @EntityID \r\n" +
               "              AND dbo.fn_DateOnly(TargetDate) = dbo.fn_DateOnly(@TargetDate)\r\n" ,
               conn, CommandType.Text,transaction);
				// DataHelper.ParameterDbValue turns each nullable argument into the value handed
				// to the parameter.
				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@TargetDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(targetDate)));
				// CloseConnection ties the self-opened connection to the reader's lifetime. With a
				// caller's transaction, Default leaves the shared connection open after the reader
				// closes.
				CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				// The raw reader is wrapped in MxDataReader before it is returned.
				return new MxDataReader(cmd.ExecuteReader(behavior));
			}
			catch (Exception exc)
			{
				// On failure, only a connection this method opened is closed here. A transaction's
				// connection belongs to the caller and stays open.
				if (transaction == null)
					DataHelper.CloseConnection(conn);
				// HandleException decides whether to rethrow. If it returns false, the error is
				// swallowed and execution falls through to return null.
				if (DataHelper.HandleException(exc))
					throw;
			}
			// Reached only when an exception was swallowed, so callers can get null instead of a
			// reader.
			return null;
		}
		/// <summary>
		/// Runs the date query without a transaction, so it opens and owns its own connection.
		/// </summary>
		public static IDataReader GetSalesInjectionByEntityAndDate_Reader(Nullable<Int64> entityID , Nullable<DateTime> targetDate )
		{
			return GetSalesInjectionByEntityAndDate_Reader(entityID , targetDate , null);
		}
		/// <summary>
		/// Sets only the Status column and returns the number of rows changed: 1 on success, 0 when
		/// the id does not exist or the row's Status is 30. For example, a row at status 10 moved
		/// to 20 gives 1, while a row at 30 gives 0 whatever status is asked for.
		/// </summary>
		public static Int32 UpdateSalesInjectionStatus(Int64 salesInjectionStatusId , Int16 status , IDbTransaction transaction)
		{
			int result = 0; 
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
			// The Status <> 30 filter freezes rows at 30. Under SQL's three-valued logic, a row
			// whose Status is NULL also fails this test and is not updated.
			IDbCommand cmd = DataHelper.CreateCommand(
               "UPDATE tbSalesInjectionStatus\r\n" +
               "                SET Status=@Status\r\n" +
               "                WHERE SalesInjectionStatusId=@SalesInjectionStatusId\r\n" +
               "                AND Status <> 30\r\n" ,
				conn, CommandType.Text,transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@SalesInjectionStatusId", SqlDbType.BigInt, DataHelper.ParameterDbValue(salesInjectionStatusId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@Status", SqlDbType.SmallInt, DataHelper.ParameterDbValue(status)));
				// ExecuteNonQuery reports the rows that matched the UPDATE, and that count becomes
				// the return value.
				result = cmd.ExecuteNonQuery();
			cmd.Dispose();
			}
			catch(Exception exc)
			{
			// If HandleException does not ask for a rethrow, result stays 0, which callers cannot
			// tell apart from a row that did not match.
			if (DataHelper.HandleException(exc))
				throw;
			}
			finally
			{
			// The finally block runs on success and on failure alike, but closes only a
			// self-opened connection.
			if (transaction == null)
			{
				DataHelper.CloseConnection(conn);
			}
			}
			return result;
		}

		/// <summary>
		/// Runs the guarded status update without a transaction, so it opens its own connection.
		/// </summary>
		public static Int32 UpdateSalesInjectionStatus(Int64 salesInjectionStatusId , Int16 status )
		{
			return UpdateSalesInjectionStatus(salesInjectionStatusId , status , null);
		}


		/// <summary>
		/// Copies one tbTransactionSummary row back into the same table and returns the new
		/// identity. The monetary and count-of-value columns are multiplied by -1; for example,
		/// Sales_Incl_GST_INCL 55.00 becomes -55.00 and GSTAmount 5.00 becomes -5.00.
		/// </summary>
		public static decimal ReverseTransactionSummary_Scalar(Int64 transactionSummaryId, int transactionVersion, IDbTransaction transaction)
		{
			decimal result = 0.0m;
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
				// Only Sales_Incl_GST_INCL, Sales_Excl_GST_INCL, GSTAmount, Discount, Compliment,
				// Free, Waste, Sales_Incl_GST_EXCL and Sales_Excl_GST_EXCL are negated. Rounding,
				// SalesItemCount, NoOfCovers, TransactionCount and the dates are copied unchanged,
				// and TransactionVersion takes the passed value instead of the source's. The
				// trailing SELECT @@IDENTITY makes the batch's scalar result the identity value.
				IDbCommand cmd = DataHelper.CreateCommand(
					"INSERT INTO tbTransactionSummary ([EntityID]\r\n" +
					"                   ,[EntityTypeID]\r\n" +
					"                   ,[OwnerEntityID]\r\n" +
					"                   ,[FiscalYear]\r\n" +
					"                   ,[StartDate]\r\n" +
					"                   ,[EndDate]\r\n" +
					"                   ,[PeriodNo]\r\n" +
					"                   ,[SalesItemCount]\r\n" +
					"                   ,[Sales_Incl_GST_INCL]\r\n" +
					"                   ,[Sales_Excl_GST_INCL]\r\n" +
					"                   ,[GSTAmount]\r\n" +
					"                   ,[TransactionDate]\r\n" +
					"                   ,[Discount]\r\n" +
					"                   ,[Compliment]\r\n" +
					"                   ,[Free]\r\n" +
					"                   ,[Waste]\r\n" +
					"                   ,[Rounding]\r\n" +
					"                   ,[MonthName]\r\n" +
					"                   ,[POSTransactionID]\r\n" +
					"                   ,[ClerkIDName]\r\n" +
					"                   ,[RegisterNumber]\r\n" +
					"                   ,[DateAdded]\r\n" +
					"                   ,[PollPOSID]\r\n" +
					"                   ,[CustomerInformationID]\r\n" +
					"                   ,[RewardsSchemeID]\r\n" +
					"                   ,[ProcessComplete]\r\n" +
					"                   ,[ProcessCompleteDate]\r\n" +
					"                   ,[Sales_Incl_GST_EXCL]\r\n" +
					"                   ,[Sales_Excl_GST_EXCL]\r\n" +
					"                   ,[NoOfCovers]\r\n" +
					"                   ,[ProcessLoyalty]\r\n" +
					"                   ,[ProcessLoyaltyDate]\r\n" +
					"                   ,[OtherInfo1]\r\n" +
					"                   ,[CurrentDayNumber]\r\n" +
					"                   ,[CurrentShiftNumber]\r\n" +
					"                   ,[OtherInfo2]\r\n" +
					"                   ,[OtherInfo3]\r\n" +
					"                   ,[InOutDel]\r\n" +
					"                   ,[ServiceTime1]\r\n" +
					"                   ,[ServiceTime2]\r\n" +
					"                   ,[ServiceTime3]\r\n" +
					"                   ,[CountAsTransaction]\r\n" +
					"                   ,[TransactionCount]\r\n" +
					"                   ,[BusinessDay]\r\n" +
					"                   ,[RevenueCentreID]\r\n" +
					"                   ,[BasketID]\r\n" +
					"                   ,[NonSales]\r\n" +
					"                   ,[TaxExempt]\r\n" +
					"                   ,[ClerkID]\r\n" +
					"                   ,[AdjustmentReasonID]\r\n" +
					"                   ,[TransactionVersion])\r\n" +
					"                SELECT [EntityID]\r\n" +
					"                      ,[EntityTypeID]\r\n" +
					"                      ,[OwnerEntityID]\r\n" +
					"                      ,[FiscalYear]\r\n" +
					"                      ,[StartDate]\r\n" +
					"                      ,[EndDate]\r\n" +
					"                      ,[PeriodNo]\r\n" +
					"                      ,[SalesItemCount]\r\n" +
					"                      ,[Sales_Incl_GST_INCL] * -1\r\n" +
					"                      ,[Sales_Excl_GST_INCL] * -1\r\n" +
					"                      ,[GSTAmount] * -1\r\n" +
					"                      ,[TransactionDate]\r\n" +
					"                      ,[Discount]  * -1\r\n" +
					"                      ,[Compliment]  * -1\r\n" +
					"                      ,[Free] * -1\r\n" +
					"                      ,[Waste] * -1\r\n" +
					"                      ,[Rounding]\r\n" +
					"                      ,[MonthName]\r\n" +
					"                      ,[POSTransactionID]\r\n" +
					"                      ,[ClerkIDName]\r\n" +
					"                      ,[RegisterNumber]\r\n" +
					"                      ,[DateAdded]\r\n" +
					"                      ,[PollPOSID]\r\n" +
					"                      ,[CustomerInformationID]\r\n" +
					"                      ,[RewardsSchemeID]\r\n" +
					"                      ,[ProcessComplete]\r\n" +
					"                      ,[ProcessCompleteDate]\r\n" +
					"                      ,[Sales_Incl_GST_EXCL] * -1\r\n" +
					"                      ,[Sales_Excl_GST_EXCL] * -1\r\n" +
					"                      ,[NoOfCovers]\r\n" +
					"                      ,[ProcessLoyalty]\r\n" +
					"                      ,[ProcessLoyaltyDate]\r\n" +
					"                      ,[OtherInfo1]\r\n" +
					"                      ,[CurrentDayNumber]\r\n" +
					"                      ,[CurrentShiftNumber]\r\n" +
					"                      ,[OtherInfo2]\r\n" +
					"                      ,[OtherInfo3]\r\n" +
					"                      ,[InOutDel]\r\n" +
					"                      ,[ServiceTime1]\r\n" +
					"                      ,[ServiceTime2]\r\n" +
					"                      ,[ServiceTime3]\r\n" +
					"                      ,[CountAsTransaction]\r\n" +
					"                      ,[TransactionCount]\r\n" +
					"                      ,[BusinessDay]\r\n" +
					"                      ,[RevenueCentreID]\r\n" +
					"                      ,[BasketID]\r\n" +
					"                      ,[NonSales]\r\n" +
					"                      ,[TaxExempt]\r\n" +
					"                      ,[ClerkID]\r\n" +
					"                      ,[AdjustmentReasonID]\r\n" +
					"                      ,@TransactionVersion\r\n" +
					"                  FROM [dbo].[tbTransactionSummary] (nolock)\r\n" +
					"                  WHERE TransactionSummaryID=@TransactionSummaryId\r\n" +
					"                  SELECT @@IDENTITY\r\n",
					conn, CommandType.Text,transaction);
				// The source row is chosen by TransactionSummaryID. If no row matches, the
				// INSERT...SELECT inserts nothing.
				cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionSummaryId", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionSummaryId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionVersion", SqlDbType.Int, DataHelper.ParameterDbValue(transactionVersion)));
				// ExecuteScalar returns the first column of the first result that has rows, which
				// here is the SELECT @@IDENTITY value.
				object val = cmd.ExecuteScalar();
				// In SQL Server, @@IDENTITY is typed numeric, which arrives as a decimal and is
				// unboxed directly. A null or DBNull result becomes 0.
				result = val == null || val == DBNull.Value ? 0.0m : (decimal)val;
			}
			catch (Exception exc)
			{
				if (DataHelper.HandleException(exc))
					throw;
			}
			finally
			{
				// Releases only a connection opened by this call; with a transaction, the
				// connection stays open for the caller's next command.
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			// Holds the new summary id, or 0 if the scalar was empty or an exception was
			// swallowed.
			return result;
		}
		/// <summary>
		/// Calls an overloaded ReverseTransactionSummary_Scalar(id,ver,null) to create an connection locally
		/// </summary>
		/// <param name="transactionSummaryId"></param>
		/// <param name="transactionVersion"></param>
		/// <returns></returns>
		public static decimal ReverseTransactionSummary_Scalar(Int64 transactionSummaryId, int transactionVersion)
		{
			// Without a transaction, the reversed row is committed on its own as soon as the
			// statement finishes.
			return ReverseTransactionSummary_Scalar(transactionSummaryId, transactionVersion, null);
		}

		/// <summary>
		/// Copies one tbTransactionSalesItem row and returns the new row's identity. Quantity,
		/// Sales_Incl_GST, Sales_Excl_GST and GSTRate are multiplied by -1, so a line of quantity 2
		/// at 11.00 with GSTRate 10 becomes -2, -11.00 and -10.
		/// </summary>
		public static decimal ReverseTransactionSalesItem_Scalar(Int64 oldTransactionSalesItemId, Int64 newTransactionSummaryId, IDbTransaction transaction)
		{
			decimal result = 0.0m;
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
				// In the column list, SystemTransactionID lines up with @NewTransactionSummaryId
				// in the SELECT list, so the copy points at the given summary id instead of the
				// source's. Every other column is copied as it is, apart from the four negated
				// ones.
				IDbCommand cmd = DataHelper.CreateCommand(
					"INSERT INTO [dbo].[tbTransactionSalesItem]\r\n" +
					"                               ([EntityID]\r\n" +
					"                               ,[EntityTypeID]\r\n" +
					"                               ,[OwnerEntityID]\r\n" +
					"                               ,[FiscalYear]\r\n" +
					"                               ,[StartDate]\r\n" +
					"                               ,[EndDate]\r\n" +
					"                               ,[PeriodNo]\r\n" +
					"                               ,[SalesItemID]\r\n" +
					"                               ,[Quantity]\r\n" +
					"                               ,[Sales_Incl_GST]\r\n" +
					"                               ,[Sales_Excl_GST]\r\n" +
					"                               ,[GSTRate]\r\n" +
					"                               ,[ApplyGST]\r\n" +
					"                               ,[TransactionTime]\r\n" +
					"                               ,[Status]\r\n" +
					"                               ,[InventoryUpdate]\r\n" +
					"                               ,[InventoryUpdateDate]\r\n" +
					"                               ,[SalesItemType]\r\n" +
					"                               ,[InventoryLink]\r\n" +
					"                               ,[InventoryLinkID]\r\n" +
					"                               ,[CategorySalesUpdate]\r\n" +
					"                               ,[CategorySalesUpdateDate]\r\n" +
					"                               ,[ItemSalesCategoryID]\r\n" +
					"                               ,[VarianceUpdate]\r\n" +
					"                               ,[VarianceUpdateDate]\r\n" +
					"                               ,[MonthName]\r\n" +
					"                               ,[POSTransactionID]\r\n" +
					"                               ,[ClerkIDName]\r\n" +
					"                               ,[RegisterNumber]\r\n" +
					"                               ,[SalesGeneralUpdate]\r\n" +
					"                               ,[SalesGeneralUpdateDate]\r\n" +
					"                               ,[ItemsPerSaleUpdate]\r\n" +
					"                               ,[ItemsPerSaleUpdateDate]\r\n" +
					"                               ,[SystemTransactionID]\r\n" +
					"                               ,[OtherInfo1]\r\n" +
					"                               ,[CurrentDayNumber]\r\n" +
					"                               ,[CurrentShiftNumber]\r\n" +
					"                               ,[OtherInfo2]\r\n" +
					"                               ,[OtherInfo3]\r\n" +
					"                               ,[InOutDel]\r\n" +
					"                               ,[SalesCost]\r\n" +
					"                               ,[BusinessDay]\r\n" +
					"                               ,[RevenueCentreID]\r\n" +
					"                               ,[SequenceNo]\r\n" +
					"                               ,[LocationNumber]\r\n" +
					"                               ,[TaxCodeID]\r\n" +
					"                               ,[InventoryProcessed])\r\n" +
					"                    SELECT     [EntityID]\r\n" +
					"                              ,[EntityTypeID]\r\n" +
					"                              ,[OwnerEntityID]\r\n" +
					"                              ,[FiscalYear]\r\n" +
					"                              ,[StartDate]\r\n" +
					"                              ,[EndDate]\r\n" +
					"                              ,[PeriodNo]\r\n" +
					"                              ,[SalesItemID]\r\n" +
					"                              ,[Quantity] * -1\r\n" +
					"                              ,[Sales_Incl_GST] * -1\r\n" +
					"                              ,[Sales_Excl_GST] * -1\r\n" +
					"                              ,[GSTRate] * -1\r\n" +
					"                              ,[ApplyGST]\r\n" +
					"                              ,[TransactionTime]\r\n" +
					"                              ,[Status]\r\n" +
					"                              ,[InventoryUpdate]\r\n" +
					"                              ,[InventoryUpdateDate]\r\n" +

					"                              ,[SalesItemType]\r\n" +
					"                              ,[InventoryLink]\r\n" +
					"                              ,[InventoryLinkID]\r\n" +
					"                              ,[CategorySalesUpdate]\r\n" +
					"                              ,[CategorySalesUpdateDate]\r\n" +
					"                              ,[ItemSalesCategoryID]\r\n" +
					"                              ,[VarianceUpdate]\r\n" +
					"                              ,[VarianceUpdateDate]\r\n" +
					"                              ,[MonthName]\r\n" +
					"                              ,[POSTransactionID]\r\n" +
					"                              ,[ClerkIDName]\r\n" +
					"                              ,[RegisterNumber]\r\n" +
					"                              ,[SalesGeneralUpdate]\r\n" +
					"                              ,[SalesGeneralUpdateDate]\r\n" +
					"                              ,[ItemsPerSaleUpdate]\r\n" +
					"                              ,[ItemsPerSaleUpdateDate]\r\n" +
					"                              ,@NewTransactionSummaryId\r\n" +
					"                              ,[OtherInfo1]\r\n" +
					"                              ,[CurrentDayNumber]\r\n" +
					"                              ,[CurrentShiftNumber]\r\n" +
					"                              ,[OtherInfo2]\r\n" +
					"                              ,[OtherInfo3]\r\n" +
					"                              ,[InOutDel]\r\n" +
					"                              ,[SalesCost]\r\n" +
					"                              ,[BusinessDay]\r\n" +
					"                              ,[RevenueCentreID]\r\n" +
					"                              ,[SequenceNo]\r\n" +
					"                              ,[LocationNumber]\r\n" +
					"                              ,[TaxCodeID]\r\n" +
					"                              ,[InventoryProcessed]\r\n" +
					"                          FROM [dbo].[tbTransactionSalesItem] (nolock)\r\n" +
					"                          WHERE TransactionSalesItemId=@OldTransactionSalesItemId\r\n" +
					"                 SELECT @@IDENTITY\r\n",
					conn, CommandType.Text,transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@OldTransactionSalesItemId", SqlDbType.BigInt, DataHelper.ParameterDbValue(oldTransactionSalesItemId)));
				// This value fills SystemTransactionID in the new row; it is not used to find the
				// source row.
				cmd.Parameters.Add(DataHelper.CreateParameter("@NewTransactionSummaryId", SqlDbType.BigInt, DataHelper.ParameterDbValue(newTransactionSummaryId)));
				// As in the summary reversal, the scalar is the @@IDENTITY value from the trailing
				// SELECT.
				object val = cmd.ExecuteScalar();
				// An empty result becomes 0; otherwise the numeric identity is unboxed as a
				// decimal and returned.
				result = val == null || val == DBNull.Value ? 0.0m : (decimal)val;
			}
			catch (Exception exc)
			{
				if (DataHelper.HandleException(exc))
					throw;
			}
			finally
			{
				// Closes only a connection this call opened itself.
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			return result;
		}
		/// <summary>
		/// Calls an overloaded ReverseTransactionSalesItem_Scalar(id,ver,null) to create an connection locally
		/// </summary>
		/// <param name="oldTransactionSalesItemId"></param>
		/// <param name="newTransactionSummaryId"></param>
		/// <returns></returns>
		public static decimal ReverseTransactionSalesItem_Scalar(Int64 oldTransactionSalesItemId, Int64 newTransactionSummaryId)
		{
			// Without a transaction, each reversed item commits on its own, separate from any
			// summary reversal.
			return ReverseTransactionSalesItem_Scalar(oldTransactionSalesItemId, newTransactionSummaryId, null);
		}


		/// <summary>
		/// Overwrites all ten data columns of one row, found by SalesInjectionStatusId, and returns
		/// the number of rows affected. Unlike the two-argument overload, it has no Status &lt;&gt;
		/// 30 guard. The Save path uses it for entities that already have an id.
		/// </summary>
		public static Int32 UpdateSalesInjectionStatus(
			Nullable<Int64> salesInjectionStatusId,
			Nullable<Int64> sourceEntityId,
			Nullable<DateTime> sourceDate,
			Nullable<Int64> targetEntityId,
			Nullable<DateTime> targetDate,
			Nullable<decimal> targetSaleAmount,
			Nullable<bool> deleteTargetDay,
		    Nullable<bool> consumeInventoryItem,
			Nullable<Int16> status,
			Nullable<Int64> userId,
			Nullable<DateTime> salesInjectedDate,
			IDbTransaction transaction)
		{
			int result = 0;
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
				// Every column is set from its parameter, so a null argument overwrites the stored
				// value with whatever ParameterDbValue produces for null.
				IDbCommand cmd = DataHelper.CreateCommand(
             "Update tbSalesInjectionStatus Set \r\n" +
			 "        [SourceEntityId] = @SourceEntityId,\r\n" +
			 "        [SourceDate] = @SourceDate,\r\n" +
			 "        [TargetEntityId] = @TargetEntityId,\r\n" +
			 "        [TargetDate] = @TargetDate,\r\n" +
			 "        [TargetSaleAmount] = @TargetSaleAmount,\r\n" +
			 "        [DeleteTargetDay] = @DeleteTargetDay,\r\n" +
			 "        [ConsumeInventoryItem] = @ConsumeInventoryItem,\r\n" +
			 "        [Status] = @Status,\r\n" +
			 "        [UserId] = @UserId,\r\n" +
			 "        [SalesInjectedDate] = @SalesInjectedDate\r\n" +
			 " Where \r\n" +
			 "    SalesInjectionStatusId = @SalesInjectionStatusId\r\n",
			  conn, CommandType.Text,transaction);
				// The size 8 matches the byte width of bigint, datetime and money. The Bit
				// parameters are created without a size.
				cmd.Parameters.Add(DataHelper.CreateParameter("@SalesInjectionStatusId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(salesInjectionStatusId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@SourceEntityId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(sourceEntityId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@SourceDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(sourceDate)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@TargetEntityId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(targetEntityId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@TargetDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(targetDate)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@TargetSaleAmount", SqlDbType.Money, 8, DataHelper.ParameterDbValue(targetSaleAmount)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@DeleteTargetDay", SqlDbType.Bit, DataHelper.ParameterDbValue(deleteTargetDay)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ConsumeInventoryItem", SqlDbType.Bit, DataHelper.ParameterDbValue(consumeInventoryItem)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@Status", SqlDbType.SmallInt, 2, DataHelper.ParameterDbValue(status)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@UserId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(userId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@SalesInjectedDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(salesInjectedDate)));
				// Returns 0 when no row has the given id.
				result = cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
			catch (Exception exc)
			{
				if (DataHelper.HandleException(exc))
					throw;
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			return result;
		}

		/// <summary>
		/// Runs the full update without a transaction, so it opens and closes its own connection.
		/// </summary>
		public static Int32 UpdateSalesInjectionStatus(
			Nullable<Int64> salesInjectionStatusId,
			Nullable<Int64> sourceEntityId,
			Nullable<DateTime> sourceDate,
			Nullable<Int64> targetEntityId,
			Nullable<DateTime> targetDate,
			Nullable<decimal> targetSaleAmount,
			Nullable<bool> deleteTargetDay,
		    Nullable<bool> consumeInventoryItem,
			Nullable<Int16> status,
			Nullable<Int64> userId,
			Nullable<DateTime> salesInjectedDate)
		{
			return UpdateSalesInjectionStatus(salesInjectionStatusId,
			  sourceEntityId,
			  sourceDate,
			  targetEntityId,
			  targetDate,
			  targetSaleAmount,
			  deleteTargetDay,
			  consumeInventoryItem,
			  status,
			  userId,
			  salesInjectedDate, null);
		}

		/// <summary>
		/// Inserts one row, returns the rows-inserted count, and passes the generated key back
		/// through salesInjectionStatusId. The caller supplies every column except the key.
		/// </summary>
		public static Int32 InsertSalesInjectionStatus(out Nullable<Int64> salesInjectionStatusId,
			Nullable<Int64> sourceEntityId,
			Nullable<DateTime> sourceDate,
			Nullable<Int64> targetEntityId,
			Nullable<DateTime> targetDate,
			Nullable<decimal> targetSaleAmount,
			Nullable<bool> deleteTargetDay,
			Nullable<bool> consumeInventoryItem,
			Nullable<Int16> status,
			Nullable<Int64> userId,
			Nullable<DateTime> salesInjectedDate,
			IDbTransaction transaction)
		{
			int result = 0;
			// The out parameter must be set before any return, so it starts as null. It stays null
			// if an exception is swallowed before the key is read.
			salesInjectionStatusId = null;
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
				// The SQL text produced by DataHelper.GetIdentity("@SalesInjectionStatusId") is
				// appended after the INSERT. It pairs with the flagged parameter below and with
				// GetIdentityValue after execution.
				IDbCommand cmd = DataHelper.CreateCommand(
             "Insert into tbSalesInjectionStatus (\r\n" +
			 "    [SourceEntityId],\r\n" +
			 "    [SourceDate],\r\n" +
			 "    [TargetEntityId],\r\n" +
			 "    [TargetDate],\r\n" +
			 "    [TargetSaleAmount],\r\n" +
			 "    [DeleteTargetDay],\r\n" +
			 "    [ConsumeInventoryItem],\r\n" +
			 "    [Status],\r\n" +
			 "    [UserId],\r\n" +
			 "    [SalesInjectedDate]\r\n" +
			 ") Values (\r\n" +
			 "    @SourceEntityId,\r\n" +
			 "    @SourceDate,\r\n" +
			 "    @TargetEntityId,\r\n" +
			 "    @TargetDate,\r\n" +
			 "    @TargetSaleAmount,\r\n" +
			 "    @DeleteTargetDay,\r\n" +
			 "    @ConsumeInventoryItem,\r\n" +
			 "    @Status,\r\n" +
			 "    @UserId,\r\n" +
			 "    @SalesInjectedDate)\r\n"
			+ DataHelper.GetIdentity("@SalesInjectionStatusId"),
			  conn, CommandType.Text, transaction);
				// This parameter is created with a trailing true flag and starts from the null
				// key. The appended identity SQL and GetIdentityValue both use this same parameter
				// name.
				cmd.Parameters.Add(DataHelper.CreateParameter("@SalesInjectionStatusId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(salesInjectionStatusId), true));
				cmd.Parameters.Add(DataHelper.CreateParameter("@SourceEntityId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(sourceEntityId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@SourceDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(sourceDate)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@TargetEntityId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(targetEntityId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@TargetDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(targetDate)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@TargetSaleAmount", SqlDbType.Money, 8, DataHelper.ParameterDbValue(targetSaleAmount)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@DeleteTargetDay", SqlDbType.Bit, DataHelper.ParameterDbValue(deleteTargetDay)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ConsumeInventoryItem", SqlDbType.Bit, DataHelper.ParameterDbValue(consumeInventoryItem)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@Status", SqlDbType.SmallInt, 2, DataHelper.ParameterDbValue(status)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@UserId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(userId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@SalesInjectedDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(salesInjectedDate)));
				result = cmd.ExecuteNonQuery();
                // Reads the generated key from the command after ExecuteNonQuery. This must come
                // before cmd.Dispose and before the connection is closed in finally.
                salesInjectionStatusId = DataHelper.GetIdentityValue<long>(cmd, "@SalesInjectionStatusId");
				cmd.Dispose();
			}
			catch (Exception exc)
			{
				// A swallowed exception leaves result at 0 and the out key at null, which is how
				// Save sees a failed insert.
				if (DataHelper.HandleException(exc))
					throw;
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			// Holds the count from ExecuteNonQuery, normally 1 for a successful insert.
			return result;
		}

		/// <summary>
		/// Runs the insert without a transaction, so it opens and closes its own connection.
		/// </summary>
		public static Int32 InsertSalesInjectionStatus(out Nullable<Int64> salesInjectionStatusId,
			Nullable<Int64> sourceEntityId,
			Nullable<DateTime> sourceDate,
			Nullable<Int64> targetEntityId,
			Nullable<DateTime> targetDate,
			Nullable<decimal> targetSaleAmount,
			Nullable<bool> deleteTargetDay,
			Nullable<bool> consumeInventoryItem,
			Nullable<Int16> status,
			Nullable<Int64> userId,
			Nullable<DateTime> salesInjectedDate)
		{
			return InsertSalesInjectionStatus(out salesInjectionStatusId,
			  sourceEntityId,
			  sourceDate,
			  targetEntityId,
			  targetDate,
			  targetSaleAmount,
			  deleteTargetDay,
			  consumeInventoryItem,
			  status,
			  userId,
			  salesInjectedDate,
			  null);
		}
		/// <summary>
		/// Deletes by key and returns the number of rows removed, 1 or 0. Status is not checked, so
		/// a row at 30 is deleted like any other.
		/// </summary>
		public static Int32 DeleteSalesInjectionStatus(Nullable<Int64> salesInjectionStatusId , IDbTransaction transaction)
		{
			int result = 0;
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
				// The first literal has no line break, but the space that opens " Where" keeps the
				// table name and the keyword apart.
				IDbCommand cmd = DataHelper.CreateCommand(
             "Delete from tbSalesInjectionStatus " +
			 " Where \r\n" +
			 "    SalesInjectionStatusId = @SalesInjectionStatusId\r\n",
			  conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@SalesInjectionStatusId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(salesInjectionStatusId)));
				// Returns 0 when the key is absent, so deleting the same id twice gives 1 and then
				// 0.
				result = cmd.ExecuteNonQuery();
				cmd.Dispose();
			}
			catch (Exception exc)
			{
				if (DataHelper.HandleException(exc))
					throw;
			}
			finally
			{
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}
			return result;
		}

		/// <summary>
		/// Runs the delete without a transaction, so it opens and closes its own connection.
		/// </summary>
		public static Int32 DeleteSalesInjectionStatus(Nullable<Int64> salesInjectionStatusId)
		{
			return DeleteSalesInjectionStatus(salesInjectionStatusId, null);
		}

		/// <summary>
		/// Returns a reader over zero or one row, matched by key. The caller must dispose it, which
		/// also releases a self-opened connection.
		/// </summary>
		public static IDataReader SelectSalesInjectionStatus_Reader(Nullable<Int64> salesInjectionStatusId , IDbTransaction transaction)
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
			IDbCommand cmd = DataHelper.CreateCommand(
             "Select \r\n" +
			 "        [SalesInjectionStatusId],\r\n" +
			 "        [SourceEntityId],\r\n" +
			 "        [SourceDate],\r\n" +
			 "        [TargetEntityId],\r\n" +
			 "        [TargetDate],\r\n" +
			 "        [TargetSaleAmount],\r\n" +
			 "        [DeleteTargetDay],\r\n" +
			 "        [ConsumeInventoryItem],\r\n" +
			 "        [Status],\r\n" +
			 "        [UserId],\r\n" +
			 "        [SalesInjectedDate]\r\n" +
			 "     From tbSalesInjectionStatus \r\n" +
			 "  Where \r\n" +
			 "    SalesInjectionStatusId = @SalesInjectionStatusId\r\n",
			  conn, CommandType.Text,transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@SalesInjectionStatusId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(salesInjectionStatusId)));
				// Because of this behaviour choice, the using blocks in GetById and
				// GetSalesInjectionStatus are what close the connection.
				CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(cmd.ExecuteReader(behavior));
			}
			catch (Exception exc)
			{
				// On failure, a connection this method opened is closed here, since no reader
				// exists to close it later.
				if (transaction == null)
					DataHelper.CloseConnection(conn);
				if (DataHelper.HandleException(exc))
					throw;
			}
			// Reached only when HandleException chose not to rethrow.
			return null;
		}

		public static IDataReader SelectSalesInjectionStatus_Reader(Nullable<Int64> salesInjectionStatusId )
		{
			return SelectSalesInjectionStatus_Reader(salesInjectionStatusId , null);
		}

		/// <summary>
		/// Streams every row of tbSalesInjectionStatus with no filter or ordering, so the row order
		/// is whatever the database returns.
		/// </summary>
		public static IDataReader ListSalesInjectionStatus_Reader(IDbTransaction transaction)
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
			// Unlike the date query, this SELECT has no NOLOCK hint, so it reads under the
			// connection's normal isolation.
			IDbCommand cmd = DataHelper.CreateCommand(
             "Select \r\n" +
			 "        [SalesInjectionStatusId],\r\n" +
			 "        [SourceEntityId],\r\n" +
			 "        [SourceDate],\r\n" +
			 "        [TargetEntityId],\r\n" +
			 "        [TargetDate],\r\n" +
			 "        [TargetSaleAmount],\r\n" +
			 "        [DeleteTargetDay],\r\n" +
			 "        [ConsumeInventoryItem],\r\n" +
			 "        [Status],\r\n" +
			 "        [UserId],\r\n" +
			 "        [SalesInjectedDate]\r\n" +
			 "     From tbSalesInjectionStatus\r\n",
			  conn, CommandType.Text,transaction);
				// Same ownership rule as the other readers: a self-opened connection closes when
				// the reader closes.
				CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(cmd.ExecuteReader(behavior));
			}
			catch (Exception exc)
			{
				if (transaction == null)
					DataHelper.CloseConnection(conn);
				if (DataHelper.HandleException(exc))
					throw;
			}
			return null;
		}

		/// <summary>
		/// Lists all rows without a transaction, so the reader owns its own connection.
		/// </summary>
		public static IDataReader ListSalesInjectionStatus_Reader()
		{
			return ListSalesInjectionStatus_Reader(null);
		}
		#region IDao Members
		/// <summary>
		/// A null id is passed to the query as is; the equality test then matches no row, and the
		/// method returns null.
		/// </summary>
		public virtual TransactionSalesInjectionStatus GetById(long? id)
		{
			using (IDataReader reader = SelectSalesInjectionStatus_Reader(id))
			{
				if (reader.Read())
				{
					return new TransactionSalesInjectionStatus(reader);
				}
			}
			return null;
		}

		/// <summary>
		/// Loads every row into the list from one reader opened without a transaction.
		/// </summary>
		public virtual TransactionSalesInjectionStatusList GetAll()
		{
			return new TransactionSalesInjectionStatusList(ListSalesInjectionStatus_Reader());
		}

		/// <summary>
		/// Always throws NotSupportedException, so callers cannot search by example through this
		/// repository.
		/// </summary>
		public virtual TransactionSalesInjectionStatusList GetByExample(TransactionSalesInjectionStatus exampleInstance)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Saves outside any transaction, so the insert or update commits on its own.
		/// </summary>
		public virtual int Save(TransactionSalesInjectionStatus entity)
		{
			return Save(entity, null);
		}

		/// <summary>
		/// Returns the rows-affected count from whichever statement runs. An entity's first
		/// successful save inserts the row and fills in its id, so saving the same object again
		/// runs the full update instead of a second insert.
		/// </summary>
		public virtual int Save(TransactionSalesInjectionStatus entity, IDbTransaction trans)
		{
			int rowsAffected = 0;
			// A present key means an update. That update has no Status <> 30 guard, so Save can
			// change a row the short status update would leave alone.
			if (entity.SalesInjectionStatusId.HasValue)
			{
				rowsAffected = UpdateSalesInjectionStatus(entity.SalesInjectionStatusId, entity.SourceEntityId, entity.SourceDate, entity.TargetEntityId, entity.TargetDate, entity.TargetSaleAmount, entity.DeleteTargetDay, entity.ConsumeInventoryItem, entity.Status, entity.UserId, entity.SalesInjectedDate, trans);
			}
			else
			{
				// Receives the generated key; it stays null if the insert's exception was
				// swallowed.
				Nullable<Int64> salesInjectionStatusId;
				rowsAffected = InsertSalesInjectionStatus(out salesInjectionStatusId, entity.SourceEntityId, entity.SourceDate, entity.TargetEntityId, entity.TargetDate, entity.TargetSaleAmount, entity.DeleteTargetDay, entity.ConsumeInventoryItem, entity.Status, entity.UserId, entity.SalesInjectedDate, trans);
				// Writes the key back onto the caller's object; if the insert failed quietly, the
				// id is set to null.
				entity.SalesInjectionStatusId = salesInjectionStatusId;
			}
			return rowsAffected;
		}
		/// <summary>
		/// Deletes without a transaction; the entity object itself is left unchanged, including its
		/// id.
		/// </summary>
		public virtual int Delete(TransactionSalesInjectionStatus entity)
		{
			// Reading .Value on a Nullable with no value throws InvalidOperationException, so the
			// entity must already have an id.
			return DeleteSalesInjectionStatus(entity.SalesInjectionStatusId.Value);
		}

		#endregion
		#endregion
	}
}
