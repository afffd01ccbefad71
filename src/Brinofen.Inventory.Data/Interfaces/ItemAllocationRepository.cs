/*
 * Fetches the daily item-allocation export for one entity through NHibernate, mapping each result
 * row by column alias onto an ItemAllocationExportData.
 */
using System.Collections.Generic;
using System.Data;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using NHibernate;
using NHibernate.Transform;

namespace Brinofen.Inventory.Data.Interfaces
{
    public class ItemAllocationRepository : BaseRepository<ItemAllocationExportData, long>, IItemAllocationRepository
    {
        public ItemAllocationRepository(ISession session)
            : base(session)
        {
        }

        public IEnumerable<ItemAllocationExportData> GetItemAllocationExportData(long entityId, System.DateTime dateTime)
        {
            IEnumerable<ItemAllocationExportData> itemAllocationExportData;
            // Read-uncommitted lets the procedure read rows that other transactions have not yet
            // committed; if anything throws before Commit, disposing the transaction rolls it
            // back.
            using (var tx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // List runs the procedure and materialises every row inside the transaction, so
                // the returned collection is still usable after it ends; column names must match
                // the property names for AliasToBean to fill them.
                itemAllocationExportData = Session.CreateSQLQuery(@"EXEC [dbo].[qryMMSAllocation_DailyExport] :entityId, :today ")
                    .SetInt64("entityId", entityId)
                    .SetDateTime("today", dateTime)
                                                .SetResultTransformer(
                                                    Transformers.AliasToBean<ItemAllocationExportData>())
                                                .List<ItemAllocationExportData>();
                tx.Commit();
            }
            return itemAllocationExportData;
        }
    }
}
