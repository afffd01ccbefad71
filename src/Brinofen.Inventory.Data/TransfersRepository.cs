/*
 * Reads stock transfers between stores from SQL Server with inline T-SQL and turns the rows into
 * per-item totals, summary reports and export records. Each public instance method calls a static
 * _Reader method, wraps the returned data reader in a business object such as TransfersIn,
 * TransfersInList or TransferRequestSummaryReportList, and disposes the reader in a using block.
 * Every _Reader has two overloads. One takes an IDbTransaction and runs on that transaction's
 * connection. The other passes null, so the method opens its own connection and hands its closing
 * to the reader through CommandBehavior.CloseConnection. Exceptions go through
 * DataHelper.HandleException, which decides whether to rethrow or let the reader method return
 * null.
 */
#region Using directives

using System;
using System.Data;
using System.Data.SqlTypes;
using NHibernate;
using Brinofen.Common.Data;
using RENVATEC.Utilities;
using StructureMap;


using Brinofen.BusinessObjects;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.BusinessObjects.Interfaces;
using Brinofen.Inventory.BusinessObjects.Custom;
using Brinofen.Inventory.BusinessObjects.Custom.Export;
using Brinofen.Inventory.Data.Interfaces;
using Brinofen.BusinessObjects.Inventory.Reporting;

using Brinofen.BusinessObjects.Extensions;
using Brinofen.Common.Extensions;


#endregion // End of Using Directives

namespace Brinofen.Inventory.Data
{
    #region TransfersRepository

    /// <summary>
    /// StructureMap attribute that registers this concrete class under the key
    /// ITransfersRepository. The class has no fields. Every call either opens a fresh connection or
    /// borrows a transaction's connection inside a static method, so instances carry no state
    /// between calls and can be shared.
    /// </summary>
    [Pluggable("ITransfersRepository")]
    public class TransfersRepository : ITransfersRepository
    {
        #region Non Transaction

        /// <summary>
        /// Totals one item's stock received into one store over a half-open date window, read from
        /// the single aggregate row of GetItemTransferIn_Reader. That query sums without a GROUP
        /// BY, so SQL Server returns one row even when no transfer matched. For a store that
        /// received nothing, the result is a TransfersIn whose Quantity and Value are 0, not the
        /// null at the end of the method.
        /// </summary>
        public IDailyStockAdjust GetItemTransfersIn(long entityID, long itemID, DateTime startDate, DateTime endDate)
        {

            // No transaction is passed, so the reader owns a connection opened just for it.
            // Leaving the using block disposes the reader, and through
            // CommandBehavior.CloseConnection that also closes the connection.
            using (System.Data.IDataReader rd1 = GetItemTransferIn_Reader(entityID, itemID, startDate, endDate))
            {
                // Only the first row is consumed. The TransfersIn constructor receives the reader
                // already positioned on that row, not before it.
                if (rd1.Read())
                {
                    return new TransfersIn(rd1);
                }
            }
            // Reached only when the reader yields no row at all, which the ungrouped aggregate
            // query does not do in normal operation.
            return null;
        }


        /// <summary>
        /// Per-item totals of stock received by the store in the window, one row per ItemId from
        /// GetAllItemTransferIn_Reader. That query groups by ItemId, so a window with no received
        /// transfers produces zero rows, and this method then returns null rather than an empty
        /// list.
        /// </summary>
        public TransfersInList GetAllItemTransfersIn(long entityID, DateTime startDate, DateTime endDate)
        {
            using (System.Data.IDataReader rd1 = GetAllItemTransferIn_Reader(entityID, startDate, endDate))
            {
                // Read() advances onto the first row before the list is built, so TransfersInList
                // starts from a reader already sitting on row one.
                if (rd1.Read())
                {
                    return new TransfersInList(rd1);
                }
            }
            return null;
        }

        /// <summary>
        /// Outgoing counterpart of GetItemTransfersIn. It totals one item sent from the store,
        /// counts both Received and Transfered headers, and windows on TransferDate rather than
        /// ReceiveDate. The ungrouped SUM again yields one row, so a store that sent nothing gets a
        /// TransfersOut with zero Quantity and Value.
        /// </summary>
        public IDailyStockAdjust GetItemTransfersOut(long entityID, long itemID, DateTime startDate, DateTime endDate)
        {

            // The two-argument-shorter overload supplies a null transaction, so disposal of this
            // reader is what releases its connection.
            using (System.Data.IDataReader rd1 = GetItemTransferOut_Reader(entityID, itemID, startDate, endDate))
            {
                if (rd1.Read())
                {
                    // The reader is handed over positioned on its only row, as in the transfer-in
                    // case.
                    return new TransfersOut(rd1);
                }
            }
            return null;
        }


        /// <summary>
        /// One row per item that the store sent out in the window. Returns null when nothing was
        /// sent, because the grouped query then returns no rows.
        /// </summary>
        public TransfersOutList GetAllItemTransfersOut(long entityID, DateTime startDate, DateTime endDate)
        {
            using (System.Data.IDataReader rd1 = GetAllItemTransferOut_Reader(entityID, startDate, endDate))
            {
                // As in GetAllItemTransfersIn, TransfersOutList is given a reader that has already
                // been moved onto its first row.
                if (rd1.Read())
                {
                    return new TransfersOutList(rd1);
                }
            }
            return null;
        }

        /// <summary>
        /// Line-level report of received transfers that this store sent to other stores, ordered by
        /// destination store, item code and description. Unlike the per-item totals, there is no
        /// Read() check here. The unread reader goes straight to TransferRequestSummaryReportList,
        /// so an empty window is passed to the list constructor instead of becoming null.
        /// </summary>
        public TransferRequestSummaryReportList GetAllTransfersOut(Int64 entityID, DateTime startDate, DateTime endDate)
        {
            // Disposing the reader after the list is built closes the connection
            // GetAllTransfersOut_Reader opened, so the list must finish consuming rows inside its
            // constructor.
            using (IDataReader reader = GetAllTransfersOut_Reader(entityID, startDate, endDate)){
                return new TransferRequestSummaryReportList(reader);
            }
        }

        /// <summary>
        /// Same report shape for transfers this store received from other stores. Rows are matched
        /// on the destination store, and each row carries the sending store's name as FromStore.
        /// </summary>
        public TransferRequestSummaryReportList GetAllTransfersIn(Int64 entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetAllTransfersIn_Reader(entityID, startDate, endDate))
            {
                return new TransferRequestSummaryReportList(reader);
            }
        }

