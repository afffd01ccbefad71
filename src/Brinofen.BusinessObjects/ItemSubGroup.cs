namespace Brinofen.BusinessObjects
{
    /// <summary>A sub-group of inventory items (tbItemSubGroup).</summary>
    public class ItemSubGroup
    {
        public virtual long ItemSubGroupID { get; set; }
    }
}
