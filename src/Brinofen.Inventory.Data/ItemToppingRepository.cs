/*
 * Reads the topping rows of one break set, with each topping's unit name, using plain ADO.NET
 * through DataHelper instead of an NHibernate session. The instance method wraps the reader in an
 * ItemToppingList. The static overloads return the reader itself, either inside a caller's
 * transaction or on a connection they open themselves.
 */
namespace Brinofen.Inventory.Data
{
    using System;
    using System.Data;

    using Brinofen.Inventory.BusinessObjects;
    using Brinofen.Inventory.Data.Interfaces;
    using Brinofen.Common.Data;

    using NHibernate;

    public class ItemToppingRepository : IItemToppingRepository
    {
        public ItemToppingList GetByBreakSetID(int breakSetID, IDbTransaction transaction)
        {
            return new ItemToppingList(GetByBreakSetID_Reader(breakSetID, transaction));
        }

        /// <summary>
        /// Without a transaction, the method opens its own connection and passes CloseConnection,
        /// so disposing the reader also closes that connection. With a transaction, the method
        /// reuses its connection and leaves it open for the caller.
        /// </summary>
        public static IDataReader GetByBreakSetID_Reader(int breakSetID, IDbTransaction transaction)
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
                    conn = transaction.Connection;

                IDbCommand cmd = DataHelper.CreateCommand(
                        @"SELECT
    BreakSetID,
    ItemID,
    ToppingCount,
    ToppingQty,
    ToppingUnitID,
    uom.UomName ToppingUnit
FROM tbItemTopping it (NOLOCK)
JOIN tbUnitOfMeasure uom (NOLOCK)
    ON it.ToppingUnitID = uom.UnitOfMeasureID
WHERE BreakSetID = @BreakSetID
", conn, CommandType.Text, transaction);
                cmd.Parameters.Add(DataHelper.CreateParameter("@BreakSetID", SqlDbType.Int, DataHelper.ParameterDbValue(breakSetID)));

                var cmdBehaviour = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;

                return new MxDataReader(cmd.ExecuteReader(cmdBehaviour));
            }
            catch (Exception ex)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(conn);
                if (DataHelper.HandleException(ex))
                    throw;
            }

            return null;
        }

        /// <summary>
        /// Convenience overload that always uses a new, self-managed connection.
        /// </summary>
        public static IDataReader GetByBreakSetID_Reader(int breakSetID)
        {
            return GetByBreakSetID_Reader(breakSetID, null);
        }
    }
}
