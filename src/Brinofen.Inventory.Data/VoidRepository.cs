/*
 * Fetches void-order report rows for one entity and date range by executing a stored procedure and
 * mapping its columns onto VoidOrder objects.
 */
namespace Brinofen.Inventory.Data
{
    using Interfaces;
    using Brinofen.BusinessObjects;
    using NHibernate;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using NHibernate.Transform;
    using BusinessObjects;

    public class VoidRepository : IVoidRepository
    {

        public ISession Session { get; private set; }

        public VoidRepository(ISession session)
        {
            Session = session;
        }

        public List<VoidOrder> GetVoidOrders(long entityID, DateTime startDate, DateTime endDate)
        {
            // AliasToBean sets each VoidOrder property whose name matches a result column alias.
            // No transaction is opened and the session is not cleared.
            return Session.CreateSQLQuery("EXEC qryMMSReportData_J_Void @EntityID = :entityID, @StartDate = :startDate, @EndDate = :endDate")
                .SetParameter("entityID", entityID)
                .SetDateTime("startDate", startDate)
                .SetDateTime("endDate", endDate)
                .SetResultTransformer(Transformers.AliasToBean<VoidOrder>())
                .List<VoidOrder>().ToList();            
        }

    }
}
