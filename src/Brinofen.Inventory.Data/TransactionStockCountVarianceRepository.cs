/*
 * Reads and writes tbTransactionStockCountVariance rows, each keyed by TransactionStockCountID,
 * and joins them to tbTransactionStockCount to report one entity and item for a date. The instance
 * members implement ITransactionStockCountVarianceRepository and hand each call to a static
 * method. The instance Get methods turn the first row of a static reader into a business object.
 * Each static method either opens its own connection and closes it, or runs on the connection of
 * the IDbTransaction passed in and leaves that connection open. Every failure goes to
 * DataHelper.HandleException, which decides whether to rethrow or to return 0 or null instead. No
 * state is shared between calls.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Diagnostics.CodeAnalysis;

using Brinofen.Inventory.BusinessObjects;
using Brinofen.Common;
using Brinofen.Common.Data;
using Brinofen.Inventory.Data.Interfaces;
using Brinofen.BusinessObjects;
using Brinofen.Services.Interfaces;

namespace Brinofen.Inventory.Data
{
    /// <summary>
    /// Registered for StructureMap under the interface name. The class has no fields, so every
    /// instance behaves the same, and each call opens and releases its own connection and command.
    /// </summary>
    [StructureMap.Pluggable("ITransactionStockCountVarianceRepository")]
    [SuppressMessage("Microsoft.Source", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class TransactionStockCountVarianceRepository : ITransactionStockCountVarianceRepository
    {
        /// <summary>
        /// Upserts rather than plain-inserts: if a row already exists for this
        /// TransactionStockCountID it is overwritten, so two calls for one stock count still leave
        /// one row. The arguments follow InsertOrUpdate's parameter order, with amount before
        /// quantity.
        /// </summary>
        public int Insert(TransactionStockCountVariance variance)
        {
            return InsertOrUpdate(
                variance.TransactionStockCountID,
                variance.Adjust_amt,
                variance.Adjust_qty,
                variance.ApplyAdjust_amt,
                variance.ApplyAdjust_qty,
                variance.LastUpdateDate);
        }

        /// <summary>
        /// Forwards to the static overload without a transaction; the long id widens to long?. The
        /// applyDate argument is stored in the LastUpdateDate column, and only the Adjust columns
        /// change.
        /// </summary>
        int ITransactionStockCountVarianceRepository.UpdateForInventoryMessage(long transactionStockCountID, double? adjustQty, decimal? adjustAmt, DateTime? applyDate)
        {
            return UpdateForInventoryMessage(transactionStockCountID, adjustQty, adjustAmt, applyDate);
        }

        /// <summary>
        /// Forwards outside any transaction, like the inventory variant, but the static method
        /// writes the same values into both the Adjust and the ApplyAdjust columns.
        /// </summary>
        int ITransactionStockCountVarianceRepository.UpdateForStockCountMessage(long transactionStockCountID, double? adjustQty, decimal? adjustAmt, DateTime? applyDate)
        {
            return UpdateForStockCountMessage(transactionStockCountID, adjustQty, adjustAmt, applyDate);
        }

        /// <summary>
        /// Because the query uses an inner join, this returns null when no stock count for the
        /// entity, item and exact ApplyDate has a variance row. Only the first matching row is
        /// read. Disposing the reader through using also closes the connection the static method
        /// opened.
        /// </summary>
        public TransactionStockCount GetByEntityItemApplyDate(long entityID, long itemID, DateTime applyDate)
        {
            TransactionStockCount temp = null;

            using (IDataReader dr = GetByEntityItemDate_Reader(entityID,itemID,applyDate))
            {
                // One Read call only, so any further rows for the same entity, item and date are
                // ignored.
                if (dr.Read())
                {
                    temp = new TransactionStockCount(dr);
                }
            }

            return temp;
        }

        /// <summary>
        /// Returns the day's summed variance only when it agrees with the day's summed stock count
        /// adjustments. Any disagreement produces no row, so the result is null; see the HAVING
        /// clause in the reader method.
        /// </summary>
        public TransactionStockCountVariance GetByEntityItemBusinessDay(long entityID, long itemID, DateTime businessDay)
        {
            TransactionStockCountVariance temp = null;

            using (IDataReader dr = GetByEntityItemBusinessDay_Reader(entityID, itemID, businessDay))
            {
                if (dr.Read())
                {
                    temp = new TransactionStockCountVariance(dr);
                }
            }

            return temp;
        }

        /// <summary>
        /// Uses the same per-day summation but without the agreement check, so a row comes back
        /// whenever at least one joined stock count exists for that business day.
        /// </summary>
        public TransactionStockCountVariance GetStockCountVarianceForBusinessDay(long entityID, long itemID, DateTime businessDay)
        {
            TransactionStockCountVariance temp = null;

            using (IDataReader dr = GetStockCountVarianceForBusinessDay_Reader(entityID, itemID, businessDay))
            {
                if (dr.Read())
                {
                    temp = new TransactionStockCountVariance(dr);
                }
            }

            return temp;
        }

		/// <summary>
		/// UPSERT for tbTransactionStockCountVariance
		/// </summary>
		public static int InsertOrUpdate(long transactionStockCountID, decimal? adjust_amt, double? adjust_qty, decimal? applyAdjust_amt, double? applyAdjust_qty, DateTime? lastUpdateDate)
		{
			// Stays 0 when HandleException returns false, so a swallowed failure looks the same as
			// a write that touched nothing.
			int rowsAffected = 0;
			IDbConnection oConn = null;

			try
			{
				// This method takes no transaction, so it always works on a fresh connection that
				// the finally block closes.
				oConn = DataHelper.CreateDbConnection();
				oConn.Open();

				// One batch picks UPDATE when a row with this id exists and INSERT otherwise.
				// ExecuteNonQuery reports the affected count of whichever branch ran; the EXISTS
				// test itself adds nothing to that count.
				IDbCommand oCmd = DataHelper.CreateCommand("IF EXISTS(select * from tbTransactionStockCountVariance (nolock) where TransactionStockCountID = @TransactionStockCountID) UPDATE \r\n     tbTransactionStockCountVariance \r\n SET \r\n     Adjust_qty = @Adjust_qty, \r\n     Adjust_amt = @Adjust_amt, \r\n     ApplyAdjust_qty = @ApplyAdjust_qty, \r\n     ApplyAdjust_amt = @ApplyAdjust_amt, \r\n     LastUpdateDate = @LastUpdateDate \r\n WHERE \r\n     TransactionStockCountID = @TransactionStockCountID \r\nELSE \r\nInsert into tbTransactionStockCountVariance (\r\n    [TransactionStockCountID],\r\n    [Adjust_amt],\r\n    [Adjust_qty],\r\n    [ApplyAdjust_amt],\r\n    [ApplyAdjust_qty],\r\n    [LastUpdateDate]\r\n) Values (\r\n    @TransactionStockCountID,\r\n    @Adjust_amt,\r\n    @Adjust_qty,\r\n    @ApplyAdjust_amt,\r\n    @ApplyAdjust_qty,\r\n    @LastUpdateDate)\r\n", oConn, CommandType.Text, null);

				// Each parameter name must match an @ placeholder in the batch above. Money and
				// Float line up with the decimal? and double? inputs.
				oCmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(transactionStockCountID)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@Adjust_amt", SqlDbType.Money, 8, DataHelper.ParameterDbValue(adjust_amt)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@Adjust_qty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(adjust_qty)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@ApplyAdjust_amt", SqlDbType.Money, 8, DataHelper.ParameterDbValue(applyAdjust_amt)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@ApplyAdjust_qty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(applyAdjust_qty)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@LastUpdateDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastUpdateDate)));

				rowsAffected = oCmd.ExecuteNonQuery();

				oCmd.Dispose();
			}
			catch (Exception rex)
			{
				// When HandleException returns true, the bare throw rethrows the original
				// exception with its stack trace intact. When it returns false, the exception is
				// dropped and the method returns 0.
				if (DataHelper.HandleException(rex))
				{
					throw;
				}
			}
			finally
			{
				// Runs on success and on failure, so the connection opened above is released even
				// when the exception is rethrown.
				DataHelper.CloseConnection(oConn);
			}

			return rowsAffected;
		}

        /// <summary>
        /// Update tbTransactionStockCountVariance for Inventory Message
        /// </summary>
        public static int UpdateForInventoryMessage(long? transactionStockCountID, double? adjustQty, decimal? adjustAmt, DateTime? lastUpdateDate, IDbTransaction transaction)
        {
            int rowsAffected = 0;
            IDbConnection oConn = null;

            try
            {
                // With a transaction, the command joins the caller's connection, which the caller
                // owns. Without one, a new connection is opened here and closed in finally.
                if (transaction == null)
                {
                    oConn = DataHelper.CreateDbConnection();
                    oConn.Open();
                }
                else
                {
                    oConn = transaction.Connection;
                }

                // Leaves ApplyAdjust_qty and ApplyAdjust_amt as they were. This is an update only:
                // if no row exists for the id, nothing is inserted and 0 is returned.
                IDbCommand oCmd = DataHelper.CreateCommand(@"UPDATE  
                  tbTransactionStockCountVariance
                SET 
                  Adjust_qty = @AdjustQty, 
                  Adjust_amt = @AdjustAmt,
                  LastUpdateDate = @LastUpdateDate
                WHERE
                  TransactionStockCountID = @TransactionStockCountID
", oConn, CommandType.Text, transaction);

                oCmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountID", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountID)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@AdjustQty", SqlDbType.Float, DataHelper.ParameterDbValue(adjustQty)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@AdjustAmt", SqlDbType.Money, DataHelper.ParameterDbValue(adjustAmt)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@LastUpdateDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(lastUpdateDate)));

                rowsAffected = oCmd.ExecuteNonQuery();

                oCmd.Dispose();
            }
            catch (Exception rex)
            {
                if (DataHelper.HandleException(rex))
                {
                    throw;
                }
            }
            finally
            {
                // A transaction's connection must stay open for the caller's later commands and
                // its commit or rollback, so it is closed only when this method opened it.
                if (transaction == null)
                {
                    DataHelper.CloseConnection(oConn);
                }
            }


            return rowsAffected;
        }

        /// <summary>
        /// Convenience overload that runs on its own connection outside any transaction.
        /// </summary>
        public static int UpdateForInventoryMessage(long? transactionStockCountID, double? adjustQty, decimal? adjustAmt, DateTime? lastUpdateDate)
        {
            return UpdateForInventoryMessage(transactionStockCountID, adjustQty, adjustAmt, lastUpdateDate, null);
        }

        /// <summary>
        /// Update tbTransactionStockCountVariance for StockCount Message
        /// </summary>
        public static int UpdateForStockCountMessage(long? transactionStockCountID, double? adjustQty, decimal? adjustAmt, DateTime? lastUpdateDate, IDbTransaction transaction)
        {
            int rowsAffected = 0;
            IDbConnection oConn = null;

            try
            {
                if (transaction == null)
                {
                    oConn = DataHelper.CreateDbConnection();
                    oConn.Open();
                }
                else
                {
                    oConn = transaction.Connection;
                }

                // Binds @AdjustQty and @AdjustAmt twice each. For example, quantity 4.5 with
                // amount 12.30 leaves Adjust_qty and ApplyAdjust_qty at 4.5 and Adjust_amt and
                // ApplyAdjust_amt at 12.30. As with the inventory variant, a missing row is not
                // created.
                IDbCommand oCmd = DataHelper.CreateCommand(@"UPDATE 
                  tbTransactionStockCountVariance
                SET
                  Adjust_qty = @AdjustQty,
                  Adjust_amt = @AdjustAmt,
                  ApplyAdjust_qty = @AdjustQty,
                  ApplyAdjust_amt = @AdjustAmt,
                  LastUpdateDate = @LastUpdateDate
                WHERE
                  TransactionStockCountID = @TransactionStockCountID
", oConn, CommandType.Text, transaction);

                oCmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountID", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountID)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@AdjustQty", SqlDbType.Float, DataHelper.ParameterDbValue(adjustQty)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@AdjustAmt", SqlDbType.Money, DataHelper.ParameterDbValue(adjustAmt)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@LastUpdateDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(lastUpdateDate)));

                rowsAffected = oCmd.ExecuteNonQuery();

                oCmd.Dispose();
            }
            catch (Exception rex)
            {
                if (DataHelper.HandleException(rex))
                {
                    throw;
                }
            }
            finally
            {
                // Same ownership rule as the inventory update: a connection taken from the
                // caller's transaction is not closed here.
                if (transaction == null)
                {
                    DataHelper.CloseConnection(oConn);
                }
            }


            return rowsAffected;
        }

        public static int UpdateForStockCountMessage(long? transactionStockCountID, double? adjustQty, decimal? adjustAmt, DateTime? lastUpdateDate)
        {
            return UpdateForStockCountMessage(transactionStockCountID, adjustQty, adjustAmt, lastUpdateDate, null);
        }

        /// <summary>
        /// Returns an open reader that the caller must dispose. When no transaction is given, the
        /// reader takes over the connection, so disposing the reader is what closes it.
        /// </summary>
        public static IDataReader GetByEntityItemDate_Reader(long entityID, long itemID, DateTime applyDate, IDbTransaction transaction)
        {
            IDbConnection myConn = null;

            try
            {
                if (transaction == null)
                {
                    myConn = DataHelper.CreateDbConnection();
                    myConn.Open();
                }
                else
                {
                    myConn = transaction.Connection;
                }

                // The inner join drops stock counts that have no variance row. ApplyDate must
                // match exactly, including any time part. The nolock hints let the read go ahead
                // without waiting on shared locks held by other writers.
                IDbCommand oCmd = DataHelper.CreateCommand(@"SELECT 
                tsiv.Adjust_qty,
                tsiv.Adjust_amt,
                tsiv.ApplyAdjust_qty,
                tsiv.ApplyAdjust_amt,
                tsi.Inventory_Qty, 
                tsi.Inventory_Amt
                FROM
                  tbTransactionStockCount tsi with (nolock)
                  join tbTransactionStockCountVariance tsiv with (nolock)
                    on tsi.TransactionStockCountID = tsiv.TransactionStockCountID
                WHERE
                  tsi.EntityID = @EntityID
                  AND tsi.ItemID = @ItemID
                  AND tsi.ApplyDate = @ApplyDate
", myConn, CommandType.Text, transaction);

                oCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));

                // CloseConnection ties the new connection's lifetime to the reader. Default keeps
                // the caller's transaction connection open after the reader is disposed.
                CommandBehavior cmdBehavior = (transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
                return new MxDataReader(oCmd.ExecuteReader(cmdBehavior));
            }
            catch (Exception rex)
            {
                // No reader has taken over the connection yet, so a connection this method opened
                // is closed here before the rethrow decision. A transaction's connection is left
                // alone.
                if (transaction == null)
                    DataHelper.CloseConnection(myConn);
                if (DataHelper.HandleException(rex))
                {
                    throw;
                }
            }

            // Reached only when HandleException swallowed the error, so callers get null instead
            // of a reader.
            return null;
        }

        public static IDataReader GetByEntityItemDate_Reader(long entityID, long itemID, DateTime applyDate)
        {
            return GetByEntityItemDate_Reader(entityID, itemID, applyDate, null);
        }

        public static IDataReader GetByEntityItemBusinessDay_Reader(long entityID, long itemID, DateTime businessDay, IDbTransaction transaction)
        {
            IDbConnection myConn = null;

            try
            {
                if (transaction == null)
                {
                    myConn = DataHelper.CreateDbConnection();
                    myConn.Open();
                }
                else
                {
                    myConn = transaction.Connection;
                }

                // Filtering to one BusinessDay and grouping by it yields at most one row. HAVING
                // keeps that row only when the variance sums equal the stock count sums for both
                // quantity and amount. For example, variance quantities 3 and -1 against stock
                // count quantities 2 and 0 both sum to 2 and pass if the amounts also match; sums
                // of 2 and 1.5 drop the row. SUM ignores NULLs, and a NULL total never compares
                // equal, so it also drops the row.
                IDbCommand oCmd = DataHelper.CreateCommand(@"SELECT 
          SUM(tsiv.Adjust_qty) Adjust_qty,
          SUM(tsiv.Adjust_amt) Adjust_amt,
          SUM(tsiv.ApplyAdjust_qty) ApplyAdjust_qty,
          SUM(tsiv.ApplyAdjust_amt) ApplyAdjust_amt,
          SUM(tsi.Adjust_qty) SC_Adjust_qty,
          SUM(tsi.Adjust_amt) SC_Adjust_amt,
          SUM(tsi.ApplyAdjust_qty) SC_ApplyAdjust_qty,
          SUM(tsi.ApplyAdjust_amt) SC_ApplyAdjust_amt
          FROM
          tbTransactionStockCount tsi with (nolock)
          join tbTransactionStockCountVariance tsiv with (nolock)
          on tsi.TransactionStockCountID = tsiv.TransactionStockCountID
          WHERE
          tsi.EntityID = @EntityID
          AND tsi.ItemID = @ItemID
          AND tsi.BusinessDay = @BusinessDay
          Group by tsi.BusinessDay 
          Having 
          SUM(tsiv.Adjust_qty) = sum(tsi.Adjust_qty) and
          SUM(tsiv.Adjust_amt) = sum(tsi.Adjust_amt)
", myConn, CommandType.Text, transaction);

                // The three parameters narrow the join to one entity, one item and one business
                // day before grouping.
                oCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));

                // Same connection ownership rule as the other readers: the reader closes only a
                // connection this method opened.
                CommandBehavior cmdBehavior = (transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
                return new MxDataReader(oCmd.ExecuteReader(cmdBehavior));
            }
            catch (Exception rex)
            {
                // Closes only a connection created above; the caller's transaction connection
                // stays usable for its rollback.
                if (transaction == null)
                    DataHelper.CloseConnection(myConn);
                if (DataHelper.HandleException(rex))
                {
                    throw;
                }
            }

            return null;
        }

        public static IDataReader GetByEntityItemBusinessDay_Reader(long entityID, long itemID, DateTime businessDay)
        {
            return GetByEntityItemBusinessDay_Reader(entityID, itemID, businessDay, null);
        }

        public static IDataReader GetStockCountVarianceForBusinessDay_Reader(long entityID, long itemID, DateTime businessDay, IDbTransaction transaction)
        {
            IDbConnection myConn = null;

            try
            {
                if (transaction == null)
                {
                    myConn = DataHelper.CreateDbConnection();
                    myConn.Open();
                }
                else
                {
                    myConn = transaction.Connection;
                }

                // Returns only the variance sums, with no HAVING filter, so any matching joined
                // row produces a result row. No rows joined means an empty reader rather than a
                // row of NULL sums, because the query groups by BusinessDay.
                IDbCommand oCmd = DataHelper.CreateCommand(@"SELECT 
          SUM(tsiv.Adjust_qty) Adjust_qty,
          SUM(tsiv.Adjust_amt) Adjust_amt,
          SUM(tsiv.ApplyAdjust_qty) ApplyAdjust_qty,
          SUM(tsiv.ApplyAdjust_amt) ApplyAdjust_amt
          FROM
          tbTransactionStockCount tsi with (nolock)
          join tbTransactionStockCountVariance tsiv with (nolock)
          on tsi.TransactionStockCountID = tsiv.TransactionStockCountID
          WHERE
          tsi.EntityID = @EntityID
          AND tsi.ItemID = @ItemID
          AND tsi.BusinessDay = @BusinessDay
          Group by tsi.BusinessDay
", myConn, CommandType.Text, transaction);

                oCmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                oCmd.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));

                // Readers from this method follow the same dispose-to-close contract as the other
                // reader methods.
                CommandBehavior cmdBehavior = (transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
                return new MxDataReader(oCmd.ExecuteReader(cmdBehavior));
            }
            catch (Exception rex)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(myConn);
                if (DataHelper.HandleException(rex))
                {
                    throw;
                }
            }

            return null;
        }

        public static IDataReader GetStockCountVarianceForBusinessDay_Reader(long entityID, long itemID, DateTime businessDay)
        {
            return GetStockCountVarianceForBusinessDay_Reader(entityID, itemID, businessDay, null);
        }
		/// <summary>
		/// UPDATE for tbTransactionStockCountVariance
		/// </summary>
		public static int UpdateTransactionStockCountVariance(Nullable<long> transactionStockCountID, Nullable<decimal> adjust_amt, Nullable<double> adjust_qty, Nullable<decimal> applyAdjust_amt, Nullable<double> applyAdjust_qty, Nullable<DateTime> lastUpdateDate, IDbTransaction transaction)
		{
			int rowsAffected = 0;
			IDbConnection oConn = null;
			
			try
			{
				// Writes all five value columns in one statement, unlike the message-specific
				// updates. A missing row is not created and 0 is returned; InsertOrUpdate is the
				// method that creates rows.
				if (transaction == null)
				{
					oConn = DataHelper.CreateDbConnection();
					oConn.Open();
				}
				else
				{
					oConn = transaction.Connection;
				}

				// Only TransactionStockCountID is used to find the row, so every row that has that
				// id receives the same values.
				IDbCommand oCmd = DataHelper.CreateCommand("Update tbTransactionStockCountVariance Set \r\n        [Adjust_amt] = @Adjust_amt,\r\n        [Adjust_qty] = @Adjust_qty,\r\n        [ApplyAdjust_amt] = @ApplyAdjust_amt,\r\n        [ApplyAdjust_qty] = @ApplyAdjust_qty,\r\n        [LastUpdateDate] = @LastUpdateDate\r\n Where \r\n    TransactionStockCountID = @TransactionStockCountID\r\n", oConn, CommandType.Text, transaction);

				oCmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(transactionStockCountID)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@Adjust_amt", SqlDbType.Money, 8, DataHelper.ParameterDbValue(adjust_amt)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@Adjust_qty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(adjust_qty)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@ApplyAdjust_amt", SqlDbType.Money, 8, DataHelper.ParameterDbValue(applyAdjust_amt)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@ApplyAdjust_qty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(applyAdjust_qty)));
				oCmd.Parameters.Add(DataHelper.CreateParameter("@LastUpdateDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(lastUpdateDate)));

				rowsAffected = oCmd.ExecuteNonQuery();

				oCmd.Dispose();
			}
			catch (Exception rex)
			{
				// A swallowed failure returns 0, the same value as a missing row, so callers that
				// need to tell the two apart cannot use the result alone.
				if (DataHelper.HandleException(rex))
				{
					throw;
				}
			}
			finally
			{
				// Closes only a connection opened above. A transaction's connection belongs to the
				// caller, who commits or rolls back and then closes it.
				if (transaction == null)
				{
					DataHelper.CloseConnection(oConn);
				}
			}

			return rowsAffected;
		}

		/// <summary>
		/// Convenience overload that updates outside any transaction on a connection it opens and
		/// closes itself.
		/// </summary>
		public static int UpdateTransactionStockCountVariance(Nullable<long> transactionStockCountID, Nullable<decimal> adjust_amt, Nullable<double> adjust_qty, Nullable<decimal> applyAdjust_amt, Nullable<double> applyAdjust_qty, Nullable<DateTime> lastUpdateDate)
		{
			return UpdateTransactionStockCountVariance(transactionStockCountID, adjust_amt, adjust_qty, applyAdjust_amt, applyAdjust_qty, lastUpdateDate, null);
		}

		/// <summary>
		/// SELECT for tbTransactionStockCountVariance
		/// </summary>
		public static IDataReader SelectTransactionStockCountVariance_Reader(Nullable<long> transactionStockCountID, IDbTransaction transaction)
		{
			IDbConnection myConn = null;

			try
			{

				if (transaction == null)
				{
					myConn = DataHelper.CreateDbConnection();
					myConn.Open();
				}
				else
				{
					myConn = transaction.Connection;
				}

				// Unlike the join queries, this single-table select has no nolock hint, so it
				// reads under normal locking and can wait on writers.
				IDbCommand oCmd = DataHelper.CreateCommand("Select \r\n        [TransactionStockCountID],\r\n        [Adjust_amt],\r\n        [Adjust_qty],\r\n        [ApplyAdjust_amt],\r\n        [ApplyAdjust_qty],\r\n        [LastUpdateDate]\r\n     From tbTransactionStockCountVariance \r\n  Where \r\n    TransactionStockCountID = @TransactionStockCountID\r\n", myConn, CommandType.Text, transaction);

				oCmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(transactionStockCountID)));

				// When no transaction is given, closing the returned reader also closes the
				// connection opened here.
				CommandBehavior cmdBehavior = (transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);
				return new MxDataReader(oCmd.ExecuteReader(cmdBehavior));
			}
			catch (Exception rex)
			{
				// Closes only the connection opened in this method, because no reader was returned
				// to take it over.
				if (transaction == null)
					DataHelper.CloseConnection(myConn);
				if (DataHelper.HandleException(rex))
				{
					throw;
				}
			}

			// Only reached after a swallowed exception; callers must be ready for a null reader
			// here.
			return null;
		}

		/// <summary>
		/// Convenience overload that reads outside any transaction; the caller still has to dispose
		/// the reader it gets back.
		/// </summary>
		public static IDataReader SelectTransactionStockCountVariance_Reader(Nullable<long> transactionStockCountID)
		{
			return SelectTransactionStockCountVariance_Reader(transactionStockCountID, null);
		}
    }
}
