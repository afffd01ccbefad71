/*
 * Reads InvoiceTrackerLineItem rows for an entity across a DateTimeRange.
 */
using System.Collections.Generic;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IReportingTransactionSupplyOrderRepository
    {
        IEnumerable<InvoiceTrackerLineItem> GetInvoiceTrackerLineItemsByEntityAndDateRange(long entityId, DateTimeRange dateRange);
    }
}
