/*
 * Reads and saves EntitySalesItemCost rows keyed by entity, sales item, cost change date and a
 * short cost type. Each save comes as a pair of overloads, and one overload in each pair takes the
 * caller's IDbTransaction. BatchUpdateSalesItemCosts also takes an IDbTransaction, along with an
 * int batch size for the cost sequence it writes.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IEntitySalesItemCostRepository
    {
        EntitySalesItemCostList ListEntitySalesItemCostByEntityDate(long entityID, DateTime costChangeDate, short costType);
        EntitySalesItemCostList ListRecentEntitySalesItemCostByEntityType(long entityID, short costType);
        void SaveEntitySalesItemCosts(EntitySalesItemCostList entitySalesItemCostList);
        void SaveEntitySalesItemCosts(EntitySalesItemCostList entitySalesItemCostList, IDbTransaction transaction);
        void SaveEntitySalesItemCost(EntitySalesItemCost entitySalesItemCost);
        void SaveEntitySalesItemCost(EntitySalesItemCost entitySalesItemCost, IDbTransaction transaction);
        EntitySalesItemCost GetEntitySalesItemCost(long entityID, long salesItemID, DateTime costChangeDate, short costType);
        void BatchUpdateSalesItemCosts(IEnumerable<EntitySalesItemCost> costs, int batchSize, IDbTransaction transaction);
    }
}
