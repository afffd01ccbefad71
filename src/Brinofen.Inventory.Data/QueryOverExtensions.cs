#region

using System.Collections.Generic;
using System.Linq;
using NHibernate;
using NHibernate.SqlCommand;
using NHibernate.Transform;

#endregion

namespace Brinofen.Inventory.Data
{
    public static class QueryOverExtensions
    {
        /// <summary>
        ///     Performs a query into the database using the result transformer to put the data into a POCO list
        /// </summary>
        /// <typeparam name="TRes">the resulting list's type</typeparam>
        /// <param name="qry">the NHibernate query</param>
        /// <param name="resultByExample">a base list to determine column structure</param>
        /// <returns>a list of the query's result into the given POCO list</returns>
        public static IList<TRes> ListAs<TRes>(this IQueryOver qry, TRes resultByExample)
        {
            // The first reflected constructor is used. TRes should have one public constructor
            // whose parameters match the projected columns in order. resultByExample only lets
            // TRes be inferred, for example for anonymous types.
            var constructor = typeof (TRes).GetConstructors().First();
            return qry.UnderlyingCriteria.SetResultTransformer(new AliasToBeanConstructorResultTransformer(constructor))
                .List<TRes>();
        }
    }
}
