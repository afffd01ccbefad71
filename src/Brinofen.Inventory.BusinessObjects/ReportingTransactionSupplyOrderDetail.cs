/*
 * Carries the cost of one invoice line, paired with its item's cost classification.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A supply-order invoice line for reporting (tbTransactionSupplyOrderDetail).</summary>
    public class ReportingTransactionSupplyOrderDetail
    {
        public virtual long Id { get; set; }
        public virtual decimal TotalCost { get; set; }
        /// <summary>
        /// Null until assigned; nothing here creates it.
        /// </summary>
        public virtual ItemProductCostClassification ItemCostClassification { get; set; }
    }
}
