using System.Collections.Generic;

namespace Brinofen.BusinessObjects.InventoryMovement
{
    /// <summary>The cached ingredient lines of a sales item (recipe) or of an item (bill of material).</summary>
    public class IngredientsCache
    {
        public IngredientsCache(bool flag, List<Brinofen.BusinessObjects.IIngredients> ingredients, Brinofen.BusinessObjects.IIngredients.IngredientsType type)
        {
        }
    }
}
