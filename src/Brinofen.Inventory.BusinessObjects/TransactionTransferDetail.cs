namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An item line of a stock transfer (tbTransactionTransferDetail).</summary>
    public class TransactionTransferDetail
    {
        public virtual long Id { get; set; }
        public virtual TransactionTransfer Transfer { get; set; }
        public virtual Brinofen.BusinessObjects.Item Item { get; set; }
    }
}
