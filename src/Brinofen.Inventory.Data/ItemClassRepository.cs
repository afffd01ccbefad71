/*
 * Loads every item class through the shared NHibernate session, sorted by Description ascending,
 * inside a read-uncommitted transaction.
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
    [Pluggable("IItemClassRepository")]
    public class ItemClassRepository : BaseRepository<ItemClass, long>, IItemClassRepository {
        
        public ItemClassRepository(ISession session) : base(session) { }

        public IEnumerable<ItemClass> GetAll() {
            using (var trx = Session.BeginTransaction(IsolationLevel.ReadUncommitted)) {
                // Clear evicts every entity from the session, so results come from the database
                // rather than the session cache. Any unflushed changes pending in the shared
                // session are discarded.
                this.Session.Clear();
                var retVal = Session.QueryOver<ItemClass>().OrderBy(x => x.Description).Asc.List();
                trx.Commit();
                return retVal;
            }
        }

    }
}
