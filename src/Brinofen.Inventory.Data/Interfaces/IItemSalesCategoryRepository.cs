/*
 * Lists ItemSalesCategory records for one sales item department id.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IItemSalesCategoryRepository
    {
        IList<ItemSalesCategory> GetBySalesItemDeptId(long departmentId);
    }
}
