/*
 * Reads ItemClass records through one GetAll method that takes no filter arguments.
 */
using System.Collections.Generic;
using Brinofen.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IItemClassRepository
    {
        IEnumerable<ItemClass> GetAll();
    }
}
