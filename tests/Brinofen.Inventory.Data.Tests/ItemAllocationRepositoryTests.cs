/*
 * Checks which items the item-allocation export treats as active for an entity on a given day, and
 * which quantities it reports for them. The seed varies the in-use flag, the introduction date and
 * the discontinue date per item. Only some items have quantity rows, so the test also covers
 * missing quantities.
 */
using System;
using System.Linq;
using Brinofen.Inventory.Data.Interfaces;
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class ItemAllocationRepositoryTests : DatabaseTest
    {
        public ItemAllocationRepositoryTests()
        {
            // FRY starts on 1 January and BUN ends on 1 June. COLA is not in use and TEA starts on
            // 1 July. Only FRY has a quantity row for entity 1.
            Execute(@"INSERT INTO tbItem (ItemID, ItemCode, IncludeInForecast) VALUES (1, 'FRY', 0), (2, 'BUN', 0), (3, 'COLA', 0), (4, 'TEA', 0);
                INSERT INTO tbEntityItem (EntityID, ItemID, InUse, IntroductionDate, DiscontinueDate)
                    VALUES (1, 1, 1, '2024-01-01', NULL), (1, 2, 1, NULL, '2024-06-01'), (1, 3, 0, NULL, NULL), (1, 4, 1, '2024-07-01', NULL), (2, 1, 1, NULL, NULL);
                INSERT INTO tbItemQty (EntityID, ItemID, fOnHand_qty, fOnOrder_qty) VALUES (1, 1, 12.5, 4), (2, 1, 3, 0)");
        }

        [Fact]
        public void GetItemAllocationExportData_returns_the_items_active_on_the_day_with_their_quantities()
        {
            var repository = new ItemAllocationRepository(Session);

            // On 1 June only FRY remains, because BUN's discontinue date of 1 June already
            // excludes it that day.
            var rows = repository.GetItemAllocationExportData(1, new DateTime(2024, 6, 1)).ToList();

            Assert.Equal(new object[] { 1L, 1L, "FRY", 12.5, 4.0 }, new object[] { rows.Single().EntityID, rows[0].ItemID, rows[0].ItemCode, rows[0].OnHandQty, rows[0].OnOrderQty });
            // On 31 May BUN is still active and comes before FRY, even though FRY has the lower
            // item id.
            Assert.Equal(new[] { "BUN", "FRY" }, repository.GetItemAllocationExportData(1, new DateTime(2024, 5, 31)).Select(r => r.ItemCode));
            // BUN has no tbItemQty row, so its on-hand quantity is null rather than zero.
            Assert.Null(repository.GetItemAllocationExportData(1, new DateTime(2024, 5, 31)).First().OnHandQty);
        }
    }
}
