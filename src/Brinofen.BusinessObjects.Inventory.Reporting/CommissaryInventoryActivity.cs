namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>A row of the commissary inventory activity report (qryMMSReportData_InventoryActivityCommissary).</summary>
    public class CommissaryInventoryActivity
    {
    }
}
