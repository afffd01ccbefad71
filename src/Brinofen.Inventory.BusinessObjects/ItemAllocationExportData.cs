namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A row of qryMMSAllocation_DailyExport.</summary>
    public class ItemAllocationExportData
    {
    }
}
