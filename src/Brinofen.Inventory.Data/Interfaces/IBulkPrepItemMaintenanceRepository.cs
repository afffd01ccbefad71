/*
 * Declares one lookup of bulk prep item maintenance records for an entity.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IBulkPrepItemMaintenanceRepository
    {
        IEnumerable<BulkPrepItemMaintanence> ListByEntityId(long entityId);
    }
}
