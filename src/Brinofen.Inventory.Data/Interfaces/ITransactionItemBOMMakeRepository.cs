/*
 * Lists TransactionItemBOMMake daily pull rows for an entity across trading dates, and the
 * entity's LocationItem records.
 */
using System;
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionItemBOMMakeRepository
    {
        IList<TransactionItemBOMMake> GetDailyPullByTradingDateRange(long entityId, DateTime startDate, DateTime endDate);
        IList<LocationItem> GetLocationItemsByEntityId(long entityId);
    }
}
