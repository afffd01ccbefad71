/*
 * Adds the current row before calling Read, so the caller must have read the first row; the reader
 * is left open for the caller.
 */
using System.Collections.Generic;
using System.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Internal use totals per item.</summary>
    public class InternalUseList : List<InternalUse>
    {
        public InternalUseList(IDataReader reader)
        {
            do
            {
                Add(new InternalUse(reader));
            }
            while (reader.Read());
        }
    }
}
