/*
 * Drains a reader into a list, one StockCountHistoryByApplyDate per row, calling Read until it
 * returns false; the reader is not closed here.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>Stock count history rows by apply date.</summary>
    public class StockCountHistoryByApplyDateList : List<StockCountHistoryByApplyDate>
    {
        public StockCountHistoryByApplyDateList(IDataReader reader)
        {
            while (reader.Read())
                Add(new StockCountHistoryByApplyDate(reader));
        }
    }
}
