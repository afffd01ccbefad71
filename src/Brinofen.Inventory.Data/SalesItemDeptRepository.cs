/*
 * Reads sales item departments for listing. GetAllDept clears the shared session so the query
 * reloads rows from the database, then returns every department ordered by SortCode and then by
 * Name.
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

#endregion

namespace Brinofen.Inventory.Data
{
    
    public class SalesItemDeptRepository : BaseRepository<SalesItemDept, Int64>, ISalesItemDeptRepository
    {

        public SalesItemDeptRepository(ISession session)
            : base(session)
        {
        }

        public IList<SalesItemDept> GetAllDept()
        {
            IList<SalesItemDept> _deptList = null;
            using (var _tx = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                // Clearing also discards any changes not yet flushed in the shared session.
                Session.Clear();

                _deptList = Session.QueryOver<SalesItemDept>().OrderBy(x => x.SortCode).Asc.ThenBy(x => x.Name).Asc.List();
                _tx.Commit();
            }
            return _deptList;
        }

    }
}
