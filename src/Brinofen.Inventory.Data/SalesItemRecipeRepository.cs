/*
 * Reads sales item recipe rows. One method runs a session query in a read-uncommitted transaction;
 * the other runs a stored procedure in a read-committed transaction to list the sales items whose
 * recipes use a given item as an ingredient.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brinofen.Common.Data;
using NHibernate;
using BusinessObjects = Brinofen.Inventory.BusinessObjects;
using Data = Brinofen.Inventory.Data;
using Interfaces = Brinofen.Inventory.Data.Interfaces;
using NHibernate.Linq;
using System.Data;

namespace Brinofen.Inventory.Data
{
	public class SalesItemRecipeRepository : BaseRepository<BusinessObjects.SalesItemRecipe, Int64>, Interfaces.ISalesItemRecipeRepository
	{
		public SalesItemRecipeRepository(ISession session) : base(session)
		{ }

		public IList<BusinessObjects.SalesItemRecipe> GetBySalesItemId(long salesItemId)
		{
			using (ITransaction transaction = this.Session.BeginTransaction(IsolationLevel.ReadUncommitted))
			{
				this.Session.Clear();

				// Return all recipes of the given sales item
				IList<BusinessObjects.SalesItemRecipe> recipes = this.Session.QueryOver<BusinessObjects.SalesItemRecipe>()
								.Where(x => x.SalesItemId == salesItemId)
								.List();
				transaction.Commit();
				return recipes;
			}
		}

        /// <summary>
        /// AddScalar maps the procedure's SalesItemId column to Int64, so List&lt;Int64&gt; returns
        /// plain ids rather than entities. The session is cleared first, as in the other readers.
        /// </summary>
        public IList<Int64> ListSalesItemIdsByItemIngredient( Int64 itemId )
        {
            using ( var transaction = Session.BeginTransaction( IsolationLevel.ReadCommitted ) )
            {
                Session.Clear();

                var salesItemIds = Session.CreateSQLQuery( "EXEC [dbo].[qryRENVATECSalesItemRecipe_ListSalesItemIdsByItemIngredient] @ItemId = :ItemId" )
                    .AddScalar( "SalesItemId", NHibernateUtil.Int64)
                    .SetParameter( "ItemId", itemId )
                    .List<Int64>();
                
                transaction.Commit();
                
                return salesItemIds;
            }
        }
	}
}
