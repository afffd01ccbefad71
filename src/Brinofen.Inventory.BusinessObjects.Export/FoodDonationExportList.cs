using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>Rows of the food donations export; reads every row, then closes the reader.</summary>
    public class FoodDonationExportList : List<FoodDonationExport>
    {
        public FoodDonationExportList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new FoodDonationExport(reader));
            }
        }
    }
}
