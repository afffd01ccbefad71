/*
 * Adapts this partial class's static SQL helpers to the repository interface. Each write forwards
 * ids and days to its helper and turns the affected-row count into true when at least one row
 * changed. Reads wrap the helper's data reader in a using block, so the reader closes once the
 * business object is built. Any connection the helper opened closes with it.
 */
using System;
using System.Data;

using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using StructureMap;


namespace Brinofen.Inventory.Data
{
	[Pluggable("IEntityItemDailyStockBalanceRepository")]
	public partial class EntityItemDailyStockBalanceRepository : Interfaces.IEntityItemDailyStockBalanceRepository
	{
		#region IEntityDailyStockBalanceRepository Members
		public bool Insert(EntityItemDailyStockBalance entityItemStockBalance)
		{
			return InsertEntityItemDailyStockBalance(entityItemStockBalance.EntityID,
				entityItemStockBalance.ItemID,
				entityItemStockBalance.LastBusinessDay,
				entityItemStockBalance.LastSentCorrectionBusinessDay) > 0;
		}

		public EntityItemDailyStockBalance Select(long entityID, long itemID)
		{
			using (IDataReader dr = SelectEntityItemDailyStockBalance_Reader(entityID, itemID))
			{
				// Only the first row is read; when no row matches the pair, the method returns
				// null.
				if (dr.Read())
				{
					return new EntityItemDailyStockBalance(dr);
				}
			}

			return null;
		}

		public bool Update(EntityItemDailyStockBalance entityItemStockBalance)
		{
			return UpdateEntityItemDailyStockBalance(entityItemStockBalance.EntityID,
				entityItemStockBalance.ItemID,
				entityItemStockBalance.LastBusinessDay,
				entityItemStockBalance.LastSentCorrectionBusinessDay) > 0;
		}

		public EntityItemDailyStockBalanceList ListForDailyCorrection(long entityID)
		{
			using (IDataReader dr = ListForDailyCorrectionByEntityID_Reader(entityID))
			{
				// The list is built while the reader is still open; the using block then closes
				// the reader and its connection.
				return new EntityItemDailyStockBalanceList(dr);
			}
		}

		/// <summary>
		/// Updates the last business day
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="itemID"></param>
		/// <param name="lastBusinessDay"></param>
		/// <returns></returns>
		public bool UpdateLastBusinessDay(long entityID, long itemID, DateTime lastBusinessDay)
		{
			// Returns false when no row was updated. That includes the case where the entity's
			// tbEntityDailyStockBalance row has BlockedUntilBusinessDay set.
			return Update_LastBusinessDay(entityID, itemID, lastBusinessDay) > 0;
		}

		/// <summary>
		/// Updates the last sent correction business day
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="itemID"></param>
		/// <param name="LastSentCorrectionBusinessDay"></param>
		/// <returns></returns>
		public bool UpdateLastSentCorrectionBusinessDay(long entityID, long itemID, DateTime LastSentCorrectionBusinessDay)
		{
			return Update_LastSentCorrectionBusinessDay(entityID, itemID, LastSentCorrectionBusinessDay) > 0;
		}

		/// <summary>
		/// Reset the rows matching the specified entityID.
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="resetDay"></param>
		/// <returns></returns>
		public bool Reset(long entityID, DateTime resetDay, IDbTransaction transaction)
		{
			// The caller's transaction is passed through, so the reset commits or rolls back with
			// it. True means at least one row was moved back.
			return ResetEntityItemDailyStockBalance(entityID, resetDay, transaction) > 0;
		}
		#endregion
	}
}
