/*
 * Reports bill-of-materials totals for an entity over a date window: how much of each component
 * was used, how much of each item was made, and which service types appear in BOM definitions.
 * Each public instance method calls a static *_Reader method, reads from the returned reader and
 * builds a business object or list from it. Each reader method either opens its own connection or
 * borrows the connection of a supplied transaction, binds its parameters and returns a reader; the
 * shorter overloads pass a null transaction. When the method opened the connection, the reader
 * closes it, so callers must dispose the reader.
 */
#region Using

using System;
using System.Collections.Generic;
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
    /// StructureMap can resolve this class under the plugin name IBOMRepository.
    /// </summary>
    [StructureMap.Pluggable("IBOMRepository")]
    public class BOMRepository : IBOMRepository
    {
        /// <summary>
        /// The usage query aggregates without GROUP BY, so it returns exactly one row even when
        /// nothing matched, with Quantity and Value set to 0 by ISNULL; in that case a BOMUse with
        /// zero totals is returned rather than null.
        /// </summary>
        public IDailyStockAdjust GetItemBOMUse(long entityID, long itemID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetItemBOMUse_Reader(entityID, itemID, startDate, endDate))
            {
                // Read moves the reader onto the single result row before the constructor reads
                // its columns; leaving the using block, including through the return, disposes the
                // reader and, when the reader owns it, the connection.
                if (reader.Read())
                {
                    return new BOMUse(reader);
                }
            }
            return null;
        }

        /// <summary>
        /// The query groups by ItemId, so a window with no usage yields no rows and this returns
        /// null rather than an empty list; callers must check for null.
        /// </summary>
        public BOMUseList GetAllItemBOMUse(long entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetAllItemBOMUse_Reader(entityID, startDate, endDate))
            {
                if (reader.Read())
                {
                    // The reader is handed over already advanced to the first row, not positioned
                    // before it.
                    return new BOMUseList(reader);
                }
            }
            return null;
        }

        /// <summary>
        /// Counterpart of GetItemBOMUse for items produced: a single-row aggregate, so an item
        /// never made in the window gives a BOMMake with zero quantity and value, not null.
        /// </summary>
        public IDailyStockAdjust GetItemBOMMake(long entityID, long itemID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetItemBOMMake_Reader(entityID, itemID, startDate, endDate))
            {
                if (reader.Read())
                {
                    return new BOMMake(reader);
                }
            }
            return null;
        }

        /// <summary>
        /// Grouped by ItemId like GetAllItemBOMUse, so this returns null when nothing was made in
        /// the window.
        /// </summary>
        public BOMMakeList GetAllItemBOMMake(long entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetAllItemBOMMake_Reader(entityID, startDate, endDate))
            {
                if (reader.Read())
                {
                    return new BOMMakeList(reader);
                }
            }
            return null;
        }

        /// <summary>
        /// Unlike the GetAll methods, this returns an empty list rather than null when tbItemBOM
        /// has no rows, because the list exists before reading starts and each row is appended.
        /// </summary>
        public IList<int> GetDistinctServiceTypesForBoms()
        {
            List<int> serviceTypeIds = new List<int>();

            using (var reader = GetDistinctServiceTypesForBoms_Reader())
            {
                while (reader.Read())
                {
                    // The column name must match the ServiceTypeId selected by the query.
                    var serviceTypeId = DataHelper.TryGetValueFromReader<int>(reader, "ServiceTypeId");
                    serviceTypeIds.Add(serviceTypeId);
                }

                // Closing here releases a connection opened with CloseConnection as soon as
                // reading ends; the IsClosed check avoids a second close, and the using block
                // still disposes the reader afterwards.
                if (!reader.IsClosed)
                {
                    reader.Close();
                }
            }

            return serviceTypeIds;
        }

        #region Data Access

        /// <summary>
        /// Returns a reader over one row of usage totals for one item. With a null transaction it
        /// opens a connection of its own; otherwise it runs on the transaction's connection inside
        /// that transaction.
        /// </summary>
        public static IDataReader GetItemBOMUse_Reader(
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
                // The EntityID and ItemID parameters are echoed back as columns so the row carries
                // its keys. Only usage rows linked to a make record through
                // TransactionItemBOMMakeId are counted. The window is half-open: for a window from
                // one midnight to the next, a transaction at exactly the second midnight falls
                // into the following window, so back-to-back windows never count it twice. The
                // nolock hints read without shared locks, so totals can include rows from
                // uncommitted transactions.
                IDbCommand command = DataHelper.CreateCommand(@"SELECT
                @EntityID AS EntityID, @ItemID AS ItemID,
                ISNULL(SUM(C_Use.InventoryUnitAmount),0) as Quantity,
                ISNULL(SUM(C_Use.InventoryCost),0) as Value
              from tbTransactionItemBOM C_Use with (nolock)
              join tbTransactionItemBOMMake C_Make with (nolock)
              on C_Use.TransactionItemBOMMakeId = C_Make.TransactionItemBOMMakeId
              where
	            EntityId = @EntityID
              and	C_Use.ItemId = @ItemID  
              and	TransactionTime >= @StartDate 
              and	TransactionTime < @EndDate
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
                // CloseConnection is set only when this method opened the connection, so closing
                // the reader also closes it; a caller's transaction needs its connection to stay
                // open after the reader is done.
                CommandBehavior cbehavior = CommandBehavior.Default;
                if (transaction == null)
                {
                    cbehavior = CommandBehavior.CloseConnection;
                }
                // The caller owns the returned reader and must dispose it.
                return new MxDataReader(command.ExecuteReader(cbehavior));
            }
            catch (Exception e)
            {
                // Only a connection this method opened is closed here; a transaction's connection
                // belongs to the caller.
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                // HandleException decides whether the exception is rethrown; when it returns false
                // the exception is swallowed and the method falls through to return null.
                if (DataHelper.HandleException(e)) {
				throw;
			}
            }
            // Reached only after a swallowed exception.
            return null;
        }
        /// <summary>
        /// Passes a null transaction, so the reader opens its own connection and closes it when the
        /// reader is closed.
        /// </summary>
        public static IDataReader GetItemBOMUse_Reader(
                        Int64? entityID,
                        Int64? itemID,
                        DateTime? startDate,
                        DateTime? endDate)
        {
            return GetItemBOMUse_Reader(
                                    entityID,
                                    itemID,
                                    startDate,
                                    endDate,
                                    null
                                    );
        }
        /// <summary>
        /// Same connection and error handling as the single-item reader, but no item filter: one
        /// row per component item used in the window, and no rows when there was no usage.
        /// </summary>
        public static IDataReader GetAllItemBOMUse_Reader(
                        Int64? entityID,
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
                // ItemID here comes from grouping the usage rows, not from a parameter, so only
                // items with usage in the window appear.
                IDbCommand command = DataHelper.CreateCommand(@"select
                C_Use.ItemId as ItemID,
                ISNULL(SUM(C_Use.InventoryUnitAmount),0) as Quantity,
                ISNULL(SUM(C_Use.InventoryCost),0) as Value
              from tbTransactionItemBOM C_Use with (nolock)
              join tbTransactionItemBOMMake C_Make with (nolock)
              on C_Use.TransactionItemBOMMakeId = C_Make.TransactionItemBOMMakeId
              where
	              EntityId = @EntityID
              and	TransactionTime >= @StartDate
              and	TransactionTime < @EndDate
              group by C_Use.ItemId
", connection, CommandType.Text, transaction);
                command.Parameters.Add(
                DataHelper.CreateParameter(
                        "@EntityID",
                        SqlDbType.BigInt,
                        DataHelper.ParameterDbValue(entityID)));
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
                CommandBehavior cbehavior = CommandBehavior.Default;
                if (transaction == null)
                {
                    cbehavior = CommandBehavior.CloseConnection;
                }
                return new MxDataReader(command.ExecuteReader(cbehavior));
            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(e)) {
				throw;
			}
            }
            return null;
        }
        public static IDataReader GetAllItemBOMUse_Reader(
                        Int64? entityID,
                        DateTime? startDate,
                        DateTime? endDate)
        {
            return GetAllItemBOMUse_Reader(
                                    entityID,
                                    startDate,
                                    endDate,
                                    null
                                    );
        }
        /// <summary>
        /// Reads tbTransactionItemBOMMake alone, with no join; the aggregate has no GROUP BY, so
        /// the result is always one row, zero-filled by ISNULL when nothing matched.
        /// </summary>
        public static IDataReader GetItemBOMMake_Reader(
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
                // Same half-open TransactionTime window as the usage queries, so make and usage
                // totals for the same dates cover the same rows by time.
                IDbCommand command = DataHelper.CreateCommand(@"SELECT 
                @EntityID AS EntityID, @ItemID AS ItemID,
	              ISNULL(SUM(InventoryUnitAmount),0) AS Quantity,
	              ISNULL(SUM(InventoryCost),0) AS Value
              FROM
	              tbTransactionItemBOMMake with (nolock)
              where
	            EntityId = @EntityID 
              and ItemId = @ItemID
              and TransactionTime >= @StartDate
              and TransactionTime < @EndDate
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
                CommandBehavior cbehavior = CommandBehavior.Default;
                if (transaction == null)
                {
                    cbehavior = CommandBehavior.CloseConnection;
                }
                return new MxDataReader(command.ExecuteReader(cbehavior));
            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(e)) {
				throw;
			}
            }
            return null;
        }
        /// <summary>
        /// Passes a null transaction, so the reader opens and owns its own connection.
        /// </summary>
        public static IDataReader GetItemBOMMake_Reader(
                        Int64? entityID,
                        Int64? itemID,
                        DateTime? startDate,
                        DateTime? endDate)
        {
            return GetItemBOMMake_Reader(
                                    entityID,
                                    itemID,
                                    startDate,
                                    endDate,
                                    null
                                    );
        }
        /// <summary>
        /// One row per item made by the entity in the window, and none when nothing was made; no
        /// item parameter is bound.
        /// </summary>
        public static IDataReader GetAllItemBOMMake_Reader(
                        Int64? entityID,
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
                IDbCommand command = DataHelper.CreateCommand(@"select 
	              ItemId, 
	              ISNULL(SUM(InventoryUnitAmount),0) AS Quantity,
	              ISNULL(SUM(InventoryCost),0) AS Value
              from
	              tbTransactionItemBOMMake with (nolock)
              where
	              EntityId = @EntityID 
              and TransactionTime >= @StartDate
              and TransactionTime < @EndDate
              group by
	              ItemId
", connection, CommandType.Text, transaction);
                command.Parameters.Add(
                DataHelper.CreateParameter(
                        "@EntityID",
                        SqlDbType.BigInt,
                        DataHelper.ParameterDbValue(entityID)));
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
                CommandBehavior cbehavior = CommandBehavior.Default;
                if (transaction == null)
                {
                    cbehavior = CommandBehavior.CloseConnection;
                }
                return new MxDataReader(command.ExecuteReader(cbehavior));
            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(e)) {
				throw;
			}
            }
            return null;
        }
        /// <summary>
        /// Passes a null transaction, so the reader opens and owns its own connection.
        /// </summary>
        public static IDataReader GetAllItemBOMMake_Reader(
                        Int64? entityID,
                        DateTime? startDate,
                        DateTime? endDate)
        {
            return GetAllItemBOMMake_Reader(
                                    entityID,
                                    startDate,
                                    endDate,
                                    null
                                    );
        }

        /// <summary>
        /// Lists each distinct ServiceTypeId across all of tbItemBOM; it is not filtered by entity
        /// or date, so the command takes no parameters.
        /// </summary>
        public static IDataReader GetDistinctServiceTypesForBoms_Reader(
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

                IDbCommand command = DataHelper.CreateCommand(@"select distinct ServiceTypeId from tbItemBOM
", connection, CommandType.Text, transaction);


                CommandBehavior cbehavior = CommandBehavior.Default;
                if (transaction == null)
                {
                    cbehavior = CommandBehavior.CloseConnection;
                }
                return new MxDataReader(command.ExecuteReader(cbehavior));
            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                if (DataHelper.HandleException(e)) {
				throw;
			}
            }
            return null;
        }
        /// <summary>
        /// Passes a null transaction, so the reader opens its own connection, which
        /// GetDistinctServiceTypesForBoms closes explicitly.
        /// </summary>
        public static IDataReader GetDistinctServiceTypesForBoms_Reader()
        {
            return GetDistinctServiceTypesForBoms_Reader(
                                    null);
        }

        #endregion        
    }
}
