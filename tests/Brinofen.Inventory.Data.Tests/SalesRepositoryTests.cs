/*
 * Checks SalesRepository's daily financial totals (promotions, discounts and net sales) grouped by
 * sales item department for one entity over a range of business days. Five sales lines span March
 * 1 to 3 for entities 1 and 2, so the range filter and the entity filter each drop a line.
 */
using System;
using System.Linq;
using Brinofen.BusinessObjects.Reporting;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class SalesRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// Start and End are whole days, and March 2 lines are expected inside the range.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 3, 1);
        private static readonly DateTime End = new DateTime(2024, 3, 2);

        public SalesRepositoryTests()
        {
            Execute(@"INSERT INTO tbSalesItemDept (SalesItemDeptID, Description) VALUES (1, 'Food'), (2, 'Drinks');
                INSERT INTO tbSalesItem (SalesItemID, SalesItemDeptID) VALUES (10, 1), (11, 1), (12, 2);
                INSERT INTO tbTransactionSalesItem (TransactionSalesItemID, SystemTransactionID, EntityID, SalesItemID, BusinessDay, Sales_Excl_GST)
                    VALUES (1, 1, 1, 10, '2024-03-01', 10.00), (2, 1, 1, 11, '2024-03-02', 5.50), (3, 2, 1, 12, '2024-03-02', 3.00),
                           (4, 3, 1, 10, '2024-03-03', 7.00), (5, 4, 2, 10, '2024-03-01', 8.00);
                INSERT INTO tbTransactionPromo (TransactionSalesItemID, Amount) VALUES (1, 1.00), (2, 0.50), (4, 2.00), (5, 3.00);
                INSERT INTO tbTransactionDiscount (TransactionSalesItemID, Amount) VALUES (3, 0.25), (3, 0.25)");
        }

        /// <summary>
        /// Sorts by description so the asserts do not depend on the order the repository returns,
        /// and pairs each description with its nullable amount.
        /// </summary>
        private static Tuple<string, decimal?>[] Totals(DailyFinancialList list)
        {
            return list.OrderBy(f => f.Description).Select(f => Tuple.Create(f.Description, f.Amount)).ToArray();
        }

        /// <summary>
        /// Casts to decimal? so the expected tuple has the same type as the ones Totals builds and
        /// compares equal.
        /// </summary>
        private static Tuple<string, decimal?> Total(string description, decimal amount)
        {
            return Tuple.Create(description, (decimal?)amount);
        }

        [Fact]
        public void Sales_totals_are_summed_per_department_over_the_business_days_both_ends_included()
        {
            var repository = new SalesRepository();

            Assert.Equal(new[] { Total("Food", 1.50m) }, Totals(repository.GetAllPromos(1, Start, End)));
            Assert.Equal(new[] { Total("Drinks", 0.50m) }, Totals(repository.GetAllDiscounts(1, Start, End)));
            // Net sales are the Sales_Excl_GST sums as stored, with promos and discounts not taken
            // off: Food is 10.00 + 5.50 = 15.50 and Drinks is 3.00.
            Assert.Equal(new[] { Total("Drinks", 3.00m), Total("Food", 15.50m) }, Totals(repository.GetNetSalesByCategory(1, Start, End)));
            // Entity 3 has no sales, so the list is empty.
            Assert.Empty(repository.GetAllPromos(3, Start, End));
        }
    }
}
