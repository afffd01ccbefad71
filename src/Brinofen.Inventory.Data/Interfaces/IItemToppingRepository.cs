/*
 * Reads an ItemToppingList for an int break set id inside the caller's IDbTransaction.
 */
using System.Data;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IItemToppingRepository
    {
        ItemToppingList GetByBreakSetID(int breakSetID, IDbTransaction transaction);
    }
}
