namespace Brinofen.BusinessObjects
{
    /// <summary>An inventory item (tbItem).</summary>
    public class Item
    {
        public virtual long ItemID { get; set; }
        public virtual bool IncludeInForecast { get; set; }
    }
}
