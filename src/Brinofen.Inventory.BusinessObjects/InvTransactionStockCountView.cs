namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A stock count location of an entity.</summary>
    public class InvTransactionStockCountView
    {
        public string StockCountName { get; set; }
        public long StockCountLocationID { get; set; }
        public long EntityID { get; set; }
    }
}
