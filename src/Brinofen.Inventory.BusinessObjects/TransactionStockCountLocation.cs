namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A row of the POS open/close and stock count times report.</summary>
    public class TransactionStockCountLocation
    {
    }
}
