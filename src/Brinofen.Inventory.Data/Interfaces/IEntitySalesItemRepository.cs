/*
 * Lists the EntitySalesItem rows for one sales item id.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IEntitySalesItemRepository
    {
        IList<EntitySalesItem> GetBySalesItem(long salesItemId);
    }
}
