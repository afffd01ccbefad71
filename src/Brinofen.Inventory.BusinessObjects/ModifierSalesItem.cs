namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The sales item a modifier rule applies to.</summary>
    public class ModifierSalesItem
    {
        public virtual long Id { get; set; }
    }
}
