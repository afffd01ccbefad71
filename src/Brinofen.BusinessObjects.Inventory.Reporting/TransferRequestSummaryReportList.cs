/*
 * Calls Read until it returns false, adding one TransferRequestSummaryReport per row; it does not
 * close the reader.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>Rows of a transfer summary report.</summary>
    public class TransferRequestSummaryReportList : List<TransferRequestSummaryReport>
    {
        public TransferRequestSummaryReportList(IDataReader reader)
        {
            while (reader.Read())
                Add(new TransferRequestSummaryReport(reader));
        }
    }
}
