/*
 * Reads ItemBom records for an array of zone ids, or by bom id with a nullable zone id.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IItemBomRepository
    {
        IEnumerable<ItemBom> GetAll(int[] zoneIds);
        IEnumerable<ItemBom> GetById(long bomId, int? zoneId);
    }
}
