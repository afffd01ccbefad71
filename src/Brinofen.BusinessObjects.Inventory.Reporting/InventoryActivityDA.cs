/*
 * Holds one row of inventory activity per item: the item's code, description and group, alongside
 * purchase, transfer-in, transfer-out, sales and waste quantities and the closing stock, all as
 * doubles.
 */
namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>A row of the inventory activity data of a DA (qryMMSInventoryActivity_DA).</summary>
    public class InventoryActivityDA
    {
        public long ItemID { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public string ItemGroup { get; set; }
        public double PurchaseQty { get; set; }
        public double TransferInQty { get; set; }
        public double TransferOutQty { get; set; }
        public double SalesQty { get; set; }
        public double WasteQty { get; set; }
        public double ClosingStockQty { get; set; }
    }
}
