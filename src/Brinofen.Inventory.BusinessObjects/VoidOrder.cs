namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A row of the void orders report.</summary>
    public class VoidOrder
    {
    }
}
