/*
 * Checks ListCommissaryItems, which pairs an entity's pull-from-stockroom items with their BOM
 * components and joins on-hand stock, location and unit data. Dough is pulled and Bread is not,
 * though both have Flour as a component, so exactly one pairing (Dough and Flour) is expected.
 */
using System;
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class CommissaryItemRepositoryTests : DatabaseTest
    {
        [Fact]
        public void Commissary_items_are_the_components_of_pull_items_with_on_hand_location_and_units()
        {
            Execute(@"INSERT INTO tbItemGroup (ItemGroupID, ItemGroup) VALUES (1, 'Dry');
                INSERT INTO tbItem (ItemID, ItemCode, Description, GroupID, InventoryUnit, PullFromStockroom, UPTDepletionItem, ProductionUnitID, IncludeInForecast) VALUES
                    (100, 'DO01', 'Dough', NULL, 'kg', 1, 1, 11, 0), (200, 'BR01', 'Bread', NULL, 'kg', 0, 0, NULL, 0), (10, 'FL01', 'Flour', 1, 'kg', 0, 0, NULL, 0);
                INSERT INTO tbEntityItem (EntityID, ItemID, InUse, InventoryUnitCost, ReportingUnitID, StocktakeUnit1ID, StocktakeUnit2ID, StocktakeUnit4ID, UPTQty) VALUES
                    (1, 100, 1, 4.00, 5, NULL, NULL, NULL, 2.5), (1, 200, 1, 3.00, NULL, NULL, NULL, NULL, NULL), (1, 10, 1, 1.25, 6, 7, 8, 9, NULL);
                INSERT INTO tbItemBOM (BOMID, ItemID) VALUES (100, 10), (200, 10);
                INSERT INTO tbUnitOfMeasure (UnitOfMeasureID, UomName) VALUES (5, 'case'), (3, 'kg');
                INSERT INTO tbUnit (FromUnit, ToUnit, fConversionRate) VALUES (5, 3, 12);
                INSERT INTO tbEntityLocation (EntityLocationID, EntityID, Location) VALUES (1, 1, 'Stockroom');
                INSERT INTO tbEntityLocationItem (EntityLocationID, ItemID, TravelPath) VALUES (1, 10, 4);
                INSERT INTO tbDailyStockBalance (EntityID, BusinessDay, ItemId, ClosingStockQty) VALUES
                    (1, '2024-03-01', 100, 3), (1, '2024-03-02', 100, 5), (1, '2024-03-05', 100, 99), (1, '2024-03-01', 10, 20)");

            var item = new CommissaryItemRepository(Session).ListCommissaryItems(1, new DateTime(2024, 3, 3)).Single();

            // 'case' and 12 match Dough's reporting unit 5 and its tbUnit row to unit 3. Flour's
            // own reporting unit 6 has no tbUnitOfMeasure row.
            Assert.Equal((100L, 10L, "Dough", "Flour", "Dry", 1.25m, "case", 12.0), (item.ParentItemId, item.ChildItemId, item.ParentDescription,
                item.ChildDescription, item.ItemGroup, item.UnitCost.Value, item.Uom, item.UnitConversionRate));
            // ParentOnHand is 5, the latest Dough closing on or before the asked date; the later
            // 99 is ignored. Travel path and location come from Flour's location row, while the
            // UPT values come from Dough.
            Assert.Equal((5.0, 20.0, 4, "Stockroom", true, 2.5), (item.ParentOnHand, item.ChildOnHand, item.TravelPath.Value, item.Location,
                item.UPTDepletionItem.Value, item.UPTQty.Value));
            // The stocktake and reporting units are Flour's, and the production unit is Dough's.
            Assert.Equal((6L, 7L, 8L, 9L, 11L, "kg"), (item.ReportingUnitID.Value, item.StockTakeOuterUnitID.Value, item.StockTakeInnerUnitID.Value,
                item.StockTake4UnitID.Value, item.ProductionUnitID.Value, item.InventoryUnit));
            Assert.Null(item.PullQuantity);
        }

        [Fact]
        public void Commissary_items_are_empty_for_an_entity_without_pull_items()
        {
            // With nothing seeded, the result is an empty list, not null.
            Assert.Empty(new CommissaryItemRepository(Session).ListCommissaryItems(2, new DateTime(2024, 3, 3)));
        }
    }
}
