using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>A row of the BRARITIA daily invoices export.</summary>
    public class BRARITIADailyInvoice
    {
        public BRARITIADailyInvoice(IDataReader reader)
        {
        }
    }
}
