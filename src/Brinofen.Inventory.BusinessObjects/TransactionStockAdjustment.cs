/*
 * Records a stock adjustment of an entity item on a business day, with its adjust type kept as
 * text.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A stock adjustment of an entity item (tbTransactionStockAdjust).</summary>
    public class TransactionStockAdjustment
    {
        public virtual long Id { get; set; }
        public virtual long EntityID { get; set; }
        public virtual DateTime BusinessDay { get; set; }
        public virtual string StockAdjustType { get; set; }
        /// <summary>
        /// Null until set; no constructor creates it.
        /// </summary>
        public virtual Brinofen.BusinessObjects.EntityItem EntityItem { get; set; }
    }
}
