/*
 * Reads the ParentId of each modifier row attached to the sales items of one transaction summary
 * by joining tbTransactionSalesItemModifier to tbTransactionSalesItem, and wraps the rows in a
 * TransactionSalesItemModifierList. The reader method borrows a supplied transaction's connection
 * or opens its own. The returned reader closes its own connection when disposed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Brinofen.Common.Data;
using Brinofen.Inventory.Data.Interfaces;
using Brinofen.Inventory.BusinessObjects;


namespace Brinofen.Inventory.Data
{
	public class TransactionSalesItemModifierRepository : ITransactionSalesItemModifierRepository
	{
        #region ITransactionSalesItemModifierRepository Members

        public Brinofen.Inventory.BusinessObjects.TransactionSalesItemModifierList ListByTransactionSummaryId(long transactionSummaryId)
        {
            return new TransactionSalesItemModifierList(GetTransactionSalesItemModifierByTransactionSummary_Reader(transactionSummaryId));
        }

        #endregion
        public static IDataReader GetTransactionSalesItemModifierByTransactionSummary_Reader(long transactionSummaryId, IDbTransaction transaction)
        {
            IDbConnection conn = null;
            // Because of the inner join, only sales items that have a modifier row appear. The
            // summary ID filters on ts.SystemTransactionID, and NOLOCK on both tables allows
            // uncommitted rows to be read.
            const string strSql = @"SELECT tsm.[TransactionSalesItemId]
                      ,tsm.[ParentId]
                  FROM [dbo].[tbTransactionSalesItemModifier] tsm WITH (NOLOCK)
                  JOIN tbTransactionSalesItem ts WITH (NOLOCK) ON ts.TransactionSalesItemId=tsm.TransactionSalesItemId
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

                // With no transaction the reader owns the connection, so the caller must dispose
                // the reader it receives through the list constructor.
                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(behavior));
            }
            catch (Exception e)
            {
                // If the reader was never created, nothing else would close a connection opened
                // here, so it is closed before the exception is handled.
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            // A null return means HandleException swallowed an error. ListByTransactionSummaryId
            // then passes null to the list constructor.
            return null;
        }
        public static IDataReader GetTransactionSalesItemModifierByTransactionSummary_Reader(long transactionSummaryId)
        {
            return GetTransactionSalesItemModifierByTransactionSummary_Reader(transactionSummaryId, null);
        }
    }
}
