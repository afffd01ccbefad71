/*
 * Declares one query listing an entity's void orders between two dates.
 */
using System;
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IVoidRepository
    {
        List<VoidOrder> GetVoidOrders(long entityID, DateTime startDate, DateTime endDate);
    }
}
