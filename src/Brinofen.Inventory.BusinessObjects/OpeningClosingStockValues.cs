/*
 * Holds, per item, the adjusted opening and closing stock values and the purchase and transfer
 * values between them, all nullable decimals so any of them may be unset.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Opening and closing stock values of an item.</summary>
    public class OpeningClosingStockValues
    {
        public long ItemID { get; set; }
        public decimal? TotalOpeningAdjustedStockValue { get; set; }
        public decimal? PurchaseValue { get; set; }
        public decimal? TransferInValue { get; set; }
        public decimal? TransferOutValue { get; set; }
        public decimal? TotalClosingAdjustedStockValue { get; set; }
    }
}
