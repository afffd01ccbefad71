/*
 * Reads ItemAllocationExportData rows for one entity at a given DateTime.
 */
using System;
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IItemAllocationRepository
    {
        IEnumerable<ItemAllocationExportData> GetItemAllocationExportData(long entityId, DateTime dateTime);
    }
}
