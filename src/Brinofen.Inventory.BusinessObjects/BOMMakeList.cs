/*
 * Adds the current row before calling Read, so the caller must have read the first row; the reader
 * is left open.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>BOM make totals per item.</summary>
    public class BOMMakeList : List<BOMMake>
    {
        public BOMMakeList(IDataReader reader)
        {
            do
            {
                Add(new BOMMake(reader));
            }
            while (reader.Read());
        }
    }
}
