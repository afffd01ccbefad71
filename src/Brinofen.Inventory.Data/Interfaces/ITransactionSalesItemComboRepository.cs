/*
 * Lists TransactionSalesItemComboList entries for one transaction summary id.
 */
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionSalesItemComboRepository
    {
        TransactionSalesItemComboList ListByTransactionSummaryId(long transactionSummaryId);
    }
}
