/*
 * Gets an entity item's decimal cost on a date, or the current EntityItemCost values for an entity
 * as of a cost date.
 */
using System;
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IEntityItemCostRepository
    {
        decimal GetCostByDate(long entityID, long itemID, DateTime date);
        IEnumerable<EntityItemCost> GetCurrentCostsByDateForEntity(long entityId, DateTime costDate);
    }
}
