/*
 * Holds a modifier rule's execution order and active flag, the ModifierSalesItem it applies to and
 * its ModifierReplacement.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A modifier rule.</summary>
    public class ModifierRule
    {
        public virtual int Id { get; set; }
        public virtual int ExecutionOrder { get; set; }
        public virtual bool Active { get; set; }
        public virtual ModifierSalesItem ModifierSalesItem { get; set; }
        public virtual ModifierReplacement Replacement { get; set; }
    }
}
