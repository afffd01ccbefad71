/*
 * Maps one data reader row into an item's dispatch value and count and, like BOMMake, implements
 * IDailyStockAdjust; unlike BOMMake it reads no entity id, and its count is a double taken from
 * the DispatchCount column.
 */
using System.Data;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects.Interfaces;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>Dispatch count and value of an item.</summary>
    public class Dispatch : IDailyStockAdjust
    {
        public Dispatch(IDataReader reader)
        {
            ItemID = DataHelper.TryGetValueFromReader<long?>(reader, "ItemID");
            DispatchValue = DataHelper.TryGetValueFromReader<decimal?>(reader, "DispatchValue");
            DispatchCount = DataHelper.TryGetValueFromReader<double?>(reader, "DispatchCount");
        }

        public long? ItemID { get; set; }
        public decimal? DispatchValue { get; set; }
        public double? DispatchCount { get; set; }
    }
}
