/*
 * Reads sampling stock adjustments, rows of tbTransactionStockAdjust whose StockAdjustType is
 * 'TRX_SAMPLING_TYPE', for one entity over a half-open date range. It returns either one item's
 * totals as a Sampling or per-item totals as a SamplingList. As in the other repositories, each
 * static reader method opens its own connection when no transaction is passed and closes it with
 * the reader. Otherwise it runs on the caller's transaction connection.
 */
using System;
using System.Transactions;
using System.Data;
using Brinofen.Common.Exceptions;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Common.Objects.Ordering;
using Brinofen.Inventory.BusinessObjects.Interfaces;
using StructureMap;
using Brinofen.Inventory.Data.Interfaces;

namespace Brinofen.Inventory.Data
{
    [Pluggable("ISamplingRepository")]
    public class SamplingRepository : ISamplingRepository
    {
        /// <summary>
        /// Only the first row is used; the single-item query produces at most one row.
        /// </summary>
        public IDailyStockAdjust GetItemSampling(long entityID, long itemID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetItemSampling_Reader(entityID, itemID, startDate, endDate))
            {
                if (reader.Read())
                {
                    return new Sampling(reader);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns null when the reader yields no row, meaning no item had sampling in the range.
        /// Otherwise the SamplingList is built from the reader after the first Read call.
        /// </summary>
        public SamplingList GetAllItemSampling(long entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetAllItemSampling_Reader(entityID, startDate, endDate))
            {
                if (reader.Read())
                {
                    return new SamplingList(reader);
                }
            }
            return null;
        }
        #region "Sampling Lookup"

        public static IDataReader GetItemSampling_Reader(long? entityID, long? itemID, DateTime? startDate, DateTime? endDate, IDbTransaction transaction)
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

                // Without GROUP BY, the aggregate always yields exactly one row. ISNULL turns the
                // empty-range SUM of NULL into 0, so an item with no sampling reads as Quantity 0
                // and Value 0. The parameters are echoed back as EntityID and ItemID so the row
                // carries its keys. The range is half-open: with StartDate at midnight of one day
                // and EndDate at midnight of the next, exactly that day is counted.
                IDbCommand cmd = DataHelper.CreateCommand(@"SELECT
            @EntityID AS EntityID, @ItemID AS ItemID,
            ISNULL(SUM(StockAdjust_Qty),0) AS Quantity,
            ISNULL(SUM(StockAdjust_Amt),0) AS Value
            from tbTransactionStockAdjust with (Nolock)   
            where  
              EntityID = @EntityID AND
              ItemID = @ItemID AND
            ApplyDate >= @StartDate AND
            ApplyDate < @EndDate  AND
            StockAdjustType = 'TRX_SAMPLING_TYPE'
", connection, CommandType.Text, transaction);

                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

                // Ties the owned connection's lifetime to the returned reader; a transaction's
                // connection is left open.
                CommandBehavior behaviour = (transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);

                return new MxDataReader(cmd.ExecuteReader(behaviour));
            }
            catch (Exception ex)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                // If HandleException returns false, the exception is swallowed and null is
                // returned.
                if (DataHelper.HandleException(ex)) throw;
            }

            return null;
        }


        public static IDataReader GetItemSampling_Reader(long? entityID, long? itemID, DateTime? startDate, DateTime? endDate)
        {
            return GetItemSampling_Reader(entityID, itemID, startDate, endDate, null);
        }

        #endregion
        #region "Sampling Lookup"

        /// <summary>
        /// Grouped by ItemID, so an item appears only if it has at least one sampling row in the
        /// range. No ISNULL is needed here, and an entity with no sampling yields no rows at all.
        /// </summary>
        public static IDataReader GetAllItemSampling_Reader(long? entityID, DateTime? startDate, DateTime? endDate, IDbTransaction transaction)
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

                IDbCommand cmd = DataHelper.CreateCommand(@"select
              ItemID,
              (Sum(StockAdjust_Qty)) as Quantity,
              (Sum(StockAdjust_Amt)) as Value
            from tbTransactionStockAdjust with (Nolock)
            where
              EntityID = @EntityID
            and ApplyDate >= @StartDate
            and ApplyDate < @EndDate
            and StockAdjustType = 'TRX_SAMPLING_TYPE'
            group by
              ItemId
", connection, CommandType.Text, transaction);

                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

                CommandBehavior behaviour = (transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);

                return new MxDataReader(cmd.ExecuteReader(behaviour));
            }
            catch (Exception ex)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(ex)) throw;
            }

            return null;
        }


        public static IDataReader GetAllItemSampling_Reader(long? entityID, DateTime? startDate, DateTime? endDate)
        {
            return GetAllItemSampling_Reader(entityID, startDate, endDate, null);
        }

        #endregion

    }
}
