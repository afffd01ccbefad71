/*
 * Computes an entity's actual stock cost for a period. It reads per-group opening and closing
 * stock values from a database function and totals them in memory.
 */
#region

using System;
using System.Data;
using Brinofen.Common.Data;
using Brinofen.Common.Data.Impl;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using NHibernate.Transform;
using StructureMap;
using System.Collections.Generic;
using System.Linq;

#endregion

namespace Brinofen.Inventory.Data
{
    [Pluggable("IOpeningClosingStockValuesRepository")]
    public class OpeningClosingStockValuesRepository : BaseRepository<OpeningClosingStockValues, int>,
        IOpeningClosingStockValuesRepository
    {
        public OpeningClosingStockValuesRepository(ISession session)
            : base(session)
        {
        }
        /// <summary>
        /// Gets Opening Stock + Purchases + Transfer In + Transfer Out - Closing Stock, summed over all groups for the Date Range.
        /// </summary>
        public decimal GetTotalActualCost(long entityId, DateTimeRange transactionTimeRange)
        {
            // Read-uncommitted isolation lets this read include values that other transactions
            // have not yet committed.
            using (var transaction = Session.BeginTransaction(IsolationLevel.ReadUncommitted))
            {
                var query =
                    "select * from fn_ListOpeningAndClosingStockValuesUsingSubGroupsCurrentCost(:EntityId, :StartDate, :EndDate)";

                // Each row from the function is mapped by column alias onto an
                // OpeningClosingStockValues object. The rows are then summed as opening +
                // purchases + transfer in + transfer out − closing; for example 100 + 40 + 10 + 5
                // − 60 gives 95. If the function returns no rows, the total is 0.
                var totalActualCost = Session.CreateSQLQuery(query)
                    .SetInt64("EntityId", entityId)
                    .SetDateTime("StartDate", transactionTimeRange.Start)
                    .SetDateTime("EndDate", transactionTimeRange.End)
                    .SetResultTransformer(Transformers.AliasToBean<OpeningClosingStockValues>()).List<OpeningClosingStockValues>()
                    .Sum(x => x.TotalOpeningAdjustedStockValue +
                        x.PurchaseValue + x.TransferInValue +  x.TransferOutValue - x.TotalClosingAdjustedStockValue);

                transaction.Commit();

                return (decimal) totalActualCost;
            }
        }
    }
}
