/*
 * Reads items through NHibernate, either one by ID or all flagged for forecasting. Each read runs
 * inside a read-uncommitted transaction after clearing the session cache.
 */
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlTypes;
using Brinofen.BusinessObjects;
using NHibernate;
using NHibernate.Criterion;
using Brinofen.Common.Data;
using Brinofen.Inventory.Data.Interfaces;
using StructureMap;
namespace Brinofen.Inventory.Data {
    public class ItemRepository : BaseRepository<Item, long>,IItemRepository {
        
        public ItemRepository(ISession session) : base(session) { }

        public Item GetItemByItemID(long itemID) {
            using (var trx = Session.BeginTransaction(IsolationLevel.ReadUncommitted)) {
                this.Session.Clear();
                // SingleOrDefault yields null when no item has this ID.
                var retVal = this.Session.QueryOver<Item>().Where(x=>x.ItemID == itemID).SingleOrDefault<Item>();
                trx.Commit();
                return retVal;
            }
        }

	public IEnumerable<Item> GetItemsToForecast(){
	   IEnumerable<Item> retVal;
	    using (var trx = Session.BeginTransaction(IsolationLevel.ReadUncommitted)) {
                this.Session.Clear();
                // List materializes the results before the commit, so the returned collection does
                // not depend on the open transaction.
                retVal = this.Session.QueryOver<Item>().Where(x=>x.IncludeInForecast == true).List<Item>();
                trx.Commit();
            }
            return retVal;

	}

    }
}
