/*
 * Reads, inserts, updates and deletes tbTransactionNonSales rows, both as static ADO.NET helpers
 * and through the IDao entity methods GetById, GetAll, Save and Delete. Every static helper has a
 * twin without the IDbTransaction argument that passes null, which makes the helper open and own a
 * connection. With a transaction, the helper borrows that connection and never closes it. Reader
 * helpers return an MxDataReader over a live reader, so a connection opened by the helper stays
 * open until the caller disposes that reader. Save chooses insert or update from whether the
 * entity already carries an ID, and failures pass through DataHelper.HandleException, whose false
 * result turns an error into a 0 count or a null reader.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Brinofen.Common.Data;
using Brinofen.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;

namespace Brinofen.Inventory.Data
{
    public class TransactionNonSalesRepository : ITransactionNonSalesRepository, IDao<TransactionNonSales, TransactionNonSalesList, long?>
    {
        #region ITransactionNonSalesRepository Members

        /// <summary>
        /// The list is built from the summary reader. If HandleException swallowed an error, the
        /// constructor receives null instead of a reader.
        /// </summary>
        public Brinofen.BusinessObjects.TransactionNonSalesList ListByTransactionSummaryId(long transactionSummaryId)
        {
            return new TransactionNonSalesList(GetTransactionNonSalesByTransactionSummary_Reader(transactionSummaryId));
        }

        #endregion
        /// <summary>
        /// Returns the rows for one TransactionSummaryID. The NOLOCK hint reads without taking
        /// shared locks, so rows from uncommitted transactions can appear and concurrent writers
        /// are not waited on.
        /// </summary>
        public static IDataReader GetTransactionNonSalesByTransactionSummary_Reader(long transactionSummaryId, IDbTransaction transaction)
        {
            IDbConnection conn = null;
            const string strSql = @"SELECT [TransactionNonSalesID]
                      ,[TransactionSummaryID]
                      ,[TransactionSalesItemID]
                      ,[SalesItemID]
                      ,[Amount]
                      ,[Quantity]
                      ,[SequenceNo]
                  FROM [dbo].[tbTransactionNonSales] WITH (NOLOCK)
                  WHERE TransactionSummaryID=@TransactionSummaryId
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

                // CloseConnection ties the life of a connection opened here to the returned
                // reader, so disposing the reader closes it. With a transaction, Default keeps the
                // shared connection open after the reader closes.
                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                // The method returns while the reader is still open, so the caller owns it and
                // must dispose it. Nothing here closes the connection on the success path.
                return new MxDataReader(cmd.ExecuteReader(behavior));
            }
            catch (Exception e)
            {
                // On failure no reader exists to close the connection, so a connection opened here
                // is closed before HandleException decides whether to rethrow.
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            // This line is reached only when HandleException returned false, so callers must
            // handle a null reader.
            return null;
        }
        public static IDataReader GetTransactionNonSalesByTransactionSummary_Reader(long transactionSummaryId)
        {
            return GetTransactionNonSalesByTransactionSummary_Reader(transactionSummaryId, null);
        }
        /// <summary>
        /// Every non-key column in the SET list is assigned from its argument, so a column cannot
        /// be left unchanged. To keep a value, pass the current one. Returns the affected count,
        /// which is 0 when no row has that TransactionNonSalesID.
        /// </summary>
        public static int UpdateTransactionNonSales(long? transactionNonSalesID,long? transactionSummaryID,long? transactionSalesItemID,long? salesItemID,decimal? amount,double? quantity,int? sequenceNo,IDbTransaction transaction)
        {
            int numRes = 0;
            IDbConnection conn = null;
            const string strSql = @"Update tbTransactionNonSales Set 
        [TransactionSummaryID] = @TransactionSummaryID,
        [TransactionSalesItemID] = @TransactionSalesItemID,
        [SalesItemID] = @SalesItemID,
        [Amount] = @Amount,
        [Quantity] = @Quantity,
        [SequenceNo] = @SequenceNo
 Where 
    TransactionNonSalesID = @TransactionNonSalesID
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
                // The size arguments match the SQL Server storage widths: 8 bytes for bigint,
                // money and float, and 4 for int.
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@TransactionNonSalesID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(transactionNonSalesID)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@TransactionSummaryID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(transactionSummaryID)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@TransactionSalesItemID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(transactionSalesItemID)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@SalesItemID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(salesItemID)
                        )
                    );
                // Amount is sent as money, which holds at most four decimal places.
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@Amount"
                        , SqlDbType.Money
                        , 8
                        , DataHelper.ParameterDbValue(amount)
                        )
                    );
                // Quantity is a double sent as float, so it is stored as an approximate binary
                // value rather than an exact decimal.
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@Quantity"
                        , SqlDbType.Float
                        , 8
                        , DataHelper.ParameterDbValue(quantity)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@SequenceNo"
                        , SqlDbType.Int
                        , 4
                        , DataHelper.ParameterDbValue(sequenceNo)
                        )
                    );

                numRes = cmd.ExecuteNonQuery();
                cmd.Dispose();

            }
            catch (Exception e)
            {
                if (DataHelper.HandleException(e))
                    throw;
            }
            finally
            {
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
            }
            return numRes;
        }
        public static int UpdateTransactionNonSales(long? transactionNonSalesID,long? transactionSummaryID,long? transactionSalesItemID,long? salesItemID,decimal? amount,double? quantity,int? sequenceNo)
        {
            return UpdateTransactionNonSales(transactionNonSalesID, transactionSummaryID, transactionSalesItemID, salesItemID, amount, quantity, sequenceNo, null);
        }
        /// <summary>
        /// The out ID is set to null first because C# requires an out argument to be assigned on
        /// every path. It stays null if the insert fails and HandleException swallows the error.
        /// The SQL is a plain string, not a const, because it is concatenated with the result of a
        /// method call.
        /// </summary>
        public static int InsertTransactionNonSales(out long? transactionNonSalesID,long? transactionSummaryID,long? transactionSalesItemID,long? salesItemID,decimal? amount,double? quantity,int? sequenceNo,IDbTransaction transaction)
        {
            int retVal = 0;
            transactionNonSalesID = null;

            IDbConnection conn = null;
            string strSql = @"Insert into tbTransactionNonSales (
    [TransactionSummaryID],
    [TransactionSalesItemID],
    [SalesItemID],
    [Amount],
    [Quantity],
    [SequenceNo]
) Values (
    @TransactionSummaryID,
    @TransactionSalesItemID,
    @SalesItemID,
    @Amount,
    @Quantity,
    @SequenceNo)
" + DataHelper.GetIdentity("@TransactionNonSalesID");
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

                // The INSERT column list omits TransactionNonSalesID. This parameter is added with
                // an extra true argument, and its value is read back after execution.
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@TransactionNonSalesID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(transactionNonSalesID)
                        , true));
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@TransactionSummaryID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(transactionSummaryID)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@TransactionSalesItemID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(transactionSalesItemID)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@SalesItemID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(salesItemID)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@Amount"
                        , SqlDbType.Money
                        , 8
                        , DataHelper.ParameterDbValue(amount)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@Quantity"
                        , SqlDbType.Float
                        , 8
                        , DataHelper.ParameterDbValue(quantity)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@SequenceNo"
                        , SqlDbType.Int
                        , 4
                        , DataHelper.ParameterDbValue(sequenceNo)
                        )
                    );

                retVal = cmd.ExecuteNonQuery();
                // This must run after ExecuteNonQuery, since the parameter holds the value
                // produced by the statement only then. GetIdentityValue reads it by the same name
                // used when the parameter was added.
                transactionNonSalesID = DataHelper.GetIdentityValue<long>(cmd, "@TransactionNonSalesID");
                cmd.Dispose();

            }
            catch (Exception e)
            {
                if (DataHelper.HandleException(e))
                    throw;
            }
            finally
            {
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
            }
            return retVal;
        }

        public static int InsertTransactionNonSales(out long? transactionNonSalesID,long? transactionSummaryID,long? transactionSalesItemID,long? salesItemID,decimal? amount,double? quantity,int? sequenceNo)
        {
            return InsertTransactionNonSales(out transactionNonSalesID, transactionSummaryID, transactionSalesItemID, salesItemID, amount, quantity, sequenceNo, null);
        }
        /// <summary>
        /// Returns the affected count, which is 0 when no row has that TransactionNonSalesID.
        /// </summary>
        public static int DeleteTransactionNonSales(long? transactionNonSalesID, IDbTransaction transaction)
        {
            int retVal = 0;
            IDbConnection conn = null;
            const string strSql = @"Delete from tbTransactionNonSales  Where 
    TransactionNonSalesID = @TransactionNonSalesID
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
                        "@TransactionNonSalesID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(transactionNonSalesID)
                        )
                    );
                retVal = cmd.ExecuteNonQuery();
                cmd.Dispose();
            }
            catch (Exception e)
            {
                if (DataHelper.HandleException(e))
                    throw;
            }
            finally
            {
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
            }
            return retVal;
        }
        public static int DeleteTransactionNonSales(long? transactionNonSalesID)
        {
            return DeleteTransactionNonSales(transactionNonSalesID, null);
        }
        /// <summary>
        /// Unlike the summary query, this has no NOLOCK hint, so uncommitted rows are not read.
        /// </summary>
        public static IDataReader SelectTransactionNonSales_Reader(long? transactionNonSalesID, IDbTransaction transaction)
        {
            IDbConnection conn = null;
            const string strSql = @"Select 
        [TransactionNonSalesID],
        [TransactionSummaryID],
        [TransactionSalesItemID],
        [SalesItemID],
        [Amount],
        [Quantity],
        [SequenceNo]
     From tbTransactionNonSales 
  Where 
    TransactionNonSalesID = @TransactionNonSalesID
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
                        "@TransactionNonSalesID"
                        , SqlDbType.BigInt
                        , 8
                        , DataHelper.ParameterDbValue(transactionNonSalesID)
                        )
                    );
                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(behavior));
            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            return null;
        }
        public static IDataReader SelectTransactionNonSales_Reader(long? transactionNonSalesID)
        {
            return SelectTransactionNonSales_Reader(transactionNonSalesID, null);
        }
        /// <summary>
        /// Returns every row in the table with no filter or ORDER BY. Rows come back in whatever
        /// order the server chooses, and the result is as large as the table.
        /// </summary>
        public static IDataReader ListTransactionNonSales_Reader(IDbTransaction transaction)
        {
            IDbConnection conn = null;
            const string strSql = @"Select 
        [TransactionNonSalesID],
        [TransactionSummaryID],
        [TransactionSalesItemID],
        [SalesItemID],
        [Amount],
        [Quantity],
        [SequenceNo]
     From tbTransactionNonSales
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

                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmd.ExecuteReader(behavior));
            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            return null;
        }
        public static IDataReader ListTransactionNonSales_Reader()
        {
            return ListTransactionNonSales_Reader(null);
        }
        #region IDao<TransactionNonSales,TransactionNonSalesList,long?> Members

        /// <summary>
        /// Only the first row is read. The using block disposes the reader on both branches, which
        /// also closes the connection that SelectTransactionNonSales_Reader opened for it. Returns
        /// null when no row has the ID.
        /// </summary>
        public virtual TransactionNonSales GetById(long? id)
        {
            using (var reader = TransactionNonSalesRepository.SelectTransactionNonSales_Reader(id))
            {
                if (reader.Read())
                {
                    return new TransactionNonSales(reader);
                }
                else
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// The list receives an open reader over the whole table, with no transaction.
        /// </summary>
        public virtual TransactionNonSalesList GetAll()
        {
            return new TransactionNonSalesList(TransactionNonSalesRepository.ListTransactionNonSales_Reader());
        }

        public virtual int Save(TransactionNonSales entity)
        {
            return Save(entity, null);
        }

        /// <summary>
        /// A non-null TransactionNonSalesID selects the update path and a null one the insert path.
        /// For example, a new entity with a null ID is inserted and receives the generated key, say
        /// 42. A second Save on the same object then updates row 42 instead of inserting a
        /// duplicate. When trans is given, either path runs on that transaction's connection.
        /// </summary>
        public virtual int Save(TransactionNonSales entity, IDbTransaction trans)
        {
            int retVal = 0;
            if (entity.TransactionNonSalesID != null)
            {
                retVal = TransactionNonSalesRepository.UpdateTransactionNonSales(
                    entity.TransactionNonSalesID,
                    entity.TransactionSummaryID,
                    entity.TransactionSalesItemID,
                    entity.SalesItemID,
                    entity.Amount,
                    entity.Quantity,
                    entity.SequenceNo,
                    trans);
            }
            else
            {
                long? transactionNonSalesID;
                retVal = TransactionNonSalesRepository.InsertTransactionNonSales(
                    out transactionNonSalesID,
                    entity.TransactionSummaryID,
                    entity.TransactionSalesItemID,
                    entity.SalesItemID,
                    entity.Amount,
                    entity.Quantity,
                    entity.SequenceNo,
                    trans);
                // Writes the generated key back so the caller's object now identifies the saved
                // row. The key is null if the insert failed and the error was swallowed.
                entity.TransactionNonSalesID = transactionNonSalesID;
            }
            return retVal;
        }

        /// <summary>
        /// .Value throws InvalidOperationException when the entity has no ID, so only entities that
        /// carry an ID can be deleted. The delete runs on its own connection with no transaction.
        /// </summary>
        public virtual int Delete(TransactionNonSales entity)
        {
            return TransactionNonSalesRepository.DeleteTransactionNonSales(entity.TransactionNonSalesID.Value);
        }

        #endregion
    }
}
