/*
 * Handles stock count location detail rows. It counts and zero-fills the not-ready items for a
 * location, and it creates a location with its details from count settings and an item filter
 * list. It also adds new items to open counts for several entities.
 */
using System;
using System.Collections.Generic;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionStockCountLocationDetailRepository
    {
        int GetNoOfNotReadyToApplyItem(long transactionStockCountLocationID);
        int ApplyZeroForNotReadyToApplyItem(long transactionStockCountLocationID);
        long InsertTransactionStockCountLocationAndDetails(long entityID, long clerkID, string clerkName, DateTime createDate, string stockCountType, string stockCountName, int countTypeID, DateTime applyDate, DateTime? applicablePeriod, bool checkAllApply, List<long> filterItemList);
        int InsertNewItemsIntoOpenCounts(List<long> entityIds, List<long> itemIds);
    }
}
