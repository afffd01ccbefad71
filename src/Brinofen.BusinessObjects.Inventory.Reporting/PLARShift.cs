namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>A row of the PLAR shift report.</summary>
    public class PLARShift
    {
    }
}
