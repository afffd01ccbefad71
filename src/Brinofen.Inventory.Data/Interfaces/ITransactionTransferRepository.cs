/*
 * Declares a single yes-or-no existence check for an imported transfer.
 */
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionTransferRepository
    {
        bool CheckTransferExists(TransactionTransferImport transfer);
    }
}
