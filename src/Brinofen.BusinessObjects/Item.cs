/*
 * Holds an inventory item, built empty or from the current reader row by reading three columns by
 * name.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects
{
    /// <summary>An inventory item (tbItem).</summary>
    public class Item
    {
        public Item()
        {
        }

        public Item(IDataReader reader, bool flag)
        {
            // A missing or NULL column leaves 0 here and false below, since these properties are
            // not nullable.
            ItemID = DataHelper.TryGetValueFromReader<long>(reader, "ItemID");
            IncludeInForecast = DataHelper.TryGetValueFromReader<bool>(reader, "IncludeInForecast");
            ItemType = DataHelper.TryGetValueFromReader<string>(reader, "ItemType");
        }

        public virtual long ItemID { get; set; }
        public virtual bool IncludeInForecast { get; set; }
        public virtual string ItemType { get; set; }
        public virtual ItemGroup ItemGroup { get; set; }
        public virtual ItemSubGroup ItemSubGroup { get; set; }
    }
}
