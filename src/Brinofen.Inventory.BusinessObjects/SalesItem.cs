/*
 * Describes a sales item with its optional brand, group, status and category keys, its per-entity
 * rows and its cost classification.
 */
using System.Collections.Generic;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A sales item (tbSalesItem).</summary>
    public class SalesItem
    {
        public virtual long SalesItemID { get; set; }
        public virtual string ItemCode { get; set; }
        public virtual string Description { get; set; }
        /// <summary>
        /// BrandID is int? while GroupID and SalesCategoryID are long?, so match these widths when
        /// comparing or joining keys.
        /// </summary>
        public virtual int? BrandID { get; set; }
        public virtual long? GroupID { get; set; }
        public virtual int? PLStatus { get; set; }
        public virtual long? SalesCategoryID { get; set; }
        /// <summary>
        /// Neither this collection nor the classification below is created here; both stay null
        /// until set.
        /// </summary>
        public virtual IList<EntitySalesItem> EntitySalesItems { get; set; }
        public virtual SalesItemProductCostClassification SalesItemProductCostClassification { get; set; }
    }
}
