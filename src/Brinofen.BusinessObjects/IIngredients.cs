namespace Brinofen.BusinessObjects
{
    /// <summary>A line of the ingredients of a sales item or item: a recipe line or a BOM line.</summary>
    public interface IIngredients
    {
        enum IngredientsType
        {
            Recipe,
            BillOfMaterial
        }
    }
}