        /// <summary>
        /// Report of transfers sent by this store whose header status is Cancelled. The window is
        /// taken on CancelStoreDateTime, not on receipt.
        /// </summary>
        public TransferRequestSummaryReportList GetAllCancelledTransfersOut(Int64 entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetAllCancelledTransfersOut_Reader(entityID, startDate, endDate))
            {
                return new TransferRequestSummaryReportList(reader);
            }
        }

        /// <summary>
        /// Report of transfers sent by this store whose header status is Declined. Its window is
        /// taken on CancelStoreDateTime, while each row shows ReturnStoreDateTime.
        /// </summary>
        public TransferRequestSummaryReportList GetAllDeclinedTransfersOut(Int64 entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetAllDeclinedTransfersOut_Reader(entityID, startDate, endDate))
            {
                return new TransferRequestSummaryReportList(reader);
            }
        }

        /// <summary>
        /// Per-item transfer-in and transfer-out quantities for one store over the window, both in
        /// the same row. They come from the two-statement temp-table batch in
        /// GetAllTransferredItemsForStore_Reader.
        /// </summary>
        public TransferRequestSummaryReportList GetAllTransferredItemsForStore(Int64 entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetAllTransferredItemsForStore_Reader(entityID, startDate, endDate))
            {
                return new TransferRequestSummaryReportList(reader);
            }
        }


        // Inventory exports
        public InventoryTransferExportDataList GetTransferExportByTransferId(Int64? transferID)
        {
            // Export rows for a single transfer, one per item in it, each carrying both store
            // numbers, item grouping data, summed quantity and value, and a reason code.
            using (System.Data.IDataReader transferTableReader = GetTransferExportByTransferId_Reader(transferID))
            {
                return new InventoryTransferExportDataList(transferTableReader);
            }
        }

        /// <summary>
        /// Export detail rows driven by a bill-of-materials entry rather than by stored transfer
        /// lines. Only ItemID, InventoryUnitAmount and InventoryUnitCost are read from itemBom,
        /// which is dereferenced here and so must not be null.
        /// </summary>
        public InventoryTransferDetailExportDataList GetTransferDetailExport(ItemBOM itemBom)
        {
            using (System.Data.IDataReader transferDetailTableReader = GetTransferDetailExport_Reader(itemBom.ItemID, itemBom.InventoryUnitAmount, itemBom.InventoryUnitCost))
            {
                return new InventoryTransferDetailExportDataList(transferDetailTableReader);
            }
        }

        /// <summary>
        /// Reports whether an active export definition for the inventory transfer export service
        /// method is configured in tbXSLTManager.
        /// </summary>
        public Boolean InventoryTransferExportExist()
        {
            using (System.Data.IDataReader transferTableReader = InventoryTransferExportExist_Reader())
            {
                // The CASE WHEN EXISTS query returns exactly one row whether or not a match
                // exists, so the answer is the ExportExists bit. The false below is only a
                // fallback when no row comes back.
                if (transferTableReader.Read())
                {
                    // The column is located by name, so the ExportExists alias in
                    // InventoryTransferExportExist_Reader and this string must stay the same.
                    // GetBoolean works because the query casts both outcomes to BIT.
                    return transferTableReader.GetBoolean(transferTableReader.GetOrdinal("ExportExists"));
                }
            }
            return false;
        }

        #endregion Non Transaction
        // End Non Transaction Methods

        // Start of JSP Methods

        #region Start of JSP Methods
        #region GetItemTransferIn_Reader
        public static System.Data.IDataReader GetItemTransferIn_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<Int64> itemID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate,
            System.Data.IDbTransaction transaction)
        {
            // Starts null so the catch block can close a connection only if one was actually
            // created before the failure.
            IDbConnection cn = null;
            try
            {
                // Without a caller transaction this method opens a private connection. With one,
                // it must run on transaction.Connection, because a command enlisted in a
                // transaction has to use that transaction's connection.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // One row of totals for one item received into the store. Headers and detail lines
                // are inner-joined, only Received headers count, and ReceiveDate must fall in
                // [StartDate, EndDate). With a window from midnight of one day to midnight of the
                // next, a receipt stamped exactly at the second midnight belongs to the following
                // window, so back-to-back windows never count it twice. NOLOCK reads skip waiting
                // on writers' locks and can see uncommitted rows.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT " +
                                                                        "	@EntityID AS EntityID, @ItemID AS ItemID," +
                                                                        "	    ISNULL(SUM(C2.TransferQty),0) as Quantity," +
                                                                        "	    ISNULL(SUM(C2.TransferCost),0) as Value " +
                                                                        "    from" +
                                                                        "	    tbTransactionTransfer C1 with (nolock)" +
                                                                        "    inner join tbTransactionTransferdetail C2 with (nolock)" +
                                                                        "    on C1.transactionTransferID = C2.transactionTransferID" +
                                                                        "    where" +
                                                                        "	    TransferToEntityId = @EntityID" +
                                                                        "    and TransferStatus = 'Received'" +
                                                                        "    and ReceiveDate >= @StartDate" +
                                                                        "    and ReceiveDate < @EndDate" +
                                                                        "    and ItemID = @ItemID" +
                                                                        "", cn, System.Data.CommandType.Text, transaction);
                // Values are bound as typed parameters rather than pasted into the SQL text.
                // @EntityID and @ItemID are also selected back out as columns, so the row names
                // its store and item even when no transfer matched.
                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                // StartDate is the inclusive lower bound and EndDate the exclusive upper bound of
                // the ReceiveDate window.
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));


                // CloseConnection makes disposing the reader close the connection this method
                // opened. With a caller transaction, Default leaves the shared connection open for
                // the caller's later commands and commit.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                // The connection is left open on the success path because the caller still has to
                // read. From here on, closing it is the reader's job.
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // Only a connection this method opened is closed on failure. A transaction's
                // connection belongs to the caller and is left as it is.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // DataHelper.HandleException decides whether the exception propagates. When it
                // returns false, the error is swallowed and the method falls through to return
                // null.
                if (DataHelper.HandleException(ex))
                    throw;
                // Null is the only non-reader result, produced only when an exception was handled
                // without rethrowing.
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
		/// <param name="entityID">Pass-thru parameter</param>
		/// <param name="itemID">Pass-thru parameter</param>
		/// <param name="startDate">Pass-thru parameter</param>
		/// <param name="endDate">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetItemTransferIn_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<Int64> itemID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate)
        {
            // Convenience overload. A null transaction makes the five-argument version open and
            // own its connection, so whoever receives the reader must dispose it to release that
            // connection.
            return GetItemTransferIn_Reader(
				entityID,
				itemID,
				startDate,
				endDate,
				null);                   
        }
        #endregion // End of GetItemTransferIn_Reader

        #region GetAllItemTransferIn_Reader
        /// <summary>
        /// Grouped version of GetItemTransferIn_Reader, covering every item received by the store
        /// in the window instead of one.
        /// </summary>
        public static System.Data.IDataReader GetAllItemTransferIn_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate,
            System.Data.IDbTransaction transaction)
        {
            // Kept outside the try so the catch block can see whether a connection exists to
            // close.
            IDbConnection cn = null;
            try
            {
                // Same ownership split as the other readers: open a private connection, or reuse
                // the transaction's connection that is already open.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // Same joins and filters as the single-item query but without the ItemId
                // condition, grouped by ItemId so each received item gets one row of summed
                // TransferQty and TransferCost. ISNULL only affects a group whose detail values
                // are all null. An empty window returns no rows at all, because a grouped
                // aggregate has no group to report.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("select " +
                                                                        "	    ItemId, " +
                                                                        "	    ISNULL(SUM(C2.TransferQty),0) as Quantity," +
                                                                        "	    ISNULL(SUM(C2.TransferCost),0) as Value " +
                                                                        "    from" +
                                                                        "	    tbTransactionTransfer C1 with (nolock)" +
                                                                        "    inner join tbTransactionTransferdetail C2 with (nolock)" +
                                                                        "    on C1.transactionTransferID = C2.transactionTransferID" +
                                                                        "    where" +
                                                                        "	    TransferToEntityId = @EntityID" +
                                                                        "    and TransferStatus = 'Received'" +
                                                                        "    and ReceiveDate >= @StartDate" +
                                                                        "    and ReceiveDate < @EndDate" +
                                                                        "    group by" +
                                                                        "	    ItemId" +
                                                                        "", cn, System.Data.CommandType.Text, transaction);
                // Only three parameters are needed, since the grouped query has no @ItemID.
                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));


                // Choosing the behaviour by transaction presence keeps one rule: the connection's
                // opener is responsible for closing it, directly or through the reader.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // A failure after cn.Open() would otherwise leave this method's own connection
                // open, because no reader exists yet to close it.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // Whether the failure reaches the caller is left entirely to
                // DataHelper.HandleException.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
		/// <param name="entityID">Pass-thru parameter</param>
		/// <param name="startDate">Pass-thru parameter</param>
		/// <param name="endDate">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetAllItemTransferIn_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate)
        {
            // Transaction-less overload used by GetAllItemTransfersIn. The returned reader owns
            // its connection.
            return GetAllItemTransferIn_Reader(
				entityID,
				startDate,
				endDate,
				null);                   
        }
        #endregion // End of GetAllItemTransferIn_Reader

        #region GetItemTransferOut_Reader
        /// <summary>
        /// Single-item totals of stock sent out from the store, paired with
        /// GetItemTransferIn_Reader for the opposite direction.
        /// </summary>
        public static System.Data.IDataReader GetItemTransferOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<Int64> itemID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate,
            System.Data.IDbTransaction transaction)
        {
            // Null until a connection is created or borrowed, which the catch block relies on.
            IDbConnection cn = null;
            try
            {
                // With no transaction, this method owns the connection it opens here. Otherwise it
                // borrows the caller's.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // Outgoing totals. Rows match on TransferFromEntityId, accept header status
                // Received or the literal 'Transfered' as it is stored, and are windowed on
                // TransferDate in [StartDate, EndDate). Goods therefore count as sent from their
                // transfer date even while the receiving store has not yet received them, whereas
                // the incoming queries wait for ReceiveDate. As with the incoming query, the
                // ungrouped SUM yields exactly one row.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT " +
                                                                        "	@EntityID AS EntityID, @ItemID AS ItemID," +
                                                                        "	      ISNULL(SUM(C2.TransferQty),0) AS Quantity," +
                                                                        "	      ISNULL(SUM(C2.TransferCost),0) AS Value" +
                                                                        "      from tbTransactionTransfer C1 with (nolock)" +
                                                                        "      inner join tbTransactionTransferdetail C2 with (nolock)" +
                                                                        "      on C1.transactionTransferID = C2.transactionTransferID" +
                                                                        "      where TransferFromEntityId = @EntityID " +
                                                                        "      and	((TransferStatus = 'Received') or (TransferStatus = 'Transfered'))" +
                                                                        "      and	TransferDate >= @StartDate " +
                                                                        "      and	TransferDate < @EndDate" +
                                                                        "      and	ItemID = @ItemID" +
                                                                        "", cn, System.Data.CommandType.Text, transaction);
                // @EntityID here is the sending store, because the query compares it with
                // TransferFromEntityId.
                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                // The window bounds apply to TransferDate: StartDate is inclusive and EndDate
                // exclusive.
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));


                // A borrowed transaction connection must stay open after the reader closes, so
                // only owned connections get CloseConnection.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                // From here the caller must dispose the reader. Until then an owned connection
                // stays open.
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // Only a connection opened in this method is closed. The caller keeps control of a
                // transaction's connection.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // Returning false from HandleException turns the failure into a null result
                // instead of an exception.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
		/// <param name="entityID">Pass-thru parameter</param>
		/// <param name="itemID">Pass-thru parameter</param>
		/// <param name="startDate">Pass-thru parameter</param>
		/// <param name="endDate">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetItemTransferOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<Int64> itemID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate)
        {

            // Passes a null transaction so the reader gets and owns a new connection.
            return GetItemTransferOut_Reader(
				entityID,
				itemID,
				startDate,
				endDate,
				null);
        }
        #endregion // End of GetItemTransferOut_Reader

        #region GetAllItemTransferOut_Reader
        /// <summary>
        /// Grouped version of GetItemTransferOut_Reader, giving one row per item sent out by the
        /// store in the window.
        /// </summary>
        public static System.Data.IDataReader GetAllItemTransferOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate,
            System.Data.IDbTransaction transaction)
        {
            // Assigned only inside the try, so a failure in CreateDbConnection leaves it null and
            // nothing is closed.
            IDbConnection cn = null;
            try
            {
                // Owned connection versus transaction connection, decided once and reused for the
                // command and for cleanup.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // Same source filter and status set as the single-item outgoing query, windowed on
                // TransferDate in [StartDate, EndDate) and grouped by ItemId. A store that sent
                // nothing in the window yields no rows, which GetAllItemTransfersOut turns into
                // null.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("select " +
                                                                        "	      ItemId, " +
                                                                        "	      ISNULL(SUM(C2.TransferQty),0) AS Quantity," +
                                                                        "	      ISNULL(SUM(C2.TransferCost),0) AS Value" +
                                                                        "      from tbTransactionTransfer C1 with (nolock)" +
                                                                        "      inner join tbTransactionTransferdetail C2 with (nolock)" +
                                                                        "      on C1.transactionTransferID = C2.transactionTransferID" +
                                                                        "      where TransferFromEntityId = @EntityID " +
                                                                        "      and	((TransferStatus = 'Received') or (TransferStatus = 'Transfered'))" +
                                                                        "      and	TransferDate >= @StartDate " +
                                                                        "      and	TransferDate < @EndDate" +
                                                                        "      group by ItemId" +
                                                                        "", cn, System.Data.CommandType.Text, transaction);
                // No item parameter. The grouping replaces the per-item filter.
                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));


                // Disposing this reader closes the connection only when it was opened here.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // Closing on failure applies only to this method's own connection.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // Rethrow or swallow is decided by DataHelper.HandleException, not by this method.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
		/// <param name="entityID">Pass-thru parameter</param>
		/// <param name="startDate">Pass-thru parameter</param>
		/// <param name="endDate">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetAllItemTransferOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate)
        {

            // Transaction-less entry point used by GetAllItemTransfersOut.
            return GetAllItemTransferOut_Reader(
				entityID,
				startDate,
				endDate,
				null);
        }
        #endregion // End of GetAllItemTransferOut_Reader


        #region GetAllTransfersOut_Reader
        /// <summary>
        /// Detail-line report of received transfers sent out by the store, one row per transfer
        /// detail line.
        /// </summary>
        public static System.Data.IDataReader GetAllTransfersOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate,
            System.Data.IDbTransaction transaction)
        {
            // Null until the try block supplies a connection, so the catch can tell whether
            // cleanup is needed.
            IDbConnection cn = null;
            try
            {
                // Opens a private connection only when no transaction was supplied.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // tbEntity E is cross-joined with a comma and pinned to @EntityID. This adds the
                // sending store's own Entity name to every row, and yields no rows at all if that
                // EntityID is missing from tbEntity. The left outer joins keep a header that has
                // no detail lines, showing null item fields and 0 quantity and cost. Unlike the
                // per-item totals, ReceiveDate is bounded inclusively at both ends, so a row
                // stamped exactly at EndDate is included here.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT    \n" +
                                                                        "              E.Entity,\n" +
                                                                        "              T.Entity ToStore, \n" +
                                                                        "               tbTransactionTransfer.TransferStatus,  \n" +
                                                                        "               tbItem.ItemCode [ItemCode],  \n" +
                                                                        "               tbItem.[Description] [Description],   \n" +
                                                                        "               isnull(ROUND(tbTransactionTransferDetail.TransferQty, 2),0) TransferQty,  \n" +
                                                                        "               isnull(tbTransactionTransferDetail.TransferCost,0) TransferCost,  \n" +
                                                                        "               isnull(tbTransactionTransferDetail.TransferUnit2,'') TransferUnit2,  \n" +
                                                                        "                isnull(RequestStoreDateTime, TransferDate) AS TransferDate,   \n" +
                                                                        "               tbTransactionTransfer.ReceiveDate\n" +
                                                                        "  \n" +
                                                                        "  \n" +
                                                                        "              FROM   tbEntity E,  \n" +
                                                                        "               tbTransactionTransfer left outer join  \n" +
                                                                        "               tbTransactionTransferDetail on tbTransactionTransferDetail.TransactionTransferID = tbTransactionTransfer.TransactionTransferID left outer join  \n" +
                                                                        "               tbItem on tbTransactionTransferDetail.ItemID = tbItem.ItemID inner join  \n" +
                                                                        "               tbEntity F on F.EntityID = tbTransactionTransfer.TransferFromEntityID inner join  \n" +
                                                                        "               tbEntity T on T.EntityID = tbTransactionTransfer.TransferToEntityID  \n" +
                                                                        "               \n" +
                                                                        "              WHERE    \n" +
                                                                        "               ( tbtransactionTransfer.TransferFromEntityID = @EntityID) AND  \n" +
                                                                        "               (E.EntityID = @EntityID) AND   \n" +
                                                                        "               ((tbtransactionTransfer.ReceiveDate >= @StartDate ) AND (tbtransactionTransfer.ReceiveDate <= @EndDate))  AND\r\n" +
                                                                        "               F.EntityID = @EntityID AND\r\n" +
                                                                        "               tbtransactionTransfer.TransferStatus = 'Received'\n" +
                                                                        "  \n" +
                                                                        "              Order By   \n" +
                                                                        "               ToStore, ItemCode, [Description]\n" +
                                                                        "", cn, System.Data.CommandType.Text, transaction);
                // @EntityID is used three times in the query: as the sending store, the E row and
                // the F row. All three refer to the same store.
                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                // Both StartDate and EndDate are inclusive bounds on ReceiveDate in this report.
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));


                // Behaviour follows connection ownership: the reader closes owned connections and
                // leaves transaction connections alone.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                // The report list built from this reader must consume its rows before disposal
                // closes an owned connection.
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // A borrowed connection is never closed here, even on error.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // DataHelper.HandleException chooses between rethrowing and a null return.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
		/// <param name="entityID">Pass-thru parameter</param>
		/// <param name="startDate">Pass-thru parameter</param>
		/// <param name="endDate">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetAllTransfersOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate)
        {
            // Null transaction, so the reader owns its connection. GetAllTransfersOut disposes it
            // in a using block.
            return GetAllTransfersOut_Reader(
				entityID,
				startDate,
				endDate,
				null);
        }
        #endregion // End of GetAllTransfersOut_Reader

        #region GetAllTransfersIn_Reader
        /// <summary>
        /// Detail-line report of received transfers arriving at the store from other stores.
        /// </summary>
        public static System.Data.IDataReader GetAllTransfersIn_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate,
            System.Data.IDbTransaction transaction)
        {
            // Null until assigned, so cleanup knows whether there is a connection to close.
            IDbConnection cn = null;
            try
            {
                // A private connection is opened only when the caller did not supply a
                // transaction.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // Mirror of the outgoing report for transfers the store received.
                // TransferToEntityID and T must equal @EntityID, the sender appears as FromStore,
                // and rows are ordered by item code and description. TransferQty is rounded to two
                // places before ISNULL is applied, so 2.346 shows as 2.35 and a header without
                // detail lines shows 0. TransferDate shows RequestStoreDateTime when it is set and
                // otherwise falls back to the header's TransferDate. ReceiveDate is bounded
                // inclusively at both ends.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT   \n" +
                                                                        "             F.Entity FromStore, \n" +
                                                                        "             tbTransactionTransfer.TransferStatus,  \n" +
                                                                        "             tbItem.ItemCode [ItemCode],  \n" +
                                                                        "             tbItem.[Description] [Description],   \n" +
                                                                        "             isnull(ROUND(tbTransactionTransferDetail.TransferQty, 2),0) TransferQty,  \n" +
                                                                        "             isnull(tbTransactionTransferDetail.TransferCost,0) TransferCost,  \n" +
                                                                        "             isnull(tbTransactionTransferDetail.TransferUnit2,'') TransferUnit2,  \n" +
                                                                        "             isnull(RequestStoreDateTime, TransferDate) AS TransferDate,  \n" +
                                                                        "             tbTransactionTransfer.ReceiveDate\n" +
                                                                        "  \n" +
                                                                        "            FROM  tbEntity E,  \n" +
                                                                        "             tbTransactionTransfer left outer join  \n" +
                                                                        "             tbTransactionTransferDetail on tbTransactionTransferDetail.TransactionTransferID = tbTransactionTransfer.TransactionTransferID left outer join  \n" +
                                                                        "             tbItem on tbTransactionTransferDetail.ItemID = tbItem.ItemID inner join  \n" +
                                                                        "             tbEntity F on F.EntityID = tbTransactionTransfer.TransferFromEntityID inner join  \n" +
                                                                        "             tbEntity T on T.EntityID = tbTransactionTransfer.TransferToEntityID   \n" +
                                                                        "  \n" +
                                                                        "            WHERE    \n" +
                                                                        "             ( tbtransactionTransfer.TransferToEntityID = @EntityID) AND  \n" +
                                                                        "             (E.EntityID = @EntityID) AND   \n" +
                                                                        "             ((tbtransactionTransfer.ReceiveDate >= @StartDate ) AND (tbtransactionTransfer.ReceiveDate <= @EndDate))  AND \r\n" +
                                                                        "             T.EntityID = @EntityID AND\r\n" +
                                                                        "             tbtransactionTransfer.TransferStatus = 'Received'\n" +
                                                                        "             \n" +
                                                                        "             Order By   \n" +
                                                                        "               ItemCode, [Description]\n" +
                                                                        "", cn, System.Data.CommandType.Text, transaction);
                // Here @EntityID is the receiving store, matched against TransferToEntityID, E and
                // T.
                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));


                // Owned connections are closed by the reader on disposal. Transaction connections
                // stay with the caller.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // Closing on error is limited to a connection this method opened.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // When HandleException returns false, the method yields null instead of a reader.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
		/// <param name="entityID">Pass-thru parameter</param>
		/// <param name="startDate">Pass-thru parameter</param>
		/// <param name="endDate">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetAllTransfersIn_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate)
        {
            // Overload with a null transaction, used by GetAllTransfersIn. Disposing the reader
            // releases the connection.
            return GetAllTransfersIn_Reader(
				entityID,
				startDate,
				endDate,
				null);
        }
        #endregion // End of GetAllTransfersIn_Reader


        #region GetTransferExportByTransferId_Reader
        /// <summary>
        /// Export rows for one transfer, identified only by its header ID. No store or date filter
        /// is applied.
        /// </summary>
        public static System.Data.IDataReader GetTransferExportByTransferId_Reader(
            System.Nullable<Int64> transferID,
            System.Data.IDbTransaction transaction)
        {
            // Starts null so the catch block closes only a connection this method created.
            IDbConnection cn = null;
            try
            {
                // Chooses between a fresh owned connection and the caller's transaction
                // connection.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // One export row per item in the transfer. Detail lines of the same item are
                // summed after each quantity is rounded to two places, so two lines of 1.004 give
                // 1.00 + 1.00 = 2.00, whereas rounding the total 2.008 would give 2.01. MIN over
                // TransferUnit2 and TransferUnit3 picks a single unit text per item, so those
                // columns need not be grouped. The source store is inner-joined and must exist;
                // the destination store, item group and cost classification are left-joined and
                // may be null. CreateDate is the header's TransferDate, not RequestStoreDateTime.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT\r\n" +
                                                                        "                    tbTransactionTransfer.TransactionTransferID as TransferID,\r\n" +
                                                                        "                    F.StoreNumber As TransferFromStoreNumber,\r\n" +
                                                                        "                    T.StoreNumber As TransferToStoreNumber,\r\n" +
                                                                        "                    tbTransactionTransfer.TransferStatus, \r\n" +
                                                                        "                    tbItem.ItemCode [ItemCode], \r\n" +
                                                                        "                    tbItem.[Description] as ItemDescription,  \r\n" +
                                                                        "                    IG.[ItemGroup] [ItemGroup],\r\n" +
                                                                        "                    PPC.[Name] AS [ProductCostClassification],\r\n" +
                                                                        "                    SUM(isnull(ROUND(tbTransactionTransferDetail.TransferQty, 2),0)) as TransferQuantity, \r\n" +
                                                                        "                    SUM(isnull(tbTransactionTransferDetail.TransferCost,0)) as TransferValue, \r\n" +
                                                                        "                    MIN(isnull(tbTransactionTransferDetail.TransferUnit2,'')) TransferUnit2, \r\n" +
                                                                        "                    tbTransactionTransfer.TransferDate AS CreateDate,  \r\n" +
                                                                        "                    tbTransactionTransfer.ReceiveDate,\r\n" +
                                                                        "                    MIN(isnull(tbTransactionTransferDetail.TransferUnit3,'')) TransferUnit3,\r\n" +
                                                                        "                    tbItem.ItemType,\r\n" +
                                                                        "                    tbItem.ItemID as ItemId,\r\n" +
                                                                        "                    L.Description as ReasonCode,\r\n" +
                                                                        "                    reasoncode.reasoncodeid as ReasonCodeId\r\n" +
                                                                        "                   FROM\r\n" +
                                                                        "                    tbTransactionTransfer WITH (NOLOCK) left outer join \r\n" +
                                                                        "                    tbTransactionTransferDetail WITH (NOLOCK) on tbTransactionTransferDetail.TransactionTransferID = tbTransactionTransfer.TransactionTransferID left outer join \r\n" +
                                                                        "                    tbItem WITH (NOLOCK) on tbTransactionTransferDetail.ItemID = tbItem.ItemID inner join \r\n" +
                                                                        "                    tbEntity F WITH (NOLOCK) on F.EntityID = tbTransactionTransfer.TransferFromEntityID left join             \r\n" +
                                                                        "                    tbEntity T WITH (NOLOCK) on T.EntityID = tbTransactionTransfer.TransferToEntityID left join\r\n" +
                                                                        "                    tbItemGroup IG WITH (NOLOCK) on tbItem.GroupID = IG.ItemGroupID left join\r\n" +
                                                                        "                    tbItemProductCostClassificiation IPCC WITH (NOLOCK) on tbItem.ItemID = IPCC.ItemID left join\r\n" +
                                                                        "                    tbProductCostClassification PPC WITH (NOLOCK) on IPCC.ProductCostClassificationID = PPC.ProductCostClassificationID \r\n" +
                                                                        "                    left join (select reason.itemid, reason.reasoncodeid from( \r\n" +
                                                                        "                    select ROW_NUMBER() OVER (PARTITION BY d.itemid  order by u.fConversionRate desc) as rownumber, d.ItemID, ReasonCodeId \r\n" +
                                                                        "                    from tbTransactionTransferDetail d with(nolock) \r\n" +
                                                                        "                    join tbTransactionTransfer t with(nolock) on t.TransactionTransferID = @TransferID \r\n" +
                                                                        "                    left join tbVendorEntityItem vei with(nolock) on vei.ItemID = d.ItemID \r\n" +
                                                                        "                    and vei.VendorCode = d.Code and vei.EntityID = t.TransferToEntityID \r\n" +
                                                                        "                    left join tbunit u with(nolock) on u.FromUnit = vei.StockCountUnit2ID \r\n" +
                                                                        "                    where d.transactiontransferId = @TransferID) reason \r\n" +
                                                                        "                    where rownumber = 1) reasoncode on reasoncode.ItemID = tbTransactionTransferDetail.ItemID \r\n" +
                                                                        "                    left join tbConfigurableListOption L on L.ListOptionId = reasoncode.ReasonCodeId \r\n" +
                                                                        "                     WHERE   \r\n" +
                                                                        "                     tbTransactionTransfer.transactiontransferId = @TransferID\r\n" +
                                                                        "                   GROUP BY\r\n" +
                                                                        "                     tbTransactionTransfer.TransactionTransferID,\r\n" +
                                                                        "                     F.StoreNumber,\r\n" +
                                                                        "                     T.StoreNumber,\r\n" +
                                                                        "                     tbTransactionTransfer.TransferStatus, \r\n" +
                                                                        "                     tbItem.ItemCode,\r\n" +
                                                                        "                     tbItem.[Description],\r\n" +
                                                                        "                     IG.[ItemGroup],\r\n" +
                                                                        "                     PPC.[Name],\r\n" +
                                                                        "                     tbTransactionTransfer.TransferDate,  \r\n" +
                                                                        "                     tbTransactionTransfer.ReceiveDate,\r\n" +
                                                                        "                     tbItem.ItemType,\r\n" +
                                                                        "                     tbItem.ItemID,\r\n" +
                                                                        "                     L.Description,\r\n" +
                                                                        "                     reasoncode.reasoncodeid\r\n" +
                                                                        "                   ORDER BY \r\n" +
                                                                        "                     ItemCode, ItemDescription", cn, System.Data.CommandType.Text, transaction);
                // @TransferID is bound once but used three times: in the outer WHERE, in the
                // reason subquery's filter, and in that subquery's join to the header, which
                // supplies the destination store. The subquery numbers each item's lines by
                // descending fConversionRate of the vendor stock-count unit for that store and
                // keeps row 1, giving one ReasonCodeId per item. SQL Server sorts null rates last
                // when descending, so a line with a matched vendor unit wins over one without. The
                // reason's description comes from tbConfigurableListOption.
                cmd.Parameters.Add(DataHelper.CreateParameter("@TransferID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(transferID)));

                // Same ownership rule as the other readers: CloseConnection only for a connection
                // opened here.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                // The caller owns the reader from this point and must dispose it to free an owned
                // connection.
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // A transaction's connection is not touched on failure.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // The exception policy is delegated to DataHelper.HandleException.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
        /// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
        /// <param name="transferID">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetTransferExportByTransferId_Reader(
            System.Nullable<Int64> transferID)
        {
            // Passes a null transaction so the reader runs on, and closes, its own connection.
            return GetTransferExportByTransferId_Reader(transferID, null);
        }
        #endregion // GetTransferExportByTransferId_Reader

        #region GetTransferDetailExport_Reader

        /// <summary>
        /// Unlike the other readers, this one reads no transfer rows. Quantity and value arrive as
        /// nullable doubles from the caller, and only the item's descriptive columns come from the
        /// database.
        /// </summary>
        public static System.Data.IDataReader GetTransferDetailExport_Reader(System.Nullable<long> itemId, System.Nullable<double> itemBomUnitAmount, System.Nullable<double> itemBomUnitCost, System.Data.IDbTransaction transaction)
        {
            // Kept null until a connection exists, for the benefit of the catch block.
            IDbConnection cn = null;
            try
            {
                // Opens its own connection only when there is no caller transaction to join.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // One row per combination of item and cost classification for @ItemId.
                // TransferQuantity is @ItemBomUnitAmount rounded to four places, so 2.123456
                // becomes 2.1235, and TransferValue is @ItemBomUnitCost unchanged. The item must
                // belong to an item group, because that join is inner; an item without a group
                // yields no rows. The cost classification is optional and comes back null when
                // absent. The GROUP BY merges rows that repeat every grouped column.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT\r\n" +
                                                                        "					tbItem.ItemID as ItemId,\r\n" +
                                                                        "                    tbItem.ItemCode [ItemCode], \r\n" +
                                                                        "                    tbItem.[Description] as ItemDescription,  \r\n" +
                                                                        "                    IG.[ItemGroup] [ItemGroup],\r\n" +
                                                                        "                    PPC.[Name] AS [ProductCostClassification],                    \r\n" +
                                                                        "                    ROUND(@ItemBomUnitAmount, 4) as TransferQuantity, \r\n" +
                                                                        "                    @ItemBomUnitCost as TransferValue,                     \r\n" +
                                                                        "                    tbItem.ItemType                    \r\n" +
                                                                        "                   FROM\r\n" +
                                                                        "                    tbItem WITH (NOLOCK) inner join \r\n" +
                                                                        "                    tbItemGroup IG WITH (NOLOCK) on tbItem.GroupID = IG.ItemGroupID left join\r\n" +
                                                                        "                    tbItemProductCostClassificiation IPCC WITH (NOLOCK) on tbItem.ItemID = IPCC.ItemID left join\r\n" +
                                                                        "                    tbProductCostClassification PPC WITH (NOLOCK) on IPCC.ProductCostClassificationID = PPC.ProductCostClassificationID\r\n" +
                                                                        "                   WHERE   \r\n" +
                                                                        "                     tbItem.ItemID = @ItemId\r\n" +
                                                                        "                   GROUP BY\r\n" +
                                                                        "                     tbItem.ItemCode,\r\n" +
                                                                        "                     tbItem.[Description],\r\n" +
                                                                        "                     IG.[ItemGroup],\r\n" +
                                                                        "                     PPC.[Name],\r\n" +
                                                                        "                     tbItem.ItemType,\r\n" +
                                                                        "					 tbItem.ItemID\r\n" +
                                                                        "                   ORDER BY \r\n" +
                                                                        "                     ItemCode, ItemDescription", cn, System.Data.CommandType.Text, transaction);
                // @ItemId selects the single item whose master data fills the row.
                cmd.Parameters.Add(DataHelper.CreateParameter("@ItemId", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(itemId)));
                // Amount and cost are bound as SqlDbType.Float to match the double? parameters,
                // and are echoed back through the SELECT list.
                cmd.Parameters.Add(DataHelper.CreateParameter("@ItemBomUnitAmount", System.Data.SqlDbType.Float, DataHelper.ParameterDbValue(itemBomUnitAmount)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@ItemBomUnitCost", System.Data.SqlDbType.Float, DataHelper.ParameterDbValue(itemBomUnitCost)));

                // CloseConnection ties an owned connection's lifetime to the returned reader.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // Only a connection opened here is closed on failure.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // Rethrow or swallow is decided by DataHelper.HandleException. Swallowing leads to
                // a null return.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }
        /// <summary>
        /// Overload without a transaction, used by GetTransferDetailExport. The reader it returns
        /// owns its connection and must be disposed.
        /// </summary>
        public static System.Data.IDataReader GetTransferDetailExport_Reader(System.Nullable<long> itemId, System.Nullable<double> itemBomUnitAmount, System.Nullable<double> itemBomUnitCost)
        {
            return GetTransferDetailExport_Reader(itemId, itemBomUnitAmount, itemBomUnitCost, null);
        }

        #endregion // End of GetTransferDetailExport_Reader


        #region GetAllCancelledTransfersOut_Reader
        /// <summary>
        /// Detail-line report of cancelled transfers that the store had sent.
        /// </summary>
        public static System.Data.IDataReader GetAllCancelledTransfersOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate,
            System.Data.IDbTransaction transaction)
        {
            // Null until the try assigns it, so cleanup can tell whether a connection exists.
            IDbConnection cn = null;
            try
            {
                // Owned connection when there is no transaction, borrowed connection otherwise.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // Lines of transfers sent by the store whose status is Cancelled. They are
                // windowed inclusively on CancelStoreDateTime rather than ReceiveDate, and that
                // time is reported next to ReceiveDate. A cancelled transfer with a null
                // CancelStoreDateTime falls outside every window, because comparisons with null
                // are never true. No TransferCost column is selected, unlike the received reports.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT   \r\n" +
                                                                        "               T.Entity ToStore,  \r\n" +
                                                                        "               tbTransactionTransfer.TransferStatus,  \r\n" +
                                                                        "               tbItem.ItemCode [ItemCode],  \r\n" +
                                                                        "               tbItem.[Description] [Description],   \r\n" +
                                                                        "               isnull(ROUND(tbTransactionTransferDetail.TransferQty, 2),0) TransferQty,  \r\n" +
                                                                        "               isnull(tbTransactionTransferDetail.TransferUnit2,'') TransferUnit2,  \r\n" +
                                                                        "                isnull(RequestStoreDateTime, TransferDate) AS TransferDate,  \r\n" +
                                                                        "               tbTransactionTransfer.ReceiveDate,\r\n" +
                                                                        "               tbTransactionTransfer.CancelStoreDateTime  \r\n" +
                                                                        "  \r\n" +
                                                                        "              FROM     tbEntity E,  \r\n" +
                                                                        "               tbTransactionTransfer left outer join  \r\n" +
                                                                        "               tbTransactionTransferDetail on tbTransactionTransferDetail.TransactionTransferID = tbTransactionTransfer.TransactionTransferID left outer join  \r\n" +
                                                                        "               tbItem on tbTransactionTransferDetail.ItemID = tbItem.ItemID inner join  \r\n" +
                                                                        "               tbEntity F on F.EntityID = tbTransactionTransfer.TransferFromEntityID inner join  \r\n" +
                                                                        "               tbEntity T on T.EntityID = tbTransactionTransfer.TransferToEntityID  \r\n" +
                                                                        "               \r\n" +
                                                                        "              WHERE    \r\n" +
                                                                        "               (tbtransactionTransfer.TransferFromEntityID = @EntityID) AND  \r\n" +
                                                                        "               (E.EntityID = @EntityID) AND   \r\n" +
                                                                        "               ((tbtransactionTransfer.CancelStoreDateTime >= @StartDate ) AND (tbtransactionTransfer.CancelStoreDateTime <= @EndDate))  AND\r\n" +
                                                                        "               F.EntityID = @EntityID AND\r\n" +
                                                                        "               tbtransactionTransfer.TransferStatus = 'Cancelled'\r\n" +
                                                                        "  \r\n" +
                                                                        "              Order By   \r\n" +
                                                                        "               ToStore, ItemCode, [Description]", cn, System.Data.CommandType.Text, transaction);
                // @EntityID is the sending store here, as in the outgoing received report.
                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                // Both bounds are inclusive and apply to CancelStoreDateTime.
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));


                // The reader closes the connection on disposal only when this method opened it.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // A borrowed transaction connection is left open on error.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // Whether the error surfaces is up to DataHelper.HandleException.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
		/// <param name="entityID">Pass-thru parameter</param>
		/// <param name="startDate">Pass-thru parameter</param>
		/// <param name="endDate">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetAllCancelledTransfersOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate)
        {
            // Null transaction, so the reader owns its connection. GetAllCancelledTransfersOut
            // disposes it.
            return GetAllCancelledTransfersOut_Reader(
				entityID,
				startDate,
				endDate,
				null);
        }
        #endregion // End of GetAllCancelledTransfersOut_Reader

        #region GetAllDeclinedTransfersOut_Reader
        /// <summary>
        /// Detail-line report of declined transfers that the store had sent.
        /// </summary>
        public static System.Data.IDataReader GetAllDeclinedTransfersOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate,
            System.Data.IDbTransaction transaction)
        {
            // Starts null so the catch block only closes a connection that was actually created.
            IDbConnection cn = null;
            try
            {
                // Opens a private connection unless a caller transaction provides one.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // Lines of transfers sent by the store whose status is Declined. The window is
                // taken inclusively on CancelStoreDateTime, while each row reports
                // ReturnStoreDateTime instead. A declined transfer with no CancelStoreDateTime
                // therefore never falls in any window, since null comparisons are not true. As in
                // the cancelled report, TransferCost is not selected.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT   \r\n" +
                                                                        "               T.Entity ToStore,  \r\n" +
                                                                        "               tbTransactionTransfer.TransferStatus,  \r\n" +
                                                                        "               tbItem.ItemCode [ItemCode],  \r\n" +
                                                                        "               tbItem.[Description] [Description],  \r\n" +
                                                                        "               isnull(ROUND(tbTransactionTransferDetail.TransferQty, 2),0) TransferQty,  \r\n" +
                                                                        "               isnull(tbTransactionTransferDetail.TransferUnit2,'') TransferUnit2,  \r\n" +
                                                                        "               isnull(RequestStoreDateTime, TransferDate) AS TransferDate,\r\n" +
                                                                        "               tbTransactionTransfer.ReturnStoreDateTime\r\n" +
                                                                        "  \r\n" +
                                                                        "  \r\n" +
                                                                        "              FROM  tbEntity E,  \r\n" +
                                                                        "               tbTransactionTransfer left outer join  \r\n" +
                                                                        "               tbTransactionTransferDetail on tbTransactionTransferDetail.TransactionTransferID = tbTransactionTransfer.TransactionTransferID left outer join  \r\n" +
                                                                        "               tbItem on tbTransactionTransferDetail.ItemID = tbItem.ItemID inner join  \r\n" +
                                                                        "               tbEntity F on F.EntityID = tbTransactionTransfer.TransferFromEntityID inner join  \r\n" +
                                                                        "               tbEntity T on T.EntityID = tbTransactionTransfer.TransferToEntityID  \r\n" +
                                                                        "               \r\n" +
                                                                        "              WHERE    \r\n" +
                                                                        "               ( tbtransactionTransfer.TransferFromEntityID = @EntityID) AND  \r\n" +
                                                                        "               (E.EntityID = @EntityID) AND   \r\n" +
                                                                        "               ((tbtransactionTransfer.CancelStoreDateTime >=@StartDate ) AND (tbtransactionTransfer.CancelStoreDateTime <=@EndDate))  AND\r\n" +
                                                                        "               F.EntityID = @EntityID AND\r\n" +
                                                                        "               tbtransactionTransfer.TransferStatus  = 'Declined'\r\n" +
                                                                        "  \r\n" +
                                                                        "              Order By   \r\n" +
                                                                        "               ToStore, ItemCode, [Description]", cn, System.Data.CommandType.Text, transaction);
                // @EntityID fills the sending store, the E row and the F row alike.
                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                // Inclusive bounds on CancelStoreDateTime, not on ReturnStoreDateTime.
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));


                // Default behaviour leaves a caller's transaction connection open after the reader
                // closes.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // Only an owned connection is closed on failure.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // DataHelper.HandleException decides between rethrowing and a null return.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
		/// <param name="entityID">Pass-thru parameter</param>
		/// <param name="startDate">Pass-thru parameter</param>
		/// <param name="endDate">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetAllDeclinedTransfersOut_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate)
        {
            // Transaction-less overload used by GetAllDeclinedTransfersOut.
            return GetAllDeclinedTransfersOut_Reader(
				entityID,
				startDate,
				endDate,
				null);
        }
        #endregion // End of GetAllDeclinedTransfersOut_Reader

        #region GetAllTransferredItemsForStore_Reader
        /// <summary>
        /// Per-item in and out quantities for one store in the window, computed by a two-statement
        /// batch.
        /// </summary>
        public static System.Data.IDataReader GetAllTransferredItemsForStore_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate,
            System.Data.IDbTransaction transaction)
        {
            // Null until assigned, so cleanup knows whether a connection was opened.
            IDbConnection cn = null;
            try
            {
                // Opens a private connection only when no transaction is supplied.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // The first statement groups received detail lines by item group, detail code,
                // item code, both descriptions, unit, and sending and receiving store. It puts the
                // summed quantity under TransferInQuantity when the receiving store is @EntityID,
                // or under TransferOutQuantity when the sending store is, leaving the other column
                // null, and stores the rows in #tmpFinalQuery. The second statement sums each
                // column per category, item code, name and unit, treating null as 0, and rounds to
                // two places. Example: 3.333 received and 1.5 sent give temp rows (3.333, null)
                // and (null, 1.5), which merge to 3.33 in and 1.50 out.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT \r\n" +
                                                                        "             tbItemGroup.ItemGroup [Category],\r\n" +
                                                                        "             tbItem.ItemCode [ItemCode],  \r\n" +
                                                                        "             tbItem.[Description] [ItemName],     \r\n" +
                                                                        "             ISNULL(tbTransactionTransferDetail.TransferUnit2, '') [Unit],\r\n" +
                                                                        "             [TransferInQuantity] = case when T.EntityID = @EntityID then SUM(tbTransactionTransferDetail.TransferQty) END,\r\n" +
                                                                        "             [TransferOutQuantity] = case when F.EntityID = @EntityID then SUM(tbTransactionTransferDetail.TransferQty) END        \r\n" +
                                                                        "              \r\n" +
                                                                        "              INTO #tmpFinalQuery\r\n" +
                                                                        "              \r\n" +
                                                                        "              FROM tbEntity E WITH (NOLOCK), tbTransactionTransfer WITH (NOLOCK) \r\n" +
                                                                        "               LEFT OUTER JOIN tbTransactionTransferDetail WITH (NOLOCK) on tbTransactionTransferDetail.TransactionTransferID = tbTransactionTransfer.TransactionTransferID \r\n" +
                                                                        "               LEFT OUTER JOIN tbItem WITH (NOLOCK) on tbTransactionTransferDetail.ItemID = tbItem.ItemID \r\n" +
                                                                        "               INNER JOIN        tbEntity F WITH (NOLOCK) on F.EntityID = tbTransactionTransfer.TransferFromEntityID \r\n" +
                                                                        "               INNER JOIN        tbEntity T WITH (NOLOCK) on T.EntityID = tbTransactionTransfer.TransferToEntityID \r\n" +
                                                                        "               INNER JOIN        tbItemGroup WITH (NOLOCK) on tbItem.GroupID = tbItemGroup.ItemGroupID \r\n" +
                                                                        "               \r\n" +
                                                                        "             WHERE    \r\n" +
                                                                        "               (tbtransactionTransfer.TransferToEntityID = @EntityID OR tbtransactionTransfer.TransferFromEntityID = @EntityID) AND (E.EntityID = @EntityID) AND   \r\n" +
                                                                        "               ((tbtransactionTransfer.ReceiveDate >= @StartDate ) AND (tbtransactionTransfer.ReceiveDate <= @EndDate)) and \r\n" +
                                                                        "               tbTransactionTransfer.TransferStatus = 'Received'\r\n" +
                                                                        "               \r\n" +
                                                                        "              GROUP BY tbItemGroup.ItemGroup, tbTransactionTransferDetail.Code, tbItem.ItemCode, \r\n" +
                                                                        "                           tbTransactionTransferDetail.[Description], tbItem.[Description], tbTransactionTransferDetail.TransferUnit2,\r\n" +
                                                                        "                           T.EntityID, F.EntityID                 \r\n" +
                                                                        "              ORDER BY  [Category], [ItemCode]\r\n" +
                                                                        "              SELECT Category, ItemCode, ItemName, Unit, ROUND(SUM(ISNULL(TransferInQuantity, 0)), 2) [TransferInQuantity], ROUND(SUM(ISNULL(TransferOutQuantity, 0)), 2) [TransferOutQuantity]\r\n" +
                                                                        "              FROM   #tmpFinalQuery\r\n" +
                                                                        "              GROUP BY Category, ItemCode, ItemName, Unit\r\n" +
                                                                        "              ORDER BY  [Category], [ItemCode]\r\n" +
                                                                        "              DROP TABLE #tmpFinalQuery\n" +
                                                                        "", cn, System.Data.CommandType.Text, transaction);
                // SELECT INTO returns no result set, so the reader's first result set is the final
                // aggregate, and only its ORDER BY decides the row order. The temp table belongs
                // to this connection's session. The DROP at the end of the batch removes it, so a
                // later run on the same session, such as a reused transaction connection, does not
                // collide with an existing table. Inner joins to tbItem's group drop lines whose
                // item has no group.
                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", System.Data.SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                // Both bounds are inclusive on ReceiveDate, and only Received headers are counted.
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", System.Data.SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));


                // Disposing the reader closes the connection only when this method opened it.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // A borrowed connection is left open for the caller even after an error.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // When HandleException returns false, the method returns null instead of
                // rethrowing.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
		/// <param name="entityID">Pass-thru parameter</param>
		/// <param name="startDate">Pass-thru parameter</param>
		/// <param name="endDate">Pass-thru parameter</param>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader GetAllTransferredItemsForStore_Reader(
            System.Nullable<Int64> entityID,
            System.Nullable<DateTime> startDate,
            System.Nullable<DateTime> endDate)
        {
            // Null transaction, so the reader owns its connection. GetAllTransferredItemsForStore
            // disposes it.
            return GetAllTransferredItemsForStore_Reader(
				entityID,
				startDate,
				endDate,
				null);
        }
        #endregion // End of GetAllTransferredItemsForStore_Reader        
        
        #region InventoryTransferExportExist_Reader
        /// <summary>
        /// Existence check backing InventoryTransferExportExist. It returns a reader over a single
        /// one-column row.
        /// </summary>
        public static System.Data.IDataReader InventoryTransferExportExist_Reader(System.Data.IDbTransaction transaction)
        {
            // Null until a connection is opened or borrowed, which guards the cleanup in the catch
            // block.
            IDbConnection cn = null;
            try
            {
                // Private connection without a transaction, the transaction's connection with one.
                if (transaction == null)
                {
                    cn = DataHelper.CreateDbConnection();
                    cn.Open();
                }
                else
                {
                    cn = transaction.Connection;
                }

                // CASE WHEN EXISTS yields one row whatever the table holds. Both branches are cast
                // to BIT so the column reads back as a boolean. The test looks for a row in
                // tbXSLTManager with Active = 1 whose ServiceMethod equals the literal service
                // type, assembly and method string, so the stored value and this literal must
                // agree for the check to be true.
                System.Data.IDbCommand cmd = DataHelper.CreateCommand("SELECT CASE WHEN EXISTS (\r\n" +
                                                                        "            select TOP 1 * from tbXSLTManager\r\n" +
                                                                        "            where ServiceMethod = 'Brinofen.Inventory.Services.ExportService,Brinofen.Inventory.Services:GetInventoryTransferExportData' AND\r\n" +
                                                                        "            Active = 1\r\n" +
                                                                            "        )\r\n" +
                                                                            "        THEN CAST(1 AS BIT)\r\n" +
                                                                            "        ELSE CAST(0 AS BIT) END as ExportExists\r\n" +
                                                                            "", cn, System.Data.CommandType.Text, transaction);


                // No parameters are bound, because the command text is fixed. CloseConnection
                // applies only to a connection opened here.
                CommandBehavior cb = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(cb));
            }
            catch (Exception ex)
            {
                // Failure cleanup is limited to an owned connection.
                if (transaction == null)
                    DataHelper.CloseConnection(cn);
                // DataHelper.HandleException decides whether the exception propagates. Swallowing
                // it yields null.
                if (DataHelper.HandleException(ex))
                    throw;
                return null;
            }
        }

        /// <summary>
		/// This method uses pass-thru parameters to build a IDataReader.
        /// </summary>
        /// <returns>IDataReader</returns>
        public static System.Data.IDataReader InventoryTransferExportExist_Reader()
        {
            // Null transaction, so the reader owns its connection. InventoryTransferExportExist
            // disposes it after reading the one row.
            return InventoryTransferExportExist_Reader(
				null);
        }
        #endregion // End of InventoryTransferExportExist_Reader
        #endregion // End of JSP Methods        
    }
    #endregion // End of TransfersRepository
}
