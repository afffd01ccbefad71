/*
 * Looks up item-class data for one entity in two independent ways. One method loads the
 * EntityItemClass mapping for an item class and entity through the shared NHibernate session. The
 * other computes a weighted average cost with raw SQL over that entity's in-use items of the
 * class. It opens its own connection unless it is given a transaction.
 */
using System;
using System.Data;
using System.Linq;

using Brinofen.Common.Data;
using Brinofen.BusinessObjects;

using Brinofen.Inventory.Data.Interfaces;

using NHibernate;
using NHibernate.Criterion;
using NHibernate.SqlCommand;
using NHibernate.Transform;

using StructureMap;

namespace Brinofen.Inventory.Data
{
	[Pluggable("IEntityItemClassRepository")]
	public class EntityItemClassRepository : BaseRepository<EntityItemClass, int>, IEntityItemClassRepository
	{
		public EntityItemClassRepository(ISession session)
			: base(session)
		{
		}

		public EntityItemClass GetEntityItemClass(long itemClassId, long entityId)
		{
			EntityItemClass eicAlias = null;
			ItemClass icAlias = null;

			using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
			{
				// Clearing evicts every entity already loaded in the shared session and cancels
				// its pending changes, so the query reloads from the database instead of returning
				// a cached instance.
				Session.Clear();

				// SingleOrDefault yields null when no mapping exists for the pair and raises an
				// error if more than one row matches.
				var result = Session.QueryOver(() => eicAlias)
					.JoinAlias(() => eicAlias.ItemClass, () => icAlias)
					.Where(() => eicAlias.ItemClass.ItemClassID == itemClassId && eicAlias.EntityID == entityId)
					.SingleOrDefault();

				transaction.Commit();

				return result;
			}
		}

		public decimal GetWACOfEntityItemsForItemClass(long entityID, long itemClassId, DateTime date, IDbTransaction transaction)
		{
			decimal retVal = 0;
			IDbConnection conn = null;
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

				// The CASE returns 0 when either sum is null or zero, so no division by zero
				// reaches the server. For example, value sums of 150 and 30 over a count of 12
				// give 180 / 12 = 15.
				IDbCommand cmd = DataHelper.CreateCommand(@" SELECT         CASE WHEN ISNULL(SUM(TotalAdjustedStockValue), 0) = 0 OR ISNULL(Sum(TotalAdjustedStockCount), 0) = 0 THEN 0
        ELSE SUM(TotalAdjustedStockValue) / Sum(TotalAdjustedStockCount) END AS WAC
        FROM tbItem i WITH (NOLOCK)
        JOIN tbEntityItem ei WITH (NOLOCK)
        ON i.ItemId = ei.ItemId
        JOIN dbo.fn_ListStockValues(@EntityId, @Date) s
        ON s.ItemId = i.ItemId
        WHERE i.ItemClassId = @ItemClassId AND
        ei.EntityID = @EntityId AND
        ei.InUse = 1
", conn, CommandType.Text, transaction);

				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityId", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ItemClassId", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemClassId)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@Date", SqlDbType.DateTime, DataHelper.ParameterDbValue(date)));

				object result = cmd.ExecuteScalar();

				// A DBNull scalar maps to 0. If HandleException chooses not to rethrow, the result
				// is also 0, because retVal keeps its initial value.
				retVal = (result == DBNull.Value ? 0m : Convert.ToDecimal(result));
			}
			catch (Exception ex)
			{
				// rethrow
				if (DataHelper.HandleException(ex))
					throw;
			}
			finally
			{
				// A caller's transaction owns its connection, so only a connection opened here is
				// closed.
				if (transaction == null)
				{
					DataHelper.CloseConnection(conn);
				}
			}

			return retVal;
		}

		public decimal GetWACOfEntityItemsForItemClass(long entityID, long itemClassId, DateTime date)
		{
			return GetWACOfEntityItemsForItemClass(entityID, itemClassId, date, null);
		}
	}
}
