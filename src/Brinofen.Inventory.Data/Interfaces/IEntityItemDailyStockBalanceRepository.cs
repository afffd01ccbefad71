/*
 * Handles per-entity, per-item stock balance records: insert, select and update by entity and
 * item, set the last business day and last sent correction business day, and list an entity's rows
 * for daily correction. Reset works on a whole entity as of a day, inside a caller's
 * IDbTransaction.
 */
using System;
using System.Data;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IEntityItemDailyStockBalanceRepository
    {
        bool Insert(EntityItemDailyStockBalance entityItemStockBalance);
        EntityItemDailyStockBalance Select(long entityID, long itemID);
        bool Update(EntityItemDailyStockBalance entityItemStockBalance);
        EntityItemDailyStockBalanceList ListForDailyCorrection(long entityID);
        bool UpdateLastBusinessDay(long entityID, long itemID, DateTime lastBusinessDay);
        bool UpdateLastSentCorrectionBusinessDay(long entityID, long itemID, DateTime LastSentCorrectionBusinessDay);
        bool Reset(long entityID, DateTime resetDay, IDbTransaction transaction);
    }
}
