/*
 * Reads one description and its amount from the reader's current row without advancing it; Amount
 * is decimal? and so can hold no value.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects.Reporting
{
    /// <summary>An amount of the daily financials by description.</summary>
    public class DailyFinancial
    {
        public DailyFinancial(IDataReader reader)
        {
            Description = DataHelper.TryGetValueFromReader<string>(reader, "Description");
            Amount = DataHelper.TryGetValueFromReader<decimal?>(reader, "Amount");
        }

        public string Description { get; set; }
        public decimal? Amount { get; set; }
    }
}
