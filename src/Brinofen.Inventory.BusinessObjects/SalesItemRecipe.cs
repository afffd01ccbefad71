namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>One recipe line of a sales item (tbSalesItemRecipe).</summary>
    public class SalesItemRecipe
    {
        public virtual long Id { get; set; }
        public virtual long SalesItemId { get; set; }
    }
}
