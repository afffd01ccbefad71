/*
 * Looks up an entity's per-item inventory unit cost as of a date, taking the newest cost change on
 * or before it. GetCostByDate does this for one item through LINQ; GetCurrentCostsByDateForEntity
 * does it for every item in one native SQL query, filling gaps with zero.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using NHibernate.Linq;
using NHibernate.Transform;

namespace Brinofen.Inventory.Data
{

    public class EntityItemCostRepository : BaseRepository<EntityItemCost, int>, IEntityItemCostRepository
    {

        public EntityItemCostRepository(ISession session)
            : base(session){}

        /// <summary>
        /// Takes the row with the latest CostChangeDate not after date: with changes on day 1 at
        /// 1.10 and day 5 at 1.25, a date of day 3 yields 1.10. Returns 0 when no change exists on
        /// or before date, so a zero cost and a missing cost look the same.
        /// </summary>
        public decimal GetCostByDate(long entityID, long itemID, System.DateTime date)
        {
            EntityItemCost cost =
                Session.Query<EntityItemCost>()
                .Where(x => x.EntityID == entityID && x.ItemID == itemID && x.CostChangeDate <= date)
                .OrderByDescending(x => x.CostChangeDate)
                .FirstOrDefault();

            if (cost != null)
            {
                return cost.InventoryUnitCost;
            }
            return 0;
        }

        public IEnumerable<EntityItemCost> GetCurrentCostsByDateForEntity(long entityId, System.DateTime costDate)
        {
            IList<EntityItemCost> results;
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // One row per tbItem row: ROW_NUMBER keeps each item's newest cost on or before
                // costDate, and the left join gives items without one a cost of 0 and a
                // CostChangeDate of costDate. AliasToBean fills plain EntityItemCost objects by
                // column alias, not session-tracked entities.
                results = Session
                .CreateSQLQuery(@"SELECT :entityId EntityID, 
        i.ItemID,
        isnull(CostChangeDate, :costDate) CostChangeDate,
        isnull(itemCost.InventoryUnitCost,0) InventoryUnitCost
   FROM tbItem i with (nolock)
   LEFT JOIN (SELECT ItemID, CostChangeDate, InventoryUnitCost
                 FROM (SELECT Row_Number() OVER (Partition BY EntityID, ItemID Order By CostChangeDate DESC ) AS RowNumber, EntityID, ItemID, CostChangeDate, InventoryUnitCost 
					   FROM tbEntityItemCost with (nolock) 
					  WHERE EntityID = :entityId 
						AND CostChangeDate <= :costDate) AS eic  
		      WHERE eic.RowNumber = 1) itemCost on i.ItemID = itemCost.ItemID ")
                .SetInt64("entityId", entityId)
                .SetDateTime("costDate", costDate)
                .SetResultTransformer(Transformers.AliasToBean<EntityItemCost>())
                .List<EntityItemCost>();
                transaction.Commit();
            }

            return results;
        }

    }
}
