/*
 * Reads and updates stock count rows in tbTransactionStockCount for an entity and item, and builds
 * a closing-stock report from the count location tables. The public instance methods serve the
 * repository interface: each forwards to a static ADO function, then turns the returned
 * IDataReader into a business object or list, or passes back a scalar or affected-row count. Every
 * static function has one overload that takes an IDbTransaction and one that passes null. With
 * null it opens and owns its own connection; otherwise it runs on the transaction's connection and
 * leaves it open. Reader functions tie a connection they opened to the reader through
 * CommandBehavior.CloseConnection, so the connection closes only when the reader is disposed.
 */
using System;
using System.Data;
using System.Collections.Generic;

using Brinofen.BusinessObjects;
using Brinofen.Common;
using Brinofen.Common.Data;
using Brinofen.Common.Extensions;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;

using DataHelper = Brinofen.Common.Data.DataHelper;

namespace Brinofen.Inventory.Data
{
  /// <summary>
  /// Marks the class as a StructureMap plugin keyed "ITransactionStockCountRepository". The class
  /// has no fields, so instances share no state, and all database work happens in the static
  /// functions further down.
  /// </summary>
  [StructureMap.Pluggable("ITransactionStockCountRepository")]
  public class TransactionStockCountRepository : ITransactionStockCountRepository
  {
    #region public methods

    ///<summary>
    ///This method uses an IDataReader for the TransactionStockCountApplyDateList Constructor.
    ///<param name = "entityID">EntityID</param>
    ///<param name = "dayOpen">Start Date</param>
    ///<param name = "dayClose">End Date</param>
    ///</summary>
    public TransactionStockCountApplyDateList GetApplyDateList(long entityID, DateTime dayOpen, DateTime dayClose)
    {
      // Uses the no-transaction overload, so the reader owns a fresh connection that closes only
      // when the reader is closed. The reader goes straight into the list constructor and is not
      // disposed here, so releasing that connection rests with whatever consumes the reader. Rows
      // are distinct EntityID and ApplyDate pairs, oldest first, with dayOpen inclusive and
      // dayClose exclusive.
      return new TransactionStockCountApplyDateList(
        GetApplyDateList_Reader(entityID, dayOpen, dayClose));
    }

    ///<summary>
    ///This method uses an IDataReader for the TransactionStockCountList Constructor.
    ///<param name = "entityID">EntityID</param>
    ///<param name = "itemID">Item ID</param>
    ///<param name = "dateFrom">Start date</param>
    ///</summary>
    public List<TransactionStockCount> GetFromDate(long entityID, long itemID, DateTime dateFrom)
    {
      // Returns every count for the item whose ApplyDate is on or after dateFrom, including one
      // exactly at dateFrom, with no upper bound. The query has no ORDER BY, so list order is
      // whatever the database returns. As in GetApplyDateList, the reader is not disposed here.
      return new TransactionStockCountList(
        GetFromDate_Reader(entityID, itemID, dateFrom));
    }

    ///<summary>
    ///This method uses an IDataReader for the TransactionStockCountList Constructor.
    ///<param name = "entityID">EntityID</param>
    ///<param name = "applyDate">The date the count was accepted</param>
    ///</summary>
    public TransactionStockCountList GetForApplyDate(long entityID, DateTime applyDate)
    {
      // Matches ApplyDate by equality, so applyDate must carry the same time part as the stored
      // value; a midnight value will not find a count stored with a time of day. Items come back
      // in ItemID order, and the reader is not disposed here.
      return new TransactionStockCountList(
        GetForApplyDate_Reader(entityID, applyDate));
    }

    ///<summary>
    ///This method checks if a count exists between two dates
    ///<param name="entityID">entity id</param>
    ///<param name="startDate">beginning date</param>
    ///<param name="endDate">end date</param>
    ///</summary>
    public bool CheckCountExists(long entityID, DateTime startDate, DateTime endDate)
    {
      // Any count of one or more gives true. The range is half-open: with startDate at midnight of
      // one day and endDate at midnight of the next, counts applied during that day are found, but
      // one applied exactly at endDate is not. A swallowed database error makes the scalar
      // function return 0, so this returns false.
      return CheckCountExistsByDateRange_Scalar(entityID, startDate, endDate) > 0;
    }

    ///<summary>
    ///This method uses an IDataReader for the TransactionStockCount Constructor.
    ///<param name = "entityID">EntityID</param>
    ///<param name = "itemID">Item ID</param>
    ///<param name = "adjustDay">Start date</param>
    ///</summary>
    public TransactionStockCount GetNextTransactionStockCount(long entityID, long itemID, DateTime adjustDay)
    {
      // Stays null when no later count exists, so callers must test the result for null.
      TransactionStockCount t = null;
      // The using block disposes the reader on every path, which also closes the connection the
      // reader function opened for it.
      using (IDataReader dataReader = GetNextTransactionStockCount_Reader(entityID, itemID, adjustDay))
      {
        // The query takes TOP 1 ordered by ApplyDate ascending, with ApplyDate strictly after
        // adjustDay. The single row read is therefore the earliest count after that moment, and a
        // count at exactly adjustDay is skipped.
        if (dataReader.Read())
        {
          // The constructor reads the current row's columns and must run before the reader is
          // disposed at the end of the using block.
          t = new TransactionStockCount(dataReader);
        }
      }
      return t;
    }

    ///<summary>
    ///This method uses an IDataReader for the TransactionStockCount Constructor.
    ///<param name = "entityID">EntityID</param>
    ///<param name = "itemID">Item ID</param>
    ///<param name = "applyDate">Start date</param>
    ///</summary>
    public TransactionStockCount GetByEntityIDItemIDAdjustDate(long entityID, long itemID, DateTime applyDate)
    {
      // Null means no count matched the entity, the item and the exact ApplyDate.
      TransactionStockCount t = null;
      // The query compares ApplyDate by equality, so applyDate's time part must equal the stored
      // one for a row to match.
      using (IDataReader dataReader = GetByEntityIDItemIDAdjustDate_Reader(
               entityID, /* entityID */
               itemID, /* itemID */
               applyDate)) /* applyDate */
      {
        // Only the first row is read. The query has no ORDER BY, so if several rows match, which
        // one becomes t is left to the database.
        if (dataReader.Read())
        {
          t = new TransactionStockCount(dataReader);
        }
      }
      // The returned object carries only the columns the query selects: the keys, ApplyDate,
      // Inventory_qty and Inventory_amt.
      return t;
    }

    /// <summary>
    /// Gets the most recent inventory quantities in the range of ApplyDateOpen - ApplyDateClose
    /// </summary>
    /// <param name="entityID">Entity ID</param>
    /// <param name="itemID">Item ID</param>
    /// <param name="applyDateOpen">The earliest apply date</param>
    /// <param name="applyDateClose">The latest apply date</param>
    /// <returns>A Transaction Stock Count object</returns>
    public TransactionStockCount GetMostRecentStockCountForDateRange(long entityID, long itemID, DateTime applyDateOpen, DateTime applyDateClose)
    {
      // Null means the item had no count in the range.
      TransactionStockCount t = null;
      // applyDateOpen is inclusive and applyDateClose is exclusive. The query sorts by ApplyDate
      // descending under TOP 1, so the row is the latest count before applyDateClose. For example,
      // with counts at times 1, 3 and 5, open 1 and close 5, the count at 3 is returned, because 5
      // is excluded.
      using (IDataReader dataReader = GetMostRecentStockCountForDateRange_Reader(
               entityID,
               itemID,
               applyDateOpen,
               applyDateClose))
      {
        // The reader exposes only Inventory_amt, Inventory_qty, TransactionStockCountID, EntityID,
        // ItemID and ApplyDate, so the constructor sees none of the adjust columns for this row.
        if (dataReader.Read())
        {
          t = new TransactionStockCount(dataReader);
        }
      }
      return t;
    }

