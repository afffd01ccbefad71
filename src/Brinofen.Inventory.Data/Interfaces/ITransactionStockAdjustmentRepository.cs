/*
 * Reads TransactionStockAdjustment rows for one entity on a single business day.
 */
using System;
using System.Collections.Generic;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionStockAdjustmentRepository
    {
        IEnumerable<TransactionStockAdjustment> GetAdjustmentsByEntityAndBusinessDay(long entityId, DateTime businessDay);
    }
}
