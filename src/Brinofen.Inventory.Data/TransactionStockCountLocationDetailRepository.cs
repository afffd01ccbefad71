/*
 * Reads and updates stock-count detail rows in tbTransactionStockCountLocationDetail, and creates
 * new counts together with their detail rows, by running inline SQL through DataHelper. The
 * instance methods serve the repository interface and forward to static methods. Each static
 * method comes in a pair, where the short overload passes a null transaction. With no transaction
 * a method opens its own connection and closes it when done; with one it borrows
 * transaction.Connection and leaves it open for the caller. Errors go to
 * DataHelper.HandleException, and when it says not to rethrow the method returns its default of 0
 * or null.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using Brinofen.Inventory.Data.Interfaces;
using Mx.BusinessObjects;
using System.Data;
using Mx.Common.Data;
using StructureMap;
using System.Data.SqlClient;

#endregion

namespace Brinofen.Inventory.Data
{
	/// <summary>
	/// TransactionStockCountLocationDetail Data Repository Implementation.
	/// </summary>
	public class TransactionStockCountLocationDetailRepository : ITransactionStockCountLocationDetailRepository
	{
		/// <summary>
		/// Counts one header's detail rows that still have ReadyToApply = 0, without a transaction.
		/// If nothing changes in between, this equals the number of rows
		/// ApplyZeroForNotReadyToApplyItem would change next.
		/// </summary>
		public int GetNoOfNotReadyToApplyItem(long transactionStockCountLocationID)
		{
			// Runs the count on a fresh connection that the static method opens and closes itself.
			return TransactionStockCountLocationDetailRepository.GetNoOfNotReadyToApplyItem_Scalar(transactionStockCountLocationID);
		}

		/// <summary>
		/// Marks every not-ready detail row of the header as ready with all counted and on-hand
		/// quantities set to zero, and returns how many rows changed. A second call straight after
		/// returns 0, because the WHERE clause only matches ReadyToApply = 0.
		/// </summary>
		public int ApplyZeroForNotReadyToApplyItem(long transactionStockCountLocationID)
		{
			// Runs without a transaction, so the update is committed as soon as the statement
			// finishes.
			return TransactionStockCountLocationDetailRepository.UpdateZeroForNotReadyToApplyItem(transactionStockCountLocationID);
		}
		
		/// <summary>
		/// Creates a new open count header for the entity and fills its detail rows in one SQL
		/// batch, then returns the header's new key. An empty filterItemList means no item filter,
		/// so every qualifying item at every qualifying location gets a row.
		/// </summary>
		public long InsertTransactionStockCountLocationAndDetails(long entityID, long clerkID, string clerkName, DateTime createDate, string stockCountType, string stockCountName, int countTypeID, DateTime applyDate, DateTime? applicablePeriod, bool checkAllApply, List<long> filterItemList)
		{
			// The item IDs become a table that is sent as the UDT_ListOfLong parameter; the SQL
			// reads them from its Value column.
			DataTable filteredItems = DataHelper.CreateDataTable<long>(filterItemList);
			// The key comes back as a nullable decimal read from @@Identity and is narrowed to
			// long here. Value throws InvalidOperationException when the scalar came back null,
			// for example after HandleException swallowed an error.
			return (long) TransactionStockCountLocationDetailRepository.InsertTransactionStockCountLocationAndDetails_Scalar(entityID, clerkID, clerkName, createDate, stockCountType, stockCountName, countTypeID, applyDate, applicablePeriod, checkAllApply, filteredItems).Value;
		}
		
		/// <summary>
		/// Tries every entity with every item, so 2 entities and 3 items make 6 separate calls.
		/// Each call opens and closes its own connection with no shared transaction, so rows
		/// inserted by earlier calls stay if a later one fails. The result is the sum of the
		/// per-call figures.
		/// </summary>
		public Int32 InsertNewItemsIntoOpenCounts(List<long> entityIds, List<long> itemIds)
		{
			Int32 count = 0;
			// The lambda adds into the captured local count. This works because List.ForEach runs
			// each callback synchronously on the calling thread.
			entityIds.ForEach(x => itemIds.ForEach(y => count += InsertNewItemIntoOpenCount(x, y)));
			return count;
		}
		
        /// <summary>
        /// Builds a list of one header's detail rows that are flagged for change or are ready but
        /// not yet applied. No transaction is passed, so the reader behind the list owns its
        /// connection.
        /// </summary>
        public static TransactionStockCountLocationDetailList ListChangeApplyItems(long transactionStockCountLocationID)
        {
            // The list is built straight from the reader. If the reader method returned null after
            // a swallowed error, that null reaches the list constructor.
            return new TransactionStockCountLocationDetailList(TransactionStockCountLocationDetail_ListChangeApply_Reader(transactionStockCountLocationID));
        }

		/// <summary>
		/// GetNoOfNotReadyToApplyItem_Scalar Method
		/// </summary>
		/// <param name="transactionStockCountLocationID">transactionStockCountLocationID</param>
		/// <param name="transaction">transaction</param>
		/// <returns>number of not ready to apply item</returns>
		public static int GetNoOfNotReadyToApplyItem_Scalar(long transactionStockCountLocationID, IDbTransaction transaction)
		{
			// Stays 0 when HandleException swallows an error, so a swallowed error reads the same
			// as a header with no pending rows.
			int retValue = 0;
			IDbConnection conn = null;
			try
			{
				// A connection is opened here only when no transaction is given. The finally block
				// repeats the same test, so a borrowed transaction connection is never closed by
				// this method.
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
					conn = transaction.Connection;
				// NOLOCK reads without waiting on row locks, so the count can include rows another
				// session has written but not yet committed.
				const string scalarSelectCommand =
					@"SELECT count(*)
      FROM
      tbTransactionStockCountLocationDetail (nolock)
      WHERE
      TransactionStockCountLocationID = @TransactionStockCountLocationID
      AND ReadyToApply = 0
";
				IDbCommand cmd = DataHelper.CreateCommand(scalarSelectCommand, conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter(
					"@TransactionStockCountLocationID", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountLocationID)));
				// COUNT(*) always returns one row of SQL int, even when nothing matches. For a
				// header whose rows are all ready that value is 0, so the direct cast to int fits.
				object val = cmd.ExecuteScalar();
				// Null or DBNull would also map to 0, keeping the result a plain count.
				retValue = (val == null) || (val == DBNull.Value) ? 0 : (int) val;
			}
			catch (Exception exp)
			{
				// HandleException decides whether the error propagates. When it returns false,
				// control falls through to the return below with the initial value.
				if (DataHelper.HandleException(exp))
					throw;
			}
			finally	{ if (transaction == null) DataHelper.CloseConnection(conn); }
			return retValue;
		}

		/// <summary>
		/// GetNoOfNotReadyToApplyItem_Scalar Method
		/// </summary>
		/// <returns>number of not ready to apply item</returns>
		public static int GetNoOfNotReadyToApplyItem_Scalar(long transactionStockCountLocationID)
		{
			return GetNoOfNotReadyToApplyItem_Scalar(transactionStockCountLocationID, null);
		}

		/// <summary>
		/// UpdateZeroForNotReadyToApplyItem Method
		/// </summary>
		/// <returns>number of rows affected</returns>
		public static int UpdateZeroForNotReadyToApplyItem(long transactionStockCountLocationID, IDbTransaction transaction)
		{
			// Stays 0 if the update fails and the error is swallowed.
			int retValue = 0;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
					conn = transaction.Connection;
				// Forces every pending row of the header to ready, with a zero count and all four
				// on-hand quantities at zero. Rows that were already ready keep the values entered
				// for them. Example: a header with 10 rows, 3 of them not ready, gets 3 rows
				// changed and returns 3.
				const string updateCommand =
					@"UPDATE
      tbTransactionStockCountLocationDetail
      SET
      ReadyToApply = 1,
      StockCount = 0,
      StockOnHand1 = 0,
      StockOnHand2 = 0,
      StockOnHand3 = 0,
      StockOnHand4 = 0
      WHERE
      TransactionStockCountLocationID = @TransactionStockCountLocationID
      AND ReadyToApply = 0
";
				IDbCommand cmd = DataHelper.CreateCommand(updateCommand, conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter(
					"@TransactionStockCountLocationID", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountLocationID)));	
				// This text has no SET NOCOUNT, so ExecuteNonQuery reports the number of rows the
				// UPDATE matched.
				retValue = cmd.ExecuteNonQuery();	
				cmd.Dispose();
			}
			catch (Exception exp)
			{
				if (DataHelper.HandleException(exp))
					throw;
			}
			finally	{ if (transaction == null) DataHelper.CloseConnection(conn); }
			return retValue;
		}

		/// <summary>
		/// UpdateZeroForNotReadyToApplyItem Method
		/// </summary>
		/// <returns>number of rows affected</returns>
		public static int UpdateZeroForNotReadyToApplyItem(long transactionStockCountLocationID)
		{
			// Runs on its own connection, so the change commits immediately.
			return UpdateZeroForNotReadyToApplyItem(transactionStockCountLocationID, null);
		}		

		/// <summary>
		/// ResetReadyToChange Method
		/// </summary>
		/// <returns>number of rows affected</returns>
		public static int ResetReadyToChange(long transactionStockCountLocationDetailID, IDbTransaction transaction)
		{
			int retValue = 0;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
					conn = transaction.Connection;
				// Clears the flag to NULL rather than 0. The change-apply reader tests
				// ReadyToChange = 1, so either value removes the row from that list, unless the
				// row still has Apply = 0 and ReadyToApply = 1.
				const string updateCommand =
					@"UPDATE
      tbTransactionStockCountLocationDetail
      SET
      ReadyToChange = NULL
      WHERE
      TransactionStockCountLocationDetailID = @TransactionStockCountLocationDetailID
";
				IDbCommand cmd = DataHelper.CreateCommand(updateCommand, conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter(
					"@TransactionStockCountLocationDetailID", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountLocationDetailID)));	
				// Returns 1 when the detail ID exists and 0 when it does not.
				retValue = cmd.ExecuteNonQuery();	
				cmd.Dispose();
			}
			catch (Exception exp)
			{
				if (DataHelper.HandleException(exp))
					throw;
			}
			finally	{ if (transaction == null) DataHelper.CloseConnection(conn); }
			return retValue;
		}

		/// <summary>
		/// ResetReadyToChange Method
		/// </summary>
		/// <returns>number of rows affected</returns>
		public static int ResetReadyToChange(long transactionStockCountLocationDetailID)
		{
			// Runs on its own connection, so the reset commits immediately.
			return ResetReadyToChange(transactionStockCountLocationDetailID, null);
		}		

		/// <summary>
		/// TransactionStockCountLocationDetail_ListChangeApply_Reader Method
		/// </summary>
		/// <param name="iD">iD</param>
		/// <param name="transaction">transaction</param>
		/// <returns>TransactionStockCountLocationDetailList object using an IDataReader</returns>
		public static IDataReader TransactionStockCountLocationDetail_ListChangeApply_Reader(long iD, IDbTransaction transaction)
		{
			
			// Unlike the scalar methods there is no finally block here. On success the connection
			// has to outlive this method, because the returned reader still reads from it.
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
					conn = transaction.Connection;
				// A row is picked when it is flagged ReadyToChange = 1, or when it is ready to
				// apply but not yet applied. A NULL ReadyToChange never equals 1, so rows reset by
				// ResetReadyToChange return only through the second test. SELECT * sends every
				// column, so the list built from the reader sees the table's full current column
				// set.
				const string selectCommand =
					@"Select *
      From tbTransactionStockCountLocationDetail
      Where
      TransactionStockCountLocationID = @ID
      and (ReadyToChange = 1 or ( Apply = 0 and ReadyToApply = 1))
";
				IDbCommand cmd = DataHelper.CreateCommand(selectCommand, conn, CommandType.Text, transaction);
				// @ID is the header ID, not a detail ID; all rows of that count that meet the
				// flags come back.
				cmd.Parameters.Add(DataHelper.CreateParameter("@ID", SqlDbType.BigInt, DataHelper.ParameterDbValue(iD)));
				// With its own connection the reader uses CloseConnection, so disposing the
				// returned reader also closes the connection. Inside a transaction the connection
				// stays open for the rest of that transaction.
				CommandBehavior cmdBehavior = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(cmd.ExecuteReader(cmdBehavior));
			}
			catch (Exception exp)
			{
				// On failure an owned connection is closed here, because no reader exists to close
				// it later.
				if (transaction == null)
					DataHelper.CloseConnection(conn);
				if (DataHelper.HandleException(exp))
					throw;
			}
			// Reached only when HandleException swallowed the error, so callers can receive a null
			// reader.
			return null;
		}

		/// <summary>
		/// TransactionStockCountLocationDetail_ListChangeApply_Reader Method
		/// </summary>
		/// <param name="iD">iD</param>
		/// <returns>TransactionStockCountLocationDetailList object using an IDataReader</returns>
		public static IDataReader TransactionStockCountLocationDetail_ListChangeApply_Reader(long iD)
		{
			// The caller owns the returned reader and must dispose it to release the connection
			// this overload opens.
			return TransactionStockCountLocationDetail_ListChangeApply_Reader(iD, null);
		}		

		/// <summary>
		/// InsertTransactionStockCountLocationAndDetails_Scalar
		/// /// </summary>
		/// <param name="entityID">entityID</param>
		/// <param name="clerkID">clerkID</param>
		/// <param name="clerkName">clerkName</param>
		/// <param name="createDate">createDate</param>
		/// <param name="stockCountType">stockCountType</param>
		/// <param name="stockCountName">stockCountName</param>
        /// <param name="countTypeID">countTypeID</param>
		/// <param name="applyDate">applyDate</param>
        /// <param name="applicablePeriod">applicablePeriod</param>
        /// <param name="checkAllApply"></param>
        /// <param name="filteredItems"></param>
		/// <param name="transaction">transaction</param>
		/// <returns>transactionStockCountLocationID</returns>
		public static decimal? InsertTransactionStockCountLocationAndDetails_Scalar(long? entityID, long? clerkID, string clerkName, DateTime? createDate, string stockCountType, string stockCountName, int? countTypeID, DateTime? applyDate, DateTime? applicablePeriod, bool? checkAllApply, DataTable filteredItems, IDbTransaction transaction)
		{
			// Stays null when the batch returns no row or an error is swallowed.
			decimal? retval = null;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
					conn = transaction.Connection;
                    // One batch does the whole creation. It computes the count-type mask and sets
                    // @Filter when the item table has any row. Then, inside BEGIN and COMMIT
                    // TRANSACTION, it inserts the header with Status 'Open' and fills its detail
                    // rows. SET NOCOUNT ON stops row counts from being sent, so the first result
                    // ExecuteScalar reads is the SELECT @@Identity row with the new header key.
                    // The detail insert also uses @@Identity as its header ID, which relies on the
                    // SELECT between the two inserts leaving @@Identity unchanged.
                    IDbCommand cmd = DataHelper.CreateCommand(
						"-- SET NOCOUNT ON added to prevent extra result sets from\r\n" +
						"\t-- interfering with SELECT statements.\r\n" +
						"\tSET NOCOUNT ON;\r\n" +
						"\t-- Insert statements for procedure here\r\n" +
						"\tDeclare @Mask as bigint\r\n" +
						"\tSet @Mask = case when @CountTypeID = -1 then power(2,30)-1 else power(2,@CountTypeID) end\r\n" +
						"\tDeclare @CountTypeWeekly as bigint\r\n" +
						"\tSet @CountTypeWeekly  = power(2,2)\r\n" +
						"\t\r\n" +
						"\tDeclare @Filter as bit = 0\r\n" +
                        "\tif exists (Select * From @FilteredItems)\r\n" +
						"\t\tSet @Filter = 1\r\n" +
                        
						"\tBEGIN TRANSACTION\r\n" +
						"\tINSERT INTO [tbTransactionStockCountLocation]\r\n" +
						"\t\t([EntityID]\r\n" +
						"\t\t,[ClerkID]\r\n" +
						"\t\t,[ClerkName]\r\n" +
						"\t\t,[CreateDate]\r\n" +
						"\t\t,[StockCountType]\r\n" +
						"\t\t,[StockCountName]\r\n" +
						"\t\t,[Status]\r\n" +
						"\t\t,[StockCountTypeID]\r\n" +
						"\t\t,[ApplyDate]\r\n" +
						"\t\t,[ApplicablePeriod])\r\n" +
						"\tVALUES\r\n" +
						"\t(\r\n" +
						"\t\t@EntityID,\r\n" +
						"\t\t@ClerkID,\r\n" +
						"\t\t@ClerkName,\r\n" +
						"\t\t@CreateDate,\r\n" +
						"\t\t@StockCountType,\r\n" +
						"\t\t@StockCountName,\r\n" +
						"\t\t'Open',\r\n" +
						"\t\t@CountTypeID\t,\r\n" +
						"\t\t@ApplyDate ,\r\n" +
						"\t\t@ApplicablePeriod\r\n" +
						"\t)\t\t\t\t\r\n" +
						"\tSelect @@Identity as KeyColumn\r\n" +
						"\tINSERT INTO [tbTransactionStockCountLocationDetail]\r\n" +
						"\t\t([TransactionStockCountLocationID]\r\n" +
						"\t\t,[LocationID]\r\n" +
						"\t\t,[ItemID]\r\n" +
						"\t\t,[StockCount]\r\n" +
						"\t\t,[StockOnHand1]\r\n" +
						"\t\t,[StockOnHand2]\r\n" +
						"\t\t,[StockOnHand3]\r\n" +
						"\t\t,[StockOnHand4]\r\n" +
						"\t\t,[StockUnit1]\r\n" +
						"\t\t,[StockUnit2]\r\n" +
						"\t\t,[StockUnit3]\r\n" +
						"\t\t,[StockUnit4]\r\n" +
						"\t\t,[Apply]\r\n" +
						"\t\t,[ReadyToApply]\r\n" +
						"\t\t,[CreateDate]\r\n" +
						"\t\t,[VendorEntityItemID])\r\n" +
						"\t(\r\n" +
						"\t\tSelect\r\n" +
						"\t\t\t@@Identity,\r\n" +
						"\t\t\ttbEntityLocation.EntityLocationID,\r\n" +
						"\t\t\ttbItem.ItemID,\r\n" +
						"\t\t\t0,\r\n" +
						"\t\t\t0,\r\n" +
						"\t\t\t0,\r\n" +
						"\t\t\t0,\r\n" +
						"            0,\r\n" +
						"\t\t\tISNULL(UOM1.UOMName, '')" + ",  \r\n" +
						"\t\t\tISNULL(UOM2.UOMName, '')" + ",  \r\n" +
						"\t\t\tISNULL(tbItem.InventoryUnit,'')" + ",\r\n" +
						"\t\t\tISNULL(UOM4.UOMName, '')" + ",  \r\n" +
						"\t\t\t0,\r\n" +
						"\t\t\tCASE WHEN @CheckAllApply = 1 THEN 1 ELSE 0 END,\r\n" +
						"\t\t\tGetDate(),\r\n" +
						"\t\t\tNull\t\r\n" +
						"\t\tFrom \r\n" +
						"\t\t\ttbEntityLocationItem WITH (NOLOCK) \r\n" +
						"\t\t\tJoin tbEntityLocation WITH (NOLOCK) ON\r\n" +
						"\t\t\t\t tbEntityLocationItem.EntityLocationID = tbEntityLocation.EntityLocationID\r\n" +
						"\t\t\tJoin tbItem WITH (NOLOCK) ON\r\n" +
						"\t\t\t\t tbEntityLocationItem.ItemID = tbItem.ItemID\r\n" +
						"\t\t\tJoin tbEntityItem WITH (NOLOCK) ON\r\n" +
						"\t\t\t\t tbEntityLocation.EntityID = tbEntityItem.EntityID AND\r\n" +
						"\t\t\t\t tbEntityLocationItem.ItemID = tbEntityItem.ItemID\r\n" +
						"\t\t\tLEFT OUTER JOIN tbUnitOfMeasure UOM1 WITH (NOLOCK) ON \r\n" +
						"\t\t\t\t tbEntityItem.StockTakeUnit1ID = UOM1.UnitOfMeasureID\r\n" +
						"\t\t\tLEFT OUTER JOIN tbUnitOfMeasure UOM2 WITH (NOLOCK) ON \r\n" +
						"\t\t\t\t tbEntityItem.StockTakeUnit2ID = UOM2.UnitOfMeasureID\r\n" +
						"\t\t\tLEFT OUTER JOIN tbUnitOfMeasure UOM4 WITH (NOLOCK) ON \r\n" +
						"\t\t\t\t tbEntityItem.StockTakeUnit4ID = UOM4.UnitOfMeasureID\r\n" +
						"\t\tWhere \r\n" +
						"\t\t\ttbEntityLocation.EntityID = @EntityID\r\n" +
						"\t\t\tand tbEntityItem.PerformStockCount = 1\r\n" +
						"\t\t\tand tbEntityItem.InUse = 1\r\n" +
						"\t\t\tand tbEntityItem.AutoStockCount = 0\r\n" +
						"\t\t\tand (((@Mask & COALESCE(tbEntityItem.CountTypeDefault, POWER(2, 30) - 1) & COALESCE(tbItem.CountType, @CountTypeWeekly)) > 0)\r\n" +
						"\t\t\t\t\tor ((@Mask & ~COALESCE(tbEntityItem.CountTypeDefault, POWER(2, 30) - 1) & COALESCE(tbEntityItem.CountTypeSpecific, 0)) > 0))\r\n" +
						"\t\t\tand tbEntityLocation.IsActive = 1\r\n" +
                        "\t\t\tand (@Filter=0 Or tbItem.ItemID in (Select Value From @FilteredItems))\r\n" +
						"      \r\n" +
						"\t\tUNION ALL\r\n" +
						"\t\t\r\n" +
						"\t\tSelect\r\n" +
						"\t\t\t@@Identity,\r\n" +
						"\t\t\ttbEntityLocation.EntityLocationID,\r\n" +
						"\t\t\ttbVendorEntityItem.ItemID,\r\n" +
						"\t\t\t0,\r\n" +
						"\t\t\t0,\r\n" +
						"\t\t\t0,\r\n" +
						"\t\t\t0,\r\n" +
						"            0,\r\n" +
						"\t\t\tISNULL(tbVendorEntityItem.PurchaseUnit,''),\r\n" +
						"\t\t\tISNULL(tbUnitOfMeasure.UOMName,'')" + ",\r\n" +
						"\t\t\tISNULL(tbItem.InventoryUnit,'')" + ",\r\n" +
                        "            ''" + ",\r\n" +
						"\t\t\t0,\r\n" +
						"\t\t\tCASE WHEN @CheckAllApply = 1 THEN 1 ELSE 0 END,\r\n" +
						"\t\t\tGetDate(),\r\n" +
						"\t\t\tVendorEntityItemID\t\t\r\n" +
						"\t\tFrom \r\n" +
						"\t\t\ttbEntityLocationItem WITH (NOLOCK) \r\n" +
						"\t\t\tJoin tbEntityLocation WITH (NOLOCK) ON\r\n" +
						"\t\t\t\t tbEntityLocationItem.EntityLocationID = tbEntityLocation.EntityLocationID\r\n" +
						"\t\t\tJoin tbItem WITH (NOLOCK) ON\r\n" +
						"\t\t\t\t tbEntityLocationItem.ItemID = tbItem.ItemID\r\n" +
						"\t\t\tJoin tbEntityItem WITH (NOLOCK) ON\r\n" +
						"\t\t\t\t tbEntityLocation.EntityID = tbEntityItem.EntityID AND\r\n" +
						"\t\t\t\t tbEntityLocationItem.ItemID = tbEntityItem.ItemID\r\n" +
						"\t\t\tJoin tbVendorEntityItem WITH (NOLOCK) ON\r\n" +
						"\t\t\t\t tbEntityLocation.EntityID = tbVendorEntityItem.EntityID AND\r\n" +
						"\t\t\t\t tbEntityLocationItem.ItemID = tbVendorEntityItem.ItemID\r\n" +
						"\t\t\tLeft Join tbUnitOfMeasure WITH (NOLOCK)  ON\r\n" +
						"\t\t\t\t tbVendorEntityItem.StockCountUnit2ID = tbUnitOfMeasure.UnitOfMeasureID\r\n" +
                        "\t\t\t\t\r\n" +
						"\t\tWhere \r\n" +
						"\t\t\ttbEntityLocation.EntityID = @EntityID\r\n" +
						"\t\t\tand tbVendorEntityItem.PerformStockCount = 1\r\n" +
						"\t\t\tand tbEntityItem.InUse = 1\r\n" +
						"\t\t\tand tbEntityItem.AutoStockCount = 0\r\n" +
						"\t\t\tand (((@Mask & COALESCE(tbEntityItem.CountTypeDefault, POWER(2, 30) - 1) & COALESCE(tbItem.CountType, @CountTypeWeekly)) > 0)\r\n" +
						"\t\t\t\t\tor ((@Mask & ~COALESCE(tbEntityItem.CountTypeDefault, POWER(2, 30) - 1) & COALESCE(tbEntityItem.CountTypeSpecific, 0)) > 0))\r\n" +
						"\t\t\tand tbEntityLocation.IsActive = 1\r\n" +
                        "\t\t\tand (@Filter=0 Or tbItem.ItemID in (Select Value From @FilteredItems))\r\n" +
						"\t)\r\n" +
						"COMMIT TRANSACTION\r\n", conn, CommandType.Text, transaction);

		        // Both halves of the UNION ALL are limited to active locations of this entity
		        // whose items are in use, not auto-counted, and linked through
		        // tbEntityLocationItem and tbEntityItem. The item half needs
		        // tbEntityItem.PerformStockCount = 1 and takes stock-take units 1, 2 and 4 plus
		        // the inventory unit, with a NULL vendor ID. The vendor half needs
		        // tbVendorEntityItem.PerformStockCount = 1 and adds one row per vendor record, so
		        // one item can get several rows at the same location.
		        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ClerkID", SqlDbType.BigInt, DataHelper.ParameterDbValue(clerkID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ClerkName", SqlDbType.Text, DataHelper.ParameterDbValue(clerkName)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@CreateDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(createDate)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockCountType", SqlDbType.Text, DataHelper.ParameterDbValue(stockCountType)));				
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockCountName", SqlDbType.Text, DataHelper.ParameterDbValue(stockCountName)));
                // The mask is 2 to the power CountTypeID, or 2^30-1 (bits 0 to 29) for -1. A NULL
                // CountTypeDefault counts as all bits, a NULL item CountType as 4, and a NULL
                // CountTypeSpecific as 0. For CountTypeID 2 the mask is 4, so an item with all
                // three NULL passes, since 4 & (2^30-1) & 4 = 4. For CountTypeID 3 the mask is 8,
                // and both tests give 0, so that item is left out. A CountTypeDefault of 1 with a
                // CountTypeSpecific of 8 passes mask 8 through the second test: 8 & ~1 & 8 = 8.
                cmd.Parameters.Add(DataHelper.CreateParameter("@CountTypeID", SqlDbType.Int, DataHelper.ParameterDbValue(countTypeID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ApplicablePeriod", SqlDbType.DateTime, DataHelper.ParameterDbValue(applicablePeriod)));
                // When this is true every new detail row starts with ReadyToApply 1; otherwise the
                // rows start at 0 and show up in GetNoOfNotReadyToApplyItem.
                cmd.Parameters.Add(DataHelper.CreateParameter("@CheckAllApply", SqlDbType.Bit, DataHelper.ParameterDbValue(checkAllApply)));
                // This is a structured parameter of the UDT_ListOfLong table type. With no rows,
                // @Filter stays 0 and the IN test is skipped. With rows, only the listed item IDs
                // get detail rows, in both halves of the union.
                cmd.Parameters.Add(DataHelper.CreateParameter("@FilteredItems", SqlDbType.Structured, DataHelper.ParameterDbValue(filteredItems), "UDT_ListOfLong"));
                object val = cmd.ExecuteScalar();
				// @@IDENTITY is numeric(38,0), which arrives as decimal, hence the decimal cast. A
				// null or DBNull result becomes a null key.
				retval = ( val == null || val == DBNull.Value ) ? (decimal?) null : (decimal) val;
			}
			catch (Exception exp)
			{
				// If the error is swallowed, the method returns null and the caller's Value access
				// is what fails.
				if (DataHelper.HandleException(exp))
					throw;
			}
			finally	{ if (transaction == null) DataHelper.CloseConnection(conn); }
			return retval;
		}		

        /// <summary>
		/// InsertTransactionStockCountLocationAndDetails_Scalar
		/// /// </summary>
		/// <param name="entityID">entityID</param>
		/// <param name="clerkID">clerkID</param>
		/// <param name="clerkName">clerkName</param>
		/// <param name="createDate">createDate</param>
		/// <param name="stockCountType">stockCountType</param>
		/// <param name="stockCountName">stockCountName</param>
        /// <param name="countTypeID">countTypeID</param>
		/// <param name="applyDate">applyDate</param>
        /// <param name="applicablePeriod">applicablePeriod</param>
        /// <param name="checkAllApply"></param>
        /// <param name="filteredItems"></param>
		/// <returns>transactionStockCountLocationID</returns>
		public static decimal? InsertTransactionStockCountLocationAndDetails_Scalar(long? entityID, long? clerkID, string clerkName, DateTime? createDate, string stockCountType, string stockCountName, int? countTypeID, DateTime? applyDate, DateTime? applicablePeriod, bool? checkAllApply, DataTable filteredItems)
		{
			// Runs with no outer transaction, so the connection is opened and closed around this
			// single batch.
			return TransactionStockCountLocationDetailRepository.InsertTransactionStockCountLocationAndDetails_Scalar(entityID, clerkID, clerkName, createDate, stockCountType, stockCountName, countTypeID, applyDate, applicablePeriod, checkAllApply, filteredItems, null);
		}		

        /// <summary>
		/// InsertNewItemIntoOpenCount
		/// </summary>
		/// <returns>Count</returns>
		public static int InsertNewItemIntoOpenCount(long entityId, long itemId, IDbTransaction transaction)
		{
			// Stays 0 when the batch fails and HandleException swallows the error.
			int retValue = 0;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
					conn = transaction.Connection;
                // For one entity and one item, a cursor walks every open count of the entity
                // paired with each of the entity's 'SystemNewItem' locations. It skips pairs where
                // that count already has a detail row for the item at that location, so a second
                // run for the same item adds nothing after a first run that inserted. For each
                // remaining pair it rebuilds the mask from the count's StockCountTypeID, the same
                // way count creation does. It then inserts item and vendor rows for that one
                // location and item, with zero counts, Apply 0 and ReadyToApply 0.
                IDbCommand cmd = DataHelper.CreateCommand(
					"DECLARE @countId AS BIGINT,\r\n" +
					"  @countType AS INT,\r\n" +
					"  @locationId AS BIGINT,\r\n" +
					"  @mask AS BIGINT,\r\n" +
					"  @countTypeWeekly AS BIGINT = POWER(2,2)\r\n" +
                    "DECLARE openCounts CURSOR FOR\r\n" +
					"    SELECT l.[TransactionStockCountLocationID], l.[StockCountTypeID], el.[EntityLocationID]\r\n" +
					"    FROM [tbTransactionStockCountLocation] AS l WITH (NOLOCK),\r\n" +
                    "\t\t [tbEntityLocation] AS el WITH (NOLOCK)\r\n" +
                    "    WHERE\r\n" +
                    "        l.[EntityID] = @entityId AND\r\n" +
					"        l.[Status] = 'Open' AND\r\n" +
					"        l.[TransactionStockCountLocationID] NOT IN (\r\n" +
					"            SELECT sl.[TransactionStockCountLocationID]\r\n" +
					"            FROM [tbTransactionStockCountLocation] AS sl WITH (NOLOCK)\r\n" +
					"                INNER JOIN [tbTransactionStockCountLocationDetail] AS sld WITH (NOLOCK) ON\r\n" +
					"                    sl.[TransactionStockCountLocationID] = sld.[TransactionStockCountLocationID]\r\n" +
					"            WHERE\r\n" +
					"                sl.[EntityID] = @entityId AND\r\n" +
					"                sl.[Status] =  'Open' AND\r\n" +
					"                sld.[LocationID] = el.[EntityLocationID] AND\r\n" +
					"                sld.[ItemID] = @itemId\r\n" +
					"        ) AND\r\n" +
					"        el.EntityID = @entityId AND\r\n" +
					"        el.LocationType = 'SystemNewItem'\r\n" +
					"OPEN openCounts\r\n" +
					"FETCH NEXT FROM openCounts INTO @countId, @countType, @locationId\r\n" +
					"WHILE @@FETCH_STATUS = 0\r\n" +
					"BEGIN\r\n" +
					"    SET @mask = CASE WHEN @countType = -1 THEN POWER(2,30) - 1 ELSE POWER(2,@countType) END\r\n" +
					"    INSERT INTO [tbTransactionStockCountLocationDetail] (\r\n" +
					"        [TransactionStockCountLocationID],\r\n" +
					"        [LocationID],\r\n" +
					"        [ItemID],\r\n" +
					"        [StockCount],\r\n" +
					"        [StockOnHand1],\r\n" +
					"        [StockOnHand2],\r\n" +
					"        [StockOnHand3],\r\n" +
					"        [StockOnHand4],\r\n" +
					"        [StockUnit1],\r\n" +
					"        [StockUnit2],\r\n" +
					"        [StockUnit3],\r\n" +
					"        [StockUnit4],\r\n" +
					"        [Apply],\r\n" +
					"        [ReadyToApply],\r\n" +
					"        [CreateDate],\r\n" +
					"        [VendorEntityItemID]\r\n" +
					"    ) (\r\n" +
					"    SELECT\r\n" +
					"        @countId,\r\n" +
					"        el.[EntityLocationID],\r\n" +
					"        i.[ItemID],\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        ISNULL(uom1.[UomName], ''),\r\n" +
					"        ISNULL(uom2.[UomName], ''),\r\n" +
					"        ISNULL(i.[InventoryUnit], ''),\r\n" +
					"        ISNULL(uom4.[UomName], ''),\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        GetDate(),\r\n" +
					"        NULL\r\n" +
					"    FROM [tbEntityLocationItem] AS eli WITH (NOLOCK)\r\n" +
					"        INNER JOIN [tbEntityLocation] AS el WITH (NOLOCK) ON\r\n" +
					"            el.[EntityLocationID] = eli.[EntityLocationID]\r\n" +
					"        INNER JOIN [tbItem] AS i WITH (NOLOCK) ON\r\n" +
					"            i.[ItemID] = eli.[ItemID]\r\n" +
					"        INNER JOIN [tbEntityItem] AS ei WITH (NOLOCK) ON\r\n" +
					"            ei.[EntityID] = el.[EntityID] AND\r\n" +
					"            ei.[ItemID] = eli.[ItemID]\r\n" +
					"        LEFT JOIN [tbUnitOfMeasure] AS uom1 WITH (NOLOCK) ON\r\n" +
					"            ei.[StockTakeUnit1ID] = uom1.[UnitOfMeasureID]\r\n" +
					"        LEFT JOIN [tbUnitOfMeasure] AS uom2 WITH (NOLOCK) ON\r\n" +
					"            ei.[StockTakeUnit2ID] = uom2.[UnitOfMeasureID]\r\n" +
					"        LEFT JOIN [tbUnitOfMeasure] AS uom4 WITH (NOLOCK) ON\r\n" +
					"            ei.[StockTakeUnit4ID] = uom4.[UnitOfMeasureID]\r\n" +
					"    WHERE\r\n" +
					"        el.[EntityID] = @entityId AND\r\n" +
					"        el.[EntityLocationID] = @locationId AND\r\n" +
					"        eli.[ItemID] = @itemId AND\r\n" +
					"        ei.[PerformStockCount] = 1 AND\r\n" +
					"        ei.[InUse] = 1 AND\r\n" +
					"        ei.[AutoStockCount] = 0 AND\r\n" +
					"        el.[IsActive] = 1\r\n" +
                    "        AND (((@mask & COALESCE(ei.CountTypeDefault, POWER(2,30) - 1) & COALESCE(i.CountType, @countTypeWeekly)) > 0)\r\n" +
                    "            OR ((@mask & ~COALESCE(ei.CountTypeDefault, POWER(2,30) - 1) & COALESCE(ei.CountTypeSpecific, 0)) > 0))\r\n" +
                    "    UNION ALL\r\n" +
					"    SELECT\r\n" +
					"        @countId,\r\n" +
					"        el.[EntityLocationID],\r\n" +
					"        vei.[ItemID],\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        ISNULL(vei.[PurchaseUnit], ''),\r\n" +
					"        ISNULL(uom.[UomName], ''),\r\n" +
					"        ISNULL(i.[InventoryUnit], ''),\r\n" +
					"        ISNULL(uom4.[UomName], ''),\r\n" +
					"        0,\r\n" +
					"        0,\r\n" +
					"        GetDate(),\r\n" +
					"        vei.[VendorEntityItemID]\r\n" +
					"    FROM [tbEntityLocationItem] AS eli WITH (NOLOCK)\r\n" +
					"        INNER JOIN [tbEntityLocation] AS el WITH (NOLOCK) ON\r\n" +
					"            el.[EntityLocationID] = eli.[EntityLocationID]\r\n" +
					"        INNER JOIN [tbItem] AS i WITH (NOLOCK) ON\r\n" +
					"            i.[ItemID] = eli.[ItemID]\r\n" +
					"        INNER JOIN [tbEntityItem] AS ei WITH (NOLOCK) ON\r\n" +
					"            ei.[EntityID] = el.[EntityID] AND\r\n" +
					"            ei.[ItemID] = eli.[ItemID]\r\n" +
					"        INNER JOIN [tbVendorEntityItem] AS vei WITH (NOLOCK) ON\r\n" +
					"            vei.[EntityID] = el.[EntityID] AND\r\n" +
					"            vei.[ItemID] = eli.[ItemID]\r\n" +
					"        LEFT JOIN [tbUnitOfMeasure] AS uom WITH (NOLOCK) ON\r\n" +
					"            uom.[UnitOfMeasureID] = vei.[StockCountUnit2ID]\r\n" +
					"        LEFT JOIN [tbUnitOfMeasure] AS uom4 WITH (NOLOCK) ON\r\n" +
					"            uom4.[UnitOfMeasureID] = ei.[StockTakeUnit4ID]\r\n" +
					"    WHERE\r\n" +
					"        el.[EntityID] = @entityId AND\r\n" +
					"        el.[EntityLocationID] = @locationId AND\r\n" +
					"        eli.[ItemID] = @itemId AND\r\n" +
					"        vei.[PerformStockCount] = 1 AND\r\n" +
					"        ei.[InUse] = 1 AND\r\n" +
					"        ei.AutoStockCount = 0 AND\r\n" +
					"        el.IsActive = 1\r\n" +
                    "        AND (((@mask & COALESCE(ei.CountTypeDefault, POWER(2,30) - 1) & COALESCE(i.CountType, @countTypeWeekly)) > 0)\r\n" +
                    "            OR ((@mask & ~COALESCE(ei.CountTypeDefault, POWER(2,30) - 1) & COALESCE(ei.CountTypeSpecific, 0)) > 0))\r\n" +
                    "    )\r\n" +
                    "    FETCH NEXT FROM openCounts \tINTO @countId, @countType, @locationId\r\n" +
					"END\r\n" +
					"CLOSE openCounts\r\n" +
					"DEALLOCATE openCounts\r\n", conn, CommandType.Text, transaction);

		        // The item must already be linked to the location in tbEntityLocationItem and pass
		        // the same PerformStockCount, InUse, AutoStockCount, IsActive and mask tests as at
		        // count creation; otherwise the loop runs but inserts nothing. Unlike creation,
		        // the vendor rows here take unit 4 from the entity item's StockTakeUnit4 rather
		        // than an empty string.
		        cmd.Parameters.Add(DataHelper.CreateParameter("@entityId", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@itemId", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemId)));
				// The figure comes straight from ExecuteNonQuery for the whole cursor batch, and
				// it is what InsertNewItemsIntoOpenCounts adds up across its entity and item
				// pairs.
				retValue = cmd.ExecuteNonQuery();	
				cmd.Dispose();
			}
			catch (Exception exp)
			{
				if (DataHelper.HandleException(exp))
					throw;
			}
			finally	{ if (transaction == null) DataHelper.CloseConnection(conn); }
			return retValue;
		}

        /// <summary>
		/// InsertNewItemIntoOpenCount
		/// </summary>
		/// <returns>Count</returns>
        public static int InsertNewItemIntoOpenCount(long entityId, long itemId)
        {
            // Each call opens its own connection, so the inserts for one entity and item pair
            // commit on their own.
            return InsertNewItemIntoOpenCount(entityId, itemId, null);
        }

		/// <summary>
		/// UpdateTransactionStockCountLocationDetail
		/// </summary>
		/// <param name="transactionStockCountLocationDetailID">transactionStockCountLocationDetailID</param>
		/// <param name="transactionStockCountLocationID">transactionStockCountLocationID</param>
		/// <param name="locationID">locationID</param>
		/// <param name="itemID">itemID</param>
		/// <param name="stockCount">stockCount</param>
		/// <param name="stockOnHand1">stockOnHand1</param>
		/// <param name="stockOnHand2">stockOnHand2</param>
		/// <param name="stockOnHand3">stockOnHand3</param>
		/// <param name="stockUnit1">stockUnit1</param>
		/// <param name="stockUnit2">stockUnit2</param>
		/// <param name="stockUnit3">stockUnit3</param>
		/// <param name="apply">apply</param>
		/// <param name="readyToApply">readyToApply</param>
		/// <param name="createDate">createDate</param>
		/// <param name="updatedBy">updatedBy</param>
		/// <param name="readyToChange">readyToChange</param>
		/// <param name="vendorEntityItemID">vendorEntityItemID</param>
		/// <param name="countTime">countTime</param>
		/// <param name="hasVariance">hasVariance</param>
		/// <param name="transaction">transaction</param>
		/// <returns>number of rows affected</returns>
		public static int UpdateTransactionStockCountLocationDetail(long? transactionStockCountLocationDetailID, long? transactionStockCountLocationID, long? locationID, long? itemID, double? stockCount, double? stockOnHand1, double? stockOnHand2, double? stockOnHand3, string stockUnit1, string stockUnit2, string stockUnit3, int? apply, int? readyToApply, DateTime? createDate, long? updatedBy, int? readyToChange, long? vendorEntityItemID, DateTime? countTime, bool? hasVariance, double? stockOnHand4, string stockUnit4, IDbTransaction transaction)
		{
			// stockOnHand4 and stockUnit4 are the last two data arguments and come after
			// hasVariance, not next to the other numbered on-hand and unit fields. Callers passing
			// arguments by position must keep that order.
			int retValue = 0;
			IDbConnection conn = null;
			try
			{
				if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
					conn = transaction.Connection;
				// Writes every column of the row from the arguments; there is no partial update. A
				// caller changing one field must pass the current values of all the others, or
				// those columns are overwritten too.
				IDbCommand cmd = DataHelper.CreateCommand("Update tbTransactionStockCountLocationDetail Set \r\n        [TransactionStockCountLocationID] = @TransactionStockCountLocationID,\r\n        [LocationID] = @LocationID,\r\n        [ItemID] = @ItemID,\r\n        [StockCount] = @StockCount,\r\n        [StockOnHand1] = @StockOnHand1,\r\n        [StockOnHand2] = @StockOnHand2,\r\n        [StockOnHand3] = @StockOnHand3,\r\n        [StockUnit1] = @StockUnit1,\r\n        [StockUnit2] = @StockUnit2,\r\n        [StockUnit3] = @StockUnit3,\r\n        [Apply] = @Apply,\r\n        [ReadyToApply] = @ReadyToApply,\r\n        [CreateDate] = @CreateDate,\r\n        [UpdatedBy] = @UpdatedBy,\r\n        [ReadyToChange] = @ReadyToChange,\r\n        [VendorEntityItemID] = @VendorEntityItemID,\r\n        [CountTime] = @CountTime,\r\n        [HasVariance] = @HasVariance,\r\n        [StockOnHand4] = @StockOnHand4,\r\n        [StockUnit4] = @StockUnit4\r\n Where \r\n    TransactionStockCountLocationDetailID = @TransactionStockCountLocationDetailID\r\n", conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountLocationDetailID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(transactionStockCountLocationDetailID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountLocationID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(transactionStockCountLocationID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@LocationID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(locationID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(itemID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockCount", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockCount)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand1", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockOnHand1)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand2", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockOnHand2)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand3", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockOnHand3)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockUnit1", SqlDbType.VarChar, 50, DataHelper.ParameterDbValue(stockUnit1)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockUnit2", SqlDbType.VarChar, 50, DataHelper.ParameterDbValue(stockUnit2)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockUnit3", SqlDbType.VarChar, 50, DataHelper.ParameterDbValue(stockUnit3)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@Apply", SqlDbType.Int, 4, DataHelper.ParameterDbValue(apply)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ReadyToApply", SqlDbType.Int, 4, DataHelper.ParameterDbValue(readyToApply)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@CreateDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(createDate)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@UpdatedBy", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(updatedBy)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ReadyToChange", SqlDbType.Int, 4, DataHelper.ParameterDbValue(readyToChange)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@VendorEntityItemID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(vendorEntityItemID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@CountTime", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(countTime)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@HasVariance", SqlDbType.Bit, DataHelper.ParameterDbValue(hasVariance)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand4", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockOnHand4)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StockUnit4", SqlDbType.VarChar, 50, DataHelper.ParameterDbValue(stockUnit4)));
				// Returns 1 when the detail ID exists and 0 when no row has that ID.
				retValue = cmd.ExecuteNonQuery();	
				cmd.Dispose();
			}
			catch (Exception exp)
			{
				if (DataHelper.HandleException(exp))
					throw;
			}
			finally	{ if (transaction == null) DataHelper.CloseConnection(conn); }
			return retValue;
		}		

		/// <summary>
		/// UpdateTransactionStockCountLocationDetail
		/// </summary>
		/// <param name="transactionStockCountLocationDetailID">transactionStockCountLocationDetailID</param>
		/// <param name="transactionStockCountLocationID">transactionStockCountLocationID</param>
		/// <param name="locationID">locationID</param>
		/// <param name="itemID">itemID</param>
		/// <param name="stockCount">stockCount</param>
		/// <param name="stockOnHand1">stockOnHand1</param>
		/// <param name="stockOnHand2">stockOnHand2</param>
		/// <param name="stockOnHand3">stockOnHand3</param>
		/// <param name="stockUnit1">stockUnit1</param>
		/// <param name="stockUnit2">stockUnit2</param>
		/// <param name="stockUnit3">stockUnit3</param>
		/// <param name="apply">apply</param>
		/// <param name="readyToApply">readyToApply</param>
		/// <param name="createDate">createDate</param>
		/// <param name="updatedBy">updatedBy</param>
		/// <param name="readyToChange">readyToChange</param>
		/// <param name="vendorEntityItemID">vendorEntityItemID</param>
		/// <param name="countTime">countTime</param>
		/// <param name="hasVariance">hasVariance</param>
		/// <returns>number of rows affected</returns>
		public static int UpdateTransactionStockCountLocationDetail(long? transactionStockCountLocationDetailID, long? transactionStockCountLocationID, long? locationID, long? itemID, double? stockCount, double? stockOnHand1, double? stockOnHand2, double? stockOnHand3, string stockUnit1, string stockUnit2, string stockUnit3, int? apply, int? readyToApply, DateTime? createDate, long? updatedBy, int? readyToChange, long? vendorEntityItemID, DateTime? countTime, bool? hasVariance, double? stockOnHand4, string stockUnit4)
		{
			// Runs on its own connection, so the overwrite commits as soon as the statement
			// finishes.
			return UpdateTransactionStockCountLocationDetail(transactionStockCountLocationDetailID, transactionStockCountLocationID, locationID, itemID, stockCount, stockOnHand1, stockOnHand2, stockOnHand3, stockUnit1, stockUnit2, stockUnit3, apply, readyToApply, createDate, updatedBy, readyToChange, vendorEntityItemID, countTime, hasVariance, stockOnHand4, stockUnit4, null);
		}		

		/// <summary>
		/// SelectTransactionStockCountLocationDetail_Reader Method
		/// </summary>
		/// <returns>TransactionStockCountLocationDetail object using an IDataReader</returns>
		public static IDataReader SelectTransactionStockCountLocationDetail_Reader(long? transactionStockCountLocationDetailID, IDbTransaction transaction)
		{
			// Unlike the scalar methods there is no finally block; an owned connection must stay
			// open for the returned reader.
			IDbConnection conn = null;
			try
			{
            if (transaction == null)
				{
					conn = DataHelper.CreateDbConnection();
					conn.Open();
				}
				else
					conn = transaction.Connection;
				// Selects one detail row by its ID with an explicit column list. An unknown ID
				// gives an empty reader, not null.
				IDbCommand cmd = DataHelper.CreateCommand("Select \r\n        [TransactionStockCountLocationDetailID],\r\n        [TransactionStockCountLocationID],\r\n        [LocationID],\r\n        [ItemID],\r\n        [StockCount],\r\n        [StockOnHand1],\r\n        [StockOnHand2],\r\n        [StockOnHand3],\r\n        [StockUnit1],\r\n        [StockUnit2],\r\n        [StockUnit3],\r\n        [Apply],\r\n        [ReadyToApply],\r\n        [CreateDate],\r\n        [UpdatedBy],\r\n        [ReadyToChange],\r\n        [VendorEntityItemID],\r\n        [CountTime],\r\n        [HasVariance],\r\n        [StockOnHand4],\r\n        [StockUnit4]\r\n     From tbTransactionStockCountLocationDetail \r\n  Where \r\n    TransactionStockCountLocationDetailID = @TransactionStockCountLocationDetailID\r\n", conn, CommandType.Text, transaction);
				cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountLocationDetailID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(transactionStockCountLocationDetailID)));
				// With its own connection the reader closes the connection when disposed. Inside a
				// transaction the borrowed connection stays open.
				CommandBehavior cmdBehavior = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(cmd.ExecuteReader(cmdBehavior));
			}
			catch (Exception exp)
			{
				// Closes an owned connection on failure, since no reader will exist to close it.
				if (transaction == null)
					DataHelper.CloseConnection(conn);
				if (DataHelper.HandleException(exp))
					throw;
			}
			// Null is returned only when HandleException swallowed the error.
			return null;
		}

		/// <summary>
		/// SelectTransactionStockCountLocationDetail_Reader Method
		/// </summary>
		/// <returns>TransactionStockCountLocationDetail object using an IDataReader</returns>
		public static IDataReader SelectTransactionStockCountLocationDetail_Reader(long? transactionStockCountLocationDetailID)
		{
			// The caller must dispose the returned reader, which also closes the connection opened
			// for it.
			return TransactionStockCountLocationDetailRepository.SelectTransactionStockCountLocationDetail_Reader(transactionStockCountLocationDetailID, null);
		}
	}
}