    ///<summary>
    ///This method is used in the UpdateTransactionStockCount_Process stored procedure to update
    ///the adjust quantity and amount variables.
    ///The old values are subtracted from the new calculated values. The variance between them is iserted
    ///into the transaction quantity and amount variables.
    ///<param name = "transactionStockCountID">TransactionStockCountID</param>
    ///<param name = "adjustAmt">The adjustment amount</param>
    ///<param name = "adjustQty">The adjustment quantity</param>
    ///<param name = "applyAdjustAmt">The apply adjust amount</param>
    ///<param name = "applyAdjustQty">The apply adjust amount</param>
    ///</summary>
    public int UpdateStockCountVariances(long transactionStockCountID, decimal? adjustAmt, double? adjustQty, decimal? applyAdjustAmt, double? applyAdjustQty)
    {
      // Overwrites Adjust_Amt, Adjust_Qty, ApplyAdjust_Amt and ApplyAdjust_Qty on the row with
      // this ID. The values are written as given, not added to the stored ones. The result is the
      // affected-row count from ExecuteNonQuery, which is 0 when no row has the ID or when an
      // error is swallowed.
      return UpdateVariances(transactionStockCountID, adjustAmt, adjustQty, applyAdjustAmt, applyAdjustQty);
    }

    ///<summary>
    ///This method is used in the DateFix on the Login screen
    ///<param name = "transactionStockCountID">TransactionStockCountID</param>
    ///<param name = "adjustAmt">The adjustment amount</param>
    ///<param name = "adjustQty">The adjustment quantity</param>
    ///</summary>
    public int AdjustStockCountVariances(long transactionStockCountID, decimal? adjustAmt, double? adjustQty)
    {
      // Works like UpdateStockCountVariances but writes only Adjust_Amt and Adjust_Qty, so
      // ApplyAdjust_Amt and ApplyAdjust_Qty keep their stored values. It returns 0 when no row has
      // the ID.
      return AdjustVariances(transactionStockCountID, adjustAmt, adjustQty);
    }

    ///<summary>
    ///This method uses an IDataReader for the TransactionStockCountVariance. This method is used mostly in
    ///tests.
    ///<param name = "entityID">Entity ID</param>
    ///<param name = "itemID">Item ID</param>
    ///<param name = "businessDay">Business day</param>
    ///</summary>
    public TransactionStockCountVariance InventoryTestCountByBusinessDay(long entityID, long itemID, DateTime businessDay)
    {
      // Null when the item has no count rows on that business day.
      TransactionStockCountVariance t = null;
      // The query sums the Adjust and ApplyAdjust quantity and amount over all of the item's rows
      // whose BusinessDay equals businessDay. It groups by BusinessDay, so it yields at most one
      // row. For example, two rows with Adjust_qty 2 and -0.5 give 1.5.
      using (IDataReader dataReader = InventoryTestCountByBusinessDay_Reader(entityID, itemID, businessDay))
      {
        // With no matching rows, GROUP BY produces no row at all, so Read returns false and t
        // stays null rather than holding zero sums.
        if (dataReader.Read())
        {
          t = new TransactionStockCountVariance(dataReader);
        }
      }
      // Unlike the other single-row reads, this returns a TransactionStockCountVariance built from
      // aggregated columns, not a TransactionStockCount.
      return t;
    }

    ///<summary>
    ///This method uses an IDataReader for the TransactionStockCount. This method is used mostly in
    ///tests.
    ///<param name = "entityID">Entity ID</param>
    ///<param name = "itemID">Item ID</param>
    ///<param name = "applyDate">Apply Date</param>
    ///</summary>
    public TransactionStockCount InventoryTestCountByApplyDate(long entityID, long itemID, DateTime applyDate)
    {
      // Null when no count matches the exact apply date.
      TransactionStockCount t = null;
      // Unlike the business-day query, this reads one row's values rather than sums. It selects
      // only the Adjust, ApplyAdjust and Inventory quantity and amount columns, with no IDs or
      // dates.
      using (IDataReader dataReader = InventoryTestCountByApplyDate_Reader(entityID, itemID, applyDate))
      {
        // If several rows share the entity, item and ApplyDate, the first one the database returns
        // is used.
        if (dataReader.Read())
        {
          t = new TransactionStockCount(dataReader);
        }
      }
      return t;
    }

    ///<summary>
    ///This method uses an IDataReader for the TransactionStockCount Constructor.
    ///<param name = "transactionStockCountLocationID">TransactionStockCountLocationID</param>
    ///<param name = "itemID">ItemID</param>
    ///</summary>
    public TransactionStockCount GetByTransactionStockCountLocationIDItemID(long transactionStockCountLocationID, long itemID, IDbTransaction transaction)
    {
      // Null when no count row links this count location to the item.
      TransactionStockCount t = null;
      // Passing the caller's transaction runs the read on that transaction's connection, and the
      // connection stays open after the reader closes. With null, the reader owns a fresh
      // connection instead.
      using (IDataReader dataReader = GetByTransactionStockCountLocationIDItemID_Reader(
               transactionStockCountLocationID, /* transactionStockCountLocationID */
               itemID, /* itemID */
               transaction)) /* transaction */
      {
        // The query is SELECT *, so the constructor gets every column of the row. If several rows
        // match the location and item, only the first is read.
        if (dataReader.Read())
        {
          t = new TransactionStockCount(dataReader);
        }
      }
      return t;
    }

    ///<summary>
    ///This method creates and updates transaction stock count
    /// <param name = "entityID">entity id</param>
    /// <param name = "itemID">item id</param>
    /// <param name="transactionStockCountLocationID">count location id</param>
    /// <param name="adjustDate">adjust date</param>
    /// <param name="inventory_qty">inventory qty</param>
    /// <param name="stockOnHand1">stock on hand 1</param>
    /// <param name="stockOnHand2">stock on hand 2</param>
    /// <param name="stockOnHand3">stock on hand 3</param>
    /// <param name="stockOnHand4">stock on hand 4</param>
    /// <param name="amt">amt</param>
    /// <param name="qty">qty</param>
    /// <param name="countTimeQty">Count time qty</param>
    /// <param name="stockCountProcessingWriteToVarianceTable">Write variance table</param>
    /// <param name="modified">is modified?</param>
    /// <param name="transaction">transaction</param>
    ///</summary>
    public int TransactionStockCountUpdate(long entityID, long itemID, long transactionStockCountLocationID,
      DateTime adjustDate, double inventory_qty, double stockOnHand1, double stockOnHand2, double stockOnHand3, double stockOnHand4, double amt, double qty,
      double countTimeQty, bool stockCountProcessingWriteToVarianceTable, bool modified, IDbTransaction transaction)
    {
      // Forwards to the static two-statement update, where Inventory_amt is re-priced and the
      // adjust columns are changed only under the variance flag. The result is what
      // ExecuteNonQuery reports for that batch, or 0 when an error is swallowed.
      return UpdateTransactionStockCount(entityID, itemID, transactionStockCountLocationID, adjustDate, inventory_qty,
        stockOnHand1, stockOnHand2, stockOnHand3, stockOnHand4, amt, qty, countTimeQty, stockCountProcessingWriteToVarianceTable, modified, transaction);
    }

