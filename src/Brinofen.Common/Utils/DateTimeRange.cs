using System;

namespace Brinofen.Common.Utils
{
    /// <summary>A range of date-times from Start to End.</summary>
    public class DateTimeRange
    {
        public DateTimeRange(DateTime start, DateTime end)
        {
            Start = start;
            End = end;
        }

        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }
}
