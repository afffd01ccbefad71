/*
 * Declares one query listing an entity's commissary items as of a given date.
 */
using System;
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ICommissaryItemRepository
    {
        IEnumerable<CommissaryItem> ListCommissaryItems(long entityId, DateTime currentDate);
    }
}
