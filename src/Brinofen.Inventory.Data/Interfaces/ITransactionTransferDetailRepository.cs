/*
 * Reads TransactionTransferDetail rows for an entity over a DateTimeRange: sent transfers,
 * received transfers, or transfers by transfer date. eagerLoad defaults to false, and because that
 * default is declared on the interface, it applies to callers that hold this interface type.
 */
using System.Collections.Generic;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionTransferDetailRepository
    {
        IEnumerable<TransactionTransferDetail> GetSentTransfersFromEntityByRange(long entityId, DateTimeRange timeRange, bool eagerLoad = false);
        IEnumerable<TransactionTransferDetail> GetReceivedTransfersToEntityByRange(long entityId, DateTimeRange timeRange, bool eagerLoad = false);
        IEnumerable<TransactionTransferDetail> GetTransferDetailsByEntityAndTransferDate(long entityId, DateTimeRange transferDateRange);
    }
}
