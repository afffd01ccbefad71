/*
 * Exercises EntitySalesItemCostRepository on dated costs per entity, sales item and cost type.
 * Reads either match a date exactly or take the latest row per sales item. Saves update by id, or
 * insert and set the new id, and a list can be saved in a caller's transaction. The readers pair
 * food and paper costs per sales item code.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class EntitySalesItemCostRepositoryTests : DatabaseTest
    {
        private static readonly DateTime January = new DateTime(2024, 1, 1);
        private static readonly DateTime February = new DateTime(2024, 2, 1);

        public EntitySalesItemCostRepositoryTests()
        {
            Execute(@"INSERT INTO tbEntitySalesItemCost (EntitySalesItemCostID, EntityID, SalesItemID, CostChangeDate, SalesCost, CostType)
                    VALUES (1, 1, 10, '2024-01-01', 1.50, 1), (2, 1, 10, '2024-02-01', 1.75, 1), (3, 1, 10, '2024-02-01', 0.25, 2),
                           (4, 1, 11, '2024-01-01', 2.00, 1), (5, 2, 10, '2024-02-01', 9.00, 1);
                INSERT INTO tbSalesItem (SalesItemID, ItemCode) VALUES (10, 'BURGER'), (11, 'SHAKE'), (12, 'TEA');
                INSERT INTO tbEntitySalesItem (EntityID, SalesItemID) VALUES (1, 10), (1, 11), (1, 12)");
        }

        [Fact]
        public void Costs_are_read_by_date_as_the_latest_per_sales_item_or_one_by_key()
        {
            var repository = new EntitySalesItemCostRepository();

            // Only the type 1 row dated exactly February is returned; SHAKE's January cost is not
            // carried forward.
            Assert.Equal(new long?[] { 2 }, repository.ListEntitySalesItemCostByEntityDate(1, February, 1).Select(c => c.EntitySalesItemCostID));
            // With no date, the latest type 1 row per sales item wins: BURGER's February id 2 over
            // its January id 1, and SHAKE's id 4.
            Assert.Equal(new long?[] { 2, 4 }, repository.ListRecentEntitySalesItemCostByEntityType(1, 1).Select(c => c.EntitySalesItemCostID).OrderBy(id => id));
            var cost = repository.GetEntitySalesItemCost(1, 10, February, 2);
            Assert.Equal(new object[] { 3L, 1L, 10L, February, 0.25m, (short)2 }, new object[] { cost.EntitySalesItemCostID, cost.EntityID, cost.SalesItemID, cost.CostChangeDate, cost.SalesCost, cost.CostType });
            // SHAKE has no cost dated February, so the exact lookup returns null.
            Assert.Null(repository.GetEntitySalesItemCost(1, 11, February, 1));
        }

        [Fact]
        public void SaveEntitySalesItemCost_updates_by_id_or_inserts_and_sets_the_new_id()
        {
            var repository = new EntitySalesItemCostRepository();
            var changed = repository.GetEntitySalesItemCost(1, 11, January, 1);
            changed.SalesCost = 2.20m;
            var added = new EntitySalesItemCost { EntityID = 1, SalesItemID = 12, CostChangeDate = February, SalesCost = 0.60m, CostType = 1 };

            repository.SaveEntitySalesItemCost(changed);
            repository.SaveEntitySalesItemCost(added);

            // The inserted cost gets id 6, after the highest seeded id 5, and the id is set on the
            // object itself.
            Assert.Equal(6L, added.EntitySalesItemCostID);
            Assert.Equal(2.20m, repository.GetEntitySalesItemCost(1, 11, January, 1).SalesCost);
            Assert.Equal(6L, repository.GetEntitySalesItemCost(1, 12, February, 1).EntitySalesItemCostID);
        }

        [Fact]
        public void SaveEntitySalesItemCosts_runs_in_the_callers_transaction()
        {
            var repository = new EntitySalesItemCostRepository();
            // The January type 1 costs are ids 1 and 4, so two rows are zeroed.
            var costs = repository.ListEntitySalesItemCostByEntityDate(1, January, 1);
            costs.ForEach(c => c.SalesCost = 0);

            using (IDbConnection connection = DataHelper.CreateDbConnection())
            {
                connection.Open();
                using (IDbTransaction transaction = connection.BeginTransaction())
                {
                    repository.SaveEntitySalesItemCosts(costs, transaction);
                    // Reading through the same transaction shows both unsaved zeros.
                    Assert.Equal(2, new EntitySalesItemCostList(EntitySalesItemCostRepository.ListEntitySalesItemCostByEntityDateType_Reader(1, January, 1, transaction)).Count(c => c.SalesCost == 0));
                }
            }

            // The transaction was disposed without a commit, so the original 1.50 and 2.00 are
            // back.
            Assert.Equal(new decimal?[] { 1.50m, 2.00m }, repository.ListEntitySalesItemCostByEntityDate(1, January, 1).Select(c => c.SalesCost).OrderBy(c => c));
        }

        [Fact]
        public void BatchUpdateSalesItemCosts_checks_the_batch_size_and_needs_a_SqlConnection()
        {
            var repository = new EntitySalesItemCostRepository();
            var costs = new[] { new EntitySalesItemCost { EntityID = 1, SalesItemID = 12, CostChangeDate = February, SalesCost = 1, CostType = 1 } };

            // A batch size of 0 is rejected with InvalidOperationException. With a size of 10 the
            // call throws InvalidCastException, which the test's name ties to needing a
            // SqlConnection.
            Assert.Throws<InvalidOperationException>(() => repository.BatchUpdateSalesItemCosts(costs, 0, null));
            Assert.Throws<InvalidCastException>(() => repository.BatchUpdateSalesItemCosts(costs, 10, null));
        }

        [Fact]
        public void PaperFoodCost_readers_return_food_and_paper_cost_per_sales_item_code()
        {
            using (IDataReader reader = EntitySalesItemCostRepository.ListEntitySalesItemPaperFoodCost_Reader(1, February))
            {
                Assert.True(reader.Read());
                // Cost type 1 fills FoodCost and type 2 fills PaperCost, so BURGER's February rows
                // give 1.75 and 0.25. SHAKE and TEA have no cost on that date and produce no row.
                Assert.Equal(new object[] { "BURGER", 1.75m, 0.25m }, new[] { reader["SalesItemCode"], reader["FoodCost"], reader["PaperCost"] });
                Assert.False(reader.Read());
            }
            using (IDataReader reader = EntitySalesItemCostRepository.ListRecentEntitySalesItemPaperFoodCost_Reader(1))
            {
                var rows = new List<object[]>();
                while (reader.Read())
                    rows.Add(new[] { reader["SalesItemCode"], reader["FoodCost"], reader["PaperCost"] });
                // Row order is not fixed by the reader, so the rows are sorted by code before
                // comparing.
                rows = rows.OrderBy(r => (string)r[0]).ToList();
                Assert.Equal(2, rows.Count);
                Assert.Equal(new object[] { "BURGER", 1.75m, 0.25m }, rows[0]);
                // SHAKE has only a type 1 cost, so its missing paper cost reads as 0. TEA has no
                // cost at all and gives no row.
                Assert.Equal(new object[] { "SHAKE", 2.00m, 0m }, rows[1]);
            }
        }
    }
}
