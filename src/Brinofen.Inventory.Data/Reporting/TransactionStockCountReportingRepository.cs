using System;
using System.Collections.Generic;
using System.Data;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects.Reporting;
using Brinofen.Inventory.Data.Interfaces;

namespace Brinofen.Inventory.Data.Reporting
{
  /// <summary>
  /// Contains methods for retrieving reporting data for transaction stock counts
  /// </summary>
  public class TransactionStockCountReportingRepository : ITransactionStockCountReportingRepository
  {

    #region Stock Count reports ( filling worksheet and PM )

    /// <summary>
    /// Returns list of stock count data with variances per TransactionStockCountLocation
    /// </summary>
    /// <param name="TransactionStockCountLocationID">Pass the location id for which the stock count with variances is to be retrieved</param>
    /// <returns>a list of TransactionStockCountDetailWithVariance objects</returns>
    public TransactionStockCountDetailWithVarianceList GetTransactionStockCountDetailWithVariance(int TransactionStockCountLocationID)
    {
      // The single-argument overload passes a null transaction, so the reader opens its own
      // connection and closes it when disposed.
      return new TransactionStockCountDetailWithVarianceList(TransactionStockCountReportingRepository.GetTransactionStockCountLocationDetailWithVariance_Reader(TransactionStockCountLocationID));
    }
    #endregion

    #region Stock Count Status for Apply Date
    /// <summary>
    /// Used to get the status of transaction stock counts for open and closed profit centres for a specific applydate
    /// </summary>
    /// <param name="ApplyDate">Date to filter on When retrieving transactionstockcount by date</param>
    public CountStatusList GetOpenAndPartiallyAppliedTransactionStockCount(DateTime ApplyDate)
    {
      return new CountStatusList(TransactionStockCountReportingRepository.GetOpenAndPartiallyAppliedTransactionStockCount_Reader(ApplyDate));
    }
    #endregion

    #region reports

    #region Stock On Hand for Export

    /// <summary>
    /// Gets stock on hand export list for BBI
    /// </summary>
    /// <param name="entityId">Profit centre ID that owns all of the transaction stock counts</param>
    /// <param name="applyDate">Apply date of the stock count</param>
    public BBIStockCountExportItemList GetStockOnHandForExport(long entityId, DateTime applyDate, long transactionStockCountLocationId)
    {
      return new BBIStockCountExportItemList(TransactionStockCountReportingRepository.GetStockOnHandForExport_Reader(entityId, applyDate, transactionStockCountLocationId));
    }

    #endregion

    /// <summary>
    /// Gets the list of ItemIds and the last stock count dates for each
    /// populated profit centre
    /// </summary>
    public List<InventoryOnHand> GetLastStockCountDateForAllItemsByEntityId(long entityId)
    {
      List<InventoryOnHand> list = new List<InventoryOnHand>();
      // Disposing the reader closes the connection it opened, because it runs with
      // CommandBehavior.CloseConnection.
      using (IDataReader reader = TransactionStockCountReportingRepository.GetLastStockCountDateForAllItems_Reader(entityId))
      {
        while (reader.Read())
        {
          // ItemGroup, ItemSubGroup and ItemCode come back as 'Unknown' or 'UnKnown' instead of
          // NULL. StockCountDate is a MAX over an inner join. So these reads never meet a NULL.
          list.Add(new InventoryOnHand()
          {
            ItemId = reader.GetInt64(reader.GetOrdinal("ItemID")),
            StockCountDate = reader.GetDateTime(reader.GetOrdinal("StockCountDate")),
            Description = reader.GetString(reader.GetOrdinal("Description")),
            ItemGroup = reader.GetString(reader.GetOrdinal("ItemGroup")),
            ItemSubGroup = reader.GetString(reader.GetOrdinal("ItemSubGroup")),
            ItemCode = reader.GetString(reader.GetOrdinal("ItemCode"))
          });
        }
      }

      return list;
    }

    #endregion

    #region Stock Count reports ( filling worksheet and PM )

