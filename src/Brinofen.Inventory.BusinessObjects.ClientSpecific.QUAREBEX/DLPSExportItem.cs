/*
 * Holds one exported DLPS display item for an entity and business date, with settable properties
 * only.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects.ClientSpecific.QUAREBEX
{
    /// <summary>A DLPS display item as exported.</summary>
    public class DLPSExportItem
    {
        public virtual long Id { get; set; }
        public virtual long EntityId { get; set; }
        public virtual DateTime BusinessDate { get; set; }
        public virtual short DisplayItemType { get; set; }
    }
}
