namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An item class line of a sales transaction (tbTransactionItemClass).</summary>
    public class TransactionItemClass
    {
        public virtual int Id { get; set; }
        public virtual long TransactionSalesItemID { get; set; }
    }
}
