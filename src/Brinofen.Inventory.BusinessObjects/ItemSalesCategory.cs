/*
 * Holds a sales category's id, name and sort code, and the id of its sales item department.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A sales category of items.</summary>
    public class ItemSalesCategory
    {
        public virtual long Id { get; set; }
        public virtual long SalesItemDeptID { get; set; }
        public virtual int SortCode { get; set; }
        public virtual string Name { get; set; }
    }
}
