namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A bulk prep item maintenance record.</summary>
    public class BulkPrepItemMaintanence
    {
        public virtual long Id { get; set; }
        public virtual long EntityId { get; set; }
    }
}
