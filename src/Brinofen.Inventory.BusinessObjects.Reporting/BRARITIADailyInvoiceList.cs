using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>Rows of the BRARITIA daily invoices export; the caller has read the first row.</summary>
    public class BRARITIADailyInvoiceList : List<BRARITIADailyInvoice>
    {
        public BRARITIADailyInvoiceList(IDataReader reader)
        {
            do
            {
                Add(new BRARITIADailyInvoice(reader));
            }
            while (reader.Read());
        }
    }
}
