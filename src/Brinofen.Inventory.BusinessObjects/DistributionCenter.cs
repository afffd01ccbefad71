/*
 * Holds a distribution center's integer id and name as virtual properties.
 */
namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A distribution center.</summary>
    public class DistributionCenter
    {
        public virtual int Id { get; set; }
        public virtual string DistributionCenterName { get; set; }
    }
}
