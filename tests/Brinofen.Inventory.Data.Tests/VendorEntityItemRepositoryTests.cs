/*
 * Checks the vendor entity item repository's lookup by id, its lookup by entity, vendor, vendor
 * code and item, and its clearing of minimum and maximum levels, using three seeded rows.
 */
using Xunit;

namespace Brinofen.Inventory.Data.Tests
{
    public class VendorEntityItemRepositoryTests : DatabaseTest
    {
        private readonly VendorEntityItemRepository repository;

        public VendorEntityItemRepositoryTests()
        {
            repository = new VendorEntityItemRepository(Session);
            // Vendor code V100 for item 100 occurs for both entity 1 and entity 2, so the
            // four-part lookup has to tell them apart by entity. Row 2 starts with no levels.
            Execute(@"INSERT INTO tbVendorEntityItem (VendorEntityItemID, EntityID, ItemID, VendorID, VendorCode, MinLevel, MaxLevel) VALUES
                (1, 1, 100, 9, 'V100', 2, 10), (2, 1, 101, 9, 'V101', NULL, NULL), (3, 2, 100, 9, 'V100', 1, NULL)");
        }

        [Fact]
        public void Get_finds_the_item_by_id_or_by_entity_vendor_code_and_item()
        {
            Assert.Equal(2, repository.Get(3L).EntityID);
            Assert.Null(repository.Get(9L));
            Assert.Equal(1, repository.Get(1, 9, "V100", 100).VendorEntityItemID);
            Assert.Null(repository.Get(1, 9, "V999", 100));
        }

        [Fact]
        public void ClearVendorEntityItemMinMax_clears_the_levels_and_returns_the_number_cleared()
        {
            // The count comes back as a string. Rows 1 and 3 have a level set, so the first call
            // clears 2 and a repeat finds none.
            Assert.Equal("2", repository.ClearVendorEntityItemMinMax());
            Assert.Equal("0", repository.ClearVendorEntityItemMinMax());
            Assert.Equal(0, System.Convert.ToInt32(Session.CreateSQLQuery("SELECT COUNT(*) FROM tbVendorEntityItem WHERE MinLevel IS NOT NULL OR MaxLevel IS NOT NULL").UniqueResult()));
        }
    }
}
