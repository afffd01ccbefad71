/*
 * Names a sales item department and gives it a numeric sort code.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A sales item department (tbSalesItemDept).</summary>
    public class SalesItemDept
    {
        public virtual long Id { get; set; }
        public virtual int SortCode { get; set; }
        public virtual string Name { get; set; }
    }
}
