/*
 * Reads SalesItem records by an id list, by a nullable category id, or in full.
 * GetForDdlByEntityAndGroupAndBrand returns a long-to-string dictionary filtered by entity, group,
 * brand ids, active state and waste, and its two overloads differ only by showItemCode.
 * UpdateWaste and ChangeProductCostClassification are the write operations.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ISalesItemRepository
    {
        IList<SalesItem> ListAll();
        IList<SalesItem> GetSalesItemsFromIds(List<long> salesItemIds);
        IDictionary<long, string> GetForDdlByEntityAndGroupAndBrand(long entityId, long groupId, int[] brandIds, bool activeItemsOnly, bool waste, bool showItemCode);
        IDictionary<long, string> GetForDdlByEntityAndGroupAndBrand(long entityId, long groupId, int[] brandIds, bool activeItemsOnly, bool waste);
        IList<SalesItem> GetBySalesCategoryId(long? categoryId);
        void UpdateWaste();
        void ChangeProductCostClassification(long id, ProductCostClassification pcc);
    }
}
