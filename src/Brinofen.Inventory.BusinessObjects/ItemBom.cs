/*
 * Holds a BOM line's id, its optional zone id and the Item it refers to, as virtual properties.
 */
using Brinofen.BusinessObjects;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A BOM line (tbItemBOM).</summary>
    public class ItemBom
    {
        public virtual int Id { get; set; }
        public virtual int? ZoneId { get; set; }
        public virtual Item BomItem { get; set; }
    }
}
