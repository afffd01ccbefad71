using Brinofen.BusinessObjects;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The replacement item of a modifier rule.</summary>
    public class ModifierReplacement
    {
        public virtual int Id { get; set; }
        public virtual Item Item { get; set; }
        public virtual int ModifierRuleID { get; set; }
    }
}
