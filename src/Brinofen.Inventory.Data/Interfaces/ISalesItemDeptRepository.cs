/*
 * Lists SalesItemDept records through GetAllDept, which takes no filter.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ISalesItemDeptRepository
    {
        IList<SalesItemDept> GetAllDept();
    }
}