    /// <summary>
    /// This function uses an IDataReader to return the StockCountUpdateHistoryDataByApplyDate
    /// </summary>
    /// <param name="entityID">Entity ID</param>
    /// <param name="startDate">Stock On Hand date</param>
    /// <param name="endDate">Stock On Hand date</param>
    /// <param name="transaction">Data transaction</param>
    /// <returns>List of 'Stock count used' records</returns>
    public Brinofen.BusinessObjects.Inventory.Reporting.StockCountHistoryByApplyDateList
      GetStockCountHistoryDataByApplyDate(long entityID, DateTime startDate, DateTime endDate, IDbTransaction transaction)
    {
      Brinofen.BusinessObjects.Inventory.Reporting.StockCountHistoryByApplyDateList t = null;
      // The reader is disposed as soon as the list is built, so the list constructor must copy
      // every row it needs before returning. With the caller's transaction, the connection itself
      // stays open afterwards.
      using (IDataReader dataReader =
               GetStockCountHistoryDataByApplyDate_Reader(entityID, startDate, endDate, transaction))
      {
        // Rows arrive already sorted by stock take group, entity, item subgroup, item, apply date
        // and Modified, so the list keeps that order if it reads rows in sequence.
        t = new Brinofen.BusinessObjects.Inventory.Reporting.StockCountHistoryByApplyDateList(dataReader);
      }
      return t;
    }
    #endregion

    #region Ado Functions

    /// <summary>
    /// Returns how many rows the entity has with ApplyDate in the half-open range from startDate to
    /// endDate. The public CheckCountExists turns any positive result into true.
    /// </summary>
    public static int CheckCountExistsByDateRange_Scalar(long entityID, DateTime startDate, DateTime endDate, IDbTransaction transaction)
    {
      // Starts at 0 so that a swallowed exception and an empty scalar both come back as 0.
      int ret = 0;
      IDbConnection conn = null;
      try
      {
        // A null transaction means this call opens, uses and closes its own connection. Otherwise
        // it borrows the transaction's connection and must leave it open for the caller.
        if (transaction == null)
        {
          conn = DataHelper.CreateDbConnection();
          conn.Open();
        }
        else
        {
          conn = transaction.Connection;
        }

        string sql = string.Empty;

        // The NOLOCK hint reads without waiting on locks and can see uncommitted rows, so the
        // count may include a row another session has not yet committed.
        sql = @"SELECT COUNT(*)
        FROM tbTransactionStockCount WITH (NOLOCK)
        WHERE
          EntityID = @EntityID
        AND ApplyDate >= @StartDate 
        AND ApplyDate < @EndDate
";

        // The transaction is given to the command as well as supplying its connection. In ADO.NET,
        // a command on a connection with an open local transaction has to be enlisted in that
        // transaction.
        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        // Parameter names must match the @-names in the SQL text. Entity IDs go as BigInt and the
        // range bounds as DateTime.
        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

        object returnValue = cmd.ExecuteScalar();
        // COUNT(*) comes back as a boxed int, so the direct cast works. The null and DBNull checks
        // fall back to 0.
        ret = returnValue == null || returnValue == DBNull.Value ? 0 : (int)returnValue;
      }

      catch (Exception ex)
      {
        // HandleException decides whether to rethrow. When it returns false, the error is
        // swallowed and the method returns the 0 set above.
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }
      finally
      {
        // Only a connection this call opened is closed here; a transaction's connection belongs to
        // its caller.
        if (transaction == null)
        {
          DataHelper.CloseConnection(conn);
        }
      }

      return ret;
    }

    /// <summary>
    /// Runs the count on a connection of its own, outside any caller transaction.
    /// </summary>
    public static int CheckCountExistsByDateRange_Scalar(long entityID, DateTime startDate, DateTime endDate)
    {
      return CheckCountExistsByDateRange_Scalar(entityID, startDate, endDate, null);
    }

    /// <summary>
    /// Returns a reader over the distinct apply dates on which the entity has count rows.
    /// </summary>
    public static IDataReader GetApplyDateList_Reader(long entityID, DateTime startDate, DateTime endDate, IDbTransaction transaction)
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

        // DISTINCT collapses the many item rows of one count into a single row per ApplyDate. For
        // example, five items counted at the same ApplyDate yield one row. The start bound is
        // inclusive, the end bound exclusive, and rows come oldest first.
        string sql = @"SELECT DISTINCT EntityID, ApplyDate
        FROM tbTransactionStockCount WITH (NOLOCK)
        WHERE
          EntityID = @EntityID
        AND ApplyDate >= @StartDate 
        AND ApplyDate < @EndDate
        ORDER BY ApplyDate ASC
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

        // With no transaction, CloseConnection ties the connection to the reader, so disposing the
        // reader closes it. With a transaction, Default leaves the borrowed connection open.
        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        // The reader from ExecuteReader is wrapped in MxDataReader before it is returned. Its
        // connection stays open until that reader is closed.
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        // On failure no reader was returned, so a connection opened here has to be closed now,
        // because nothing else will close it.
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        // If HandleException does not ask for a rethrow, control falls through to return null.
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      // Callers receive null after a swallowed error, so the result must be checked before it is
      // used as a reader.
      return null;
    }

    public static IDataReader GetApplyDateList_Reader(long entityID, DateTime startDate, DateTime endDate)
    {
      return GetApplyDateList_Reader(entityID, startDate, endDate, null);
    }

    /// <summary>
    /// Reads every item's count row for one entity at one exact ApplyDate.
    /// </summary>
    public static IDataReader GetForApplyDate_Reader(long entityID, DateTime applyDate, IDbTransaction transaction)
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

