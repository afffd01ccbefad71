/*
 * Reads the SalesCost of each sales item under one transaction summary by joining
 * tbTransactionSalesItemCost to tbTransactionSalesItem, and wraps the rows in a
 * TransactionSalesItemCostList for the repository interface. The static reader borrows a supplied
 * transaction's connection. Otherwise it opens its own connection, which closes when the returned
 * reader is disposed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Brinofen.Common.Data;
using Brinofen.Inventory.Data.Interfaces;
using Brinofen.Inventory.BusinessObjects;


namespace Brinofen.Inventory.Data
{
	public class TransactionSalesItemCostRepository : ITransactionSalesItemCostRepository
	{
        #region ITransactionSalesItemCostRepository Members

        public Brinofen.Inventory.BusinessObjects.TransactionSalesItemCostList ListByTransactionSummaryId(long transactionSummaryId)
        {
            return new TransactionSalesItemCostList(GetTransactionSalesItemCostByTransactionSummary_Reader(transactionSummaryId));
        }

        #endregion
        /// <summary>
        /// The summary ID is matched against ts.SystemTransactionID, not a column named
        /// TransactionSummaryID. The inner join drops sales items with no cost row. Both tables are
        /// read with NOLOCK, so uncommitted rows can be returned.
        /// </summary>
        public static IDataReader GetTransactionSalesItemCostByTransactionSummary_Reader(long transactionSummaryId, IDbTransaction transaction)
        {
            IDbConnection conn = null;
            const string strSql = @"SELECT tsc.[TransactionSalesItemId]
                      ,tsc.[SalesCost]
                  FROM [dbo].[tbTransactionSalesItemCost] tsc WITH (NOLOCK)
                  JOIN tbTransactionSalesItem ts WITH (NOLOCK) ON ts.TransactionSalesItemId=tsc.TransactionSalesItemId
                  WHERE ts.SystemTransactionID=@TransactionSummaryId
";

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
                IDbCommand cmd = DataHelper.CreateCommand(strSql, conn, CommandType.Text, transaction);
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@TransactionSummaryId"
                        , SqlDbType.BigInt
                        , DataHelper.ParameterDbValue(transactionSummaryId)
                        )
                    );

                // With no transaction the reader owns the connection, so whoever receives the
                // list's reader must dispose it to release the connection.
                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(behavior));
            }
            catch (Exception e)
            {
                // Closes a connection opened here when the reader could not be created, before
                // HandleException chooses between rethrowing and returning null.
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            return null;
        }
        public static IDataReader GetTransactionSalesItemCostByTransactionSummary_Reader(long transactionSummaryId)
        {
            return GetTransactionSalesItemCostByTransactionSummary_Reader(transactionSummaryId, null);
        }
    }
}
