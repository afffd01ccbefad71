/*
 * Runs SalesItemRepository's loaders, its drop-down filter, the bulk waste update and the
 * cost-classification change against four seeded sales items, their rows for entities 5 and 6, and
 * two cost classifications. Some results are checked through the returned objects. Others are
 * checked by reading tables back with plain SQL through the Column helper.
 */
using System.Collections.Generic;
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class SalesItemRepositoryTests : DatabaseTest
    {
        public SalesItemRepositoryTests()
        {
            // Sales item 2 has a NULL brand and PL status, and item 4 has a NULL sales category.
            // Entity 5's rows carry a NULL InUse (item 2) and a NULL Waste (item 4), so the
            // filters below meet each kind of missing value.
            Execute(@"INSERT INTO tbSalesItem (SalesItemID, ItemCode, Description, BrandID, GroupID, PLStatus, SalesCategoryID)
                    VALUES (1, 'B01', 'Burger', 1, 10, 1, 100), (2, 'A02', 'Apple pie', NULL, 10, NULL, 100), (3, 'C03', 'Cola', 2, 20, 0, 200), (4, 'D04', 'Donut', 3, 10, 0, NULL);
                INSERT INTO tbEntitySalesItem (EntitySalesItemID, EntityID, SalesItemID, InUse, Waste, CanSample)
                    VALUES (1, 5, 1, 1, 1, 0), (2, 5, 2, NULL, 0, 0), (3, 5, 3, 1, 1, 1), (4, 5, 4, 1, NULL, 0), (5, 6, 1, 0, 0, 0);
                INSERT INTO tbProductCostClassification (ProductCostClassificationID, Name) VALUES (1, 'Food'), (2, 'Drink');
                INSERT INTO tbSalesItemProductCostClassification (SalesItemID, ProductCostClassificationID) VALUES (1, 1)");
        }

        /// <summary>
        /// Runs raw SQL on the session and turns each value of the single selected column into a
        /// long with Convert.ToInt64, so the asserts do not depend on the database column type.
        /// </summary>
        private IList<long> Column(string sql)
        {
            return Session.CreateSQLQuery(sql).List<object>().Select(v => System.Convert.ToInt64(v)).ToList();
        }

        [Fact] // G2.12
        public void ListAll_GetSalesItemsFromIds_and_GetBySalesCategoryId_load_sales_items()
        {
            var repository = new SalesItemRepository(Session);

            Assert.Equal(4, repository.ListAll().Count);
            // Id 9 has no row and is skipped without error, so only 1 and 3 come back.
            Assert.Equal(new[] { 1L, 3L }, repository.GetSalesItemsFromIds(new List<long> { 1, 3, 9 }).Select(s => s.SalesItemID).OrderBy(id => id));
            // Both items of category 100 come back, with A02 before B01.
            Assert.Equal(new[] { "A02", "B01" }, repository.GetBySalesCategoryId(100).Select(s => s.ItemCode));
            // A null category matches only item 4, whose SalesCategoryID is NULL.
            Assert.Equal("D04", repository.GetBySalesCategoryId(null).Single().ItemCode);
        }

        [Fact] // G2.13
        public void GetForDdlByEntityAndGroupAndBrand_filters_and_sorts_by_description()
        {
            var repository = new SalesItemRepository(Session);

            // Group 0 lets Cola from group 20 through, and Apple pie passes the brand list {1, 2}
            // with a NULL brand. Donut (brand 3) is dropped, and the values come sorted by
            // description.
            Assert.Equal(new[] { "Apple pie", "Burger", "Cola" }, repository.GetForDdlByEntityAndGroupAndBrand(5, 0, new[] { 1, 2 }, false, false).Values);
            // With group 10 and the other flags set, the values read "code: description". Donut is
            // left out although its group and brand match.
            Assert.Equal(new Dictionary<long, string> { { 2, "A02: Apple pie" }, { 1, "B01: Burger" } },
                repository.GetForDdlByEntityAndGroupAndBrand(5, 10, new[] { 1, 2, 3 }, true, false, true));
            // The fifth argument keeps only Burger and Cola, the two entity 5 rows with Waste = 1.
            // Apple pie has Waste 0 and Donut a NULL Waste.
            Assert.Equal(new[] { 1L, 3L }, repository.GetForDdlByEntityAndGroupAndBrand(5, 0, new[] { 1, 2, 3 }, false, true).Keys);
            // Entity 7 has no rows, so the result is empty.
            Assert.Empty(repository.GetForDdlByEntityAndGroupAndBrand(7, 0, new[] { 1 }, false, false));
        }

        [Fact] // G2.14
        public void UpdateWaste_enables_waste_on_in_use_items_that_are_not_sampled()
        {
            new SalesItemRepository(Session).UpdateWaste();

            // Row 4 (InUse 1, Waste NULL, CanSample 0) is set to 1. Rows 2 (InUse NULL) and 5
            // (InUse 0) stay off, and rows 1 and 3 keep the 1 they already had.
            Assert.Equal(new[] { 1L, 3L, 4L }, Column("SELECT EntitySalesItemID FROM tbEntitySalesItem WHERE Waste = 1 ORDER BY EntitySalesItemID"));
        }

        [Fact] // G2.15
        public void ChangeProductCostClassification_sets_changes_and_clears_the_classification()
        {
            var repository = new SalesItemRepository(Session);
            var drink = Session.Get<ProductCostClassification>(2L);

            // Item 2 had no classification, so this adds a row. Item 1 then changes from Food to
            // Drink, which leaves both rows at 2.
            repository.ChangeProductCostClassification(2, drink);
            repository.ChangeProductCostClassification(1, drink);
            Assert.Equal(new[] { 2L, 2L }, Column("SELECT ProductCostClassificationID FROM tbSalesItemProductCostClassification ORDER BY SalesItemID"));

            // Null removes item 1's row, and sales item 9, which does not exist, gets none, so
            // only item 2 remains.
            repository.ChangeProductCostClassification(1, null);
            repository.ChangeProductCostClassification(9, drink);
            Assert.Equal(new[] { 2L }, Column("SELECT SalesItemID FROM tbSalesItemProductCostClassification"));
        }
    }
}
