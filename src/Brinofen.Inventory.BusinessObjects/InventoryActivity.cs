/*
 * Holds one item's activity quantities at an entity: purchases, transfers in and out, sales, waste
 * and closing stock. All are non-nullable doubles, so unset values are 0, and the row carries no
 * money values.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A row of fn_InventoryActivity_GetInventoryData_BRARITIA.</summary>
    public class InventoryActivity
    {
        public virtual int Id { get; set; }
        public virtual long EntityID { get; set; }
        public virtual long ItemID { get; set; }
        public virtual double PurchaseQty { get; set; }
        public virtual double TransferInQty { get; set; }
        public virtual double TransferOutQty { get; set; }
        public virtual double SalesQty { get; set; }
        public virtual double WasteQty { get; set; }
        public virtual double ClosingStockQty { get; set; }
    }
}
