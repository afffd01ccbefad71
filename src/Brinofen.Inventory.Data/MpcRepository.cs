/*
 * Writes the PM adjustment flags and amount to one tbMPCItemDetail row, and writes a start time to
 * the tbMPC row that owns a given detail row. Each write comes as two static overloads. One takes
 * an IDbTransaction and runs on that transaction's connection. The other passes null, so the
 * method opens and closes its own connection. The explicit interface members forward to the
 * overloads without a transaction, so callers that reach this class through IMpcRepository never
 * join an outer transaction. Every write returns the ExecuteNonQuery count, or 0 when
 * DataHelper.HandleException returns false and the exception is swallowed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Brinofen.Common.Data;
using Brinofen.Inventory.Data.Interfaces;

namespace Brinofen.Inventory.Data
{
    public class MpcRepository : IMpcRepository
    {
        #region IMpcRepository Members

        /// <summary>
        /// This is an explicit implementation, reachable only through an IMpcRepository reference.
        /// It resolves to the static four-argument overload, which supplies no transaction.
        /// </summary>
        int IMpcRepository.UpdateMPCItemDetailPMAdjustment(long mPCItemDetailID, bool usePMAdjustment, bool overrideCalculatedPMAdjustment, decimal actualPMAdjustment)
        {
            return UpdateMPCItemDetailPMAdjustment(mPCItemDetailID, usePMAdjustment, overrideCalculatedPMAdjustment, actualPMAdjustment);
        }

        int IMpcRepository.UpdatePMStartTime(long mPCItemDetailID, DateTime pmStartTime)
        {
            return UpdatePMStartTime(mPCItemDetailID, pmStartTime);
        }

        #endregion

        /// <summary>
        /// With a null transaction, a new connection is created and opened here and closed in
        /// finally. With a transaction, its connection is borrowed and left open for the caller. A
        /// result of 0 means either no row had that MPCItemDetailID or HandleException swallowed an
        /// exception.
        /// </summary>
        public static int UpdateMPCItemDetailPMAdjustment(long mPCItemDetailID, bool usePMAdjustment, bool overrideCalculatedPMAdjustment, decimal actualPMAdjustment, IDbTransaction transaction)
        {
            int numRes = 0;
            IDbConnection conn = null;
            const string strSql = @"UPDATE tbMPCItemDetail SET
           UsePMAdjustment = @UsePMAdjustment,
           OverrideCalculatedPMAdjustment = @OverrideCalculatedPMAdjustment,
           ActualPMAdjustment = @ActualPMAdjustment
           WHERE MPCItemDetailID = @MPCItemDetailID
";
            try
            {
                // Connection ownership decides cleanup: only the branch that opens a connection
                // here also closes it in finally.
                if (transaction == null)
                {
                    conn = DataHelper.CreateDbConnection();
                    conn.Open();
                }
                else
                {
                    conn = transaction.Connection;
                }
                using IDbCommand cmd = DataHelper.CreateCommand(strSql, conn, CommandType.Text, transaction);
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@MPCItemDetailID"
                        , SqlDbType.BigInt
                        , DataHelper.ParameterDbValue(mPCItemDetailID)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@UsePMAdjustment"
                        , SqlDbType.Bit
                        , DataHelper.ParameterDbValue(usePMAdjustment)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@OverrideCalculatedPMAdjustment"
                        , SqlDbType.Bit
                        , DataHelper.ParameterDbValue(overrideCalculatedPMAdjustment)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@ActualPMAdjustment"
                        , SqlDbType.Decimal
                        , DataHelper.ParameterDbValue(actualPMAdjustment)
                        )
                    );

                numRes = cmd.ExecuteNonQuery();
                cmd.Dispose();

            }
            catch (Exception e)
            {
                // HandleException decides the outcome. True rethrows the original exception with
                // its stack. False swallows it, and the method falls through to return 0.
                if (DataHelper.HandleException(e))
                    throw;
            }
            finally
            {
                // A borrowed transaction connection must stay open so the caller can run further
                // commands and then commit or roll back.
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
            }
            return numRes;
        }
        public static int UpdateMPCItemDetailPMAdjustment(long mPCItemDetailID, bool usePMAdjustment, bool overrideCalculatedPMAdjustment, decimal actualPMAdjustment)
        {
            return UpdateMPCItemDetailPMAdjustment(mPCItemDetailID, usePMAdjustment, overrideCalculatedPMAdjustment, actualPMAdjustment, null);
        }

        public static int UpdatePMStartTime(long mPCItemDetailID, DateTime pMStartTime, IDbTransaction transaction)
        {
            int numRes = 0;
            IDbConnection conn = null;
            // The subquery maps the detail ID to its parent MPCID. If no detail row matches, the
            // subquery yields NULL, MPCID = NULL matches nothing, and the count is 0. If the
            // subquery yielded more than one row, SQL Server would raise an error rather than
            // update.
            const string strSql = @"UPDATE tbMPC
        SET PMStartTime = @PMStartTime
        WHERE MPCID =
          (SELECT MPCID FROM tbMPCItemDetail WHERE MPCItemDetailID = @MPCItemDetailID)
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
                using IDbCommand cmd = DataHelper.CreateCommand(strSql, conn, CommandType.Text, transaction);
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@MPCItemDetailID"
                        , SqlDbType.BigInt
                        , DataHelper.ParameterDbValue(mPCItemDetailID)
                        )
                    );
                cmd.Parameters.Add(
                    DataHelper.CreateParameter(
                        "@PMStartTime"
                        , SqlDbType.DateTime
                        , DataHelper.ParameterDbValue(pMStartTime)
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
        /// <summary>
        /// This overload has no transaction, so the update runs and completes on its own
        /// connection.
        /// </summary>
        public static int UpdatePMStartTime(long mPCItemDetailID, DateTime pMStartTime)
        {
            return UpdatePMStartTime(mPCItemDetailID, pMStartTime, null);
        }
    }
}
