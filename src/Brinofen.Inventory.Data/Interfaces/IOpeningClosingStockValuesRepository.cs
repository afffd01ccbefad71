/*
 * Returns a decimal total actual cost for an entity over a transaction time range.
 */
using Brinofen.Common.Utils;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IOpeningClosingStockValuesRepository
    {
        decimal GetTotalActualCost(long entityId, DateTimeRange transactionTimeRange);
    }
}
