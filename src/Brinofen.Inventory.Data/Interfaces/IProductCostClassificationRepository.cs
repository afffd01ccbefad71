/*
 * Manages ProductCostClassification records: delete by id, check for and fetch by name, and
 * GetAll.
 */
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IProductCostClassificationRepository
    {
        void DeleteByID(long id);
        bool DoesNameExists(string name);
        ProductCostClassification GetByName(string name);
        IEnumerable<ProductCostClassification> GetAll();
    }
}
