using System.Collections.Generic;

namespace Brinofen.BusinessObjects.InventoryMovement
{
    /// <summary>The cached ingredient lines of a sales item (recipe) or of an item (bill of material).</summary>
    public class IngredientsCache
    {
        public IngredientsCache(bool flag, List<Brinofen.BusinessObjects.IIngredients> ingredients, Brinofen.BusinessObjects.IIngredients.IngredientsType type)
        {
            Ingredients = ingredients;
            IngredientsType = type;
        }

        public List<Brinofen.BusinessObjects.IIngredients> Ingredients { get; set; }
        public Brinofen.BusinessObjects.IIngredients.IngredientsType IngredientsType { get; set; }
    }
}
