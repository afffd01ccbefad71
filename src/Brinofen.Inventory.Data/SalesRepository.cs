/*
 * Runs three read-only SQL reports over sales lines for one entity and a range of business days:
 * promotion amounts, discount amounts and net sales excluding GST, each summed per sales item
 * department description. Each report has a static reader method that takes an optional
 * transaction and an overload that passes null. Each also has an instance method that wraps the
 * reader in a DailyFinancialList and disposes it. With no transaction, the reader method opens its
 * own connection and ties it to the reader's lifetime; with a transaction, it borrows that
 * transaction's connection and leaves it open.
 */
using System;
using System.Transactions;
using System.Data;
using Brinofen.Common.Exceptions;
using Brinofen.Common.Data;
using Brinofen.BusinessObjects.Reporting;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Common.Objects.Ordering;
using StructureMap;
using Brinofen.Inventory.Data.Interfaces;

namespace Brinofen.Inventory.Data
{
    /// <summary>
    /// Marks the class for StructureMap as the plugin named "ISalesRepository".
    /// </summary>
    [Pluggable("ISalesRepository")]
    public class SalesRepository : ISalesRepository
    {
        /// <summary>
        /// Disposing the reader at the end of the using block also closes the connection, because
        /// the no-transaction overload asks for CommandBehavior.CloseConnection.
        /// </summary>
        public DailyFinancialList GetAllPromos(long entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetAllPromos_Reader(entityID, startDate, endDate))
            {
                return new DailyFinancialList(reader);
            }
        }

        /// <summary>
        /// Same flow as GetAllPromos, over discount rows instead of promotion rows.
        /// </summary>
        public DailyFinancialList GetAllDiscounts(long entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetAllDiscounts_Reader(entityID, startDate, endDate))
            {
                return new DailyFinancialList(reader);
            }
        }

        /// <summary>
        /// Same flow as GetAllPromos, over the pre-GST sales value of each sales line.
        /// </summary>
        public DailyFinancialList GetNetSalesByCategory(long entityID, DateTime startDate, DateTime endDate)
        {
            using (IDataReader reader = GetNetSalesByCategory_Reader(entityID, startDate, endDate))
            {
                return new DailyFinancialList(reader);
            }
        }
        #region "All Promo Lookup"

        /// <summary>
        /// When transaction is null, this method owns a new connection and hands it to the reader.
        /// When a transaction is given, the command runs on that transaction's connection, and the
        /// caller keeps ownership of both.
        /// </summary>
        public static IDataReader GetAllPromos_Reader(long? entityID, DateTime? startDate, DateTime? endDate, IDbTransaction transaction)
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

                // Promotion rows are reached through their sales line, then item, then department.
                // The result has one row per department description. BETWEEN includes both ends,
                // so the start and end business days both count. For example, promo rows of 2.50
                // and 1.00 in the same department give one row with Amount 3.50.
                IDbCommand cmd = DataHelper.CreateCommand(@"Select sid.Description, SUM(tp.Amount) as Amount
          From 
              tbTransactionPromo tp 
                join tbTransactionSalesItem tsi on 
                  tp.TransactionSalesItemID = tsi.TransactionSalesItemID 
                join tbSalesItem si on 
                  tsi.SalesItemID = si.SalesItemID
                join tbSalesItemDept sid on 
                  si.SalesItemDeptID = sid.SalesItemDeptID
          Where
            tsi.EntityID = @EntityID And 
            tsi.BusinessDay between @StartDate and @EndDate
          group by sid.Description
", connection, CommandType.Text, transaction);

                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));
                
                // CloseConnection makes disposing the reader close the connection opened above; a
                // borrowed transaction connection must stay open, so it gets Default.
                CommandBehavior behaviour = (transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default);

                return new MxDataReader(cmd.ExecuteReader(behaviour));
            }
            catch (Exception ex)
            {
                // Only a connection opened here is closed; a transaction's connection belongs to
                // the caller.
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
                // DataHelper.HandleException decides whether to rethrow; if it returns false,
                // execution falls through and the method returns null.
                if (DataHelper.HandleException(ex)) throw;
            }

            return null;
        }

        public static IDataReader GetAllPromos_Reader(long? entityID, DateTime? startDate, DateTime? endDate)
        {
            return GetAllPromos_Reader(entityID, startDate, endDate, null);
        }

        #endregion
        #region "All Discount Lookup"

        public static IDataReader GetAllDiscounts_Reader(long? entityID, DateTime? startDate, DateTime? endDate, IDbTransaction transaction)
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

                // Same joins, filter and grouping as the promo query, but it sums
                // tbTransactionDiscount amounts.
                IDbCommand cmd = DataHelper.CreateCommand(@"Select sid.Description, SUM(td.Amount) as Amount
          From 
               tbTransactionDiscount td 
          join tbTransactionSalesItem tsi on 
               td.TransactionSalesItemID = tsi.TransactionSalesItemID 
          join tbSalesItem si on 
               tsi.SalesItemID = si.SalesItemID
          join tbSalesItemDept sid on 
               si.SalesItemDeptID = sid.SalesItemDeptID
          Where
            tsi.EntityID = @EntityID And 
            tsi.BusinessDay between @StartDate and @EndDate
          group by sid.Description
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


        public static IDataReader GetAllDiscounts_Reader(long? entityID, DateTime? startDate, DateTime? endDate)
        {
            return GetAllDiscounts_Reader(entityID, startDate, endDate, null);
        }

        #endregion

        #region "Net Sales By Category Lookup"

        public static IDataReader GetNetSalesByCategory_Reader(long? entityID, DateTime? startDate, DateTime? endDate, IDbTransaction transaction)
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

                // Reads the sales lines directly, with no promo or discount join, so each sales
                // line adds its sales_excl_gst once to its department's total.
                IDbCommand cmd = DataHelper.CreateCommand(@"Select sid.Description, sum(tsi.sales_excl_gst) as Amount
          From 
             tbtransactionsalesitem tsi
          join tbSalesItem si on tsi.SalesItemID = si.SalesItemID
          join tbSalesItemDept sid on si.SalesItemDeptID = sid.SalesItemDeptID
          Where tsi.EntityID = @EntityID And 
            tsi.BusinessDay between @StartDate and @EndDate
          group by sid.Description
", connection, CommandType.Text, transaction);

                cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
                cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

                // Same ownership rule as the other readers: close the connection with the reader
                // only when this method opened it.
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


        public static IDataReader GetNetSalesByCategory_Reader(long? entityID, DateTime? startDate, DateTime? endDate)
        {
            return GetNetSalesByCategory_Reader(entityID, startDate, endDate, null);
        }

        #endregion

    }
}
