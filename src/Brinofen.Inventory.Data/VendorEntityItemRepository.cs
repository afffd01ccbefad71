/*
 * Loads VendorEntityItem records and runs the qryMMSVendorEntityItem_ClearMinMax stored procedure.
 * Each call clears the session and runs inside its own committed transaction. The Pluggable
 * attribute registers the class with StructureMap under the name IVendorEntityItemRepository.
 */
namespace Brinofen.Inventory.Data
{
    using Brinofen.BusinessObjects;
    using Common.Data;
    using Data.Interfaces;
    using NHibernate;
    using NHibernate.Linq;
    using System.Data;
    using System.Linq;
    using StructureMap;

    /// <summary>
    /// This class contains method(s) to perform data access functionality
    /// w.r.t. VendorEntityItem entity using NHibernate.
    /// </summary>
    [Pluggable("IVendorEntityItemRepository")]
    public class VendorEntityItemRepository : BaseRepository<VendorEntityItem, int>, IVendorEntityItemRepository
    {
        public VendorEntityItemRepository(ISession session)
            : base(session)
        {
        }


        public Brinofen.BusinessObjects.VendorEntityItem Get(long vendorEntityItemId)
        {
            VendorEntityItem vendorEntityItm;
            using (ITransaction transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // Clearing detaches instances loaded earlier, so the query returns a fresh copy
                // from the database.
                Session.Clear();
                // SingleOrDefault returns null when no row matches and throws if more than one row
                // does.
                vendorEntityItm = Session.QueryOver<VendorEntityItem>().Where(x => x.VendorEntityItemID == vendorEntityItemId).SingleOrDefault();
                transaction.Commit();
            }
            return vendorEntityItm;
        }

        public Brinofen.BusinessObjects.VendorEntityItem Get(long entityID, long vendorID, string vendorCode, long itemID)
        {
            VendorEntityItem vendorEntityItem;
            using (ITransaction transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                Session.Clear();
                // Together the four fields select one row; a second match makes SingleOrDefault
                // throw rather than pick one.
                vendorEntityItem =
                    Session.QueryOver<VendorEntityItem>()
                        .Where(x => x.EntityID == entityID)
                        .And(x => x.VendorID == vendorID)
                        .And(x => x.VendorCode == vendorCode)
                        .And(x => x.ItemID == itemID)
                        .SingleOrDefault();
                transaction.Commit();
            }
            return vendorEntityItem;
        }

        public string ClearVendorEntityItemMinMax()
        {
            // This default is returned when the procedure's result is null.
            string ret = "0";

            using (ITransaction transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();

                // UniqueResult reads the first column of the single row returned, and more than
                // one row raises an exception.
                var result = Session.CreateSQLQuery("EXEC qryMMSVendorEntityItem_ClearMinMax").UniqueResult();
                if (result != null)
                {
                    ret = result.ToString();
                }

                transaction.Commit();
            }

            return ret;
        }
    }
}
