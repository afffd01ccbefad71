/*
 * Returns DailyFinancialList figures for an entity over a date range: promos, discounts, and net
 * sales by category.
 */
using System;
using Brinofen.BusinessObjects.Reporting;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ISalesRepository
    {
        DailyFinancialList GetAllPromos(long entityID, DateTime startDate, DateTime endDate);
        DailyFinancialList GetAllDiscounts(long entityID, DateTime startDate, DateTime endDate);
        DailyFinancialList GetNetSalesByCategory(long entityID, DateTime startDate, DateTime endDate);
    }
}
