/*
 * Loads ItemBom rows through short-lived stateless sessions opened from the repository session's
 * factory, so the results are not tracked by the repository's own session. Both queries eagerly
 * fetch BomItem, so it is already loaded when the stateless session closes. Both also treat a bom
 * row with no ZoneId as applying to every zone.
 */
using Brinofen.Common.Data;
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brinofen.Common.Data.Impl;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using NHibernate.Criterion;
using StructureMap;

#endregion

namespace Brinofen.Inventory.Data
{
    [Pluggable("IItemBomRepository")]
    public class ItemBomRepository : BaseRepository<ItemBom, Int32>, IItemBomRepository
    {
        public ItemBomRepository(ISession session)
            : base(session)
        {
        }

        public IEnumerable<ItemBom> GetAll(int[] zoneIds)
        {
            IEnumerable<ItemBom> _itemBoms;
            using (var statelessSession = Session.SessionFactory.OpenStatelessSession())
            {
                var transaction = statelessSession.BeginTransaction(IsolationLevel.ReadUncommitted);

                // A row is returned when its ZoneId is null or is one of zoneIds. For zoneIds {1,
                // 2}, rows with zone 1, zone 2 or no zone are kept, and a row with zone 3 is
                // dropped.
                _itemBoms = statelessSession.QueryOver<ItemBom>().Where(x => x.ZoneId == null || x.ZoneId.IsIn(zoneIds))
                    .Fetch(x => x.BomItem)
                    .Eager.List();

                transaction.Commit();
            }

            return _itemBoms;
        }
        
        /// <summary>
        /// Fetches all ItemBoms from specified bomId and will return all those boms item where zone id is null or matches with specified zoneId. 
        /// </summary>
        public IEnumerable<ItemBom> GetById(long bomId, int? zoneId)
        {
            IEnumerable<ItemBom> _itemBoms;
            using (var statelessSession = Session.SessionFactory.OpenStatelessSession())
            {
                var transaction = statelessSession.BeginTransaction(IsolationLevel.ReadUncommitted);

                // The bom is matched through BomItem.ItemID, so bomId is an item id.
                _itemBoms = statelessSession.QueryOver<ItemBom>().Where(x => x.BomItem.ItemID == bomId)
                    .And(x=> x.ZoneId == null || x.ZoneId == zoneId)
                    .Fetch(x => x.BomItem)
                    .Eager.List();

                transaction.Commit();
            }
            return _itemBoms;
        }
    }
}
