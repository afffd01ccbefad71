namespace Brinofen.BusinessObjects
{
    /// <summary>A class of inventory items (tbItemClass).</summary>
    public class ItemClass
    {
        public virtual long ItemClassID { get; set; }
        public virtual string Description { get; set; }
    }
}
