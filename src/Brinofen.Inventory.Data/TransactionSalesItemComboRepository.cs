/*
 * Reads the combo price rows for every sales item in one transaction summary and wraps them in a
 * TransactionSalesItemComboList. The reader method either opens its own connection or borrows the
 * one from a supplied transaction, and the returned reader stays open for the caller to consume.
 */
using System;
using Brinofen.Inventory.Data.Interfaces;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.BusinessObjects;
using System.Data;
using System.Data.SqlClient;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.Data
{
  public class TransactionSalesItemComboRepository : ITransactionSalesItemComboRepository
  {
    public TransactionSalesItemComboList ListByTransactionSummaryId(long transactionSummaryId)
    {
      // Calls the overload without a transaction, so the list receives a reader over a connection
      // of its own.
      return new TransactionSalesItemComboList(GetTransactionSalesItemComboByTransactionSummary_Reader(transactionSummaryId));
    }

    public static IDataReader GetTransactionSalesItemComboByTransactionSummary_Reader(long transactionSummaryId, IDbTransaction transaction)
    {
      IDbConnection conn = null;

      try
      {
        // With no transaction, a new connection is opened and owned by the reader; otherwise the
        // transaction's connection is reused and must stay open.
        if (transaction == null)
        {
          conn = DataHelper.CreateDbConnection();
          conn.Open();
        }
        else
        {
          conn = transaction.Connection;
        }

        string sqlSelect =
              @"SELECT tsc.[TransactionSalesItemId]
                      ,tsc.[ParentId]
                      ,tsc.[NotionalPrice]
                      ,tsc.[NotionalCost]
                      ,tsc.[CombinedChildPrice]
                      ,tsc.[ChildPrice]
                  FROM [dbo].[tbTransactionSalesItemCombo] tsc WITH (NOLOCK)
                  JOIN tbTransactionSalesItem ts WITH (NOLOCK) ON ts.TransactionSalesItemId=tsc.TransactionSalesItemId
                  WHERE ts.SystemTransactionID=@TransactionSummaryId
";

        IDbCommand dbCommand = DataHelper.CreateCommand(sqlSelect, conn, CommandType.Text, transaction);
        dbCommand.Parameters.Add(DataHelper.CreateParameter("@TransactionSummaryId", SqlDbType.BigInt, DataHelper.ParameterDbValue(transactionSummaryId)));

        // CloseConnection makes closing the reader also close an owned connection, while a
        // borrowed transaction connection is left open.
        CommandBehavior commandBehavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;

        return new MxDataReader(dbCommand.ExecuteReader(commandBehavior));
      }
      catch (Exception ex)
      {
        // Only an owned connection is closed on failure. When HandleException returns false, the
        // error is swallowed and null is returned.
        if (transaction == null)
            DataHelper.CloseConnection(conn);
        if (DataHelper.HandleException(ex))
          throw;
      }
      return null;
    }
    public static IDataReader GetTransactionSalesItemComboByTransactionSummary_Reader(long transactionSummaryId)
    {
      return GetTransactionSalesItemComboByTransactionSummary_Reader(transactionSummaryId, null);
    }

  }
}
