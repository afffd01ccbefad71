/*
 * Calls Read until it returns false, adding one DailyFinancial per row; the reader is not closed
 * here.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.BusinessObjects.Reporting
{
    /// <summary>Daily financial amounts by description.</summary>
    public class DailyFinancialList : List<DailyFinancial>
    {
        public DailyFinancialList(IDataReader reader)
        {
            while (reader.Read())
                Add(new DailyFinancial(reader));
        }
    }
}
