/*
 * Checks EntityItemCostRepository, which finds the unit cost in force for an entity's item on a
 * date from dated cost changes, for one item or for every item.
 */
using System;
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class EntityItemCostRepositoryTests : DatabaseTest
    {
        public EntityItemCostRepositoryTests()
        {
            Execute(@"INSERT INTO tbItem (ItemID, IncludeInForecast) VALUES (1, 0), (2, 0), (3, 0);
                INSERT INTO tbEntityItemCost (EntityID, ItemID, CostChangeDate, InventoryUnitCost) VALUES
                    (10, 1, '2024-01-01', 1.10), (10, 1, '2024-02-01', 1.25), (10, 1, '2024-04-01', 1.40), (11, 1, '2024-02-15', 9), (10, 2, '2024-03-01', 0.75)");
        }

        [Fact]
        public void GetCostByDate_returns_the_cost_in_force_at_the_date_or_zero()
        {
            var repository = new EntityItemCostRepository(Session);

            // The February change (1.25) is the latest one on or before the date, and it already
            // applies on its own change date. Before any change, or for an item with no change at
            // all, the result is 0.
            Assert.Equal(1.25m, repository.GetCostByDate(10, 1, new DateTime(2024, 3, 1)));
            Assert.Equal(1.25m, repository.GetCostByDate(10, 1, new DateTime(2024, 2, 1)));
            Assert.Equal(0m, repository.GetCostByDate(10, 1, new DateTime(2023, 12, 31)));
            Assert.Equal(0m, repository.GetCostByDate(10, 3, new DateTime(2024, 3, 1)));
        }

        [Fact]
        public void GetCurrentCostsByDateForEntity_returns_every_item_with_its_cost_at_the_date()
        {
            var costDate = new DateTime(2024, 2, 20);

            // Every tbItem row is returned. Items 2 and 3 have no change by costDate, so they get
            // 0 with costDate as their change date. Entity 11's cost is never used.
            var costs = new EntityItemCostRepository(Session).GetCurrentCostsByDateForEntity(10, costDate).OrderBy(c => c.ItemID).ToList();

            Assert.Equal(new[] { 1L, 2L, 3L }, costs.Select(c => c.ItemID));
            Assert.All(costs, c => Assert.Equal(10L, c.EntityID));
            Assert.Equal(new[] { 1.25m, 0m, 0m }, costs.Select(c => c.InventoryUnitCost));
            Assert.Equal(new[] { new DateTime(2024, 2, 1), costDate, costDate }, costs.Select(c => c.CostChangeDate));
        }
    }
}
