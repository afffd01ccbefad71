namespace Brinofen.BusinessObjects
{
    /// <summary>A vendor's code for an item at an entity (tbVendorEntityItem).</summary>
    public class VendorEntityItem
    {
        public virtual long VendorEntityItemID { get; set; }
        public virtual long EntityID { get; set; }
        public virtual long VendorID { get; set; }
        public virtual long ItemID { get; set; }
        public virtual string VendorCode { get; set; }
    }
}
