using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>A row of the food donations export.</summary>
    public class FoodDonationExport
    {
        public FoodDonationExport(IDataReader reader)
        {
        }
    }
}
