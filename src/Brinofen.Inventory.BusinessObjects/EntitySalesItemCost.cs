/*
 * Holds a dated sales cost of one sales item at one entity together with a short cost type code.
 * It is built empty or from the current reader row, which EntitySalesItemCostList supplies once
 * per row.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>A sales cost of a sales item at an entity.</summary>
    public class EntitySalesItemCost
    {
        public EntitySalesItemCost()
        {
        }

        public EntitySalesItemCost(IDataReader reader)
        {
            EntitySalesItemCostID = DataHelper.TryGetValueFromReader<long?>(reader, "EntitySalesItemCostID");
            EntityID = DataHelper.TryGetValueFromReader<long?>(reader, "EntityID");
            SalesItemID = DataHelper.TryGetValueFromReader<long?>(reader, "SalesItemID");
            CostChangeDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "CostChangeDate");
            SalesCost = DataHelper.TryGetValueFromReader<decimal?>(reader, "SalesCost");
            // CostType is the only column read as short?; its generic argument must stay in step
            // with the property type if either changes.
            CostType = DataHelper.TryGetValueFromReader<short?>(reader, "CostType");
        }

        public long? EntitySalesItemCostID { get; set; }
        public long? EntityID { get; set; }
        public long? SalesItemID { get; set; }
        public DateTime? CostChangeDate { get; set; }
        public decimal? SalesCost { get; set; }
        public short? CostType { get; set; }
    }
}
