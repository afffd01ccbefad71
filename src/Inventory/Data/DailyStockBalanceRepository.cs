/*
 * Reads and writes the tbDailyStockBalance rows that hold stock movement totals per entity, item
 * and business day, plus several derived read views. Instance methods implement the repository
 * interface in one of two ways: they unpack a DailyStockBalance into a static insert or update
 * call, or they open a reader through a static _Reader method and build one object, a
 * DailyStockBalanceList or a list of item ids from it. Each full static method takes an
 * IDbTransaction, and its shorter overload passes null. Null means the method opens and closes its
 * own connection; otherwise it borrows the transaction's connection and leaves it open. Errors are
 * rethrown only when DataHelper.HandleException returns true; otherwise the method returns 0 or
 * null.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Brinofen.Common.Data;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using StructureMap;


namespace Brinofen.Inventory.Data
{
    [Pluggable("IDailyStockBalanceRepository")]
    public partial class DailyStockBalanceRepository : IDailyStockBalanceRepository
    {
        #region Custom code
        /// <summary>
        /// Sends the whole table to the stored procedure in one round trip through the overload
        /// that opens its own connection, so the work is not part of any caller transaction. The
        /// returned int is the procedure's scalar result, or 0 when it returns none or when an
        /// error is swallowed.
        /// </summary>
        public int UpdateDailyStockBalanceByDataTable(DataTable dailyStockBalanceTable)
        {
            return qryMMSDailyStockBalance_UpdateByDataTable_Scalar(dailyStockBalanceTable);
        }

        /// <summary>
        /// True when the INSERT reports at least one affected row; the trailing null means it
        /// commits on its own connection outside any caller transaction. The argument order must
        /// follow InsertDailyStockBalance, which puts Value before Qty for the first seven pairs
        /// and Qty before Value from Sales onward. Swapping a Qty with a Value fails to compile,
        /// since double and decimal have no implicit conversion between them, but swapping two Qty
        /// or two Value arguments compiles without complaint.
        /// </summary>
        public bool Insert(DailyStockBalance stockBalance)
        {
            return InsertDailyStockBalance(stockBalance.EntityID, stockBalance.BusinessDay, stockBalance.ItemId, stockBalance.SamplingValue, stockBalance.SamplingQty, stockBalance.PurchaseExclReturnsValue, stockBalance.PurchaseExclReturnsQty, stockBalance.PurchaseReturnsValue, stockBalance.PurchaseReturnsQty, stockBalance.TransferInValue, stockBalance.TransferInQty, stockBalance.TransferOutValue, stockBalance.TransferOutQty, stockBalance.BOMMakeValue, stockBalance.BOMMakeQty, stockBalance.BOMUseValue, stockBalance.BOMUseQty, stockBalance.SalesQty, stockBalance.SalesValue, stockBalance.WasteQty, stockBalance.WasteValue, stockBalance.OtherAdjustQty, stockBalance.OtherAdjustValue, stockBalance.ClosingStockQty, stockBalance.ClosingStockValue, stockBalance.DispatchQty, stockBalance.DispatchValue, stockBalance.FinishedWasteQty, stockBalance.FinishedWasteValue, null) > 0;
        }

        /// <summary>
        /// Overwrites every movement column and the closing stock of the row keyed by EntityID,
        /// BusinessDay and ItemId, using the same argument order as Insert. False means no row had
        /// that key or an error was swallowed; nothing is inserted in that case.
        /// </summary>
        public bool Update(DailyStockBalance stockBalance)
        {
            return UpdateDailyStockBalance(stockBalance.EntityID, stockBalance.BusinessDay, stockBalance.ItemId, stockBalance.SamplingValue, stockBalance.SamplingQty, stockBalance.PurchaseExclReturnsValue, stockBalance.PurchaseExclReturnsQty, stockBalance.PurchaseReturnsValue, stockBalance.PurchaseReturnsQty, stockBalance.TransferInValue, stockBalance.TransferInQty, stockBalance.TransferOutValue, stockBalance.TransferOutQty, stockBalance.BOMMakeValue, stockBalance.BOMMakeQty, stockBalance.BOMUseValue, stockBalance.BOMUseQty, stockBalance.SalesQty, stockBalance.SalesValue, stockBalance.WasteQty, stockBalance.WasteValue, stockBalance.OtherAdjustQty, stockBalance.OtherAdjustValue, stockBalance.ClosingStockQty, stockBalance.ClosingStockValue, stockBalance.DispatchQty, stockBalance.DispatchValue, stockBalance.FinishedWasteQty, stockBalance.FinishedWasteValue, null) > 0;
        }

        /// <summary>
        /// Same key and true/false rule as Update, but the closing stock columns are not written,
        /// so a closing balance already stored is kept while the movement totals are replaced. This
        /// static overload takes every pair in Value-then-Qty order, unlike Insert and Update, and
        /// SamplingValue comes after WasteQty rather than first.
        /// </summary>
        public bool UpdateTotalsOnly(DailyStockBalance stockBalance)
        {
            return UpdateTotalsOnly(stockBalance.EntityID, stockBalance.BusinessDay, stockBalance.ItemId, stockBalance.PurchaseExclReturnsValue, stockBalance.PurchaseExclReturnsQty, stockBalance.PurchaseReturnsValue, stockBalance.PurchaseReturnsQty, stockBalance.TransferInValue, stockBalance.TransferInQty, stockBalance.TransferOutValue, stockBalance.TransferOutQty, stockBalance.BOMMakeValue, stockBalance.BOMMakeQty, stockBalance.BOMUseValue, stockBalance.BOMUseQty, stockBalance.SalesValue, stockBalance.SalesQty, stockBalance.WasteValue, stockBalance.WasteQty, stockBalance.SamplingValue, stockBalance.SamplingQty, stockBalance.OtherAdjustValue, stockBalance.OtherAdjustQty, stockBalance.DispatchValue, stockBalance.DispatchQty, stockBalance.FinishedWasteValue, stockBalance.FinishedWasteQty) > 0;
        }

        /// <summary>
        /// Returns the first row that fn_PopulateDailyClosingBalanceByItem yields for the item over
        /// startDate to endDate, or null when it yields none; later rows are ignored. The query
        /// supplies only the item, entity and movement columns, with no BusinessDay or closing
        /// stock columns.
        /// </summary>
        public DailyStockBalance GetStockAdjustmentValuesByItem(long entityID, long itemID, DateTime startDate, DateTime endDate)
        {
            // The overload without a transaction opens the reader with
            // CommandBehavior.CloseConnection, so leaving this using block also closes the
            // connection it opened.
            using (IDataReader myReader = GetStockAdjustmentValuesByItem_Reader(entityID, itemID, startDate, endDate))
            {
                if(myReader.Read())
                    return new DailyStockBalance(myReader);
            }
            return null;
        }

        /// <summary>
        /// Finds the latest stored row for the item with BusinessDay on or after dateFrom and
        /// strictly before transactionDate. With rows on business days 3, 8 and 10, dateFrom day 1
        /// and transactionDate day 10, day 10 falls outside the half-open window, and descending
        /// order with TOP 1 leaves day 8. Null means the window holds no row.
        /// </summary>
        public DailyStockBalance GetMostRecentForDateRange(long entityID, long itemID, DateTime dateFrom, DateTime transactionDate)
        {
            using (IDataReader myReader = GetMostRecentForDateRange_Reader(entityID, itemID, dateFrom, transactionDate))
            {
                if (myReader.Read())
                    return new DailyStockBalance(myReader);
            }
            return null;
        }

        /// <summary>
        /// Loads the row for an exact entity, item and business day, or null when none exists; the
        /// reader also carries the RawWasteQty and RawWasteValue columns worked out in
        /// SelectItemStock_Reader.
        /// </summary>
        public DailyStockBalance SelectItemStock(long entityID, long itemID, DateTime businessDay)
        {
            using (IDataReader myReader = SelectItemStock_Reader(entityID, itemID, businessDay))
            {
                if (myReader.Read())
                    return new DailyStockBalance(myReader);
            }
            return null;
        }

        /// <summary>
        /// Yields one entry per item in tbItem, including items with no stored balance for that
        /// day, which come back with all totals 0. The reader is handed straight to the
        /// DailyStockBalanceList constructor instead of a using block. Closing it, and with it the
        /// connection opened under CloseConnection, therefore rests with that list.
        /// </summary>
        public DailyStockBalanceList ListByEntityID(long entityID, DateTime businessDay)
        {
            return new DailyStockBalanceList(ListByEntityID_Reader( entityID, businessDay));
        }

        /// <summary>
        /// Builds an all-zero entry for every item in tbItem, tagged with the given entity and day,
        /// without reading tbDailyStockBalance; the rows have the same columns as ListByEntityID.
        /// The reader is handed over to the list in the same way.
        /// </summary>
        public DailyStockBalanceList InitialiseByEntityID(long entityID, DateTime businessDay)
        {
            return new DailyStockBalanceList(InitialiseByEntityID_Reader(entityID, businessDay));
        }

        /// <summary>
        /// Passes the caller's transaction through, so the read runs on that transaction's
        /// connection and sees its uncommitted writes. With a transaction the reader is opened with
        /// CommandBehavior.Default, so disposing it here leaves the connection open for the caller.
        /// The query selects only ClosingStockQty and ClosingStockValue.
        /// </summary>
        public DailyStockBalance ListInventoryValuesByItemID(long entityID, long itemID, DateTime transactionDate, IDbTransaction transaction)
        {
            using (IDataReader myReader = ListInventoryValuesByItemID_Reader(entityID, itemID, transactionDate, transaction))
            {
                if (myReader.Read())
                    return new DailyStockBalance(myReader);    
            }
            return null;
        }

        /// <summary>
        /// Collects the ids of items with any non-zero movement for the entity from range.Start
        /// inclusive to range.End exclusive. range is dereferenced without a check, so it must not
        /// be null. The query's UNION already drops duplicates, so each id appears once; with no
        /// ORDER BY, the list order is whatever the server returns.
        /// </summary>
        public List<long> GetItemsWithMovementInDateRange(long entityId, DateTimeRange range)
        {
            List<long> result = new List<long>();
            using (IDataReader myReader = GetItemsWithMovementInDateRange_Reader(entityId, range.Start, range.End))
            {
                // Each row gives one id; TryGetValueFromReader is given 0 as its fallback value
                // for ItemID.
                while (myReader.Read())
                    result.Add(DataHelper.TryGetValueFromReader<long>(myReader, "ItemID", 0));
            }

            return result;
        }
        #endregion        
    }

    public partial class DailyStockBalanceRepository
    {
        public static int qryMMSDailyStockBalance_UpdateByDataTable_Scalar(DataTable dailyStockBalance, IDbTransaction transaction)
        {
            // returnValue stays 0 when an error is swallowed, and that 0 is what the caller then
            // receives.
            int returnValue = 0;
            IDbConnection connection = null;
			try
			{
				// A null transaction means this method owns a new connection and must close it;
				// otherwise it borrows transaction.Connection. The transaction is also handed to
				// CreateCommand, since SqlClient refuses a command on a connection with a pending
				// local transaction unless the command is given that transaction.
				if(transaction == null)
				{
					connection = DataHelper.CreateDbConnection();
					connection.Open();
				}
				else
				{
					connection = transaction.Connection;
				}
                
                // CommandType.StoredProcedure makes the text a procedure name, so no SQL is built
                // here; the procedure's body decides which rows change and what scalar comes back.
                IDbCommand myCommand = DataHelper.CreateCommand("qryMMSDailyStockBalance_UpdateByDataTable", 
                    connection, CommandType.StoredProcedure, transaction );
				
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@DailyStockBalance", SqlDbType.Structured, -1, DataHelper.ParameterDbValue(dailyStockBalance)));
                object value = myCommand.ExecuteScalar();
				// The (int) cast unboxes, so it succeeds only when the procedure's scalar is an
				// SQL int; a bigint or decimal result raises InvalidCastException, which goes to
				// the catch block. ExecuteScalar gives null for an empty result set and DBNull for
				// a NULL value, and both become 0.
				returnValue = (value == null || value == DBNull.Value) ? 0 : (int)value;
			}
			catch(Exception x)
			{
				// HandleException decides the outcome: true rethrows through a bare throw, keeping
				// the original stack trace, while false swallows the error and the method returns
				// 0.
				if(DataHelper.HandleException(x))
				{
					throw;
				}
			}
            finally
            {
                // Runs on success and failure alike, so an owned connection reaches
                // CloseConnection on every path; a borrowed connection is left open because the
                // transaction still needs it.
                if(transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
            }
            return returnValue;
        }

        /// <summary>
        /// Runs outside any transaction on a connection of its own, opened and closed inside the
        /// call.
        /// </summary>
        public static int qryMMSDailyStockBalance_UpdateByDataTable_Scalar(DataTable dailyStockBalance)
        {
            return qryMMSDailyStockBalance_UpdateByDataTable_Scalar(dailyStockBalance, null);
        }
      

        /// <summary>
        /// Returns an open reader over the movement totals that the table-valued function
        /// fn_PopulateDailyClosingBalanceByItem computes for one item and date span. The caller
        /// must dispose the reader; when this method opened the connection, disposing the reader is
        /// what closes it. Nullable arguments go through DataHelper.ParameterDbValue before being
        /// bound.
        /// </summary>
        public static IDataReader GetStockAdjustmentValuesByItem_Reader(long? entityID, long? itemID, DateTime? startDate, DateTime? endDate, IDbTransaction transaction)
        {
            IDataReader returnValue = null;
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
                IDbCommand myCommand = DataHelper.CreateCommand(@"SELECT 
				  ItemID,  
				  EntityID,  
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
          FROM dbo.fn_PopulateDailyClosingBalanceByItem
          (@EntityID, @ItemID, @StartDate, @EndDate)
", connection, CommandType.Text, transaction);

                myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

                // CloseConnection ties an owned connection's life to the reader, since the
                // connection cannot be closed here while the caller still reads. A borrowed
                // transaction connection gets Default, so it stays open after the reader closes.
                CommandBehavior commandBehaviour = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                returnValue = new MxDataReader(myCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception x)
            {
                // There is no finally here, because on success the connection has to outlive this
                // method for the reader. It is closed only on failure, and only when this method
                // opened it. A swallowed error makes the method return null.
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(x))
                {
                    throw;
                }
            }            
            return returnValue;
        }

        /// <summary>
        /// Opens its own connection; the returned reader closes it when disposed.
        /// </summary>
        public static IDataReader GetStockAdjustmentValuesByItem_Reader(long? entityID, long? itemID, DateTime? startDate, DateTime? endDate)
        {
            return GetStockAdjustmentValuesByItem_Reader(entityID, itemID, startDate, endDate, null);
        }

        /// <summary>
        /// Returns one row per item in tbItem, ordered by ItemID, left-joined to that item's
        /// balance row for the entity and day. ISNULL turns each missing total into 0. EntityID and
        /// BusinessDay are echoed from the parameters instead of read from the table, so they are
        /// filled even without a balance row. Example: items 1, 2 and 3 with a stored row only for
        /// item 2 give three rows, with items 1 and 3 all zero and item 2 carrying its stored
        /// totals.
        /// </summary>
        public static IDataReader ListByEntityID_Reader(long? entityID, DateTime? businessDay, IDbTransaction transaction)
        {
            IDataReader returnValue = null;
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
                // The entity and day conditions sit in the ON clause, not in a WHERE; in a WHERE
                // they would drop the items that have no balance row, since those rows' dsb
                // columns are NULL. The NOLOCK hints read without shared locks, so the figures can
                // include other transactions' uncommitted changes.
                IDbCommand myCommand = DataHelper.CreateCommand(@"SELECT 
            @EntityID AS EntityID, 
            @BusinessDay AS BusinessDay, 
            i.ItemId AS ItemID,
            ISNULL(PurchaseExclReturnsValue, 0) AS PurchaseExclReturnsValue,
            ISNULL(PurchaseExclReturnsQty,0) AS PurchaseExclReturnsQty,  
            ISNULL(PurchaseReturnsValue,0) AS PurchaseReturnsValue, 
            ISNULL(PurchaseReturnsQty,0) AS PurchaseReturnsQty, 
            ISNULL(TransferInValue,0) AS TransferInValue,
            ISNULL(TransferInQty,0) AS TransferInQty,
            ISNULL(TransferOutValue,0) AS TransferOutValue,
            ISNULL(TransferOutQty,0) AS TransferOutQty,
            ISNULL(BOMMakeValue,0) AS BOMMakeValue,
            ISNULL(BOMMakeQty,0) AS BOMMakeQty,
            ISNULL(BOMUseValue,0) AS BOMUseValue,
            ISNULL(BOMUseQty,0) AS BOMUseQty,
            ISNULL(SalesQty,0) AS SalesQty,
            ISNULL(SalesValue,0) AS SalesValue,
            ISNULL(WasteQty,0) AS WasteQty,
            ISNULL(WasteValue,0) AS WasteValue,
            ISNULL(SamplingQty,0) AS SamplingQty,
            ISNULL(SamplingValue,0) AS SamplingValue,               
            ISNULL(OtherAdjustQty,0) AS OtherAdjustQty,
            ISNULL(OtherAdjustValue,0) AS OtherAdjustValue,
            ISNULL(DispatchQty,0) AS DispatchQty,
            ISNULL(DispatchValue,0) AS DispatchValue,
            ISNULL(ClosingStockQty,0) AS ClosingStockQty,
            ISNULL(ClosingStockValue,0) AS ClosingStockValue, ISNULL(FinishedWasteQty,0) AS FinishedWasteQty, ISNULL(FinishedWasteValue,0) AS FinishedWasteValue
          FROM
            tbItem i with (nolock)
          LEFT JOIN 
            tbDailyStockBalance dsb with (nolock)
          ON dsb.EntityID=@EntityID
          AND dsb.BusinessDay=@BusinessDay
          AND dsb.ItemID=i.ItemID
          ORDER BY i.ItemID
", connection, CommandType.Text, transaction);

                myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));

                CommandBehavior commandBehaviour = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                returnValue = new MxDataReader(myCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception x)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(x))
                {
                    throw;
                }
            }            
            return returnValue;
        }

        /// <summary>
        /// Runs on its own connection, which the reader closes when disposed.
        /// </summary>
        public static IDataReader ListByEntityID_Reader(long? entityID, DateTime? businessDay)
        {
            return ListByEntityID_Reader(entityID, businessDay, null);
        }

        /// <summary>
        /// Returns a reader over at most one row: the most recent stored balance for the item whose
        /// BusinessDay lies in the half-open window from dateFrom up to, but not including,
        /// transactionDate.
        /// </summary>
        public static IDataReader GetMostRecentForDateRange_Reader(long? entityID, long? itemID, DateTime? dateFrom, DateTime? transactionDate, IDbTransaction transaction)
        {
            IDataReader returnValue = null;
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
                // BusinessDay < @TransactionDate excludes a row on the transaction date itself, so
                // the result is the balance as it stood before that day; ORDER BY BusinessDay DESC
                // with TOP 1 picks the latest row left. Unlike ListByEntityID_Reader, no ISNULL is
                // applied, so NULL columns come back as NULL.
                IDbCommand myCommand = DataHelper.CreateCommand(@"SELECT TOP 1 
            EntityID, 
            BusinessDay, 
            ItemId,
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
            SalesQty,
            SalesValue,
            WasteQty,
            WasteValue,
            SamplingQty,
            SamplingValue,               
            OtherAdjustQty,
            OtherAdjustValue,
            DispatchQty,
            DispatchValue,
            ClosingStockQty,
            ClosingStockValue,
            FinishedWasteQty,
            FinishedWasteValue
          FROM
            tbDailyStockBalance with (nolock)
          WHERE
            EntityID=@EntityID
          AND ItemID=@ItemID
          AND BusinessDay >= @DateFrom
          AND BusinessDay < @TransactionDate
          ORDER BY BusinessDay DESC
", connection, CommandType.Text, transaction);

                myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@DateFrom", SqlDbType.DateTime, DataHelper.ParameterDbValue(dateFrom)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@TransactionDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(transactionDate)));

                CommandBehavior commandBehaviour = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                returnValue = new MxDataReader(myCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception x)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(x))
                {
                    throw;
                }
            }            
            return returnValue;
        }

        /// <summary>
        /// Transaction-free form; the reader owns its connection and closes it.
        /// </summary>
        public static IDataReader GetMostRecentForDateRange_Reader(long? entityID, long? itemID, DateTime? dateFrom, DateTime? transactionDate)
        {
            return GetMostRecentForDateRange_Reader(entityID, itemID, dateFrom, transactionDate, null);
        }

        /// <summary>
        /// Returns a reader over the stored row for an exact entity, item and business day.
        /// BusinessDay is compared with =, so a value carrying a time of day matches only a row
        /// stored with that same time.
        /// </summary>
        public static IDataReader SelectItemStock_Reader(long? entityID, long? itemID, DateTime? businessDay, IDbTransaction transaction)
        {
            IDataReader returnValue = null;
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
                // Only the FinishedWaste columns are wrapped in ISNULL, and RawWasteQty and
                // RawWasteValue are total waste minus finished waste. Example: WasteQty 5 with
                // FinishedWasteQty NULL gives FinishedWasteQty 0 and RawWasteQty 5; with
                // FinishedWasteQty 2 it gives RawWasteQty 3. WasteQty itself is not wrapped, so a
                // NULL there makes the raw figure NULL.
                IDbCommand myCommand = DataHelper.CreateCommand(@"Select
            EntityID,
            BusinessDay,
            ItemId,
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
            SalesQty,
            SalesValue,
            WasteQty,
            WasteValue,
            SamplingQty,
            SamplingValue,               
            OtherAdjustQty,
            OtherAdjustValue,
            DispatchQty,
            DispatchValue,
            ClosingStockQty,
            ClosingStockValue,
            ISNULL(FinishedWasteQty,0) FinishedWasteQty,
            ISNULL(FinishedWasteValue,0) FinishedWasteValue,
            (WasteQty - ISNULL(FinishedWasteQty,0)) RawWasteQty,
            (WasteValue - ISNULL(FinishedWasteValue,0)) RawWasteValue
          From
            tbDailyStockBalance with (nolock)
          Where
            EntityID=@EntityID
          and ItemID=@ItemID
          and BusinessDay=@BusinessDay
", connection, CommandType.Text, transaction);

                myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));

                CommandBehavior commandBehaviour = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                returnValue = new MxDataReader(myCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception x)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(x))
                {
                    throw;
                }
            }            
            return returnValue;
        }

        /// <summary>
        /// Transaction-free form of the exact-day read.
        /// </summary>
        public static IDataReader SelectItemStock_Reader(long? entityID, long? itemID, DateTime? businessDay)
        {
            return SelectItemStock_Reader(entityID, itemID, businessDay, null);
        }


        /// <summary>
        /// Overwrites the twelve movement pairs, twenty-four columns, of the row keyed by EntityID,
        /// BusinessDay and ItemId, leaving ClosingStockQty and ClosingStockValue as stored. Returns
        /// the count from ExecuteNonQuery, which is 0 when no row has that key; it never inserts.
        /// Values are bound as SqlDbType.Money and quantities as SqlDbType.Float, matching the
        /// decimal? and double? parameter types.
        /// </summary>
        public static int UpdateTotalsOnly(long? entityID, DateTime? businessDay, long? itemId, decimal? purchaseExclReturnsValue, double? purchaseExclReturnsQty, decimal? purchaseReturnsValue, double? purchaseReturnsQty, decimal? transferInValue, double? transferInQty, decimal? transferOutValue, double? transferOutQty, decimal? bOMMakeValue, double? bOMMakeQty, decimal? bOMUseValue, double? bOMUseQty, decimal? salesValue, double? salesQty, decimal? wasteValue, double? wasteQty, decimal? samplingValue, double? samplingQty, decimal? otherAdjustValue, double? otherAdjustQty, decimal? dispatchValue, double? dispatchQty, decimal? finishedWasteValue, double? finishedWasteQty, IDbTransaction transaction)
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
                
                // The WHERE on all three key columns confines the update to rows of that entity,
                // day and item; without it, every row in the table would be overwritten.
                IDbCommand myCommand = DataHelper.CreateCommand(@"UPDATE 
                  tbDailyStockBalance 
                SET
                  PurchaseExclReturnsValue = @PurchaseExclReturnsValue,
                  PurchaseExclReturnsQty = @PurchaseExclReturnsQty,
                  PurchaseReturnsValue = @PurchaseReturnsValue,
                  PurchaseReturnsQty = @PurchaseReturnsQty,
                  TransferInValue = @TransferInValue,
                  TransferInQty = @TransferInQty,
                  TransferOutValue = @TransferOutValue,
                  TransferOutQty = @TransferOutQty,
                  BOMMakeValue = @BOMMakeValue,
                  BOMMakeQty = @BOMMakeQty,
                  BOMUseValue = @BOMUseValue,
                  BOMUseQty = @BOMUseQty,
                  SalesValue = @SalesValue,
                  SalesQty = @SalesQty,
                  WasteValue = @WasteValue,
                  WasteQty = @WasteQty,
                  SamplingValue = @SamplingValue,
                  SamplingQty = @SamplingQty,
                  OtherAdjustValue = @OtherAdjustValue,
                  OtherAdjustQty = @OtherAdjustQty,
                  DispatchValue = @DispatchValue,
                  DispatchQty = @DispatchQty,
                  FinishedWasteValue = @FinishedWasteValue,
                  FinishedWasteQty = @FinishedWasteQty
                 WHERE
                  EntityID = @EntityID 
                  AND BusinessDay = @BusinessDay
                  AND ItemId = @ItemId
", connection, CommandType.Text, transaction);
				
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@ItemId", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemId)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseExclReturnsValue", SqlDbType.Money, DataHelper.ParameterDbValue(purchaseExclReturnsValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseExclReturnsQty", SqlDbType.Float, DataHelper.ParameterDbValue(purchaseExclReturnsQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseReturnsValue", SqlDbType.Money, DataHelper.ParameterDbValue(purchaseReturnsValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseReturnsQty", SqlDbType.Float, DataHelper.ParameterDbValue(purchaseReturnsQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferInValue", SqlDbType.Money, DataHelper.ParameterDbValue(transferInValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferInQty", SqlDbType.Float, DataHelper.ParameterDbValue(transferInQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferOutValue", SqlDbType.Money, DataHelper.ParameterDbValue(transferOutValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferOutQty", SqlDbType.Float, DataHelper.ParameterDbValue(transferOutQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMMakeValue", SqlDbType.Money, DataHelper.ParameterDbValue(bOMMakeValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMMakeQty", SqlDbType.Float, DataHelper.ParameterDbValue(bOMMakeQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMUseValue", SqlDbType.Money, DataHelper.ParameterDbValue(bOMUseValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMUseQty", SqlDbType.Float, DataHelper.ParameterDbValue(bOMUseQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SalesValue", SqlDbType.Money, DataHelper.ParameterDbValue(salesValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SalesQty", SqlDbType.Float, DataHelper.ParameterDbValue(salesQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@WasteValue", SqlDbType.Money, DataHelper.ParameterDbValue(wasteValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@WasteQty", SqlDbType.Float, DataHelper.ParameterDbValue(wasteQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SamplingValue", SqlDbType.Money, DataHelper.ParameterDbValue(samplingValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SamplingQty", SqlDbType.Float, DataHelper.ParameterDbValue(samplingQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@OtherAdjustValue", SqlDbType.Money, DataHelper.ParameterDbValue(otherAdjustValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@OtherAdjustQty", SqlDbType.Float, DataHelper.ParameterDbValue(otherAdjustQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@DispatchValue", SqlDbType.Money, DataHelper.ParameterDbValue(dispatchValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@DispatchQty", SqlDbType.Float, DataHelper.ParameterDbValue(dispatchQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@FinishedWasteValue", SqlDbType.Money, DataHelper.ParameterDbValue(finishedWasteValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@FinishedWasteQty", SqlDbType.Float, DataHelper.ParameterDbValue(finishedWasteQty)));

                // ExecuteNonQuery returns the number of rows the UPDATE changed, which the
                // instance UpdateTotalsOnly turns into true when it is above 0.
                returnValue = myCommand.ExecuteNonQuery();

				myCommand.Dispose();
			}
			catch(Exception x)
			{
				if(DataHelper.HandleException(x))
				{
					throw;
				}
			}
            finally
            {
                // Closing only an owned connection keeps a caller's transaction usable for further
                // work after this call.
                if(transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
            }
            return returnValue;
        }

        /// <summary>
        /// Runs the update on its own connection, so it commits at once rather than as part of a
        /// larger transaction.
        /// </summary>
        public static int UpdateTotalsOnly(long? entityID, DateTime? businessDay, long? itemId, decimal? purchaseExclReturnsValue, double? purchaseExclReturnsQty, decimal? purchaseReturnsValue, double? purchaseReturnsQty, decimal? transferInValue, double? transferInQty, decimal? transferOutValue, double? transferOutQty, decimal? bOMMakeValue, double? bOMMakeQty, decimal? bOMUseValue, double? bOMUseQty, decimal? salesValue, double? salesQty, decimal? wasteValue, double? wasteQty, decimal? samplingValue, double? samplingQty, decimal? otherAdjustValue, double? otherAdjustQty, decimal? dispatchValue, double? dispatchQty, decimal? finishedWasteValue, double? finishedWasteQty)
        {
            return UpdateTotalsOnly(entityID, businessDay, itemId, purchaseExclReturnsValue, purchaseExclReturnsQty, purchaseReturnsValue, purchaseReturnsQty, transferInValue, transferInQty, transferOutValue, transferOutQty, bOMMakeValue, bOMMakeQty, bOMUseValue, bOMUseQty, salesValue, salesQty, wasteValue, wasteQty, samplingValue, samplingQty, otherAdjustValue, otherAdjustQty, dispatchValue, dispatchQty, finishedWasteValue, finishedWasteQty, null);

        }        

        /// <summary>
        /// Returns a reader whose rows are zero templates: ItemId comes from tbItem, and every
        /// other column is a constant, either 0 or the EntityID and BusinessDay parameters echoed
        /// back. Every row of tbItem is returned, ordered by ItemID. tbDailyStockBalance is not
        /// read, so stored balances never show up here.
        /// </summary>
        public static IDataReader InitialiseByEntityID_Reader(long? entityID, DateTime? businessDay, IDbTransaction transaction)
        {
            IDataReader returnValue = null;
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
                IDbCommand myCommand = DataHelper.CreateCommand(@"SELECT 
            @EntityID EntityID, 
            @BusinessDay BusinessDay, 
            ItemId,
            0 PurchaseExclReturnsValue,
            0 PurchaseExclReturnsQty,  
            0 PurchaseReturnsValue, 
            0 PurchaseReturnsQty, 
            0 TransferInValue,
            0 TransferInQty,
            0 TransferOutValue,
            0 TransferOutQty,
            0 BOMMakeValue,
            0 BOMMakeQty,
            0 BOMUseValue,
            0 BOMUseQty,
            0 SalesQty,
            0 SalesValue,
            0 WasteQty,
            0 WasteValue,
            0 SamplingQty,
            0 SamplingValue,               
            0 OtherAdjustQty,
            0 OtherAdjustValue,
            0 DispatchQty,
            0 DispatchValue,
            0 ClosingStockQty,
            0 ClosingStockValue,
            0 FinishedWasteQty,
            0 FinishedWasteValue
          FROM
            tbItem with (nolock)
          --WHERE ClassCode = 'IV'  
          ORDER BY ItemID
", connection, CommandType.Text, transaction);

                myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));

                CommandBehavior commandBehaviour = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                returnValue = new MxDataReader(myCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception x)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(x))
                {
                    throw;
                }
            }            
            return returnValue;
        }

        /// <summary>
        /// Own-connection form; disposing the reader closes the connection.
        /// </summary>
        public static IDataReader InitialiseByEntityID_Reader(long? entityID, DateTime? businessDay)
        {
            return InitialiseByEntityID_Reader(entityID, businessDay, null);
        }
        /// <summary>
        /// Returns a reader over the item's stock quantity and value as of transactionDate, as
        /// computed by the function [Inventory].[ListInventoryValuesByItemID]. StockQty and
        /// StockValue are aliased to ClosingStockQty and ClosingStockValue, so they carry the names
        /// of the closing stock columns in tbDailyStockBalance.
        /// </summary>
        public static IDataReader ListInventoryValuesByItemID_Reader(long? entityID, long? itemID, DateTime? transactionDate, IDbTransaction transaction)
        {
            IDataReader returnValue = null;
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
                IDbCommand myCommand = DataHelper.CreateCommand(@"SELECT 
          StockQty AS ClosingStockQty, 
          StockValue AS ClosingStockValue 
          FROM [Inventory].[ListInventoryValuesByItemID](@EntityID, @ItemID, @TransactionDate)
", connection, CommandType.Text, transaction);

                myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@TransactionDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(transactionDate)));

                CommandBehavior commandBehaviour = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                returnValue = new MxDataReader(myCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception x)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(x))
                {
                    throw;
                }
            }            
            return returnValue;
        }

        /// <summary>
        /// Own-connection form of the inventory value read.
        /// </summary>
        public static IDataReader ListInventoryValuesByItemID_Reader(long? entityID, long? itemID, DateTime? transactionDate)
        {
            return ListInventoryValuesByItemID_Reader(entityID, itemID, transactionDate, null);
        }
        /// <summary>
        /// Returns a reader over the distinct ids of items that moved for the entity between
        /// startDate inclusive and endDate exclusive. The query is a UNION of nine sources, one per
        /// kind of movement. UNION, unlike UNION ALL, removes duplicates, so an item both sold and
        /// wasted in the range appears once.
        /// </summary>
        public static IDataReader GetItemsWithMovementInDateRange_Reader(long? entityId, DateTime? startDate, DateTime? endDate, IDbTransaction transaction)
        {
            IDataReader returnValue = null;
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
                // Each branch keeps only non-zero amounts, with IsNull(...,0), so a NULL amount
                // counts as zero and is excluded. The sales branch also requires BusinessDay to be
                // among the calendar days fn_GetCalendarDayListForTradingDayRange returns for the
                // range. Transfers count in for the receiving entity once their status is
                // 'Received', dated by ReceiveDate. They count out for the sending entity once
                // their status is 'Transfered' or 'Received', dated by TransferDate.
                IDbCommand myCommand = DataHelper.CreateCommand(@"-- Sold
Select ItemID
From tbTransactionItem  WITH (NOLOCK)  
Where  EntityID = @EntityID And (BusinessDay IN (SELECT CalendarDay FROM fn_GetCalendarDayListForTradingDayRange(@EntityID, @StartDate, @EndDate))) And (TransactionTime >= @StartDate and TransactionTime < @EndDate) And IsNull(Quantity,0) <> 0  
Group by ItemID  
UNION
-- Ordering
select ItemID 
from tbTransactionReceiveLog  with (nolock) 
where EntityID=@EntityID And ApplyDate >= @StartDate And ApplyDate < @EndDate  And IsNull(InventoryAmt,0) <> 0
Group By ItemID
UNION
-- Waste
select ItemID 
from tbTransactionStockAdjust with (nolock) 
where EntityID=@EntityID And ApplyDate>=@StartDate And ApplyDate < @EndDate  And IsNull(StockAdjust_Qty,0) <> 0 
Group By ItemID
UNION
-- Transfer In
SELECT ItemID
FROM tbTransactionTransfer C1 WITH (NOLOCK) JOIN tbTransactionTransferdetail C2 WITH (NOLOCK)  
			ON C1.transactionTransferID = C2.transactionTransferID  
WHERE TransferToEntityId = @EntityID     
		AND TransferStatus = 'Received'    
		AND ReceiveDate >= @StartDate     
		AND ReceiveDate < @EndDate  
		AND IsNull(C2.TransferQty,0) <> 0
Group By ItemID
UNION
 
-- Transfer Out
Select ItemID 
From tbTransactionTransfer C1 WITH (NOLOCK) JOIN tbTransactionTransferdetail C2 WITH (NOLOCK) 
			ON C1.transactionTransferID = C2.transactionTransferID  
Where TransferFromEntityId = @EntityID    
		AND TransferStatus in ( 'Transfered' , 'Received' )    
		AND TransferDate >= @StartDate    
		AND TransferDate < @EndDate   
		AND IsNull(C2.TransferQty,0) <> 0
Group By ItemID
UNION    
                                 
 -- StockCount
select ItemID
from tbTransactionStockCount with(nolock)  
where EntityID=@EntityID And ApplyDate>=@StartDate And ApplyDate < @EndDate And IsNull(StockCount,0) <> 0
Group By ItemID
UNION  
                
-- Item BOM Make
select ItemID from tbTransactionItemBOMMake with (nolock) 
where EntityID=@EntityID And TransactionTime>=@StartDate And TransactionTime < @EndDate And IsNull(InventoryUnitAmount,0) <> 0 
Group By ItemID
UNION
-- Item BOM Use
SELECT BomUse.ItemID
FROM tbTransactionItemBOM BomUse WITH (NOLOCK) JOIN tbTransactionItemBOMMake BomMake WITH (NOLOCK)    
		ON BomUse.TransactionItemBOMMakeId = BomMake.TransactionItemBOMMakeId    
WHERE EntityId = @EntityID AND TransactionTime >= @StartDate AND TransactionTime < @EndDate  And IsNull(BomUse.InventoryUnitAmount,0) <> 0 
GROUP by BomUse.ItemId   
UNION
-- Fulfilment Dispatch
select ItemID 
from tbTransactionFulfillmentDispatchLog with (nolock) 
where EntityID=@EntityID And DispatchDate >= @StartDate And DispatchDate < @EndDate And IsNull(DispatchInvQty,0) <> 0  
Group By ItemID
", connection, CommandType.Text, transaction);

                myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityId)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

                CommandBehavior commandBehaviour = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                returnValue = new MxDataReader(myCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception x)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(x))
                {
                    throw;
                }
            }            
            return returnValue;
        }

        /// <summary>
        /// Own-connection form; the reader closes the connection on dispose.
        /// </summary>
        public static IDataReader GetItemsWithMovementInDateRange_Reader(long? entityId, DateTime? startDate, DateTime? endDate)
        {
            return GetItemsWithMovementInDateRange_Reader(entityId, startDate, endDate, null);
        }

        /// <summary>
        /// Overwrites every movement column plus ClosingStockQty and ClosingStockValue of the row
        /// keyed by EntityID, BusinessDay and ItemId, and returns the affected row count, 0 when no
        /// row has the key. Its parameter order puts Sampling first, then Value before Qty through
        /// BOMUse, and Qty before Value from Sales on. This differs from UpdateTotalsOnly, so an
        /// argument list cannot be reused between the two.
        /// </summary>
        public static int UpdateDailyStockBalance(long? entityID, DateTime? businessDay, long? itemId, decimal? samplingValue, double? samplingQty, decimal? purchaseExclReturnsValue, double? purchaseExclReturnsQty, decimal? purchaseReturnsValue, double? purchaseReturnsQty, decimal? transferInValue, double? transferInQty, decimal? transferOutValue, double? transferOutQty, decimal? bOMMakeValue, double? bOMMakeQty, decimal? bOMUseValue, double? bOMUseQty, double? salesQty, decimal? salesValue, double? wasteQty, decimal? wasteValue, double? otherAdjustQty, decimal? otherAdjustValue, double? closingStockQty, decimal? closingStockValue, double? dispatchQty, decimal? dispatchValue, double? finishedWasteQty, decimal? finishedWasteValue, IDbTransaction transaction)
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
                
                IDbCommand myCommand = DataHelper.CreateCommand(@"Update tbDailyStockBalance Set 
        [SamplingValue] = @SamplingValue,
        [SamplingQty] = @SamplingQty,
        [PurchaseExclReturnsValue] = @PurchaseExclReturnsValue,
        [PurchaseExclReturnsQty] = @PurchaseExclReturnsQty,
        [PurchaseReturnsValue] = @PurchaseReturnsValue,
        [PurchaseReturnsQty] = @PurchaseReturnsQty,
        [TransferInValue] = @TransferInValue,
        [TransferInQty] = @TransferInQty,
        [TransferOutValue] = @TransferOutValue,
        [TransferOutQty] = @TransferOutQty,
        [BOMMakeValue] = @BOMMakeValue,
        [BOMMakeQty] = @BOMMakeQty,
        [BOMUseValue] = @BOMUseValue,
        [BOMUseQty] = @BOMUseQty,
        [SalesQty] = @SalesQty,
        [SalesValue] = @SalesValue,
        [WasteQty] = @WasteQty,
        [WasteValue] = @WasteValue,
        [OtherAdjustQty] = @OtherAdjustQty,
        [OtherAdjustValue] = @OtherAdjustValue,
        [ClosingStockQty] = @ClosingStockQty,
        [ClosingStockValue] = @ClosingStockValue,
        [DispatchQty] = @DispatchQty,
        [DispatchValue] = @DispatchValue,
        [FinishedWasteQty] = @FinishedWasteQty,
        [FinishedWasteValue] = @FinishedWasteValue
 Where 
    EntityID = @EntityID And
    BusinessDay = @BusinessDay And
    ItemId = @ItemId
", connection, CommandType.Text, transaction);
				
				
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(businessDay)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@ItemId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(itemId)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SamplingValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(samplingValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SamplingQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(samplingQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseExclReturnsValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(purchaseExclReturnsValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseExclReturnsQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(purchaseExclReturnsQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseReturnsValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(purchaseReturnsValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseReturnsQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(purchaseReturnsQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferInValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(transferInValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferInQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(transferInQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferOutValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(transferOutValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferOutQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(transferOutQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMMakeValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(bOMMakeValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMMakeQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(bOMMakeQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMUseValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(bOMUseValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMUseQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(bOMUseQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SalesQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(salesQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SalesValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(salesValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@WasteQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(wasteQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@WasteValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(wasteValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@OtherAdjustQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(otherAdjustQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@OtherAdjustValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(otherAdjustValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@ClosingStockQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(closingStockQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@ClosingStockValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(closingStockValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@DispatchQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(dispatchQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@DispatchValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(dispatchValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@FinishedWasteQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(finishedWasteQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@FinishedWasteValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(finishedWasteValue)));

                // Returns the affected row count; the instance Update method turns any count above
                // 0 into true.
                returnValue = myCommand.ExecuteNonQuery();

				myCommand.Dispose();
			}
			catch(Exception x)
			{
				if(DataHelper.HandleException(x))
				{
					throw;
				}
			}
            finally
            {
                if(transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
            }
            return returnValue;
        }

        /// <summary>
        /// Own-connection form; the update commits by itself.
        /// </summary>
        public static int UpdateDailyStockBalance(long? entityID, DateTime? businessDay, long? itemId, decimal? samplingValue, double? samplingQty, decimal? purchaseExclReturnsValue, double? purchaseExclReturnsQty, decimal? purchaseReturnsValue, double? purchaseReturnsQty, decimal? transferInValue, double? transferInQty, decimal? transferOutValue, double? transferOutQty, decimal? bOMMakeValue, double? bOMMakeQty, decimal? bOMUseValue, double? bOMUseQty, double? salesQty, decimal? salesValue, double? wasteQty, decimal? wasteValue, double? otherAdjustQty, decimal? otherAdjustValue, double? closingStockQty, decimal? closingStockValue, double? dispatchQty, decimal? dispatchValue, double? finishedWasteQty, decimal? finishedWasteValue)
        {
            return UpdateDailyStockBalance(entityID, businessDay, itemId, samplingValue, samplingQty, purchaseExclReturnsValue, purchaseExclReturnsQty, purchaseReturnsValue, purchaseReturnsQty, transferInValue, transferInQty, transferOutValue, transferOutQty, bOMMakeValue, bOMMakeQty, bOMUseValue, bOMUseQty, salesQty, salesValue, wasteQty, wasteValue, otherAdjustQty, otherAdjustValue, closingStockQty, closingStockValue, dispatchQty, dispatchValue, finishedWasteQty, finishedWasteValue, null);

        }

        /// <summary>
        /// Adds one row with every column supplied, including closing stock, and returns the
        /// affected row count from ExecuteNonQuery, so 1 when the row is written. Parameters follow
        /// the same order as UpdateDailyStockBalance. The column list, the VALUES list and the
        /// parameter bindings must stay in step, since SQL matches columns to values by position.
        /// </summary>
        public static int InsertDailyStockBalance(long? entityID, DateTime? businessDay, long? itemId, decimal? samplingValue, double? samplingQty, decimal? purchaseExclReturnsValue, double? purchaseExclReturnsQty, decimal? purchaseReturnsValue, double? purchaseReturnsQty, decimal? transferInValue, double? transferInQty, decimal? transferOutValue, double? transferOutQty, decimal? bOMMakeValue, double? bOMMakeQty, decimal? bOMUseValue, double? bOMUseQty, double? salesQty, decimal? salesValue, double? wasteQty, decimal? wasteValue, double? otherAdjustQty, decimal? otherAdjustValue, double? closingStockQty, decimal? closingStockValue, double? dispatchQty, decimal? dispatchValue, double? finishedWasteQty, decimal? finishedWasteValue, IDbTransaction transaction)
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
                
                IDbCommand myCommand = DataHelper.CreateCommand(@"Insert into tbDailyStockBalance (
    [EntityID],
    [BusinessDay],
    [ItemId],
    [SamplingValue],
    [SamplingQty],
    [PurchaseExclReturnsValue],
    [PurchaseExclReturnsQty],
    [PurchaseReturnsValue],
    [PurchaseReturnsQty],
    [TransferInValue],
    [TransferInQty],
    [TransferOutValue],
    [TransferOutQty],
    [BOMMakeValue],
    [BOMMakeQty],
    [BOMUseValue],
    [BOMUseQty],
    [SalesQty],
    [SalesValue],
    [WasteQty],
    [WasteValue],
    [OtherAdjustQty],
    [OtherAdjustValue],
    [ClosingStockQty],
    [ClosingStockValue],
    [DispatchQty],
    [DispatchValue],
    [FinishedWasteQty],
    [FinishedWasteValue]
) Values (
    @EntityID,
    @BusinessDay,
    @ItemId,
    @SamplingValue,
    @SamplingQty,
    @PurchaseExclReturnsValue,
    @PurchaseExclReturnsQty,
    @PurchaseReturnsValue,
    @PurchaseReturnsQty,
    @TransferInValue,
    @TransferInQty,
    @TransferOutValue,
    @TransferOutQty,
    @BOMMakeValue,
    @BOMMakeQty,
    @BOMUseValue,
    @BOMUseQty,
    @SalesQty,
    @SalesValue,
    @WasteQty,
    @WasteValue,
    @OtherAdjustQty,
    @OtherAdjustValue,
    @ClosingStockQty,
    @ClosingStockValue,
    @DispatchQty,
    @DispatchValue,
    @FinishedWasteQty,
    @FinishedWasteValue)
", connection, CommandType.Text, transaction);
				
				
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(businessDay)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@ItemId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(itemId)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SamplingValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(samplingValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SamplingQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(samplingQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseExclReturnsValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(purchaseExclReturnsValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseExclReturnsQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(purchaseExclReturnsQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseReturnsValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(purchaseReturnsValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@PurchaseReturnsQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(purchaseReturnsQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferInValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(transferInValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferInQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(transferInQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferOutValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(transferOutValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@TransferOutQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(transferOutQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMMakeValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(bOMMakeValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMMakeQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(bOMMakeQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMUseValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(bOMUseValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@BOMUseQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(bOMUseQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SalesQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(salesQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@SalesValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(salesValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@WasteQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(wasteQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@WasteValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(wasteValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@OtherAdjustQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(otherAdjustQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@OtherAdjustValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(otherAdjustValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@ClosingStockQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(closingStockQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@ClosingStockValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(closingStockValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@DispatchQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(dispatchQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@DispatchValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(dispatchValue)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@FinishedWasteQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(finishedWasteQty)));
			    myCommand.Parameters.Add(DataHelper.CreateParameter("@FinishedWasteValue", SqlDbType.Money, 8, DataHelper.ParameterDbValue(finishedWasteValue)));

                returnValue = myCommand.ExecuteNonQuery();

				myCommand.Dispose();
			}
			catch(Exception x)
			{
				if(DataHelper.HandleException(x))
				{
					throw;
				}
			}
            finally
            {
                if(transaction == null)
				{
					DataHelper.CloseConnection(connection);
				}
            }
            return returnValue;
        }

		/// <summary>
		/// Own-connection form of the insert; the row commits by itself.
		/// </summary>
		public static int InsertDailyStockBalance(long? entityID, DateTime? businessDay, long? itemId, decimal? samplingValue, double? samplingQty, decimal? purchaseExclReturnsValue, double? purchaseExclReturnsQty, decimal? purchaseReturnsValue, double? purchaseReturnsQty, decimal? transferInValue, double? transferInQty, decimal? transferOutValue, double? transferOutQty, decimal? bOMMakeValue, double? bOMMakeQty, decimal? bOMUseValue, double? bOMUseQty, double? salesQty, decimal? salesValue, double? wasteQty, decimal? wasteValue, double? otherAdjustQty, decimal? otherAdjustValue, double? closingStockQty, decimal? closingStockValue, double? dispatchQty, decimal? dispatchValue, double? finishedWasteQty, decimal? finishedWasteValue)
        {
            return InsertDailyStockBalance(entityID, businessDay, itemId, samplingValue, samplingQty, purchaseExclReturnsValue, purchaseExclReturnsQty, purchaseReturnsValue, purchaseReturnsQty, transferInValue, transferInQty, transferOutValue, transferOutQty, bOMMakeValue, bOMMakeQty, bOMUseValue, bOMUseQty, salesQty, salesValue, wasteQty, wasteValue, otherAdjustQty, otherAdjustValue, closingStockQty, closingStockValue, dispatchQty, dispatchValue, finishedWasteQty, finishedWasteValue, null);

        }

        /// <summary>
        /// Returns a reader over the stored row for an exact key, with every column as stored: no
        /// ISNULL defaults and no raw waste columns. Unlike the other reads here, it has no NOLOCK
        /// hint, so it reads under the session's normal isolation level instead of skipping locks.
        /// </summary>
        public static IDataReader SelectDailyStockBalance_Reader(long? entityID, DateTime? businessDay, long? itemId, IDbTransaction transaction)
        {
            IDataReader returnValue = null;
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
                IDbCommand myCommand = DataHelper.CreateCommand(@"Select 
        [EntityID],
        [BusinessDay],
        [ItemId],
        [SamplingValue],
        [SamplingQty],
        [PurchaseExclReturnsValue],
        [PurchaseExclReturnsQty],
        [PurchaseReturnsValue],
        [PurchaseReturnsQty],
        [TransferInValue],
        [TransferInQty],
        [TransferOutValue],
        [TransferOutQty],
        [BOMMakeValue],
        [BOMMakeQty],
        [BOMUseValue],
        [BOMUseQty],
        [SalesQty],
        [SalesValue],
        [WasteQty],
        [WasteValue],
        [OtherAdjustQty],
        [OtherAdjustValue],
        [ClosingStockQty],
        [ClosingStockValue],
        [DispatchQty],
        [DispatchValue],
        [FinishedWasteQty],
        [FinishedWasteValue]
     From tbDailyStockBalance 
  Where 
    EntityID = @EntityID And
    BusinessDay = @BusinessDay And
    ItemId = @ItemId
", connection, CommandType.Text, transaction);

                myCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(businessDay)));
                myCommand.Parameters.Add(DataHelper.CreateParameter("@ItemId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(itemId)));

                CommandBehavior commandBehaviour = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                returnValue = new MxDataReader(myCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception x)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(x))
                {
                    throw;
                }
            }            
            return returnValue;
        }

        /// <summary>
        /// Own-connection form of the exact-key read; disposing the reader closes the connection.
        /// </summary>
        public static IDataReader SelectDailyStockBalance_Reader(long? entityID, DateTime? businessDay, long? itemId)
        {
            return SelectDailyStockBalance_Reader(entityID, businessDay, itemId, null);
        }

    }
}
