/*
 * Checks DispatchRepository.GetItemDispatch against dispatch log rows seeded in the constructor:
 * summed totals for one entity and item, null when nothing matches, and a failing query.
 */
using System;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class DispatchRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 1, 2);

        public DispatchRepositoryTests()
        {
            Execute(@"INSERT INTO tbTransactionFulfillmentDispatchLog (EntityID, ItemID, DispatchDate, DispatchInvQty, DispatchCost)
                VALUES (5, 1, '2024-01-02 08:00', 2, 3.5), (5, 1, '2024-01-02 20:00', 1.5, 2.25), (5, 1, '2024-01-03 00:00', 9, 9), (6, 1, '2024-01-02 08:00', 9, 9)");
        }

        [Fact] // G2.16
        public void GetItemDispatch_totals_the_dispatches_of_the_period()
        {
            // Only entity 5's 08:00 and 20:00 rows fall in [Day, Day + 1). They give 2 + 1.5 = 3.5
            // units and 3.5 + 2.25 = 5.75 in value. The next midnight row is left out, so the end
            // of the period is exclusive.
            var dispatch = (Dispatch)new DispatchRepository().GetItemDispatch(5, 1, Day, Day.AddDays(1));

            Assert.Equal(1L, dispatch.ItemID);
            Assert.Equal(3.5, dispatch.DispatchCount);
            Assert.Equal(5.75m, dispatch.DispatchValue);
        }

        [Fact]
        public void GetItemDispatch_returns_null_when_nothing_was_dispatched()
        {
            Assert.Null(new DispatchRepository().GetItemDispatch(5, 2, Day, Day.AddDays(1)));
        }

        [Fact] // G2.16
        public void GetItemDispatch_closes_its_connection_when_the_query_fails()
        {
            // Dropping the table makes the repository's query fail.
            Execute("DROP TABLE tbTransactionFulfillmentDispatchLog");

            AssertFailsAndClosesItsConnections(() => new DispatchRepository().GetItemDispatch(5, 1, Day, Day.AddDays(1)));
        }
    }
}
