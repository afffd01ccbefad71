using System.Data;

namespace Brinofen.Inventory.BusinessObjects.Export
{
    /// <summary>A row of the inventory entity item attributes export.</summary>
    public class InventoryEntityItemExport
    {
        public InventoryEntityItemExport(IDataReader reader)
        {
        }
    }
}
