/*
 * Lists TransactionSalesItemCostList entries for one transaction summary id.
 */
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionSalesItemCostRepository
    {
        TransactionSalesItemCostList ListByTransactionSummaryId(long transactionSummaryId);
    }
}
