/*
 * Adds the current row before calling Read, so the caller must have read the first row; the reader
 * is left open.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>BOM use totals per item.</summary>
    public class BOMUseList : List<BOMUse>
    {
        public BOMUseList(IDataReader reader)
        {
            do
            {
                Add(new BOMUse(reader));
            }
            while (reader.Read());
        }
    }
}
