/*
 * Summarizes purchases and purchase returns for an entity over a half-open date range by combining
 * tbTransactionReceiveLog receipts with typed tbTransactionStockAdjust rows. It also runs a stored
 * procedure whose rows become a BRARITIA daily invoice list. A receipt row with a negative
 * InventoryAmt counts only toward returns, and one with a zero or positive InventoryAmt counts
 * only toward purchases. Each side then adds stock adjustments of its own type. Every instance
 * method calls the matching static _Reader, reads the first row and hands the positioned reader to
 * a business-object constructor, returning null when no row exists.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects.Interfaces;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using Brinofen.Inventory.BusinessObjects.Reporting;
using StructureMap;

namespace Brinofen.Inventory.Data {
  /// <summary>
  /// Registered with StructureMap under the plugin name IPurchaseRepository. The class keeps no
  /// state between calls.
  /// </summary>
  [Pluggable("IPurchaseRepository")]
  public class PurchaseRepository : IPurchaseRepository 
  {
		public IDailyStockAdjust GetItemPurchases(long entityID, 
                       long itemID, 
                       DateTime startDate, 
                       DateTime endDate)
		{
		  // The using block disposes the reader, which closes the connection the reader opened
		  // when no transaction was given.
		  using (IDataReader dr =
			  GetItemPurchases_Reader(entityID,                         
										itemID,
										startDate,
										endDate))
		  {
			// The single-item purchase query aggregates to one row, with zeros when nothing
			// matched.
			if (dr.Read())
			{
			  return new
				  Brinofen.Inventory.BusinessObjects.Purchases(dr);
			}
		  }
		  return null;
		}

		public PurchasesList GetAllItemPurchases(long entityID,                           
													DateTime startDate, 
													DateTime endDate)
		{
                  // Grouped by item, so a range with no purchases yields no rows and a null result
                  // instead of an empty list.
                  using (IDataReader dr =
                          GetAllItemPurchases_Reader(entityID, 
                                          startDate,
                                          endDate)) 
                  {
                    if (dr.Read()) 
                    {                  
                      return new Brinofen.Inventory.BusinessObjects.PurchasesList(dr);
                    }
                  }
                  return null;
       }

    public IDailyStockAdjust GetItemPurchaseReturns(long entityID, 
                       long itemID, 
                       DateTime startDate, 
                       DateTime endDate)
    {
      // Like the purchase case, the single-item returns query aggregates to one row.
      using (IDataReader dr =
          GetItemPurchaseReturns_Reader(entityID,                         
                    itemID,
                    startDate,
                    endDate))
      {
      if (dr.Read())
      {
        return new
          Brinofen.Inventory.BusinessObjects.PurchaseReturns(dr);
      }
      }
      return null;
    }

    public PurchaseReturnsList GetAllItemPurchaseReturns(long entityID,                           
                          DateTime startDate, 
                          DateTime endDate)
    {
                  // No returns in range means no grouped rows, so this returns null rather than an
                  // empty list.
                  using (IDataReader dr =
                          GetAllItemPurchaseReturns_Reader(entityID, 
                                          startDate,
                                          endDate)) 
                  {
                    if (dr.Read()) 
                    {                  
                      return new Brinofen.Inventory.BusinessObjects.PurchaseReturnsList(dr);
                    }
                  }
                  return null;
       }
		/// <summary>
		/// Returns the stored procedure's rows as a BRARITIA daily invoice list, or null when the
		/// procedure produces none. currentDate is passed straight through to the procedure.
		/// </summary>
		public BRARITIADailyInvoiceList GetPurchasesForExportBRARITIA( long entityID,
                          										DateTime startDate, 
                          										DateTime endDate,
                          										DateTime currentDate){
				   using (IDataReader dr =
					  GetPurchasesForExportBRARITIA_Reader(entityID, 
									  startDate,
									  endDate,
									  currentDate)) {

				    if (dr.Read()) 
				    {                  
				      return new Brinofen.Inventory.BusinessObjects.Reporting.BRARITIADailyInvoiceList(dr);
				    }
				  }

				  return null;       
				}
                    
		public static IDataReader GetItemPurchases_Reader(Int64? 
                 entityID, 
                                         Int64? 
                 itemID, 
                                         DateTime? 
                 startDate, 
                                         DateTime? 
                 endDate,
                  IDbTransaction transaction)
		{

		// With no transaction, this method opens and owns the connection. Otherwise it borrows the
		// transaction's connection and leaves it open.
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

		  // The receive-log branch drops return rows by mapping a negative InventoryAmt to 0 in
		  // both sums, and counts a NULL cost or amount as 0. Its SUM lacks ISNULL, so with no
		  // receipts it is NULL, which the outer SUM ignores. Example: receipts of +10 costing 50
		  // and -3 costing -15, plus a purchase adjustment of 2 worth 8, give Quantity 12 and
		  // Value 58. Value comes before Quantity here, the reverse of the internal-use query.
		  IDbCommand cmd = DataHelper.CreateCommand(@"SELECT
                  @EntityID AS EntityID, @ItemID AS ItemID,
                  ISNULL(SUM(PurchaseExclReturnsValue), 0) AS Value,
                  ISNULL(SUM(PurchaseExclReturnsCount), 0) AS Quantity 
            FROM
                  (
                  SELECT 
                        SUM(CASE WHEN InventoryAmt < 0 then 0 else IsNull(TotalInventoryCost,0) end) as PurchaseExclReturnsValue,  
                        SUM(CASE WHEN InventoryAmt < 0 then 0 else IsNull(InventoryAmt,0) end) as PurchaseExclReturnsCount  
                        FROM tbTransactionReceiveLog WITH (NOLOCK)
                        WHERE EntityId = @EntityID AND 
                        ItemID = @ItemID AND
                        ApplyDate >= @StartDate AND 
                        ApplyDate < @EndDate 
                  UNION ALL
                  SELECT 
                        ISNULL(SUM(StockAdjust_Amt),0) as PurchaseExclReturnsValue,  
                        ISNULL(SUM(StockAdjust_Qty),0) as PurchaseExclReturnsCount  
                        FROM tbTransactionStockAdjust C WITH (NOLOCK)
                        WHERE EntityId = @EntityID AND
                        ItemID = @ItemID AND
                        ApplyDate >= @StartDate AND 
                        ApplyDate < @EndDate AND 
                        StockAdjustType = 'TRX_PURCHASE_TYPE' 
                  ) P_Inner
",
		 conn, CommandType.Text, transaction);
		  // The same @EntityID and @ItemID values filter both UNION ALL branches and are echoed
		  // back as the row's key columns.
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
		  
		  // CloseConnection hands the owned connection to the reader; Default leaves a
		  // transaction's connection under the caller's control.
		  CommandBehavior behavior = transaction == null ? 
                 CommandBehavior.CloseConnection : CommandBehavior.Default;
		  return new MxDataReader(cmd.ExecuteReader(behavior));
		}
		catch (Exception ex)
		{
		  // Only a self-opened connection is closed on failure. When HandleException returns
		  // false, the method returns null.
		  if (transaction == null)
		      DataHelper.CloseConnection(conn);
		  if (DataHelper.HandleException(ex))
		  {
			throw;
		  }
		}
		return null;
		}     
		public static IDataReader GetItemPurchases_Reader(Int64? 
                 entityID, 
                                         Int64? 
                 itemID, 
                                         DateTime? 
                 startDate, 
                                         DateTime? 
                 endDate)
		{
		// Runs without a transaction, so the reader owns its connection.
		return GetItemPurchases_Reader(entityID, 
                 itemID, 
                 startDate, 
                 endDate,
                  null);
		}
		public static IDataReader GetAllItemPurchases_Reader(Int64? 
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

		  // Each branch totals per item first. The outer GROUP BY then merges an item that appears
		  // in both branches into one row. Example: item 7 with receipts worth 50 and a purchase
		  // adjustment worth 20 returns a single row with Value 70. An item found in only one
		  // branch still gets a row.
		  IDbCommand cmd = DataHelper.CreateCommand(@"SELECT 
                  ItemId, 
                  SUM(PurchaseExclReturnsValue) AS Value,
                  SUM(PurchaseExclReturnsCount) AS Quantity 
            FROM
                  (
                  SELECT ItemId, 
                        SUM(CASE WHEN InventoryAmt < 0 then 0 else IsNull(TotalInventoryCost,0) end) as PurchaseExclReturnsValue,  
                        SUM(CASE WHEN InventoryAmt < 0 then 0 else IsNull(InventoryAmt,0) end) as PurchaseExclReturnsCount  
                        FROM tbTransactionReceiveLog WITH (NOLOCK)
                        WHERE EntityId = @EntityID AND 
                        ApplyDate >= @StartDate AND 
                        ApplyDate < @EndDate
                        GROUP BY ItemID
                  UNION ALL
                  SELECT ItemId, 
                        ISNULL(SUM(StockAdjust_Amt),0) as PurchaseExclReturnsValue,  
                        ISNULL(SUM(StockAdjust_Qty),0) as PurchaseExclReturnsCount  
                        FROM tbTransactionStockAdjust C WITH (NOLOCK)
                        WHERE EntityId = @EntityID AND 
                        StockAdjustType = 'TRX_PURCHASE_TYPE' AND
                        ApplyDate >= @StartDate AND 
                        ApplyDate < @EndDate
                        GROUP BY ItemID
                  ) P_Inner   
            GROUP BY ItemId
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
		  
		  // The reader closes the connection only when this method opened it.
		  CommandBehavior behavior = transaction == null ? 
                 CommandBehavior.CloseConnection : CommandBehavior.Default;
		  return new MxDataReader(cmd.ExecuteReader(behavior));
		}
		catch (Exception ex)
		{
		  // Releases only a connection opened here; a swallowed error ends in a null return.
		  if (transaction == null)
		      DataHelper.CloseConnection(conn);
		  if (DataHelper.HandleException(ex))
		  {
			throw;
		  }
		}
		return null;
		}     
		public static IDataReader GetAllItemPurchases_Reader(Int64? 
                 entityID, 
                                                   DateTime? 
                 startDate, 
                                                   DateTime? 
                 endDate)
		{
		// Transaction-free overload; the reader owns its connection.
		return GetAllItemPurchases_Reader(entityID, 
                 startDate, 
                 endDate,
                  null);
		}

    public static IDataReader GetItemPurchaseReturns_Reader(Int64? 
                 entityID, 
                                         Int64? 
                 itemID, 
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

      // Return rows are those with a negative InventoryAmt. Their cost and quantity are multiplied
      // by -1 so returns come back positive, while zero or positive rows contribute 0. Example:
      // returns of -3 costing -15 and -2 costing -10 give Value 25 and Quantity 5.
      // TRX_IV_PURCHASE_RETURN_TYPE adjustments are added as stored, without a sign flip.
      IDbCommand cmd = DataHelper.CreateCommand(@"SELECT
                      @EntityID AS EntityID, @ItemID AS ItemID,
                      ISNULL(SUM(PurchaseReturnsValue),0) AS Value, 
                      ISNULL(SUM(PurchaseReturnsCount),0) AS Quantity
                FROM
                      (
                      SELECT 
                            SUM(CASE WHEN InventoryAmt >= 0 then 0 else IsNull(TotalInventoryCost,0) * -1 end) as PurchaseReturnsValue,
                            SUM(CASE WHEN InventoryAmt >= 0 then 0 else IsNull(InventoryAmt,0) end) * -1 as PurchaseReturnsCount
                            FROM tbTransactionReceiveLog WITH (NOLOCK)
                            WHERE EntityId = @EntityID AND 
                            ItemID = @ItemID AND
                            ApplyDate >= @StartDate AND 
                            ApplyDate < @EndDate 
                      UNION ALL
                            SELECT
                            ISNULL(SUM(StockAdjust_Amt),0) as PurchaseReturnsValue,
                            ISNULL(SUM(StockAdjust_Qty),0) as PurchaseReturnsCount
                            FROM tbTransactionStockAdjust C WITH (NOLOCK)
                            WHERE EntityId = @EntityID AND 
                            ItemID = @ItemID AND
                            ApplyDate >= @StartDate AND 
                            ApplyDate < @EndDate AND
                            StockAdjustType = 'TRX_IV_PURCHASE_RETURN_TYPE' 
                      ) P_Inner
",
     conn, CommandType.Text, transaction);
      // These parameters feed both branches, and the two ID values also come back as key columns.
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
      
      // Closing the reader closes the connection only when no transaction was supplied.
      CommandBehavior behavior = transaction == null ? 
                 CommandBehavior.CloseConnection : CommandBehavior.Default;
      return new MxDataReader(cmd.ExecuteReader(behavior));
    }
    catch (Exception ex)
    {
      // A failure closes only a connection opened here. If HandleException returns false, null is
      // returned.
      if (transaction == null)
          DataHelper.CloseConnection(conn);
      if (DataHelper.HandleException(ex))
      {
      throw;
      }
    }
    return null;
    }     
    public static IDataReader GetItemPurchaseReturns_Reader(Int64? 
                 entityID, 
                                         Int64? 
                 itemID, 
                                         DateTime? 
                 startDate, 
                                         DateTime? 
                 endDate)
    {
    // Transaction-free overload; the reader owns its connection.
    return GetItemPurchaseReturns_Reader(entityID, 
                 itemID, 
                 startDate, 
                 endDate,
                  null);
    }
    public static IDataReader GetAllItemPurchaseReturns_Reader(
                 Int64? entityID, 
                 DateTime? startDate, 
                 DateTime? endDate,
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

      // Each branch totals returns per item, and the outer GROUP BY joins an item's receive-log
      // and adjustment totals into one row. Example: item 7 with returned stock worth 25 and a
      // return adjustment of 5 yields one row with Value 30.
      IDbCommand cmd = DataHelper.CreateCommand(@"SELECT 
                      ItemId, 
                      SUM(PurchaseReturnsValue) AS Value, 
                      SUM(PurchaseReturnsCount) AS Quantity
                FROM
                      (
                      SELECT ItemId,
                            SUM(CASE WHEN InventoryAmt >= 0 then 0 else IsNull(TotalInventoryCost,0) * -1 end) as PurchaseReturnsValue,
                            SUM(CASE WHEN InventoryAmt >= 0 then 0 else IsNull(InventoryAmt,0) end) * -1 as PurchaseReturnsCount
                            FROM tbTransactionReceiveLog WITH (NOLOCK)
                            WHERE EntityId = @EntityID AND 
                            ApplyDate >= @StartDate AND 
                            ApplyDate < @EndDate
                            GROUP BY ItemID
                      UNION ALL
                            SELECT ItemId, 
                            ISNULL(SUM(StockAdjust_Amt),0) as PurchaseReturnsValue,
                            ISNULL(SUM(StockAdjust_Qty),0) as PurchaseReturnsCount
                            FROM tbTransactionStockAdjust C WITH (NOLOCK)
                            WHERE EntityId = @EntityID AND 
                            StockAdjustType = 'TRX_IV_PURCHASE_RETURN_TYPE' AND
                            ApplyDate >= @StartDate AND 
                            ApplyDate < @EndDate
                            GROUP BY ItemID
                      ) P_Inner   
                GROUP BY ItemId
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
      // The wrapped reader carries the connection-closing behavior chosen above.
      return new MxDataReader(cmd.ExecuteReader(behavior));
    }
    catch (Exception ex)
    {
      // Closes only a self-opened connection; a swallowed exception results in null.
      if (transaction == null)
          DataHelper.CloseConnection(conn);
      if (DataHelper.HandleException(ex))
      {
      throw;
      }
    }
    return null;
    }     
    public static IDataReader GetAllItemPurchaseReturns_Reader(
                 Int64? entityID, 
                 DateTime? startDate, 
                 DateTime? endDate)
    {
    // Transaction-free overload; the reader owns its connection.
    return GetAllItemPurchaseReturns_Reader(entityID, 
                 startDate, 
                 endDate,
                  null);
    }

    public static IDataReader GetPurchasesForExportBRARITIA_Reader(
                 Int64? entityID, 
                 DateTime? startDate, 
                 DateTime? endDate,
                 DateTime? currentDate, 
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

	  // The procedure is called through a text EXEC with positional arguments, so this argument
	  // order must match the procedure's parameter order. The parameters added below only supply
	  // the values.
	  IDbCommand cmd = DataHelper.CreateCommand(@"exec qry_MMS_XSLT_DailyInvoices_BRARITIA @EntityID,@StartDate,@EndDate,@CurrentDate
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
      cmd.Parameters.Add(DataHelper.CreateParameter("@CurrentDate", 
                 SqlDbType.DateTime, 
                  DataHelper.ParameterDbValue( currentDate )));
      
      // The reader closes the connection only when this method opened it.
      CommandBehavior behavior = transaction == null ? 
                 CommandBehavior.CloseConnection : CommandBehavior.Default;
      return new MxDataReader(cmd.ExecuteReader(behavior));
    }
    catch (Exception ex)
    {
      // Only a connection opened by this method is closed; when HandleException returns false the
      // method returns null.
      if (transaction == null)
          DataHelper.CloseConnection(conn);
      if (DataHelper.HandleException(ex))
      {
      throw;
      }
    }
    return null;
    }     
    public static IDataReader GetPurchasesForExportBRARITIA_Reader(
                 Int64? entityID, 
                 DateTime? startDate, 
                 DateTime? endDate,
                 DateTime? currentDate)
    {
    // Transaction-free overload; the reader owns its connection.
    return GetPurchasesForExportBRARITIA_Reader(entityID, 
                 startDate, 
                 endDate,
                 currentDate,
                  null);
    }
    
}

}
