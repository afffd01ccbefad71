/*
 * Holds a product cost classification's id and name as virtual properties.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A product cost classification (tbProductCostClassification).</summary>
    public class ProductCostClassification
    {
        public virtual long ProductCostClassificationID { get; set; }
        public virtual string Name { get; set; }
    }
}
