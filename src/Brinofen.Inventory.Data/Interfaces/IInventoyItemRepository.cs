/*
 * Changes the ProductCostClassification of one inventory item, given its id.
 */
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IInventoyItemRepository
    {
        void ChangeProductCostClassification(long itemID, ProductCostClassification pcc);
    }
}
