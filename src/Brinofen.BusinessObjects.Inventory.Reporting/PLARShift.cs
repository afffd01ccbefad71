/*
 * Carries one item's line of shift figures: bill-of-material make and use quantities, dispatch
 * quantity with its decimal value, waste and closing stock.
 */
namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>A row of the PLAR shift report.</summary>
    public class PLARShift
    {
        public long ItemID { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public double BOMMakeQty { get; set; }
        public double BOMUseQty { get; set; }
        public double DispatchQty { get; set; }
        public decimal DispatchValue { get; set; }
        public double WasteQty { get; set; }
        public double ClosingStockQty { get; set; }
    }
}
