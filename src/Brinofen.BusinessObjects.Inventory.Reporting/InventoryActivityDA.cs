namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>A row of the inventory activity data of a DA (qryMMSInventoryActivity_DA).</summary>
    public class InventoryActivityDA
    {
    }
}
