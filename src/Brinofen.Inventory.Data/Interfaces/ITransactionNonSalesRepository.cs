/*
 * Lists TransactionNonSalesList records for one transaction summary id.
 */
namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionNonSalesRepository
    {
        Brinofen.BusinessObjects.TransactionNonSalesList ListByTransactionSummaryId(long transactionSummaryId);
    }
}
