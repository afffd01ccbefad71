/*
 * Checks BOMRepository's period totals against the make transactions and their ingredient rows,
 * which the constructor seeds before each test. Each test sums quantity and cost for one entity
 * over Start to End, either for one item or for every item. The last test adds its own tbItemBOM
 * rows.
 */
using System;
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class BOMRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// Make 5 is stamped exactly at End and is left out of every total, so End itself is
        /// outside the period.
        /// </summary>
        private static readonly DateTime Start = new DateTime(2024, 3, 1), End = new DateTime(2024, 3, 3);

        public BOMRepositoryTests()
        {
            Execute(@"INSERT INTO tbTransactionItemBOMMake (TransactionItemBOMMakeId, EntityID, ItemID, TransactionTime, InventoryUnitAmount, InventoryCost) VALUES
                (1, 1, 100, '2024-03-01 10:00:00', 2, 6.00), (2, 1, 100, '2024-03-02 10:00:00', 1, 3.00), (3, 1, 101, '2024-03-01 11:00:00', 4, 8.00),
                (4, 2, 100, '2024-03-01 10:00:00', 5, 15.00), (5, 1, 100, '2024-03-03 00:00:00', 7, 21.00);
                INSERT INTO tbTransactionItemBOM (TransactionItemBOMMakeId, ItemID, InventoryUnitAmount, InventoryCost) VALUES
                (1, 200, 1.5, 0.75), (1, 201, 0.5, 1.25), (2, 200, 1, 0.50), (4, 200, 9, 9.00), (5, 200, 3, 3.00)");
        }

        [Fact]
        public void BOM_use_sums_the_ingredients_consumed_in_the_period()
        {
            var repository = new BOMRepository();

            // Item 200 for entity 1 comes from makes 1 and 2: 1.5 + 1 = 2.5 units and 0.75 + 0.50
            // = 1.25 in cost. Make 4 is left out because it belongs to entity 2, and make 5
            // because it falls on End.
            var use = (BOMUse)repository.GetItemBOMUse(1, 200, Start, End);
            var all = repository.GetAllItemBOMUse(1, Start, End).OrderBy(u => u.ItemID).ToList();

            Assert.Equal(2.5, use.Quantity);
            Assert.Equal(1.25m, use.Value);
            Assert.Equal(1L, use.EntityID);
            Assert.Equal(new long?[] { 200, 201 }, all.Select(u => u.ItemID));
            Assert.Equal(new double?[] { 2.5, 0.5 }, all.Select(u => u.Quantity));
            Assert.Equal(new decimal?[] { 1.25m, 1.25m }, all.Select(u => u.Value));
        }

        [Fact]
        public void Without_rows_one_item_totals_zero_and_the_list_is_null()
        {
            var repository = new BOMRepository();

            // Entity 3 has no rows. The single-item call still gives zero totals, while both list
            // calls give null rather than an empty list.
            var use = (BOMUse)repository.GetItemBOMUse(3, 200, Start, End);

            Assert.Equal(0d, use.Quantity);
            Assert.Equal(0m, use.Value);
            Assert.Null(repository.GetAllItemBOMUse(3, Start, End));
            Assert.Null(repository.GetAllItemBOMMake(3, Start, End));
        }

        [Fact]
        public void BOM_make_sums_the_items_made_in_the_period()
        {
            var repository = new BOMRepository();

            var make = (BOMMake)repository.GetItemBOMMake(1, 100, Start, End);
            var all = repository.GetAllItemBOMMake(1, Start, End).OrderBy(m => m.ItemID).ToList();

            // Makes 1 and 2 of item 100 give 2 + 1 = 3 units and 6 + 3 = 9 in cost.
            Assert.Equal(3d, make.Quantity);
            Assert.Equal(9m, make.Value);
            Assert.Equal(new long?[] { 100, 101 }, all.Select(m => m.ItemID));
            Assert.Equal(new double?[] { 3, 4 }, all.Select(m => m.Quantity));
            Assert.Equal(new decimal?[] { 9m, 8m }, all.Select(m => m.Value));
        }

        [Fact]
        public void GetDistinctServiceTypesForBoms_returns_each_service_type_once()
        {
            Execute("INSERT INTO tbItemBOM (BOMID, ItemID, ServiceTypeId) VALUES (1, 10, 2), (1, 11, 2), (2, 10, 5), (3, 12, NULL)");

            // The service types 2, 2, 5 and NULL come back as 0, 2 and 5: the NULL shows as 0 and
            // the repeated 2 appears once.
            Assert.Equal(new[] { 0, 2, 5 }, new BOMRepository().GetDistinctServiceTypesForBoms().OrderBy(id => id));
        }
    }
}
