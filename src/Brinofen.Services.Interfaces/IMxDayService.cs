using System;
using System.Collections.Generic;

namespace Brinofen.Services.Interfaces
{
    /// <summary>The trading-day calendar, supplied by the library's caller.</summary>
    public interface IMxDayService
    {
        List<DateTime> GetCalendarDayListForTradingDayRange(long entityId, DateTime start, DateTime end);
    }
}
