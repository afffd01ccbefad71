/*
 * Reads SalesItemRecipe rows for a sales item, and the ids of sales items that use a given item as
 * an ingredient.
 */
using System;
using System.Collections.Generic;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ISalesItemRecipeRepository
    {
        IList<Brinofen.Inventory.BusinessObjects.SalesItemRecipe> GetBySalesItemId(long salesItemId);
        IList<Int64> ListSalesItemIdsByItemIngredient(Int64 itemId);
    }
}
