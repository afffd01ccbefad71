/*
 * Sets or removes the product cost classification attached to an inventory item. The item is
 * loaded by ItemID. The classification lives in a separate link object that is deleted, created or
 * updated to match the argument. The item is saved and the transaction committed.
 */
namespace Brinofen.Inventory.Data
{
    using System.Linq;
    using System.Data;

    using Brinofen.Inventory.BusinessObjects;
    using Brinofen.Inventory.Data.Interfaces;
    using Brinofen.Common.Data;

    using NHibernate;

    public class InventoyItemRepository : BaseRepository<InventoryItem, long>, IInventoyItemRepository
    {
        #region Constructor

        public InventoyItemRepository(ISession session)
            :
                base(session)
        {
        }

        #endregion

        #region IInventoyItemRepository Members

        /// <summary>
        /// A null pcc means "no classification": the link row is deleted if present. Otherwise the
        /// link is created when missing and pointed at pcc.
        /// </summary>
        public void ChangeProductCostClassification(long itemID, ProductCostClassification pcc)
        {
            // The transaction uses the default isolation level, unlike the read methods, because
            // this method writes.
            using (var ctx = Session.BeginTransaction())
            {
                Session.Clear();

                // Matches on ItemID and takes the first result, so an unknown id changes nothing
                // but still commits.
                var ii = Session.QueryOver<InventoryItem>()
                    .Where(x => x.ItemID == itemID)
                    .List().FirstOrDefault();

                if (ii != null)
                {
                    if (pcc == null)
                    {
                        if (ii.InventoryItemProductCostClassification != null)
                        {
                            Session.Delete(ii.InventoryItemProductCostClassification);
                            // The reference is cleared after the delete so the saved item no
                            // longer points at the removed link.
                            ii.InventoryItemProductCostClassification = null;
                        }
                    }
                    else
                    {
                        if (ii.InventoryItemProductCostClassification == null)
                        {
                            ii.InventoryItemProductCostClassification = new InventoryItemProductCostClassification();
                            // The back reference ties the new link to this item before it is saved
                            // with it.
                            ii.InventoryItemProductCostClassification.InventoryItem = ii;
                        }

                        ii.InventoryItemProductCostClassification.ProductCostClassification = pcc;
                    }

                    Session.Save(ii);
                }

                ctx.Commit();
            }
        }

        #endregion
    }
}
