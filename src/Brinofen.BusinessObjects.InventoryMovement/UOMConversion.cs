/*
 * Reads one unit conversion from the reader's current row without advancing it: the source and
 * target unit keys as plain longs and the conversion rate as a nullable double, so the rate may
 * hold no value.
 */
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.BusinessObjects.InventoryMovement
{
    /// <summary>A unit-of-measure conversion, read from a reader.</summary>
    public class UOMConversion
    {
        public UOMConversion(IDataReader reader, bool flag)
        {
            FromUnit = DataHelper.TryGetValueFromReader<long>(reader, "FromUnit");
            ToUnit = DataHelper.TryGetValueFromReader<long>(reader, "ToUnit");
            ConversionRate = DataHelper.TryGetValueFromReader<double?>(reader, "ConversionRate");
        }

        public long FromUnit { get; set; }
        public long ToUnit { get; set; }
        public double? ConversionRate { get; set; }
    }
}
