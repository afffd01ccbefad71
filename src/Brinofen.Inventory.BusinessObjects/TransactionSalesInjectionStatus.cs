/*
 * Holds one sales injection record, either built empty and filled through setters or read from the
 * current row of a data reader. Every property is nullable, so each can be null on its own.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>The status of a sales injection from a source day into a target day (tbSalesInjectionStatus).</summary>
    public class TransactionSalesInjectionStatus
    {
        /// <summary>
        /// Leaves every property null, for records built in code.
        /// </summary>
        public TransactionSalesInjectionStatus()
        {
        }

        /// <summary>
        /// Reads only the row the reader is on and never advances it, so the caller must have
        /// called Read and got true first.
        /// </summary>
        public TransactionSalesInjectionStatus(IDataReader reader)
        {
            // Columns are read by name, so the query may return them in any order but must use
            // these exact names.
            SalesInjectionStatusId = DataHelper.TryGetValueFromReader<long?>(reader, "SalesInjectionStatusId");
            SourceEntityId = DataHelper.TryGetValueFromReader<long?>(reader, "SourceEntityId");
            SourceDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "SourceDate");
            TargetEntityId = DataHelper.TryGetValueFromReader<long?>(reader, "TargetEntityId");
            TargetDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "TargetDate");
            TargetSaleAmount = DataHelper.TryGetValueFromReader<decimal?>(reader, "TargetSaleAmount");
            // DeleteTargetDay and ConsumeInventoryItem are nullable flags, so null is a third
            // state kept apart from false.
            DeleteTargetDay = DataHelper.TryGetValueFromReader<bool?>(reader, "DeleteTargetDay");
            ConsumeInventoryItem = DataHelper.TryGetValueFromReader<bool?>(reader, "ConsumeInventoryItem");
            // Read as a short, so the stored status must fit in 16 bits.
            Status = DataHelper.TryGetValueFromReader<short?>(reader, "Status");
            UserId = DataHelper.TryGetValueFromReader<long?>(reader, "UserId");
            SalesInjectedDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "SalesInjectedDate");
        }

        public long? SalesInjectionStatusId { get; set; }
        public long? SourceEntityId { get; set; }
        public DateTime? SourceDate { get; set; }
        public long? TargetEntityId { get; set; }
        public DateTime? TargetDate { get; set; }
        public decimal? TargetSaleAmount { get; set; }
        public bool? DeleteTargetDay { get; set; }
        public bool? ConsumeInventoryItem { get; set; }
        public short? Status { get; set; }
        public long? UserId { get; set; }
        public DateTime? SalesInjectedDate { get; set; }
    }
}
