/*
 * Reports dispatch totals, cost and inventory quantity, for one item of an entity within a date
 * window, read from the fulfillment dispatch log. GetItemDispatch calls the static reader method,
 * which opens its own connection or uses a supplied transaction's, and builds a Dispatch from the
 * first row returned.
 */
#region Using

using System;
using System.Data;
using Brinofen.Common;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.BusinessObjects.Interfaces;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using NHibernate.Criterion;

#endregion

namespace Brinofen.Inventory.Data
{

    /// <summary>
    /// StructureMap can resolve this class under the plugin name IDispatchRepository.
    /// </summary>
    [StructureMap.Pluggable("IDispatchRepository")]
    public class DispatchRepository : IDispatchRepository
    {
        /// <summary>
        /// Unlike the BOM single-item totals, the query groups by ItemID, so an item with no
        /// dispatch in the window produces no row and this returns null instead of zero totals.
        /// </summary>
        public IDailyStockAdjust GetItemDispatch(long entityID, long itemID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetItemDispatch_Reader(entityID, itemID, startDate, endDate))
            {
                if (reader.Read())
                {
                    return new Dispatch(reader);
                }
            }
            return null;
        }

        #region Data Access
        /// <summary>
        /// With a null transaction it opens a connection that the returned reader closes; otherwise
        /// it runs on the transaction's connection and leaves it open.
        /// </summary>
        public static IDataReader GetItemDispatch_Reader(
                        Int64? entityID,
                        Int64? itemID,
                        DateTime? startDate,
                        DateTime? endDate,
                        IDbTransaction transaction)
        {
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
                // DispatchValue sums DispatchCost and DispatchCount sums DispatchInvQty;
                // DispatchDate is filtered half-open, so a dispatch exactly at EndDate belongs to
                // the next window.
                IDbCommand command = DataHelper.CreateCommand(@"SELECT 
                   ItemID, 
                   ISNULL(SUM(DispatchCost),0) AS DispatchValue,
             ISNULL(SUM(DispatchInvQty),0) AS DispatchCount
                  FROM 
                   tbTransactionFulfillmentDispatchLog Ful WITH (NOLOCK)
                  WHERE 
                   EntityId = @EntityID AND
                   ItemID = @ItemID AND
                  DispatchDate >= @StartDate AND
                  DispatchDate < @EndDate 
                   GROUP BY ItemID
", connection, CommandType.Text, transaction);
                command.Parameters.Add(
                DataHelper.CreateParameter(
                        "@EntityID",
                        SqlDbType.BigInt,
                        DataHelper.ParameterDbValue(entityID)));
                command.Parameters.Add(
                DataHelper.CreateParameter(
                        "@ItemID",
                        SqlDbType.BigInt,
                        DataHelper.ParameterDbValue(itemID)));
                command.Parameters.Add(
                DataHelper.CreateParameter(
                        "@StartDate",
                        SqlDbType.DateTime,
                        DataHelper.ParameterDbValue(startDate)));
                command.Parameters.Add(
                DataHelper.CreateParameter(
                        "@EndDate",
                        SqlDbType.DateTime,
                        DataHelper.ParameterDbValue(endDate)));
                // Closing the reader closes the connection only when this method opened it.
                CommandBehavior cbehavior = CommandBehavior.Default;
                if (transaction == null)
                {
                    cbehavior = CommandBehavior.CloseConnection;
                }
                return new MxDataReader(command.ExecuteReader(cbehavior));
            }
            catch (Exception e)
            {
                // A transaction's connection belongs to the caller and is left open.
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                // When HandleException returns false the exception is swallowed and null is
                // returned.
                if (DataHelper.HandleException(e)) {
				throw;
			}
            }
            return null;
        }
        /// <summary>
        /// Passes a null transaction, so the reader owns its own connection.
        /// </summary>
        public static IDataReader GetItemDispatch_Reader(
                        Int64? entityID,
                        Int64? itemID,
                        DateTime? startDate,
                        DateTime? endDate)
        {
            return GetItemDispatch_Reader(
                                    entityID,
                                    itemID,
                                    startDate,
                                    endDate,
                                    null
                                    );
        }

        #endregion        
    }
}
