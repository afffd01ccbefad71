/*
 * Reads an EntityItemClass by item class and entity, and a decimal WAC for an entity's items in a
 * class on a date, with or without a caller's IDbTransaction.
 */
using System;
using System.Data;
using Brinofen.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IEntityItemClassRepository
    {
        EntityItemClass GetEntityItemClass(long itemClassId, long entityId);
        decimal GetWACOfEntityItemsForItemClass(long entityID, long itemClassId, DateTime date, IDbTransaction transaction);
        decimal GetWACOfEntityItemsForItemClass(long entityID, long itemClassId, DateTime date);
    }
}
