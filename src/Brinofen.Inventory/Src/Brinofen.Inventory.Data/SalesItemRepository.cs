/*
 * Reads sales items through the NHibernate session passed to the constructor, and makes two kinds
 * of change: a bulk waste flag on entity-sales-item rows and a sales item's cost-classification
 * link. Each public method opens its own transaction on that session and commits it before
 * returning. Most methods clear the session first. Clearing detaches every loaded entity and drops
 * unflushed changes, so the query results come fresh from the database. The drop-down query
 * returns partly filled SalesItem objects and turns them into an ID-to-label dictionary.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Brinofen.Common.Data;
using NHibernate.SqlCommand;
using NHibernate;
using Brinofen.Services.Interfaces;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate.Criterion.Lambda;
using NHibernate.Criterion;
using RENVATEC.Utilities;
using Brinofen.BusinessObjects;
using System.Data;

namespace Brinofen.Inventory.Data
{
    public class SalesItemRepository : BaseRepository<SalesItem, long>, ISalesItemRepository
    {

        public SalesItemRepository(ISession session)
            : base(session)
        {
        }

        public IList<SalesItem> ListAll()
        {
            using (ITransaction trans = Session.BeginTransaction())
            {
                this.Session.Clear();
                IList<SalesItem> result = this.Session.QueryOver<SalesItem>().List();
                trans.Commit();
                return result;
            }
        }

        public IList<SalesItem> GetSalesItemsFromIds(List<long> salesItemIds)
        {
            using (ITransaction trans = Session.BeginTransaction())
            {
                this.Session.Clear();
                // IsIn becomes an SQL IN clause. IDs with no matching row are simply absent from
                // the result, and the rows come back in database order, not in the order of the
                // input list.
                IList<SalesItem> result = this.Session.QueryOver<SalesItem>()
                    .WhereRestrictionOn(x => x.SalesItemID).IsIn(salesItemIds)
                    .List();
                trans.Commit();
                return result;
            }
        }

        public IDictionary<long, string> GetForDdlByEntityAndGroupAndBrand(long entityId, long groupId, int[] brandIds, bool activeItemsOnly, bool waste, bool showItemCode)
        {
            SalesItem salesItemAlias = null;
            EntitySalesItem entitySalesItemAlias = null;
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                this.Session.Clear();

                // JoinAlias is an inner join, so only items with an EntitySalesItem row for
                // entityId are returned. An item with no brand passes the brand filter whatever
                // brandIds holds.
                var list = this.Session.QueryOver<SalesItem>(() => salesItemAlias)
                    .JoinAlias(() => salesItemAlias.EntitySalesItems, () => entitySalesItemAlias)
                    .Where(x => x.BrandID == null || x.BrandID.IsIn(brandIds))
                    .And(() => entitySalesItemAlias.EntityId == entityId);
                // A groupId of zero or less adds no group filter.
                if (groupId > 0)
                {
                    list = list.And(() => salesItemAlias.GroupID == groupId);
                }
                // A null PLStatus or InUse counts as active, just as the value 1 does.
                if (activeItemsOnly)
                {
                    list = list.And(() => ((salesItemAlias.PLStatus == null
                                                || salesItemAlias.PLStatus == 1)
                                            && (entitySalesItemAlias.InUse == null || entitySalesItemAlias.InUse == 1)));
                }
                // When waste is false, no waste filter is added, so waste and non-waste rows both
                // come back.
                if (waste)
                {
                    list = list.And(() => entitySalesItemAlias.Waste == 1);
                }
                
                // AliasToBean fills only SalesItemID, ItemCode and Description on new SalesItem
                // objects. The sort by description runs in memory after the rows are fetched.
                IEnumerable<SalesItem> result = list
                    .SelectList(es => es.Select(x => x.SalesItemID).WithAlias(() => salesItemAlias.SalesItemID)
                        .Select(x => x.ItemCode).WithAlias(() => salesItemAlias.ItemCode)
                        .Select(x => x.Description).WithAlias(() => salesItemAlias.Description)
                     )
                    .TransformUsing(NHibernate.Transform.Transformers.AliasToBean<SalesItem>())
                    .List<SalesItem>().OrderBy(x => x.Description);

                trans.Commit();

                // ToDictionary throws if a SalesItemID appears twice in the joined rows. With
                // showItemCode, an item coded A12 and described Tea gets the label "A12: Tea".
                if (showItemCode)
                {
                    return result.ToDictionary(salesItem => salesItem.SalesItemID, salesItem => salesItem.ItemCode + ": " + salesItem.Description);
                }
                else
                {
                    return result.ToDictionary(salesItem => salesItem.SalesItemID, salesItem => salesItem.Description);
                }
            }
        }

        /// <summary>
        /// Runs the same query with labels built from the description alone.
        /// </summary>
        public IDictionary<long, string> GetForDdlByEntityAndGroupAndBrand(long entityId, long groupId, int[] brandIds, bool activeItemsOnly, bool waste)
        {
            return GetForDdlByEntityAndGroupAndBrand(entityId, groupId, brandIds, activeItemsOnly, waste, false);
        }

        /// <summary>
        /// Returns the items in the given sales category, sorted by item code ascending in the
        /// query itself.
        /// </summary>
        public IList<SalesItem> GetBySalesCategoryId(long? categoryId)
        {
            IList<SalesItem> result = null;
            using (ITransaction trans = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                this.Session.Clear();

                result = this.Session.QueryOver<SalesItem>().Where(x => x.SalesCategoryID == categoryId)
                                                            .OrderBy(x => x.ItemCode).Asc
                                                            .List();
                trans.Commit();
            }
            return result;
        }

        public void UpdateWaste()
        {
            using (ITransaction trans = Session.BeginTransaction())
            {
                // Plain SQL over the whole table, for every entity: each in-use row that is not a
                // sample and is not already waste gets Waste=1. It bypasses the session cache, so
                // objects already loaded keep their old values.
                this.Session.CreateSQLQuery("UPDATE tbEntitySalesItem set Waste=1 where InUse=1 and CanSample=0 and (Waste=0 or Waste is null)").ExecuteUpdate();
                trans.Commit();
            }
        }

        /// <summary>
        /// Sets, replaces or removes the cost-classification link for one sales item. An unknown id
        /// changes nothing, but the transaction still commits.
        /// </summary>
        public void ChangeProductCostClassification(long id, ProductCostClassification pcc)
        {
            using (ITransaction trans = Session.BeginTransaction())
            {
                this.Session.Clear();

                SalesItem salesItem = this.Session.QueryOver<SalesItem>().Where(x => x.SalesItemID == id).List().FirstOrDefault();
                if (salesItem != null)
                {
                    // A null pcc means removal: the link row is deleted and the reference is
                    // cleared, so the item no longer points at a deleted object.
                    if (pcc == null)
                    {
                        if (salesItem.SalesItemProductCostClassification != null)
                        {
                            Session.Delete(salesItem.SalesItemProductCostClassification);
                            salesItem.SalesItemProductCostClassification = null;
                        }
                    }
                    else
                    {
                        // With no link yet, a new one is created and pointed back at the item
                        // before the classification is assigned.
                        if (salesItem.SalesItemProductCostClassification == null)
                        {
                            salesItem.SalesItemProductCostClassification = new SalesItemProductCostClassification();
                            salesItem.SalesItemProductCostClassification.SalesItem = salesItem;
                        }
                        salesItem.SalesItemProductCostClassification.ProductCostClassification = pcc;
                    }
                    // The changes reach the database when the commit flushes the session.
                    this.Session.Save(salesItem);
                }
                trans.Commit();
            }
        }
    }
}
