/*
 * Reads internal-use stock adjustments from tbTransactionStockAdjust over a date range and turns
 * them into business objects: either one summed row for a single item, or one row per item for an
 * entity. Each public instance method calls the matching static _Reader method, checks for a first
 * row and passes the positioned reader to a business-object constructor. It returns null when no
 * row comes back. The static readers decide connection ownership from the optional transaction.
 * Without one, they open their own connection and tie its lifetime to the returned reader. With
 * one, they run on the caller's connection and leave it open.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects.Interfaces;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using StructureMap;

namespace Brinofen.Inventory.Data {
  /// <summary>
  /// Registered with StructureMap under the plugin name IInternalUseRepository. The class holds no
  /// state, so every call opens or borrows its own connection.
  /// </summary>
  [Pluggable("IInternalUseRepository")]
  public class InternalUseRepository : IInternalUseRepository 
  {
		public IDailyStockAdjust GetItemInternalUse(long entityID, 
                       long itemID, 
                       DateTime startDate, 
                       DateTime endDate)
		{
		  // The using block disposes the reader on every path, which also closes any connection
		  // the reader opened for itself.
		  using (IDataReader dr =
			  GetItemInternalUse_Reader(entityID,                         
										itemID,
										startDate,
										endDate))
		  {
			// The query aggregates without GROUP BY, so a successful run yields exactly one row,
			// with zero totals when nothing matched.
			if (dr.Read())
			{
			  return new
				  Brinofen.Inventory.BusinessObjects.InternalUse(dr);
			}
		  }
		  return null;
		}

		public InternalUseList GetAllItemInternalUse(long entityID, 
                          DateTime startDate, 
                          DateTime endDate)
		{
                  // This query groups by item, so an entity with no internal use in the range
                  // gives no rows, and the method returns null rather than an empty list.
                  using (IDataReader dr =
                          GetAllItemInternalUse_Reader(entityID, 
                                          startDate,
                                          endDate)) 
                  {
                    if (dr.Read()) 
                    {                  
                      // The list constructor receives the reader already advanced to its first
                      // row.
                      return new Brinofen.Inventory.BusinessObjects.InternalUseList(dr);
                    }
                  }
                  return null;
		}
		public static IDataReader GetItemInternalUse_Reader(Int64? 
                 entityID, 
                                         Int64? 
                 itemID, 
                                         DateTime? 
                 startDate, 
                                         DateTime? 
                 endDate,
                  IDbTransaction transaction)
		{

		// Ownership rule: with no transaction, this method opens a connection it must release
		// itself. With a transaction, it borrows that transaction's connection and must not close
		// it.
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

		  // ISNULL around SUM turns the NULL of an empty sum into 0. The ID parameters are echoed
		  // back as columns so the row carries its keys even when no adjustment matched. The
		  // window is half-open: a start at midnight of one day and an end at midnight of the next
		  // covers that day once, so back-to-back windows never count a row twice.
		  IDbCommand cmd = DataHelper.CreateCommand(@"SELECT
            @EntityID AS EntityID, @ItemID AS ItemID,
            ISNULL(SUM(StockAdjust_Qty),0) AS Quantity,
            ISNULL(SUM(StockAdjust_Amt),0) AS Value
            from tbTransactionStockAdjust with (Nolock)
            where
              EntityID = @EntityID
                          and ItemID = @ItemID
            and ApplyDate >= @StartDate
            and ApplyDate < @EndDate
            and StockAdjustType = 'TRX_INTERNAL_USE_TYPE'
",
		 conn, CommandType.Text, transaction);
		  cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", 
                 SqlDbType.BigInt, 
                  DataHelper.ParameterDbValue( entityID )));
		  cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", 
                 SqlDbType.BigInt, 
                  DataHelper.ParameterDbValue( itemID )));
		  cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", 
                 SqlDbType.DateTime, 
                  DataHelper.ParameterDbValue( startDate )));
		  cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", 
                 SqlDbType.DateTime, 
                  DataHelper.ParameterDbValue( endDate )));
		  
		  // CloseConnection makes closing the reader also close the connection opened above, since
		  // nothing else holds it. Default keeps the caller's transaction connection open.
		  CommandBehavior behavior = transaction == null ? 
                 CommandBehavior.CloseConnection : CommandBehavior.Default;
		  return new MxDataReader(cmd.ExecuteReader(behavior));
		}
		catch (Exception ex)
		{
		  // Only a connection opened here is closed on failure. If HandleException returns false,
		  // the error is swallowed and the method returns null.
		  if (transaction == null)
		      DataHelper.CloseConnection(conn);
		  if (DataHelper.HandleException(ex))
		  {
			throw;
		  }
		}
		return null;
		}     
		public static IDataReader GetItemInternalUse_Reader(Int64? 
                 entityID, 
                                         Int64? 
                 itemID, 
                                         DateTime? 
                 startDate, 
                                         DateTime? 
                 endDate)
		{
		// Runs outside any transaction, so the returned reader owns its connection.
		return GetItemInternalUse_Reader(entityID, 
                 itemID, 
                 startDate, 
                 endDate,
                  null);
		}
		public static IDataReader GetAllItemInternalUse_Reader(Int64? 
                 entityID, 
                                                   DateTime? 
                 startDate, 
                                                   DateTime? 
                 endDate,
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

		  // Unlike the single-item query, SUM has no ISNULL here. Each row is one ItemID that has
		  // at least one matching adjustment in the range.
		  IDbCommand cmd = DataHelper.CreateCommand(@"select
              ItemID,
              (Sum(StockAdjust_Qty)) Quantity,
              (Sum(StockAdjust_Amt)) Value
            from tbTransactionStockAdjust with (Nolock)
            where
              EntityID = @EntityID
            and ApplyDate >= @StartDate
            and ApplyDate < @EndDate
            and StockAdjustType = 'TRX_INTERNAL_USE_TYPE'
            group by
              ItemId
",
		 conn, CommandType.Text, transaction);
		  cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", 
                 SqlDbType.BigInt, 
                  DataHelper.ParameterDbValue( entityID )));
		  cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", 
                 SqlDbType.DateTime, 
                  DataHelper.ParameterDbValue( startDate )));
		  cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", 
                 SqlDbType.DateTime, 
                  DataHelper.ParameterDbValue( endDate )));
		  
		  CommandBehavior behavior = transaction == null ? 
                 CommandBehavior.CloseConnection : CommandBehavior.Default;
		  return new MxDataReader(cmd.ExecuteReader(behavior));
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
		public static IDataReader GetAllItemInternalUse_Reader(Int64? 
                 entityID, 
                                                   DateTime? 
                 startDate, 
                                                   DateTime? 
                 endDate)
		{
		// Runs outside any transaction, so the returned reader owns its connection.
		return GetAllItemInternalUse_Reader(entityID, 
                 startDate, 
                 endDate,
                  null);
		}
    }

}
