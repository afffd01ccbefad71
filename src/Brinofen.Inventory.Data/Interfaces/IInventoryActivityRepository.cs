/*
 * Feeds inventory activity and count reports for an entity between two dates. Each method returns
 * its own row type: InventoryActivity, InventoryActivityDA, StockCountBatchWorksheet,
 * CommissaryInventoryActivity, PLARShift or PLARFourWall. GetInventoryActivityDataForDa also takes
 * a groupList string, and GetInventoryActivityDataBRARITIA takes week start and week end dates.
 */
using System;
using System.Collections.Generic;
using Brinofen.BusinessObjects.Inventory.Reporting;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IInventoryActivityRepository
    {
        IList<InventoryActivity> GetInventoryActivityDataBRARITIA(long entityId, DateTime weekStartDate, DateTime weekendDate);
        IList<InventoryActivityDA> GetInventoryActivityDataForDa(long entityId, DateTime startDate, DateTime endDate, string groupList);
        IEnumerable<StockCountBatchWorksheet> GetInventoryCountDataBRARITIA(long entityId, DateTime startDate, DateTime endDate);
        IEnumerable<CommissaryInventoryActivity> GetInventoryActivityForCommissary(long entityId, DateTime startDate, DateTime endDate);
        IEnumerable<PLARShift> GetPLARShiftData(long entityId, DateTime startDate, DateTime endDate);
        IEnumerable<PLARFourWall> GetPLARFourWallData(long entityId, DateTime startDate, DateTime endDate);
    }
}
