/*
 * Covers EntityItemRepository over one seed: an Open and a Closed store, and items FRY, BUN and
 * MIX with their groups, units, a unit conversion, a brand, a cost classification, order types and
 * one vendor entity item. The tests read depletion items, stock report data with its fallbacks,
 * and count-type filtering. They also run the bulk calls that fill missing stock-take units, sync
 * auto order types, discontinue items past their date and follow vendor entity items, then check
 * each by reading rows back.
 */
using System;
using System.Linq;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class EntityItemRepositoryTests : DatabaseTest
    {
        public EntityItemRepositoryTests()
        {
            Execute(@"INSERT INTO tbEntity (EntityID, Entity, EntityTypeID, Status) VALUES (1, 'Store 1', 4, 'Open'), (2, 'Store 2', 4, 'Closed');
                INSERT INTO tbItem (ItemID, ItemCode, Description, ItemType, GroupID, SubGroupID, BrandID, InventoryUnit, PurchaseUnit, CountType, UPTDepletionItem, MultiOrder, IncludeInForecast)
                    VALUES (1, 'FRY', 'Fries', 'Regular', 1, 1, 1, 'EA', 'CASE', 4, 1, 1, 0),
                           (2, 'BUN', 'Bun', 'Regular', 2, NULL, NULL, 'EA', 'BAG', NULL, 0, 0, 0),
                           (3, 'MIX', 'Mix', 'BOM', NULL, NULL, NULL, 'KG', NULL, 4, 0, 0, 0);
                INSERT INTO tbEntityItem (EntityID, ItemID, InUse, InventoryUnitCost, ReportingUnitID, PerformStockCount, CountTypeDefault, CountTypeSpecific, AutoOrderTypeID, DiscontinueDate)
                    VALUES (1, 1, 1, 2.50, 2, 1, NULL, NULL, NULL, NULL),
                           (1, 2, 1, 0.40, NULL, 1, 1, 2, 1, '2020-05-01'),
                           (1, 3, 1, NULL, NULL, 0, NULL, NULL, 2, '2999-01-01'),
                           (2, 2, 1, 0.45, NULL, 1, NULL, NULL, NULL, '2020-05-01');
                INSERT INTO tbItemQty (EntityID, ItemID, fOnHand_qty, fOnOrder_qty) VALUES (1, 1, 5.5, 2), (1, 2, 40, 0);
                INSERT INTO tbUnitOfMeasure (UnitOfMeasureID, UomName, UomDescription) VALUES (1, 'EA', 'Each'), (2, 'CASE', 'Case of 10'), (3, 'BAG', NULL);
                INSERT INTO tbUnit (FromUnit, ToUnit, fConversionRate) VALUES (2, 1, 10.0);
                INSERT INTO tbItemGroup (ItemGroupID, ItemGroup, SalesItemGroupID, SortOrder) VALUES (1, 'Food', 7, 3);
                INSERT INTO tbItemSubGroup (ItemSubGroupID, ItemSubGroup) VALUES (1, 'Frozen');
                INSERT INTO tbBrand (BrandID, Brand) VALUES (1, 'Acme');
                INSERT INTO tbProductCostClassification (ProductCostClassificationID, Name, Description) VALUES (1, 'F', 'Food cost');
                INSERT INTO tbItemProductCostClassificiation (ItemID, ProductCostClassificationID) VALUES (1, 1);
                INSERT INTO tbOrderType (OrderTypeID, OrderFunction) VALUES (1, 'Usage Per Thousand'), (2, 'Projected Order');
                INSERT INTO tbVendorEntityItem (EntityID, ItemID) VALUES (1, 1)");
        }

        [Fact]
        public void ListItemsForUPTDepletion_returns_the_depletion_items_with_item_and_quantity_data()
        {
            // Only FRY is flagged UPTDepletionItem, so it is the single row. Its on-hand quantity
            // comes from tbItemQty and its unit cost from tbEntityItem.
            var item = new EntityItemRepository(Session).ListItemsForUPTDepletion(1).Single();

            Assert.Equal(1L, item.ItemID);
            Assert.Equal("FRY", item.ItemCode);
            Assert.Equal("CASE", item.PurchaseUnit);
            Assert.True(item.InUse);
            Assert.True(item.MultiOrder);
            Assert.Equal(5.5, item.fOnHand_qty);
            Assert.Equal(2.50m, item.InventoryUnitCost);
        }

        [Fact]
        public void GetEntityItemCommonDataForStockReports_returns_groups_units_rates_and_costs()
        {
            // MIX, whose entity item has PerformStockCount 0, does not appear.
            var items = new EntityItemRepository(Session).GetEntityItemCommonDataForStockReports(1).OrderBy(i => i.ItemId).ToList();

            Assert.Equal(new[] { 1L, 2L }, items.Select(i => i.ItemId));
            // FRY reports in unit 2, CASE, which converts to unit 1 at a rate of 10, so the
            // reverse rate is 1 / 10 = 0.1. The group, subgroup, sort order, classification and
            // brand come from their lookup rows.
            Assert.Equal(new object[] { "Food", "Frozen", 1L, "CASE", "Case of 10", 10.0, 0.1, 2.50m, 7L, 3, "Food cost", "Acme" },
                new object[] { items[0].ItemGroup, items[0].ItemSubGroup, items[0].ItemSubGroupId, items[0].Uom, items[0].UomDescription, items[0].RtoIConversionRate,
                    items[0].ItoRConversionRate, items[0].UnitCost, items[0].SalesItemGroupId, items[0].SortOrder, items[0].ProductCostClassification, items[0].Brand });
            // BUN's group has no tbItemGroup row and its subgroup is null, so both read "Unknown"
            // with id 0. With no reporting unit it falls back to EA with rates of 1, and its
            // missing classification and brand read as empty strings.
            Assert.Equal(new object[] { "Unknown", "Unknown", 0L, "EA", "Each", 1.0, 1.0, "", "" },
                new object[] { items[1].ItemGroup, items[1].ItemSubGroup, items[1].ItemSubGroupId, items[1].Uom, items[1].UomDescription, items[1].RtoIConversionRate,
                    items[1].ItoRConversionRate, items[1].ProductCostClassification, items[1].Brand });
        }

        [Fact]
        public void GetEntityItemCommonDataForStockCountReportsByCountType_matches_the_mask_against_default_or_specific_count_types()
        {
            var repository = new EntityItemRepository(Session);

            // FRY matches mask 4 through its item CountType, while MIX also has CountType 4 yet is
            // not returned. BUN matches mask 2 through its CountTypeSpecific rather than its
            // default of 1, and nothing matches 8.
            Assert.Equal(new[] { 1L }, repository.GetEntityItemCommonDataForStockCountReportsByCountType(1, 4).Select(i => i.ItemId));
            Assert.Equal(new[] { 2L }, repository.GetEntityItemCommonDataForStockCountReportsByCountType(1, 2).Select(i => i.ItemId));
            Assert.Equal("EA", repository.GetEntityItemCommonDataForStockCountReportsByCountType(1, 2).Single().InventoryUnit);
            Assert.Empty(repository.GetEntityItemCommonDataForStockCountReportsByCountType(1, 8));
        }

        [Fact]
        public void Entity_items_missing_stock_take_unit_1_are_listed_then_given_the_purchase_unit()
        {
            var repository = new EntityItemRepository(Session);

            var missing = repository.GetEntityItemsMissingStockTakeUnit1Uom().OrderBy(m => m.EntityId).ToList();
            Assert.Equal(new[] { 1L, 2L }, missing.Select(m => m.EntityId));
            // Both BUN entity items are listed, including the one at the Closed store, with BUN's
            // purchase unit BAG resolved to unit of measure 3.
            Assert.All(missing, m => Assert.Equal(new object[] { 2L, "BAG", "BUN", 3L, "BAG" }, new object[] { m.ItemId, m.CorporatePurchaseUnit, m.ItemCode, m.UnitOfMeasureId, m.UomName }));
            Assert.Equal("Store 1", missing[0].EntityName);

            // The update sets both StocktakeUnit1ID and ReportingUnitID to that unit, leaves FRY
            // without a stock-take unit and empties the list.
            Assert.True(repository.UpdateEntityItemsMissingStockTakeUnit1Uom());
            var updated = repository.GetEntityItem(1, 2);
            Assert.Equal(3L, updated.StocktakeUnit1ID);
            Assert.Equal(3L, updated.ReportingUnitID);
            Assert.Null(repository.GetEntityItem(1, 1).StocktakeUnit1ID);
            Assert.Empty(repository.GetEntityItemsMissingStockTakeUnit1Uom());
        }

        [Fact]
        public void SyncAutoOrderTypeForSuggestedOrderEntityItems_gives_depletion_items_UPT_and_others_projected_order()
        {
            var repository = new EntityItemRepository(Session);

            repository.SyncAutoOrderTypeForSuggestedOrderEntityItems(1);

            // Ordered by ItemID: FRY, a depletion item, gets 1, and BUN and MIX get 2, the ids of
            // the seeded 'Usage Per Thousand' and 'Projected Order' rows. Store 2's item is
            // untouched.
            Assert.Equal(new int?[] { 1, 2, 2 }, repository.GetEntityItemsByEntityId(1).OrderBy(i => i.ItemID).Select(i => i.AutoOrderTypeID));
            Assert.Null(repository.GetEntityItem(2, 2).AutoOrderTypeID);
        }

        [Fact]
        public void SyncAutoOrderTypeForUsageOrderEntityItems_gives_every_item_UPT()
        {
            var repository = new EntityItemRepository(Session);

            repository.SyncAutoOrderTypeForUsageOrderEntityItems(1);

            // Every item of store 1 gets 1 here, and store 2's item is left as it was.
            Assert.All(repository.GetEntityItemsByEntityId(1), i => Assert.Equal(1, i.AutoOrderTypeID));
            Assert.Null(repository.GetEntityItem(2, 2).AutoOrderTypeID);
        }

        [Fact]
        public void Entity_items_past_their_discontinue_date_are_listed_then_discontinued()
        {
            var repository = new EntityItemRepository(Session);

            // BUN at store 2 has the same past date but belongs to the Closed store, and MIX's
            // date lies in the future, so only store 1's BUN is due.
            var due = repository.GetActiveEntityItemsToBeDiscontinued().Single();
            Assert.Equal(new object[] { 1L, 2L, new DateTime(2020, 5, 1), 0.40m, 1 }, new object[] { due.EntityID, due.ItemID, due.DiscontinueDate, due.InventoryUnitCost, due.CountTypeDefault });

            // The count of discontinued items comes back as a string, and a second run finds
            // nothing and gives "0".
            Assert.Equal("1", repository.DiscontinueEntityItems(1));
            Assert.False(repository.GetEntityItem(1, 2).InUse);
            Assert.True(repository.GetEntityItem(1, 3).InUse);
            Assert.Equal("0", repository.DiscontinueEntityItems(1));
        }

        [Fact]
        public void Entity_items_follow_their_vendor_entity_items()
        {
            var repository = new EntityItemRepository(Session);
            // FRY, the only item with a vendor entity item, starts out of use.
            Execute("UPDATE tbEntityItem SET InUse = 0 WHERE ItemID = 1");

            // Each call changes one item. BUN, which has no vendor entity item, goes out of use,
            // and FRY comes back into use, while MIX stays in use. A second activation has nothing
            // left to do.
            Assert.Equal("1", repository.DiscontinueEntityItemFromVendorEntityItems(1));
            Assert.Equal("1", repository.ActivateEntityItemFromVendorEntityItems(1));
            Assert.Equal(new[] { true, false, true }, repository.GetEntityItemsByEntityId(1).OrderBy(i => i.ItemID).Select(i => i.InUse));
            Assert.Equal("0", repository.ActivateEntityItemFromVendorEntityItems(1));
        }

        [Fact]
        public void Entity_items_load_one_some_all_or_the_in_use_BOM_items()
        {
            var repository = new EntityItemRepository(Session);

            Assert.Equal(0.40m, repository.GetEntityItem(1, 2).InventoryUnitCost);
            Assert.Null(repository.GetEntityItem(1, 9));
            // The unknown id 9 is skipped rather than causing a failure.
            Assert.Equal(new[] { 1L, 3L }, repository.GetEntityItems(1, new[] { 1L, 3L, 9L }).Select(i => i.ItemID).OrderBy(id => id));
            Assert.Equal(new[] { "Regular", "Regular", "BOM" }, repository.GetEntityItemsByEntityId(1).OrderBy(i => i.ItemID).Select(i => i.Item.ItemType));
            // MIX is the only in-use BOM item at store 1, and store 2 has none.
            Assert.Equal(3L, repository.ListInUseItems(1).Single().ItemID);
            Assert.Empty(repository.ListInUseItems(2));
        }
    }
}
