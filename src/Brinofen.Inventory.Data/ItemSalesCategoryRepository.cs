/*
 * Lists the sales categories belonging to one sales item department. It clears the session and
 * reads within a ReadUncommitted transaction.
 */
namespace Brinofen.Inventory.Data
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;

    using Brinofen.Inventory.BusinessObjects;
    using Brinofen.Inventory.Data.Interfaces;
    using Brinofen.Common.Data;

    using NHibernate;

    public class ItemSalesCategoryRepository : BaseRepository<ItemSalesCategory, long>, IItemSalesCategoryRepository
    {
        public ItemSalesCategoryRepository(ISession session) : base(session)
        {
        }

        public IList<ItemSalesCategory> GetBySalesItemDeptId(long departmentId)
        {
            IList<ItemSalesCategory> itemSalesCategories = null;

            using (var ctx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();

                // Orders by SortCode, with Name breaking ties. For example, categories (2,"Beef"),
                // (1,"Veg") and (1,"Dairy") come back as Dairy, Veg, Beef.
                itemSalesCategories = Session.QueryOver<ItemSalesCategory>()
                                            .Where(x => x.SalesItemDeptID == departmentId)
                                            .OrderBy(x => x.SortCode).Asc.ThenBy(x => x.Name).Asc
                                            .List();
                ctx.Commit();
            }

            return itemSalesCategories;
        }
    }
}
