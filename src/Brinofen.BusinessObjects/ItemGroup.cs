namespace Brinofen.BusinessObjects
{
    /// <summary>A group of inventory items (tbItemGroup).</summary>
    public class ItemGroup
    {
        public virtual long ItemGroupID { get; set; }
    }
}
