/*
 * Reads DistributionCenter records by name, by int id or in full, while entity and item ids
 * elsewhere in this layer are long.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IDistributionCenterRepository
    {
        DistributionCenter GetDistributionCenterByName(string distributionCenterName);
        DistributionCenter GetDistributionCenterById(int distributionCenterId);
        IList<DistributionCenter> GetAllDistributionCenters();
    }
}