    /// <summary>
    /// Gets a list of stock count data with variances per TransactionStockCountLocation
    /// </summary>
    /// <param name="transactionStockCountLocationID">Pass the location id for which the stock count with variances is to be retrieved</param>
    /// <param name="transaction">Pass the transaction or null for an internal transaction</param>
    /// <returns>a data reader with the data in it</returns>
    public static IDataReader GetTransactionStockCountLocationDetailWithVariance_Reader(int? transactionStockCountLocationID, IDbTransaction transaction)
    {
      // With no transaction, this method opens and owns the connection. With a transaction, it
      // borrows transaction.Connection and must never close it.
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

        // ApplyAdjust quantity and amount are negated, flipping their stored sign. Only detail
        // rows with apply = 1 are returned. The inner join on tbEntityLocationItem drops items not
        // assigned to the location. LastCountInfo is a left join, so its columns are NULL when no
        // earlier count matches on item, units 1–3, entity and effective item code. The effective
        // item code is the vendor code when present, otherwise the item code.
        IDbCommand command = DataHelper.CreateCommand(@"SELECT
          tbEntity.Entity,
          loc.StockCountName,
          tbEntityLocation.Location,
          tbItem.Description,
          tbItem.InventoryUnit,
          COALESCE (vei.VendorCode, tbItem.ItemCode) as ItemCode,
          ltrim(isnull(u.FirstName,'') + ' ' + isnull(u.LastName,'')) as ClerkName,
          det.StockOnHand1,   
          det.StockOnHand2,
          det.StockOnHand3,
          det.StockOnHand4,
          det.StockUnit1,
          det.StockUnit2,
          det.StockUnit3,
          det.StockUnit4,
          det.StockCount,
          tsc.ApplyAdjust_qty*(-1) as ApplyAdjust_qty,
          tsc.ApplyAdjust_amt*(-1) as ApplyAdjust_amt,
          tbStocktakeGroup.stocktakegroup as GroupDescription,
          LastCountInfo.LastApplyDate,
          LastCountInfo.ClerkName AS LastCountName,
          LastCountInfo.StockCount AS LastStockCount
        FROM 
          tbTransactionStockCountLocationDetail det WITH (NOLOCK)
        JOIN
          tbTransactionStockCountLocation loc WITH (NOLOCK) ON
            loc.TransactionStockCountLocationID = det.transactionStockCountLocationID
        JOIN tbTransactionStockCount tsc WITH (NOLOCK) ON
          loc.EntityID = tsc.EntityID AND
          loc.ApplyDate = tsc.ApplyDate AND
          det.ItemID = tsc.ItemID
        JOIN tbEntityLocation WITH (NOLOCK) ON
          det.LocationID = tbEntityLocation.EntityLocationID
        JOIN tbItem WITH (NOLOCK) ON
          tbItem.ItemID = det.ItemID
        JOIN tbStocktakeGroup WITH (NOLOCK) ON
          tbStocktakeGroup.StocktakeGroupID = tbItem.StocktakeGroupID
        JOIN tbEntity WITH (NOLOCK) ON
          loc.EntityID = tbEntity.EntityID
        JOIN tbEntityLocationItem WITH (NOLOCK) ON
          tbEntityLocationItem.EntityLocationid = tbEntityLocation.EntityLocationid AND
          tbEntityLocationItem.ItemID = tbItem.ItemID
        LEFT OUTER JOIN tbUser u WITH (NOLOCK) ON
          u.UserName = tsc.ClerkName
        LEFT OUTER JOIN tbVendorEntityItem vei WITH (NOLOCK) ON
          vei.VendorEntityItemID = det.VendorEntityItemID
        LEFT OUTER JOIN fn_GetTransactionStockCountLocationLastApplyDateDetail(@TransactionStockCountLocationID) AS LastCountInfo ON
          det.itemid = lastcountinfo.itemid AND
          det.stockunit1 = lastcountinfo.stockunit1 AND
          det.stockunit2= lastcountinfo.stockunit2 AND
          Det.stockunit3= lastcountinfo.stockunit3 AND
          loc.entityid = lastcountinfo.EntityID AND
          COALESCE (vei.VendorCode, tbItem.ItemCode) = lastcountinfo.ItemCode
        WHERE
          det.TransactionStockCountLocationID = @TransactionStockCountLocationID AND
          det.apply= 1
        ORDER BY tbStocktakeGroup.StocktakeGroup, tbEntityLocationItem.TravelPath, tbItem.Description
", conn, CommandType.Text, transaction);

        command.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountLocationID", SqlDbType.Int, DataHelper.ParameterDbValue(transactionStockCountLocationID)));

        CommandBehavior options = CommandBehavior.Default;
        if (transaction == null)
        {
          // CloseConnection ties the connection's lifetime to the reader only when this method
          // opened it.
          options = CommandBehavior.CloseConnection;
        }

        return new MxDataReader(command.ExecuteReader(options));
      }
      catch (Exception exception)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(exception)) throw;
      }

