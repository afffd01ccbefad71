/*
 * Tracks sales injection status rows per entity and date: reading them, inserting them and setting
 * a short status. The two Reverse methods run inside the caller's IDbTransaction and return a
 * long. ReverseTransactionSalesItemRecord needs a newTransactionSummaryId in addition to the
 * original item id.
 */
using System;
using System.Data;
using Brinofen.Inventory.BusinessObjects;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface ITransactionSalesInjectionStatusRepository
    {
        TransactionSalesInjectionStatusList GetSalesInjectionByEntityAndDate(long entityId, DateTime targetDate);
        int SetSalesInjectionStatus(long salesInjectionStatusId, short status);
        int InsertSalesInjectionStatus(TransactionSalesInjectionStatus transactionSalesInjectionStatus);
        long ReverseTransactionSummaryRecord(long originalTransactionSummaryId, int transactionVersion, IDbTransaction transaction);
        long ReverseTransactionSalesItemRecord(long originalTransactionSalesItemId, long newTransactionSummaryId, IDbTransaction transaction);
        TransactionSalesInjectionStatus GetSalesInjectionStatus(long salesInjectionStatusId);
    }
}
