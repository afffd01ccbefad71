/*
 * Declares a repository interface with no members, so implementers need supply nothing.
 */
namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionItemClassAdjustRepository
    {
    }
}