        // Selects the same ten columns as GetFromDate_Reader and
        // GetNextTransactionStockCount_Reader, so one TransactionStockCount constructor can map
        // rows from all three reads.
        string sql = @"SELECT
          [TransactionStockCountID]
          ,[EntityID]
          ,[ItemID]
          ,[Adjust_amt]
          ,[Adjust_qty]
          ,[Inventory_amt]
          ,[Inventory_qty] 
          ,[ApplyDate]
          ,[ApplyAdjust_qty]
          ,[ApplyAdjust_amt]
        FROM tbTransactionStockCount WITH (NOLOCK)
        WHERE
          EntityID = @EntityID 
        AND ApplyDate = @ApplyDate
        ORDER BY
          ItemID
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));

        // The reader owns the connection only when this call opened it; with a transaction, the
        // borrowed connection outlives the reader.
        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        // Closes only a connection this call created before the exception is handed to
        // HandleException.
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    public static IDataReader GetForApplyDate_Reader(long entityID, DateTime applyDate)
    {
      return GetForApplyDate_Reader(entityID, applyDate, null);
    }

    /// <summary>
    /// Reads all of an item's counts from a given moment onwards.
    /// </summary>
    public static IDataReader GetFromDate_Reader(long entityID, long itemID, DateTime dateFrom, IDbTransaction transaction)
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

        // The >= makes dateFrom inclusive, there is no upper bound, and there is no ORDER BY, so
        // every later count for the item comes back in no fixed order.
        string sql = @"SELECT
          [TransactionStockCountID]
          ,[EntityID]
          ,[ItemID]
          ,[Adjust_amt]
          ,[Adjust_qty]
          ,[Inventory_amt]
          ,[Inventory_qty] 
          ,[ApplyDate]
          ,[ApplyAdjust_qty]
          ,[ApplyAdjust_amt]
        FROM tbTransactionStockCount WITH (NOLOCK)
        WHERE
          EntityID = @EntityID 
        AND ItemID = @ItemID 
        AND ApplyDate >= @DateFrom
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@DateFrom", SqlDbType.DateTime, DataHelper.ParameterDbValue(dateFrom)));

        // As in the other readers, a caller that passes null must dispose the reader to free the
        // connection opened above.
        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    public static IDataReader GetFromDate_Reader(long entityID, long itemID, DateTime dateFrom)
    {
      return GetFromDate_Reader(entityID, itemID, dateFrom, null);
    }

    /// <summary>
    /// Reads the first count for the item after a given moment.
    /// </summary>
    public static IDataReader GetNextTransactionStockCount_Reader(long entityID, long itemID, DateTime applyDate, IDbTransaction transaction)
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

        // TOP 1 with ascending ApplyDate and a strict > picks the earliest count after applyDate.
        // If two counts share that earliest date, either one may be returned.
        string sql = @"SELECT TOP 1 
          [TransactionStockCountID]
          ,[EntityID]
          ,[ItemID]
          ,[Adjust_amt]
          ,[Adjust_qty]
          ,[Inventory_amt]
          ,[Inventory_qty]
          ,[ApplyDate]
          ,[ApplyAdjust_qty]
          ,[ApplyAdjust_amt]
        FROM tbTransactionStockCount WITH (NOLOCK)
        WHERE
          EntityID = @EntityID 
        AND ItemID = @ItemID 
        AND ApplyDate > @ApplyDate 
        ORDER BY ApplyDate
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));

        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    public static IDataReader GetNextTransactionStockCount_Reader(long entityID, long itemID, DateTime applyDate)
    {
      return GetNextTransactionStockCount_Reader(entityID, itemID, applyDate, null);
    }

    /// <summary>
    /// Unlike most functions here, it takes nullable keys and dates, which are handed to
    /// ParameterDbValue as they are.
    /// </summary>
    public static IDataReader GetMostRecentStockCountForDateRange_Reader(long? entityID,
                                                                         long? itemID,
                                                                         DateTime? applyDayOpen,
                                                                         DateTime? applyDayClose,
                                                                         IDbTransaction transaction)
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

        // Selects only the inventory totals and keys. ORDER BY ApplyDate DESC with TOP 1 returns
        // the newest count inside the half-open range from @ApplyDayOpen to @ApplyDayClose.
        string sql = @"SELECT TOP 1
            Inventory_amt,
            Inventory_qty,
            TransactionStockCountID,
            EntityID, 
            ItemID,
            ApplyDate
          FROM tbTransactionStockCount WITH (NOLOCK)
          WHERE
            EntityID = @EntityID  
            AND ItemID = @ItemID
            AND ApplyDate >= @ApplyDayOpen
            AND ApplyDate < @ApplyDayClose
            ORDER BY ApplyDate DESC
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDayOpen", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDayOpen)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDayClose", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDayClose)));

        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    public static IDataReader GetMostRecentStockCountForDateRange_Reader(long? entityID,
                                                                         long? itemID,
                                                                         DateTime? applyDayOpen,
                                                                         DateTime? applyDayClose)
    {
      return GetMostRecentStockCountForDateRange_Reader(entityID, itemID, applyDayOpen, applyDayClose, null);
    }

    /// <summary>
    /// Looks up a count by entity, item and exact apply date, reading only the keys and the
    /// inventory quantity and amount.
    /// </summary>
    public static IDataReader GetByEntityIDItemIDAdjustDate_Reader(long? entityID, long? itemID, DateTime? applyDate, IDbTransaction transaction)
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

        // All three conditions use equality, so the row must match ApplyDate down to its stored
        // time part.
        string sql = @"SELECT TransactionStockCountID, EntityID, ItemID, ApplyDate, Inventory_qty, Inventory_amt 
            FROM tbTransactionStockCount WITH (NOLOCK)
            WHERE
            EntityID = @EntityID
            AND ItemID = @ItemID
            AND ApplyDate = @ApplyDate
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));

        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    public static IDataReader GetByEntityIDItemIDAdjustDate_Reader(long? entityID, long? itemID, DateTime? applyDate)
    {
      return GetByEntityIDItemIDAdjustDate_Reader(entityID, itemID, applyDate, null);
    }

    /// <summary>
    /// Overwrites the four adjust columns of one row chosen by TransactionStockCountID alone; no
    /// entity or item check is made.
    /// </summary>
    public static int UpdateVariances(long? transactionStockCountID, decimal? adjustAmt, double? adjustQty, decimal? applyAdjustAmt, double? applyAdjustQty, IDbTransaction transaction)
    {
      int ret = 0;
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

        // Plain assignment: any earlier adjust values on the row are replaced, not accumulated.
        // The ID in the WHERE clause selects the row.
        string sql = @"UPDATE 
                  tbTransactionStockCount  
                SET
                  Adjust_Amt = @AdjustAmt,
                  Adjust_Qty = @AdjustQty,
                  ApplyAdjust_Amt = @ApplyAdjustAmt,
                  ApplyAdjust_Qty = @ApplyAdjustQty
                WHERE
                  TransactionStockCountID = @TransactionStockCountID
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountID", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountID)));
        // Amounts are sent as Money and quantities as Float, matching the decimal and double types
        // of the arguments.
        cmd.Parameters.Add(DataHelper.CreateParameter("@AdjustAmt", SqlDbType.Money, DataHelper.ParameterDbValue(adjustAmt)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@AdjustQty", SqlDbType.Float, DataHelper.ParameterDbValue(adjustQty)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyAdjustAmt", SqlDbType.Money, DataHelper.ParameterDbValue(applyAdjustAmt)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyAdjustQty", SqlDbType.Float, DataHelper.ParameterDbValue(applyAdjustQty)));

        // ExecuteNonQuery gives the number of rows changed, which is 0 when no row has the ID.
        ret = cmd.ExecuteNonQuery();
        cmd.Dispose();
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
        // The connection is closed here even when the update failed, but only if this call opened
        // it.
        if (transaction == null)
        {
          DataHelper.CloseConnection(conn);
        }
      }

      return ret;
    }

    public static int UpdateVariances(long? transactionStockCountID, decimal? adjustAmt, double? adjustQty, decimal? applyAdjustAmt, double? applyAdjustQty)
    {
      return UpdateVariances(transactionStockCountID, adjustAmt, adjustQty, applyAdjustAmt, applyAdjustQty, null);
    }

    /// <summary>
    /// Sets only Adjust_Amt and Adjust_Qty for one row ID, leaving the ApplyAdjust columns as they
    /// are.
    /// </summary>
    public static int AdjustVariances(long? transactionStockCountID, decimal? adjustAmt, double? adjustQty, IDbTransaction transaction)
    {
      int ret = 0;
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

        string sql = @"UPDATE 
                  tbTransactionStockCount  
                SET
                  Adjust_Amt = @AdjustAmt,
                  Adjust_Qty = @AdjustQty
                WHERE
                  TransactionStockCountID = @TransactionStockCountID
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountID", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@AdjustAmt", SqlDbType.Money, DataHelper.ParameterDbValue(adjustAmt)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@AdjustQty", SqlDbType.Float, DataHelper.ParameterDbValue(adjustQty)));

        // The count returned is 0 if the ID matched nothing or the exception was swallowed in the
        // catch below.
        ret = cmd.ExecuteNonQuery();
        cmd.Dispose();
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
          DataHelper.CloseConnection(conn);
        }
      }

      return ret;
    }

    public static int AdjustVariances(long? transactionStockCountID, decimal? adjustAmt, double? adjustQty)
    {
      return AdjustVariances(transactionStockCountID, adjustAmt, adjustQty, null);
    }

    /// <summary>
    /// Reads one count's adjust and inventory values for an item at an exact apply date.
    /// </summary>
    public static IDataReader InventoryTestCountByApplyDate_Reader(long entityID, long itemID, DateTime applyDate, IDbTransaction transaction)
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

        // The table is aliased tsi. Since no keys are selected, the resulting object carries only
        // these six values.
        string sql = @"SELECT 
                tsi.Adjust_qty,
                tsi.Adjust_amt,
                tsi.ApplyAdjust_qty,
                tsi.ApplyAdjust_amt,
                tsi.Inventory_Qty, 
                tsi.Inventory_Amt
                FROM
                  tbTransactionStockCount tsi with (nolock)
                WHERE
                  tsi.EntityID = @EntityID
                  AND tsi.ItemID = @ItemID
                  AND tsi.ApplyDate = @ApplyDate
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));

        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    public static IDataReader InventoryTestCountByApplyDate_Reader(long entityID, long itemID, DateTime applyDate)
    {
      return InventoryTestCountByApplyDate_Reader(entityID, itemID, applyDate, null);
    }

    /// <summary>
    /// Aggregates one item's adjust values over a business day.
    /// </summary>
    public static IDataReader InventoryTestCountByBusinessDay_Reader(long entityID, long itemID, DateTime businessDay, IDbTransaction transaction)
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

        // The SUMs add every row of the item on that BusinessDay. GROUP BY BusinessDay, combined
        // with a single BusinessDay in the WHERE clause, gives at most one row, and none when
        // nothing matches.
        string sql = @"SELECT 
          SUM(tsi.Adjust_qty) Adjust_qty,
          SUM(tsi.Adjust_amt) Adjust_amt,
          SUM(tsi.ApplyAdjust_qty) ApplyAdjust_qty,
          SUM(tsi.ApplyAdjust_amt) ApplyAdjust_amt
          FROM
          tbTransactionStockCount tsi with (nolock)
          WHERE
          tsi.EntityID = @EntityID
          AND tsi.ItemID = @ItemID
          AND tsi.BusinessDay = @BusinessDay
          Group by tsi.BusinessDay
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.DateTime, DataHelper.ParameterDbValue(businessDay)));

        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    public static IDataReader InventoryTestCountByBusinessDay_Reader(long entityID, long itemID, DateTime businessDay)
    {
      return InventoryTestCountByBusinessDay_Reader(entityID, itemID, businessDay, null);
    }

    /// <summary>
    /// Finds the count row for one item within one count location.
    /// </summary>
    public static IDataReader GetByTransactionStockCountLocationIDItemID_Reader(long? transactionStockCountLocationID, long? itemID, IDbTransaction transaction)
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

        // SELECT * means the column set follows the table definition, so adding a column to
        // tbTransactionStockCount changes what this reader returns.
        string sql = @"SELECT * 
            FROM tbTransactionStockCount WITH (NOLOCK)
            WHERE
            TransactionStockCountLocationID = @TransactionStockCountLocationID
            AND ItemID = @ItemID
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountLocationID", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountLocationID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));

        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    public static IDataReader GetByTransactionStockCountLocationIDItemID_Reader(long? transactionStockCountLocationID, long? itemID)
    {
      return GetByTransactionStockCountLocationIDItemID_Reader(transactionStockCountLocationID, itemID, null);
    }

    /// <summary>
    ///This function update the transaction stock count row for the TransactionStockCountLocationID and ItemID
    ///params entityID, itemID, transactionStockCountLocationID, adjustDate, inventory_qty, stockOnHand1, stockOnHand2, stockOnHand3,  amt, qty, countTimeQty, stockCountProcessingWriteToVarianceTable, modified, transaction
    /// entity id
    /// item id
    /// count location id
    /// adjust date
    /// inventory qty
    /// stock on hand 1
    /// stock on hand 2
    /// stock on hand 3
    /// stock on hand 4
    /// amount
    /// quantity
    /// count time quantity
    /// variance table flag
    /// is modified
    /// transaction
    ///</summary>
    public static int UpdateTransactionStockCount(long entityID, long itemID, long transactionStockCountLocationID,
      DateTime adjustDate, double inventory_qty, double stockOnHand1, double stockOnHand2, double stockOnHand3, double stockOnHand4, double amt,
      double qty, double countTimeQty, bool stockCountProcessingWriteToVarianceTable, bool modified, IDbTransaction transaction)
    {
      // Stays 0 when the update fails and HandleException swallows the error.
      int ret = 0;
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

        // The batch holds two UPDATE statements, and their order matters: the first re-prices
        // Inventory_amt from the stored Inventory_qty, which the second then overwrites. Where the
        // stored quantity or amount is 0, the new amount is the entity item's InventoryUnitCost
        // times @Inventory_qty, with a missing tbEntityItem row counting as 0. Otherwise the
        // stored average cost is kept: 10 units worth 25.00 cost 2.50 each, so a new quantity of 4
        // yields 10.00. Testing for quantity 0 first also keeps the ELSE branch from dividing by
        // zero.
        string sql =
          @"Update tbTransactionStockCount
                Set
                Inventory_amt = 
                (case 
                when (Inventory_qty = 0) or (Inventory_amt = 0)
                then (ISNULL((Select InventoryUnitCost from tbEntityItem Where EntityID = @EntityID and ItemID = @ItemID),0) * @Inventory_qty) 
                else (Inventory_amt/Inventory_qty) * @Inventory_qty 
                end)
                Where
                TransactionStockCountLocationID = @TransactionStockCountLocationID
                and ItemID = @ItemID
                Update tbTransactionStockCount
                Set
                Inventory_qty = @Inventory_qty,
                StockCount = @Inventory_qty,
                StockOnHand1 = @StockOnHand1,
                StockOnHand2 = @StockOnHand2,
                StockOnHand3 = @StockOnHand3,
                StockOnHand4 = @StockOnHand4,
                adjust_amt = (CASE WHEN @StockCountProcessingWriteToVarianceTable = 1 THEN adjust_amt + @amt ELSE adjust_amt END),
                adjust_qty = (CASE WHEN @StockCountProcessingWriteToVarianceTable = 1 THEN adjust_qty + @qty ELSE adjust_qty END),
                ApplyAdjust_amt = (CASE WHEN @StockCountProcessingWriteToVarianceTable = 1 THEN ApplyAdjust_amt + @amt ELSE ApplyAdjust_amt END),
                ApplyAdjust_qty = (CASE WHEN @StockCountProcessingWriteToVarianceTable = 1 THEN ApplyAdjust_qty + @qty ELSE ApplyAdjust_qty END),
                CountTimeQty = @CountTimeQty,
                Modified = @Modified,
                ApplyDate = @AdjustDate
                Where
                TransactionStockCountLocationID = @TransactionStockCountLocationID
                and ItemID = @ItemID
";

        // Both statements filter on TransactionStockCountLocationID and ItemID, not on EntityID or
        // TransactionStockCountID, so every row with that location and item is changed. EntityID
        // only feeds the unit cost lookup.
        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountLocationID", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountLocationID)));
        // @AdjustDate is written into ApplyDate, so this update can move the row to a different
        // apply date, which the date-based reads above then go by.
        cmd.Parameters.Add(DataHelper.CreateParameter("@AdjustDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(adjustDate)));
        // @Inventory_qty is used three times: to price Inventory_amt in the first statement, and
        // as both Inventory_qty and StockCount in the second.
        cmd.Parameters.Add(DataHelper.CreateParameter("@Inventory_qty", SqlDbType.Float, DataHelper.ParameterDbValue(inventory_qty)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand1", SqlDbType.Float, DataHelper.ParameterDbValue(stockOnHand1)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand2", SqlDbType.Float, DataHelper.ParameterDbValue(stockOnHand2)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand3", SqlDbType.Float, DataHelper.ParameterDbValue(stockOnHand3)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand4", SqlDbType.Float, DataHelper.ParameterDbValue(stockOnHand4)));
        // @amt and @qty are deltas that are added to the stored adjust and apply-adjust values.
        // For example, a stored adjust_qty of 2 plus a @qty of -1.5 gives 0.5. By SQL rules, a
        // stored NULL stays NULL after the addition.
        cmd.Parameters.Add(DataHelper.CreateParameter("@amt", SqlDbType.Float, DataHelper.ParameterDbValue(amt)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@qty", SqlDbType.Float, DataHelper.ParameterDbValue(qty)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@CountTimeQty", SqlDbType.Float, DataHelper.ParameterDbValue(countTimeQty)));
        // When this bit is 0, the four adjust columns keep their values, and only the count,
        // stock-on-hand, CountTimeQty, Modified and ApplyDate columns change.
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockCountProcessingWriteToVarianceTable", SqlDbType.Bit, DataHelper.ParameterDbValue(stockCountProcessingWriteToVarianceTable)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@Modified", SqlDbType.Bit, DataHelper.ParameterDbValue(modified)));

        // The result is what ExecuteNonQuery reports for the whole two-statement batch, not for a
        // single row.
        ret = cmd.ExecuteNonQuery();
        cmd.Dispose();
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
          DataHelper.CloseConnection(conn);
        }
      }

      return ret;
    }

    /// <summary>
    /// Runs the same two-statement update on a connection of its own, outside any caller
    /// transaction.
    /// </summary>
    public static int UpdateTransactionStockCount(long entityID, long itemID, long transactionStockCountLocationID,
      DateTime adjustDate, double inventory_qty, double stockOnHand1, double stockOnHand2, double stockOnHand3, double stockOnHand4, double amt,
      double qty, double countTimeQty, bool stockCountProcessingWriteToVarianceTable, bool modified)
    {
      return UpdateTransactionStockCount(entityID, itemID, transactionStockCountLocationID, adjustDate, inventory_qty,
        stockOnHand1, stockOnHand2, stockOnHand3, stockOnHand4, amt, qty, countTimeQty, stockCountProcessingWriteToVarianceTable, modified, null);
    }

    /// <summary>
    /// This function uses an IDataReader to return the StockCountHistoryDataByApplyDate
    /// </summary>
    /// <param name="myEntityID">Entity ID</param>
    /// <param name="myStartDate">Stock On Hand</param>
    /// <param name="mYEndDate">Stock On Hand date</param>
    /// <param name="transaction">data transaction</param>
    /// <returns>List of 'Stock count used' records</returns>
    public static IDataReader GetStockCountHistoryDataByApplyDate_Reader(long myEntityID, DateTime myStartDate,
      DateTime mYEndDate, IDbTransaction transaction)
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

        // First it finds @MatchedDate, the latest location ApplyDate on or before @MyEndDate for
        // the entity that has at least one detail row with Apply = 1. If none exists, it stays
        // NULL, and since equality with NULL is never true, the report is empty. The
        // ItemMaxApplyDate CTE then lists items with Apply = 1 rows on that date. The INSERT sums
        // StockOnHand1 to 4 and StockCount over the item's detail rows on that date, joined to its
        // tbTransactionStockCount row for value, cost and Modified.
        string sql = @"DECLARE @MatchedDate DateTime
          SET @MatchedDate = (SELECT TOP 1 TSCL.ApplyDate FROM      
					tbTransactionStockCountLocation TSCL WITH (NOLOCK)   
					INNER JOIN tbTransactionStockCountLocationDetail TSCLD WITH (NOLOCK) ON TSCL.TransactionStockCountLocationID = TSCLD.TransactionStockCountLocationID     
					 WHERE      
						   TSCL.EntityID = @MyEntityID AND     
						   TSCL.Applydate <= @MyEndDate AND     
					 TSCLD.Apply = 1  
					ORDER BY TSCL.ApplyDate DESC)
            declare @CountWithinPeriod as table  
            (  
             ItemID bigint,  
             WithinPeriod Varchar(8),  
             Entity varchar(100),    
             StockTakeGroup varchar(250),    
             ItemSubGroup varchar(100),  
             ItemCode varchar(103),  
             ItemName varchar (250),
             InventoryUnit varchar(100),  
             ReportingUnit varchar(100),  
             ApplyDate datetime,  
             StockOnHand1 float,
             StockUnit1   varchar(100), 
             StockOnHand2 float,
             StockUnit2   varchar(100), 
             StockOnHand3 float,
             StockUnit3   varchar(100), 
             StockOnHand4 float,
             StockUnit4   varchar(100), 
             ClosingStock float,  
             Closing_Value money,  
             Closing_Quantity float,  
             Modified bit,  
             InvUnitCost money,
             BaseUnits varchar(100),
             Units varchar(100)
            )  
            ;  
            with ItemMaxApplyDate as (  
              SELECT      
                  TSCLD.ItemID,max(TSCL.ApplyDate) ApplyDate    
                       FROM      
                 tbTransactionStockCountLocation TSCL with (nolock)   
                 inner join  tbTransactionStockCountLocationDetail TSCLD with (nolock)  
               on TSCL.TransactionStockCountLocationID = TSCLD.TransactionStockCountLocationID     
                 WHERE      
                       TSCL.EntityID = @MyEntityID AND         
                       TSCL.Applydate = @MatchedDate AND     
                 TSCLD.Apply = 1   
                 group by TSCLD.ItemID    
            )  
            Insert into @CountWithinPeriod   
            Select   
                I.ItemID,  
             Convert(Varchar(8),'Inside') WithinPeriod,  
             E.Entity,  
             STG.StockTakeGroup,  
             isnull(ISG.ItemSubGroup,'Not Set') ItemSubGroup,  
             I.ItemCode ItemCode,  
             I.[Description] ItemName, 
             I.InventoryUnit,  
             UOM.UOMName AS ReportingUnit,   
             TSCL.ApplyDate ApplyDate,  
             Sum(TSCLD.StockOnHand1) StockOnHand1,  
             TSCLD.StockUnit1 StockUnit1,  
             Sum(TSCLD.StockOnHand2) StockOnHand2,  
             TSCLD.StockUnit2 StockUnit2,  
             Sum(TSCLD.StockOnHand3) StockOnHand3,  
             TSCLD.StockUnit3 StockUnit3, 
             Sum(TSCLD.StockOnHand4) StockOnHand4,  
             TSCLD.StockUnit4 StockUnit4, 
             Sum(TSCLD.StockCount) ClosingStock,  
             t1.Inventory_amt Closing_Value,  
             Sum(TSCLD.StockCount) Closing_Quantity,  
             t1.Modified,  
             t1.UnitCost AS InvUnitCost,
             I.InventoryUnit AS BaseUnits,
             t1.Inventory_qty AS Units
            from  
             tbTransactionStockCountLocation TSCL with (nolock)  
             inner join tbTransactionStockCountLocationDetail TSCLD with (nolock)   
              on TSCL.TransactionStockCountLocationID = TSCLD.TransactionStockCountLocationID   
             inner join ItemMaxApplyDate on TSCLD.ItemID = ItemMaxApplyDate.ItemID AND  TSCL.ApplyDate = ItemMaxApplyDate.ApplyDate   
             inner join tbTransactionStockCount t1 with (Nolock)   
              on (TSCL.entityID = t1.entityID AND TSCL.ApplyDate = t1.ApplyDate AND TSCLD.ItemID = t1.ItemID)   
             inner join tbEntity E with (Nolock) on E.EntityID = TSCL.EntityID   
             inner join tbItem I with (Nolock) on I.ItemID = TSCLD.ItemID   
             inner join tbEntityItem EI with (NoLock) on  EI.EntityID = E.EntityID AND EI.ItemID = I.ItemID  
             left outer join tbStockTakeGroup STG with (Nolock)on I.StockTakeGroupID = STG.StockTakeGroupID   
             left outer join tbItemSubGroup ISG with (Nolock)on I.SubGroupID = ISG.ItemSubGroupID   
             left outer join tbUnitOfMeasure UOM with (NoLock) on UOM.UnitOfMeasureId = EI.ReportingUnitId  
  
            where  (TSCL.EntityID = @MyEntityID)    
            Group by    
             E.Entity,  
             STG.StockTakeGroup,  
             ISG.ItemSubGroup,  
             I.[Description],  
             I.ItemID,  
             I.ItemCode,  
             I.InventoryUnit,  
             UOM.UOMName,  
             t1.Inventory_amt,  
             TSCL.ApplyDate,  
             t1.Modified,  
             t1.UnitCost,
             TSCLD.StockUnit1,
             TSCLD.StockUnit2,
             TSCLD.StockUnit3,
             TSCLD.StockUnit4,
             t1.Inventory_qty
            ;  
  
            with ItemMaxApplyDate as (  
              SELECT      
                  TSCLD.ItemID,max(TSCL.ApplyDate) ApplyDate    
                       FROM      
                 tbTransactionStockCountLocation TSCL with (nolock)   
                 inner join   tbTransactionStockCountLocationDetail TSCLD with (nolock)   
              on TSCL.TransactionStockCountLocationID = TSCLD.TransactionStockCountLocationID     
                 WHERE      
                       TSCL.EntityID = @MyEntityID AND     
                       TSCL.Applydate = @MatchedDate AND      
                 TSCLD.Apply = 1   
                 group by TSCLD.ItemID    
     
            )  
            Select * from @CountWithinPeriod  
            Order by
             StockTakeGroup,
             WithinPeriod,  
             Entity,  
             ItemSubGroup,  
                ItemID,  
             ItemName,  
             ApplyDate,  
             Modified
