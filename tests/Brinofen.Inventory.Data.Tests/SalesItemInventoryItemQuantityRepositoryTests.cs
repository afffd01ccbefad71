using System;
using System.Linq;
using Brinofen.Inventory.BusinessObjects;
using Xunit;
using PosServiceType = Brinofen.BusinessObjects.MxEnums.PosServiceType;

namespace Brinofen.Inventory.Data.Tests
{
    public class SalesItemInventoryItemQuantityRepositoryTests : DatabaseTest
    {
        private const PosServiceType DineIn = (PosServiceType)1;
        private readonly SalesItemInventoryItemQuantityRepository repository;

        public SalesItemInventoryItemQuantityRepositoryTests()
        {
            Execute(@"INSERT INTO tbSalesItemInventoryItemQuantity (EntityId, SalesItemId, ItemId, Quantity, ServiceType) VALUES
                (1, 20, 300, 1.5, 0), (1, 20, 300, 0.25, 1), (1, 20, 300, 9, 2), (1, 20, 301, 2, 1), (1, 21, 300, 4, 0), (2, 20, 300, 8, 0)");
            repository = new SalesItemInventoryItemQuantityRepository(Session);
        }

        [Fact] // G5.10
        public void Get_for_a_service_type_adds_the_undecided_rows_per_item()
        {
            var one = repository.Get(1, 20, 300, DineIn);
            var all = repository.Get(1, 20, DineIn).OrderBy(q => q.ItemId).ToList();

            Assert.Equal(1.75, one.Quantity);
            Assert.Equal(1, one.ServiceType);
            Assert.Equal(new[] { 300L, 301L }, all.Select(q => q.ItemId));
            Assert.Equal(new[] { 1.75, 2 }, all.Select(q => q.Quantity));
        }

        [Fact]
        public void Get_without_a_service_type_takes_the_undecided_rows_only()
        {
            var quantity = repository.Get(1, 20, 300, null);

            Assert.Equal(1.5, quantity.Quantity);
            Assert.Null(quantity.ServiceType);
            Assert.Null(repository.Get(1, 20, 302, null));
        }

        [Fact] // G5.11
        public void The_raw_rows_are_listed_by_entity_sales_item_and_item()
        {
            Assert.Equal(4, repository.Get(1, 20).Count);
            Assert.Equal(5, repository.Get(1).Count);
            Assert.Equal(5, repository.GetByItem(300).Count);
            Assert.Equal(4, repository.GetByEntityIdAndItemId(1, 300).Count);
            Assert.Equal(6, repository.GetAll().Count);
        }

        [Fact] // G5.12
        public void GetUpdateData_needs_an_item_or_a_sales_item_and_then_a_SqlConnection()
        {
            var data = repository.GetUpdateData(long.MinValue, 0, 0, DateTime.Now);

            Assert.Empty(data.EntityIds);
            var error = Assert.Throws<NotSupportedException>(() => repository.GetUpdateData(1, 300, 0, DateTime.Now));
            Assert.Equal("GetUpdateData only supports SqlConnection.", error.Message);
        }

        [Fact] // G5.13
        public void GetEntityItemPollingInfo_needs_a_SqlConnection()
        {
            Assert.Empty(repository.GetEntityItemPollingInfo(new long[0], new[] { 300L }));
            var error = Assert.Throws<NotSupportedException>(() => repository.GetEntityItemPollingInfo(new[] { 1L }, new[] { 300L }));
            Assert.Equal("GetEntityItemPollingInfo only supports SqlConnection.", error.Message);
        }

        [Fact] // G5.14
        public void GetEntitySalesItemIdsForUpdate_needs_a_SqlConnection()
        {
            Assert.Empty(repository.GetEntitySalesItemIdsForUpdate(new[] { 1L }, null, DateTime.Now));
            var error = Assert.Throws<NotSupportedException>(() => repository.GetEntitySalesItemIdsForUpdate(new[] { 1L }, new[] { 20L }, DateTime.Now));
            Assert.Equal("GetEntitySalesItemIdsForUpdate only supports SqlConnection.", error.Message);
        }

        [Fact] // G5.15
        public void MergeSalesItemQuantities_needs_a_SqlConnection()
        {
            repository.MergeSalesItemQuantities(new SalesItemInventoryItemQuantity[0], DateTime.Now);
            var error = Assert.Throws<NotSupportedException>(() => repository.MergeSalesItemQuantities(new[] { new SalesItemInventoryItemQuantity { EntityId = 1 } }, DateTime.Now));
            Assert.Equal("MergeSalesItemQuantities only supports SqlConnection.", error.Message);
        }
    }
}
