namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A row of fn_InventoryActivity_GetInventoryData_BRARITIA.</summary>
    public class InventoryActivity
    {
        public virtual int Id { get; set; }
    }
}
