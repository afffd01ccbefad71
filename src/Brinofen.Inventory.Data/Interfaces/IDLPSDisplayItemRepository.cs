/*
 * Declares reading, deleting, exporting and saving of display items for an entity and business
 * date, optionally narrowed by interval and display item type.
 */
using System;
using System.Collections.Generic;
using Brinofen.BusinessObjects.Inventory;
using Brinofen.Inventory.BusinessObjects.ClientSpecific.QUAREBEX;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IDLPSDisplayItemRepository
    {
        /// <summary>
        /// Takes a starting interval, unlike the Get overloads, which take a single interval or
        /// none.
        /// </summary>
        IList<DLPSDisplayItem> GetBeginningAtInterval(long entityId, DateTime businessDate, double startingInterval, short displayItemType);
        IList<DLPSDisplayItem> Get(long entityId, DateTime businessDate, double interval, short displayItemType);
        IList<DLPSDisplayItem> Get(long entityId, DateTime businessDate, short displayItemType);
        IList<DLPSDisplayItem> Get(long entityId, DateTime businessDate);
        /// <summary>
        /// Offered beside the plain Get so callers can ask for a read without a cache; how caching
        /// works is left to the implementation.
        /// </summary>
        IList<DLPSDisplayItem> GetNoCache(long entityId, DateTime businessDate);
        IEnumerable<DLPSDisplayItem> GetByEntityAndDateAndInterval(long entityId, DateTime businessDate, double interval);
        void DeletePrevious(long entityId, DateTime businessDate);
        void DeleteList(IEnumerable<long> ids);
        IList<DLPSExportItem> GetForExport(long entityId, DateTime businessDate, short displayItemType);
        void SaveList(IEnumerable<DLPSDisplayItem> list);
    }
}
