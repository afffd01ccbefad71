/*
 * Reads sold TransactionItem rows and decimal cost totals for entities over a DateTimeRange. Cost
 * totals filter by string arrays of item group or sub-group ids. The multi-entity variants take a
 * list of entity ids and return a dictionary from long to decimal.
 * ListByEntityIdTransactionDateAndTransactionSummaryId takes the summary id first, then the
 * entity, then the date, which differs from the order in its name.
 */
using System;
using System.Collections.Generic;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionItemRepository
    {
        IEnumerable<TransactionItem> GetSoldItemsByEntityInRange(long entityId, DateTimeRange timeRange);
        decimal GetTotalTheoreticalCostByGroup(long entityId, DateTimeRange transactionTimeRange, string[] itemGroupIds);
        decimal GetTotalTheoreticalCostBySubGroup(long entityId, DateTimeRange transactionTimeRange, string[] itemSubGroupIds);
        decimal GetCostByGroupByEntityForRange(long entityId, string[] itemGroupIds, DateTimeRange timeRange);
        decimal GetCostBySubGroupByEntityForRange(long entityId, string[] itemSubGroupIds, DateTimeRange timeRange);
        Dictionary<long, decimal> GetCostByGroupForMultipleEntitiesForRange(List<long> entityIds, string[] itemGroupIds, DateTimeRange timeRange);
        Dictionary<long, decimal> GetCostBySubGroupForMultipleEntitiesForRange(List<long> entityIds, string[] itemSubGroupIds, DateTimeRange timeRange);
        IEnumerable<TransactionItem> ListByEntityIdTransactionDateAndTransactionSummaryId(long transactionSummaryId, long entityId, DateTime transactionDateTime);
    }
}
