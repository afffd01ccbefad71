/*
 * Checks DLPSDisplayItemRepository's reads, deletes and saves against six rows seeded per test.
 * Ids 1–4 are entity 1's rows on Day, with Shakes the only type 2. Id 5 is entity 1's row on the
 * day before, and id 6 is entity 2's row. Ids follow insert order from 1, so the first row saved
 * later gets id 7. Saves are read back with GetNoCache.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Brinofen.BusinessObjects.Inventory;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class DLPSDisplayItemRepositoryTests : DatabaseTest
    {
        private static readonly DateTime Day = new DateTime(2024, 3, 1);

        public DLPSDisplayItemRepositoryTests()
        {
            Execute(@"INSERT INTO tbDLPSDisplayItem (EntityId, BusinessDate, ProductionItemId, Alias, Interval, PieceCountBatchSize, BatchValueText,
                PanCountText, DisplayColor, SortOrder, LeadupSeconds, TimeOnDisplay, DisplayItemTypeId, SalesItemId) VALUES
                (1, '2024-03-01', 100, 'Fries', 10, 4, 'B4', 'P1', 'Red', 1, 0, '2024-03-01 10:00', 1, 500),
                (1, '2024-03-01', 101, 'Nuggets', 10.25, 6, 'B6', 'P2', NULL, 2, 30, NULL, 1, NULL),
                (1, '2024-03-01', 102, 'Pies', 10.25, 2, 'B2', 'P1', NULL, 3, 0, NULL, 1, NULL),
                (1, '2024-03-01', 103, 'Shakes', 11, 1, 'B1', 'P1', NULL, 4, 0, NULL, 2, NULL),
                (1, '2024-02-29', 104, 'Old', 10, 1, 'B1', 'P1', NULL, 5, 0, NULL, 1, NULL),
                (2, '2024-03-01', 105, 'Other', 10, 1, 'B1', 'P1', NULL, 6, 0, NULL, 1, NULL)");
        }

        /// <summary>
        /// The ids are sorted so that the assertions do not depend on the order the repository
        /// returns.
        /// </summary>
        private static IEnumerable<long> Ids(IEnumerable<DLPSDisplayItem> items)
        {
            return items.Select(i => i.Id.Value).OrderBy(id => id);
        }

        [Fact]
        public void Get_narrows_the_entitys_items_of_the_day_by_type_and_interval()
        {
            var repository = new DLPSDisplayItemRepository(Session);

            Assert.Equal(new[] { 1L, 2L, 3L, 4L }, Ids(repository.Get(1, Day)));
            // Type 1 drops Shakes, the only type 2 row.
            Assert.Equal(new[] { 1L, 2L, 3L }, Ids(repository.Get(1, Day, (short)1)));
            // Nuggets and Pies share interval 10.25 and type 1. Yet only Nuggets, the row with 30
            // lead-up seconds, comes back for interval 10, together with Fries.
            Assert.Equal(new[] { 1L, 2L }, Ids(repository.Get(1, Day, 10, (short)1)));
            Assert.Equal(new[] { 2L, 3L }, Ids(repository.GetBeginningAtInterval(1, Day, 10.25, 1)));
            // Six hours into Day still finds the day's rows, so only the date part of the time is
            // matched. No type is passed here.
            Assert.Equal(new[] { 2L, 3L }, Ids(repository.GetByEntityAndDateAndInterval(1, Day.AddHours(6), 10.25)));
        }

        [Fact]
        public void GetNoCache_reads_the_items_from_the_database()
        {
            var items = new DLPSDisplayItemRepository(Session).GetNoCache(1, Day);

            Assert.Equal(new[] { 1L, 2L, 3L, 4L }, Ids(items));
            var fries = items.Single(i => i.Id == 1);
            // Fries is the only row with a sales item and a time on display.
            Assert.Equal(("Fries", 10.0, (short)1, 500L), (fries.Alias, fries.Interval, fries.DisplayItemType, fries.SalesItemId.Value));
            Assert.Equal(Day.AddHours(10), fries.TimeOnDisplay);
        }

        [Fact]
        public void GetForExport_returns_the_saved_items_of_the_entity_day_and_type()
        {
            var repository = new DLPSDisplayItemRepository(Session);
            repository.SaveList(new[] { new DLPSDisplayItem { EntityId = 1, BusinessDate = Day, ProductionItemId = 106, Alias = "Salad", Interval = 12,
                BatchValueText = "B1", PanCountText = "P1", DisplayItemType = 1 } });

            // The saved Salad gets id 7 and, being type 1, is exported with ids 1–3. Shakes (type
            // 2), the previous day's row and entity 2's row are not exported.
            Assert.Equal(new[] { 1L, 2L, 3L, 7L }, repository.GetForExport(1, Day, 1).Select(r => r.Id).OrderBy(id => id));
        }

        [Fact]
        public void DeletePrevious_and_DeleteList_delete_the_items()
        {
            var repository = new DLPSDisplayItemRepository(Session);

            repository.DeletePrevious(1, Day);
            repository.DeleteList(new long[] { 1, 3 });
            // A null list is accepted and deletes nothing.
            repository.DeleteList(null);

            // DeletePrevious removed id 5, the only entity 1 row before Day, and DeleteList
            // removed ids 1 and 3.
            Assert.Empty(repository.Get(1, Day.AddDays(-1)));
            Assert.Equal(new[] { 2L, 4L }, Ids(repository.Get(1, Day)));
            Assert.Single(repository.Get(2, Day));
        }

        [Fact]
        public void SaveList_inserts_new_items_and_updates_dirty_ones()
        {
            var repository = new DLPSDisplayItemRepository(Session);
            var items = repository.GetNoCache(1, Day);
            items.Single(i => i.Id == 2).Alias = "Nuggets 6pc";
            items.Single(i => i.Id == 2).IsDirty = true;
            // This item is changed but not marked dirty, so SaveList leaves it and Pies is read
            // back.
            items.Single(i => i.Id == 3).Alias = "not saved";
            // Without an Id this item is inserted, and the apostrophe in its alias has to
            // round-trip.
            items.Add(new DLPSDisplayItem { EntityId = 1, BusinessDate = Day, ProductionItemId = 106, Alias = "Chef's Salad", Interval = 12.5,
                BatchValueText = "B1", PanCountText = "P1", DisplayItemType = 2, TimeOnDisplay = Day.AddHours(12), SalesItemId = 501 });

            repository.SaveList(items);

            var saved = repository.GetNoCache(1, Day);
            Assert.Equal(new[] { "Chef's Salad", "Fries", "Nuggets 6pc", "Pies", "Shakes" }, saved.Select(i => i.Alias).OrderBy(a => a));
            var salad = saved.Single(i => i.ProductionItemId == 106);
            Assert.Equal((12.5, (short)2, Day.AddHours(12), 501L), (salad.Interval, salad.DisplayItemType, salad.TimeOnDisplay.Value, salad.SalesItemId.Value));
        }

        [Fact]
        public void SaveList_writes_intervals_and_dates_whatever_the_culture()
        {
            var repository = new DLPSDisplayItemRepository(Session);
            var items = repository.GetNoCache(1, Day);
            items.Single(i => i.Id == 2).Interval = 10.75;
            items.Single(i => i.Id == 2).IsDirty = true;
            items.Add(new DLPSDisplayItem { EntityId = 1, BusinessDate = Day, ProductionItemId = 106, Alias = "Salad", Interval = 12.5,
                BatchValueText = "B1", PanCountText = "P1", DisplayItemType = 2, TimeOnDisplay = new DateTime(2024, 3, 1, 12, 30, 0) });

            // Under de-DE, 10.75 and 12.5 format with a comma as the decimal separator. Reading
            // the same values and the 12:30 time back shows that SaveList does not depend on the
            // current culture.
            InCulture("de-DE", () => repository.SaveList(items));

            var saved = repository.GetNoCache(1, Day);
            Assert.Equal(10.75, saved.Single(i => i.Id == 2).Interval);
            var salad = saved.Single(i => i.ProductionItemId == 106);
            Assert.Equal((12.5, new DateTime(2024, 3, 1, 12, 30, 0)), (salad.Interval, salad.TimeOnDisplay.Value));
        }
    }
}
