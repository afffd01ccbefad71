/*
 * Fetches an Item by id and the set of items picked for forecasting.
 */
using System.Collections.Generic;
using Brinofen.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IItemRepository
    {
        Item GetItemByItemID(long itemID);
        IEnumerable<Item> GetItemsToForecast();
    }
}
