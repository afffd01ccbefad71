namespace Brinofen.BusinessObjects.Inventory.Reporting
{
    /// <summary>A row of the PLAR four-wall report.</summary>
    public class PLARFourWall
    {
    }
}
