/*
 * Lists TransactionItemClass rows for one transaction sales item id.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionItemClassRepository
    {
        IList<TransactionItemClass> GetTransactionItemClass(long transactionSalesItemId);
    }
}
