/*
 * Reads an Entity by id, the entity ids of an EntityType, and the store-level entities for a given
 * entity id.
 */
using System.Collections.Generic;
using Brinofen.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IEntityRepository
    {
        Entity GetEntityById(long entityId);
        IList<long> GetEntityIdListByType(EntityType type);
        IList<Entity> GetStoreLevelEntityListByEntityId(long entityId);
    }
}
