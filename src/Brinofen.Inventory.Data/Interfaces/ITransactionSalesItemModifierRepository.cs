/*
 * Lists TransactionSalesItemModifierList entries for one transaction summary id.
 */
namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionSalesItemModifierRepository
    {
        Brinofen.Inventory.BusinessObjects.TransactionSalesItemModifierList ListByTransactionSummaryId(long transactionSummaryId);
    }
}
