using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects.InventoryMovement
{
    /// <summary>A recipe line of a sales item, read from a reader.</summary>
    public class SalesItemRecipe : Brinofen.BusinessObjects.IIngredients
    {
        public SalesItemRecipe(IDataReader reader, bool flag)
        {
            SalesItemID = DataHelper.TryGetValueFromReader<long>(reader, "SalesItemID");
        }

        public long SalesItemID { get; set; }
    }
}
