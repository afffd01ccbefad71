/*
 * Checks GetTotalActualCost for entity 5 over the business days 2024-03-01 and 2024-03-02, with
 * tbMXDay holding those days' open and close times.
 */
using System;
using Brinofen.Common.Utils;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class OpeningClosingStockValuesRepositoryTests : DatabaseTest
    {
        [Fact]
        public void GetTotalActualCost_adds_opening_purchases_and_transfers_less_closing_over_the_items()
        {
            Execute(@"INSERT INTO tbDailyStockBalance (EntityID, BusinessDay, ItemId, PurchaseExclReturnsValue, TransferInValue, TransferOutValue, ClosingStockValue) VALUES
                (5, '2024-02-29 00:00:00', 9, 0, 0, 0, 100),
                (5, '2024-03-01 00:00:00', 9, 40, 10, -5, 120),
                (5, '2024-03-02 00:00:00', 9, 20, 0, 0, 110),
                (5, '2024-03-03 00:00:00', 9, 1000, 0, 0, 1110),
                (5, '2024-02-28 00:00:00', 10, 0, 0, 0, 50),
                (5, '2024-03-02 00:00:00', 10, 30, 0, -10, 60),
                (6, '2024-03-01 00:00:00', 9, 500, 0, 0, 0);
                INSERT INTO tbMXDay (EntityID, CalendarDay, DayOpen, DayClose) VALUES
                (5, '2024-03-01 00:00:00', '2024-03-01 06:00:00', '2024-03-02 02:00:00'), (5, '2024-03-02 00:00:00', '2024-03-02 06:00:00', '2024-03-03 02:00:00')");

            var cost = new OpeningClosingStockValuesRepository(Session).GetTotalActualCost(5, new DateTimeRange(new DateTime(2024, 3, 1), new DateTime(2024, 3, 2, 23, 59, 59)));

            // Item 9: 100 (2/29 closing) + 40 + 20 purchases + 10 in − 5 stored out − 110 closing
            // = 55. Item 10: opening 50 from its latest earlier row on 2/28, + 30 − 10 − 60 = 10.
            // The total is 65. The 3/3 row and entity 6 add nothing.
            Assert.Equal(100m + 60m + 10m - 5m - 110m + 50m + 30m - 10m - 60m, cost);
        }
    }
}
