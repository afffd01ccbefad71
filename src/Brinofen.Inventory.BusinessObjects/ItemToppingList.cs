/*
 * Calls Read before each row, builds one ItemTopping per row, and disposes the reader afterwards,
 * even when mapping throws.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Toppings of a break set.</summary>
    public class ItemToppingList : List<ItemTopping>
    {
        public ItemToppingList(IDataReader reader)
        {
            using (reader)
            {
                while (reader.Read())
                    Add(new ItemTopping(reader));
            }
        }
    }
}