      // Reached only when HandleException returns false; callers then get null instead of a
      // reader.
      return null;
    }

    /// <summary>
    /// Gets a list of stock count data with variances per TransactionStockCountLocation
    /// </summary>
    /// <param name="transactionStockCountLocationID">Pass the location id for which the stock count with variances is to be retrieved</param>
    /// <returns>a data reader with the data in it</returns>
    public static IDataReader GetTransactionStockCountLocationDetailWithVariance_Reader(int? transactionStockCountLocationID)
    {
      return GetTransactionStockCountLocationDetailWithVariance_Reader(transactionStockCountLocationID, null);
    }

    /// <summary>
    /// Gets a list of stock count data for a particular entity for a specific date range
    /// </summary>
    /// <param name="entityID">Profit Centre Id</param>
    /// <param name="startDate">Start Apply Date for reporting</param>
    /// <param name="endDate">End Apply Date for reporting</param>
    /// <param name="transaction">Pass the transaction or null for an internal transaction</param>
    /// <returns>a reader object on the data in it</returns>
    public static IDataReader GetCountReportByApplyDateData_Reader(long entityID, DateTime startDate, DateTime endDate, IDbTransaction transaction)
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

        // The subquery keeps, per item, only the latest ApplyDate inside the range, so each item
        // reports its most recent count. BETWEEN includes both ends: an end date at midnight
        // matches only counts applied exactly at that midnight on the last day. WithinPeriod is
        // always 'Inside', so sorting on it never changes the order. ClosingStock and
        // Closing_Quantity both come from StockCount. Only items linked to the entity in
        // tbEntityItem appear.
        IDbCommand command = DataHelper.CreateCommand(@"SELECT
          I.ItemID,
        I.ItemType,
          'Inside' AS WithinPeriod,
          E.Entity,
          STG.StocktakeGroup,
          ISNULL(ISG.ItemSubGroup, 'Not Set') AS ItemSubGroup,
          I.[Description] + ' - ' + I.ItemCode AS Item,
          I.InventoryUnit,
          UOM.UomName AS ReportingUnit,
          tsc.ApplyDate,
          tsc.StockOnHand1,
          tsc.StockOnHand2,
          tsc.StockOnHand3,
          tsc.StockOnHand4,
          tsc.StockCount AS ClosingStock,
          tsc.Inventory_amt AS Closing_Value,
          tsc.StockCount AS Closing_Quantity,
          tsc.Modified,
          tsc.UnitCost AS InvUnitCost
      FROM tbTransactionStockCount AS tsc WITH (NOLOCK) INNER JOIN
          tbEntity AS E WITH (NOLOCK) ON
              E.EntityID = tsc.EntityID INNER JOIN
          tbItem AS I WITH (NOLOCK) ON
              I.ItemID = tsc.ItemID LEFT OUTER JOIN
          tbItemSubGroup AS ISG WITH (NOLOCK) ON
              I.SubGroupID = ISG.ItemSubGroupID LEFT OUTER JOIN
          tbStockTakeGroup AS STG WITH (NOLOCK) ON
              I.StockTakeGroupID = STG.StockTakeGroupID INNER JOIN
          tbEntityItem AS EI WITH (NOLOCK) ON
              EI.EntityID = E.EntityID AND
              EI.ItemID = I.ItemID LEFT JOIN
          tbUnitOfMeasure AS UOM WITH (NOLOCK) ON
              UOM.UnitOfMeasureId = EI.ReportingUnitId
          INNER JOIN (
              SELECT
                  tsc.ItemID AS ItemId,
                  MAX(tsc.ApplyDate) AS ApplyDate
              FROM tbTransactionStockCount AS tsc
              WHERE
                  tsc.EntityID = @EntityID AND
                  tsc.ApplyDate BETWEEN @StartDate AND @EndDate
              GROUP BY ItemID
              ) AS ad ON
              ad.ItemId = tsc.ItemID AND
              ad.ApplyDate = tsc.ApplyDate		
      WHERE
          tsc.EntityID = @EntityID AND  
          tsc.ApplyDate BETWEEN @StartDate AND @EndDate
      ORDER BY
        WithinPeriod,  
        E.Entity,   
        STG.StockTakeGroup,  
        ISG.ItemSubGroup,  
        I.ItemID,  
        Item,  
        tsc.ApplyDate,  
        tsc.Modified
", conn, CommandType.Text, transaction);

        command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        command.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
        command.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

        CommandBehavior options = CommandBehavior.Default;
        if (transaction == null)
        {
          options = CommandBehavior.CloseConnection;
        }

        return new MxDataReader(command.ExecuteReader(options));
      }
      catch (Exception exception)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(exception)) throw;
      }

      return null;
    }

    /// <summary>
    /// Gets a list of stock count data for a particular entity for a specific date range
    /// </summary>
    /// <param name="entityID">Profit Centre Id</param>
    /// <param name="startDate">Start Apply Date for reporting</param>
    /// <param name="endDate">End Apply Date for reporting</param>
    /// <returns>a reader object on the data in it</returns>
    public static IDataReader GetCountReportByApplyDateData_Reader(long entityID, DateTime startDate, DateTime endDate)
    {
      return GetCountReportByApplyDateData_Reader(entityID, startDate, endDate, null);
    }
    /// <summary>
    /// Gets a list of stock count data for a particular entity for a specific item in a profit centre
    /// </summary>
    /// <param name="entityID">Profit Centre Id</param>
    /// <returns>a reader object on the data in it</returns>
    public static IDataReader GetCountReportDataForItem_Reader(long entityID, long itemID, IDbTransaction transaction)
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

        // Returns the same column set as the apply-date report for a single item. The count values
        // are zero, Entity is an empty string and ApplyDate is the server's current time. There
        // are no rows when the item is not linked to the entity.
        IDbCommand command = DataHelper.CreateCommand(@"SELECT
          I.ItemID,
          I.ItemType,
          'Inside' AS WithinPeriod,
        '' AS Entity,
          STG.StocktakeGroup,
          ISNULL(ISG.ItemSubGroup, 'Not Set') AS ItemSubGroup,
          I.[Description] + ' - ' + I.ItemCode AS Item,
          I.InventoryUnit,
          UOM.UomName AS ReportingUnit,
        GETDATE() AS ApplyDate,
        0 AS StockOnHand1,
        0 AS StockOnHand2,
        0 AS StockOnHand3,
        0 AS StockOnHand4,
        0 AS ClosingStock,
        0 AS Closing_Value,
        0 AS Closing_Quantity,
        0 AS Modified,
        0 AS InvUnitCost
      FROM tbItem AS I WITH (NOLOCK)
          LEFT OUTER JOIN tbItemSubGroup AS ISG WITH (NOLOCK) ON
              ISG.ItemSubGroupID = I.SubGroupID
          LEFT OUTER JOIN tbStockTakeGroup AS STG WITH (NOLOCK) ON
              STG.StockTakeGroupID = I.StockTakeGroupID
          INNER JOIN tbEntityItem AS EI WITH (NOLOCK) ON
              EI.ItemID = I.ItemID AND
              EI.EntityID = @EntityID
          LEFT JOIN tbUnitOfMeasure AS UOM WITH (NOLOCK) ON
              UOM.UnitOfMeasureID = EI.ReportingUnitID
      WHERE
          I.ItemID = @ItemID
", conn, CommandType.Text, transaction);

        command.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
        command.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));

        CommandBehavior options = CommandBehavior.Default;
        if (transaction == null)
        {
          options = CommandBehavior.CloseConnection;
        }

        return new MxDataReader(command.ExecuteReader(options));
      }
      catch (Exception exception)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(exception)) throw;
      }

      return null;
    }

    /// <summary>
    /// Gets a list of stock count data for a particular entity for a specific item in a profit centre
    /// </summary>
    /// <param name="entityID">Profit Centre Id</param>
    /// <returns>a reader object on the data in it</returns>
    public static IDataReader GetCountReportDataForItem_Reader(long entityID, long itemID)
    {
      return GetCountReportDataForItem_Reader(entityID, itemID, null);
    }

    #endregion

    #region Stock Count Status for Apply Date

    /// <summary>
    /// Gets a distinct status list of transaction stock counts for open and closed profit centres for a specific applydate
    /// </summary>
    /// <param name="applyDate">Date to filter on When retrieving transactionstockcount by date</param>
    public static IDataReader GetOpenAndPartiallyAppliedTransactionStockCount_Reader(DateTime applyDate, IDbTransaction transaction)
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

        // The date test sits in the left join's ON clause, so open entities with no count location
        // that day still appear, with NULL Status and ExtendedStatusID 3. Putting it in WHERE
        // would drop them. ExtendedStatusID is 0 for an Open location, and 1 for an Applied
        // location with a detail ready to apply but not applied. The inner join on region drops
        // entities with no owner. DISTINCT collapses the repeats produced by multiple detail rows.
        IDbCommand command = DataHelper.CreateCommand(@"select distinct 
                e.Entity,
                region.Entity [Owner],
                scl.ApplyDate, 
                scl.Status,
                case 
                        when scl.Status = 'Open' then 0
                        when (scl.Status = 'Applied' and scld.ReadyToApply = 1 and scld.Apply = 0) then 1
                        when scl.Status Is null then 3
                else 2 
                end [ExtendedStatusID]
            from 
                tbEntity e with (nolock) 
                left join tbTransactionStockCountLocation scl with (nolock) on e.EntityID = scl.EntityID and dbo.fn_dateonly(scl.ApplyDate) = @ApplyDate
                join tbEntity region with (nolock) on e.OwnerEntityID = region.EntityID
                left join tbTransactionStockCountLocationDetail scld with (nolock) on scld.TransactionStockCountLocationID = scl.TransactionStockCountLocationID
            where 
                e.EntityTypeID = 4 and e.Status = 'Open'
                and ((scl.Status = 'Applied' and scld.ReadyToApply = 1 and scld.Apply = 0) or (scl.Status = 'Open') or (scl.Status is null))
", conn, CommandType.Text, transaction);

        command.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));

        CommandBehavior options = CommandBehavior.Default;
        if (transaction == null)
        {
          options = CommandBehavior.CloseConnection;
        }

        return new MxDataReader(command.ExecuteReader(options));
      }
      catch (Exception exception)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(exception)) throw;
      }

      return null;
    }
    /// <summary>
    /// Gets a distinct status list of transaction stock counts for open and closed profit centres for a specific applydate
    /// </summary>
    /// <param name="applyDate">Date to filter on When retrieving transactionstockcount by date</param>
    public static IDataReader GetOpenAndPartiallyAppliedTransactionStockCount_Reader(DateTime applyDate)
    {
      return GetOpenAndPartiallyAppliedTransactionStockCount_Reader(applyDate, null);
    }

    #endregion

    public static IDataReader GetLastStockCountDateForAllItems_Reader(long entityId, IDbTransaction transaction)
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

        // Covers only in-use, stock-counted Regular items of the entity that have at least one
        // stock count. The date returned is the latest StockCountDate per item.
        IDbCommand command = DataHelper.CreateCommand(@"select ei.ItemID , i.Description, MAX(sc.StockCountDate) as StockCountDate,
ISNULL(ig.ItemGroup, 'Unknown') AS ItemGroup, 
ISNULL(isg.ItemSubGroup, 'Unknown') AS ItemSubGroup,
ISNULL(i.ItemCode , 'UnKnown') AS ItemCode
 from tbEntityItem ei with (nolock)
join tbItem i on i.ItemID = ei.ItemID
join tbTransactionStockCount sc with (nolock)
on ei.ItemID = sc.ItemID and ei.EntityID = sc.EntityID
LEFT JOIN tbItemGroup AS ig WITH (NOLOCK) ON ig.ItemGroupID = i.groupid
LEFT JOIN tbItemSubGroup AS isg WITH (NOLOCK) ON isg.ItemSubGroupID = i.SubGroupID 
          where ei.EntityID = @EntityId and ei.InUse = 1 and ei.PerformStockCount = 1 and i.ItemType  = 'Regular'
            group by ei.ItemID, i.Description, ig.ItemGroup, isg.ItemSubGroup, i.ItemCode
", conn, CommandType.Text, transaction);

        command.Parameters.Add(DataHelper.CreateParameter("@EntityId", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityId)));

        CommandBehavior options = CommandBehavior.Default;
        if (transaction == null)
        {
          options = CommandBehavior.CloseConnection;
        }

        return new MxDataReader(command.ExecuteReader(options));
      }
      catch (Exception exception)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(exception)) throw;
      }

      return null;
    }

    public static IDataReader GetLastStockCountDateForAllItems_Reader(long entityId)
    {
      return GetLastStockCountDateForAllItems_Reader(entityId, null);
    }

    #region Stock On Hand for Export

    /// <summary>
    /// Gets stock on hand export list for BBI
    /// </summary>
    /// <param name="entityId">Profit centre ID that owns all of the transaction stock counts</param>
    /// <param name="applyDate">Apply date of the stock count</param>
    public static IDataReader GetStockOnHandForExport_Reader(long entityId, DateTime applyDate, long transactionStockCountLocationId, IDbTransaction transaction)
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

        // PeriodEnd is the last second of the apply date's month. DATEDIFF counts whole months
        // from day 0, adding 1 and converting back gives midnight on the first of the next month,
        // and subtracting one second lands on 23:59:59 of the month's last day. For example, any
        // February date in a leap year gives the 29th at 23:59:59. applyDate feeds only this
        // column; rows are filtered by entity and count location.
        IDbCommand command = DataHelper.CreateCommand(@"select tsc.ItemID, 
          Inventory_Amt AS Amount, 
          Inventory_qty as Quantity, 
          COALESCE(isg.Description, 'Unknown') as Description, 
          i.ItemType,
          DATEADD(s,-1,DATEADD(mm, DATEDIFF(m,0,@ApplyDate)+1,0)) as PeriodEnd
          from tbTransactionstockcount tsc (nolock)
          JOIN tbItem i (nolock)
          ON tsc.ItemID = i.ItemID
          LEFT OUTER JOIN tbItemSubGroup isg (nolock)
          ON i.SubGroupID = isg.ItemSubGroupID
          where entityId = @EntityId 
          and TransactionStockCountLocationID = @TransactionStockCountLocationId
", conn, CommandType.Text, transaction);

        command.Parameters.Add(DataHelper.CreateParameter("@EntityId", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityId)));
        command.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));
        command.Parameters.Add(DataHelper.CreateParameter("@TransactionStockCountLocationId", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionStockCountLocationId)));

        CommandBehavior options = CommandBehavior.Default;
        if (transaction == null)
        {
          options = CommandBehavior.CloseConnection;
        }

        return new MxDataReader(command.ExecuteReader(options));
      }
      catch (Exception exception)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(exception)) throw;
      }

      return null;
    }

    /// <summary>
    /// Gets stock on hand export list for BBI
    /// </summary>
    /// <param name="entityId">Profit centre ID that owns all of the transaction stock counts</param>
    /// <param name="applyDate">Apply date of the stock count</param>
    public static IDataReader GetStockOnHandForExport_Reader(long entityId, DateTime applyDate, long transactionStockCountLocationId)
    {
      return GetStockOnHandForExport_Reader(entityId, applyDate, transactionStockCountLocationId, null);
    }

    /// <summary>
    /// Gets a list of distinct subgroups for report header creation
    /// </summary>
    public static IDataReader GetStockOnHandGroupsForExport_Reader(IDbTransaction transaction)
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

        // Lists every subgroup description in the table, not only those used by a particular
        // entity or count.
        IDbCommand command = DataHelper.CreateCommand(@"SELECT DISTINCT Description FROM tbItemSubGroup
", conn, CommandType.Text, transaction);

        CommandBehavior options = CommandBehavior.Default;
        if (transaction == null)
        {
          options = CommandBehavior.CloseConnection;
        }

        return new MxDataReader(command.ExecuteReader(options));
      }
      catch (Exception exception)
      {
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(exception)) throw;
      }

      return null;
    }

    /// <summary>
    /// Gets a list of distinct subgroups for report header creation
    /// </summary>
    public static IDataReader GetStockOnHandGroupsForExport_Reader()
    {
      return GetStockOnHandGroupsForExport_Reader(null);
    }

    #endregion
  }
}