";

        // The GROUP BY includes StockUnit1 to 4 and the tbTransactionStockCount values, so an item
        // whose detail rows use different stock units comes out as several rows, one per unit
        // combination. Items without a stock take group, subgroup or reporting unit still appear
        // through the outer joins, with the subgroup shown as 'Not Set'.
        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        // @MyEntityID limits both the search for the matched date and the rows that are summed.
        // @MyEndDate caps how late that matched date may be.
        cmd.Parameters.Add(DataHelper.CreateParameter("@MyEntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(myEntityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@MyStartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(myStartDate)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@MyEndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(mYEndDate)));

        CommandBehavior commandBehavior = transaction == null
          ? CommandBehavior.CloseConnection
          : CommandBehavior.Default;
        // The reader returns the rows of the @CountWithinPeriod table variable. In them,
        // WithinPeriod is always 'Inside', and ClosingStock equals Closing_Quantity because both
        // are the summed StockCount.
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        // The batch runs entirely inside ExecuteReader, so a failure anywhere in it lands here and
        // closes a connection this call opened.
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    public static IDataReader GetStockCountHistoryDataByApplyDate_Reader(long myEntityID, DateTime myStartDate,
      DateTime mYEndDate)
    {
      return GetStockCountHistoryDataByApplyDate_Reader(myEntityID, myStartDate, mYEndDate, null);
    }

    /// <summary>
    /// Writes a full row by TransactionStockCountID, replacing every column from the arguments.
    /// </summary>
    public static int UpdateTransactionStockCount(
      long? transactionStockCountID
      , long? entityID
      , string fiscalYear
      , DateTime? startDate
      , DateTime? endDate
      , int? periodNo
      , long? itemID
      , double? stockCount
      , decimal? adjust_amt
      , double? adjust_qty
      , decimal? inventory_amt
      , double? inventory_qty
      , DateTime? stockCountDate
      , DateTime? applyDate
      , long? clerkID
      , string clerkName
      , DateTime? createDate
      , double? stockOnHand1
      , double? stockOnHand2
      , double? stockOnHand3
      , string stockUnit1
      , string stockUnit2
      , string stockUnit3
      , long? transactionStockCountLocationID
      , DateTime? businessDay
      , double? applyAdjust_qty
      , decimal? applyAdjust_amt
      , double? countTimeQty
      , decimal? unitCost
      , bool? modified
      , DateTime? originalApplyDate
      , double? stockOnHand4
      , string stockUnit4
      , IDbTransaction transaction)
    {
      int ret = 0;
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

        // Every column is overwritten, so a caller must pass the complete current row, even for
        // fields it does not mean to change. The row is chosen by TransactionStockCountID alone.
        string sql =
          @"Update tbTransactionStockCount Set 
        [EntityID] = @EntityID,
        [FiscalYear] = @FiscalYear,
        [StartDate] = @StartDate,
        [EndDate] = @EndDate,
        [PeriodNo] = @PeriodNo,
        [ItemID] = @ItemID,
        [StockCount] = @StockCount,
        [Adjust_amt] = @Adjust_amt,
        [Adjust_qty] = @Adjust_qty,
        [Inventory_amt] = @Inventory_amt,
        [Inventory_qty] = @Inventory_qty,
        [StockCountDate] = @StockCountDate,
        [ApplyDate] = @ApplyDate,
        [ClerkID] = @ClerkID,
        [ClerkName] = @ClerkName,
        [CreateDate] = @CreateDate,
        [StockOnHand1] = @StockOnHand1,
        [StockOnHand2] = @StockOnHand2,
        [StockOnHand3] = @StockOnHand3,
        [StockUnit1] = @StockUnit1,
        [StockUnit2] = @StockUnit2,
        [StockUnit3] = @StockUnit3,
        [TransactionStockCountLocationID] = @TransactionStockCountLocationID,
        [BusinessDay] = @BusinessDay,
        [ApplyAdjust_qty] = @ApplyAdjust_qty,
        [ApplyAdjust_amt] = @ApplyAdjust_amt,
        [CountTimeQty] = @CountTimeQty,
        [UnitCost] = @UnitCost,
        [Modified] = @Modified,
        [OriginalApplyDate] = @OriginalApplyDate,
        [StockOnHand4] = @StockOnHand4,
        [StockUnit4] = @StockUnit4
 Where 
    TransactionStockCountID = @TransactionStockCountID
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);


        // The third argument sets each parameter's size: 8 for BigInt, Float, Money and DateTime,
        // 4 for Int and SmallDateTime, and the declared lengths for the VarChar columns.
        cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(transactionStockCountID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@FiscalYear", SqlDbType.VarChar, 10, DataHelper.ParameterDbValue(fiscalYear)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(startDate)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(endDate)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@PeriodNo", SqlDbType.Int, 4, DataHelper.ParameterDbValue(periodNo)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(itemID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockCount", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockCount)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@Adjust_amt", SqlDbType.Money, 8, DataHelper.ParameterDbValue(adjust_amt)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@Adjust_qty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(adjust_qty)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@Inventory_amt", SqlDbType.Money, 8, DataHelper.ParameterDbValue(inventory_amt)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@Inventory_qty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(inventory_qty)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockCountDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(stockCountDate)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(applyDate)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ClerkID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(clerkID)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ClerkName", SqlDbType.VarChar, 150, DataHelper.ParameterDbValue(clerkName)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@CreateDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(createDate)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand1", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockOnHand1)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand2", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockOnHand2)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand3", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockOnHand3)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockUnit1", SqlDbType.VarChar, 50, DataHelper.ParameterDbValue(stockUnit1)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockUnit2", SqlDbType.VarChar, 50, DataHelper.ParameterDbValue(stockUnit2)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockUnit3", SqlDbType.VarChar, 50, DataHelper.ParameterDbValue(stockUnit3)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountLocationID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(transactionStockCountLocationID)));
        // BusinessDay goes as SmallDateTime, which holds time only to the minute, so the seconds
        // in businessDay are rounded.
        cmd.Parameters.Add(DataHelper.CreateParameter("@BusinessDay", SqlDbType.SmallDateTime, 4, DataHelper.ParameterDbValue(businessDay)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyAdjust_qty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(applyAdjust_qty)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@ApplyAdjust_amt", SqlDbType.Money, 8, DataHelper.ParameterDbValue(applyAdjust_amt)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@CountTimeQty", SqlDbType.Float, 8, DataHelper.ParameterDbValue(countTimeQty)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@UnitCost", SqlDbType.Money, 8, DataHelper.ParameterDbValue(unitCost)));
        // Modified is the only parameter here created without a size.
        cmd.Parameters.Add(DataHelper.CreateParameter("@Modified", SqlDbType.Bit, DataHelper.ParameterDbValue(modified)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@OriginalApplyDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(originalApplyDate)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockOnHand4", SqlDbType.Float, 8, DataHelper.ParameterDbValue(stockOnHand4)));
        cmd.Parameters.Add(DataHelper.CreateParameter("@StockUnit4", SqlDbType.VarChar, 50, DataHelper.ParameterDbValue(stockUnit4)));


        // Returns 1 or more when the ID exists and 0 when it does not.
        ret = cmd.ExecuteNonQuery();
        cmd.Dispose();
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
          DataHelper.CloseConnection(conn);
        }
      }

      return ret;
    }

    public static int UpdateTransactionStockCount(
      long? transactionStockCountID
      , long? entityID
      , string fiscalYear
      , DateTime? startDate
      , DateTime? endDate
      , int? periodNo
      , long? itemID
      , double? stockCount
      , decimal? adjust_amt
      , double? adjust_qty
      , decimal? inventory_amt
      , double? inventory_qty
      , DateTime? stockCountDate
      , DateTime? applyDate
      , long? clerkID
      , string clerkName
      , DateTime? createDate
      , double? stockOnHand1
      , double? stockOnHand2
      , double? stockOnHand3
      , string stockUnit1
      , string stockUnit2
      , string stockUnit3
      , long? transactionStockCountLocationID
      , DateTime? businessDay
      , double? applyAdjust_qty
      , decimal? applyAdjust_amt
      , double? countTimeQty
      , decimal? unitCost
      , bool? modified
      , DateTime? originalApplyDate
      , double? stockOnHand4
      , string stockUnit4)
    {
      // Passes a null transaction so the update runs on a connection of its own.
      return UpdateTransactionStockCount(
        transactionStockCountID
        , entityID
        , fiscalYear
        , startDate
        , endDate
        , periodNo
        , itemID
        , stockCount
        , adjust_amt
        , adjust_qty
        , inventory_amt
        , inventory_qty
        , stockCountDate
        , applyDate
        , clerkID
        , clerkName
        , createDate
        , stockOnHand1
        , stockOnHand2
        , stockOnHand3
        , stockUnit1
        , stockUnit2
        , stockUnit3
        , transactionStockCountLocationID
        , businessDay
        , applyAdjust_qty
        , applyAdjust_amt
        , countTimeQty
        , unitCost
        , modified
        , originalApplyDate
        , stockOnHand4
        , stockUnit4, null);
    }

    /// <summary>
    /// Reads one full row by TransactionStockCountID.
    /// </summary>
    public static IDataReader SelectTransactionStockCount_Reader(long? transactionStockCountID, IDbTransaction transaction)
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

        // Selects the key plus every column the full-row update writes, in the same order. Unlike
        // the other reads here, it carries no NOLOCK hint.
        string sql = @"Select 
        [TransactionStockCountID],
        [EntityID],
        [FiscalYear],
        [StartDate],
        [EndDate],
        [PeriodNo],
        [ItemID],
        [StockCount],
        [Adjust_amt],
        [Adjust_qty],
        [Inventory_amt],
        [Inventory_qty],
        [StockCountDate],
        [ApplyDate],
        [ClerkID],
        [ClerkName],
        [CreateDate],
        [StockOnHand1],
        [StockOnHand2],
        [StockOnHand3],
        [StockUnit1],
        [StockUnit2],
        [StockUnit3],
        [TransactionStockCountLocationID],
        [BusinessDay],
        [ApplyAdjust_qty],
        [ApplyAdjust_amt],
        [CountTimeQty],
        [UnitCost],
        [Modified],
        [OriginalApplyDate],
        [StockOnHand4],
        [StockUnit4]
     From tbTransactionStockCount 
  Where 
    TransactionStockCountID = @TransactionStockCountID
";

        IDbCommand cmd = DataHelper.CreateCommand(sql, conn, CommandType.Text, transaction);

        cmd.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(transactionStockCountID)));

        // Same ownership rule as the other readers: with no transaction, closing the reader closes
        // the connection opened above.
        CommandBehavior commandBehavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
        return new MxDataReader(cmd.ExecuteReader(commandBehavior));
      }

      catch (Exception ex)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
        {
          throw;
        }
      }

      return null;
    }

    /// <summary>
    /// Passes null, so the returned reader owns its connection and must be disposed by the caller.
    /// </summary>
    public static IDataReader SelectTransactionStockCount_Reader(long? transactionStockCountID)
    {
      return SelectTransactionStockCount_Reader(transactionStockCountID, null);
    }
    #endregion
  }
}
