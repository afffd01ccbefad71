/*
 * Looks up and deletes ProductCostClassification records through the repository's session. Every
 * method first clears the session, so its query reads rows from the database rather than instances
 * the session already holds. Each method then commits its own read-committed transaction.
 */
using Brinofen.Common.Data;
using Brinofen.Common.Data.Impl;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using System.Data;
using System.Linq;

namespace Brinofen.Inventory.Data
{
    public class ProductCostClassificationRepository : BaseRepository<ProductCostClassification, long>,
        IProductCostClassificationRepository
    {
        public ProductCostClassificationRepository(ISession session) : base(session)
        {
        }

        public void DeleteByID(long id)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                // Clearing discards any changes still pending in the shared session, so work a
                // caller has not yet flushed is lost.
                Session.Clear();
                // A missing id is not an error: nothing is deleted and the transaction still
                // commits.
                var record = Session.QueryOver<ProductCostClassification>().Where(x => x.ProductCostClassificationID == id).SingleOrDefault();
                if (record != null)
                {
                    Session.Delete(record);
                }
                transaction.Commit();
            }
        }

        /// <summary>
        /// The name is matched by equality in the query, so whether case matters follows the
        /// database's comparison rules.
        /// </summary>
        public bool DoesNameExists(string name)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();
                var list = Session.QueryOver<ProductCostClassification>()
                    .Where(x => x.Name == name)
                    .List();
                transaction.Commit();

                return list.Any();
            }
        }

        public ProductCostClassification GetByName(string name)
        {
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();
                var list = Session.QueryOver<ProductCostClassification>()
                    .Where(x => x.Name == name)
                    .List();
                transaction.Commit();

                // When several records share the name, the first one in the returned list is
                // taken.
                return list.FirstOrDefault();
            }
        }

        public System.Collections.Generic.IEnumerable<ProductCostClassification> GetAll()
        {
            using(var transaction = Session.BeginTransaction(IsolationLevel.ReadCommitted))
            {
                Session.Clear();
                // Sorting by Name happens in memory, after the full list has been loaded.
                var all = Session.QueryOver<ProductCostClassification>().List().OrderBy(x => x.Name);
                transaction.Commit();
                return all;
            }
        }
    }
}
