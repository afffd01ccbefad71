/*
 * Checks SalesItemInventoryItemQuantityRepository over six seeded quantity rows, and runs four
 * qryRENVATEC stored procedures directly. For the repository methods that need a SqlConnection,
 * only the early exits and the NotSupportedException are checked. The procedures run through Call
 * on a DataHelper connection, and Rows reads their result sets one after another, so the asserts
 * must follow each procedure's result-set order.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Brinofen.BusinessObjects;
using Brinofen.BusinessObjects.InventoryMovement;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Xunit;
using PosServiceType = Brinofen.BusinessObjects.MxEnums.PosServiceType;
using SalesItemRecipe = Brinofen.BusinessObjects.InventoryMovement.SalesItemRecipe;

namespace Brinofen.Inventory.Data.Tests
{
    public class SalesItemInventoryItemQuantityRepositoryTests : DatabaseTest
    {
        /// <summary>
        /// Matches the seeded rows whose ServiceType is 1.
        /// </summary>
        private const PosServiceType DineIn = (PosServiceType)1;
        private static readonly DateTime Day = new DateTime(2024, 2, 1);
        private readonly SalesItemInventoryItemQuantityRepository repository;

        public SalesItemInventoryItemQuantityRepositoryTests()
        {
            // As (entity, sales item, item, quantity, type): 1/20/300 has 1.5, 0.25 and 9 for
            // types 0, 1 and 2, and 1/20/301 has 2 for type 1. The other rows are (1,21,300,4,0)
            // and (2,20,300,8,0).
            Execute(@"INSERT INTO tbSalesItemInventoryItemQuantity (EntityId, SalesItemId, ItemId, Quantity, ServiceType) VALUES
                (1, 20, 300, 1.5, 0), (1, 20, 300, 0.25, 1), (1, 20, 300, 9, 2), (1, 20, 301, 2, 1), (1, 21, 300, 4, 0), (2, 20, 300, 8, 0)");
            repository = new SalesItemInventoryItemQuantityRepository(Session);
        }

        [Fact]
        public void Get_for_a_service_type_adds_the_undecided_rows_per_item()
        {
            var one = repository.Get(1, 20, 300, DineIn);
            var all = repository.Get(1, 20, DineIn).OrderBy(q => q.ItemId).ToList();

            // Type 0's 1.5 plus type 1's 0.25 gives 1.75. The type 2 row is left out, and the
            // result reports type 1. Item 301 has only its type 1 row, so it gives 2.
            Assert.Equal(1.75, one.Quantity);
            Assert.Equal(1, one.ServiceType);
            Assert.Equal(new[] { 300L, 301L }, all.Select(q => q.ItemId));
            Assert.Equal(new[] { 1.75, 2 }, all.Select(q => q.Quantity));
        }

        [Fact]
        public void Get_without_a_service_type_takes_the_undecided_rows_only()
        {
            var quantity = repository.Get(1, 20, 300, null);

            // With null, only the type 0 row counts, giving 1.5 and a null ServiceType. Item 302
            // has no rows, so null comes back.
            Assert.Equal(1.5, quantity.Quantity);
            Assert.Null(quantity.ServiceType);
            Assert.Null(repository.Get(1, 20, 302, null));
        }

        [Fact]
        public void The_raw_rows_are_listed_by_entity_sales_item_and_item()
        {
            // Get(1, 20) has item 300's three rows and item 301's row, and Get(1) adds (1,21,300).
            // Item 300 is in five rows, four of them entity 1's.
            Assert.Equal(4, repository.Get(1, 20).Count);
            Assert.Equal(5, repository.Get(1).Count);
            Assert.Equal(5, repository.GetByItem(300).Count);
            Assert.Equal(4, repository.GetByEntityIdAndItemId(1, 300).Count);
            Assert.Equal(6, repository.GetAll().Count);
        }

        [Fact]
        public void GetUpdateData_needs_an_item_or_a_sales_item_and_then_a_SqlConnection()
        {
            // With 0 in the second and third arguments, the data comes back with no entity ids.
            // With 300 in the second argument, the method needs a SqlConnection, which the
            // repository lacks here.
            var data = repository.GetUpdateData(long.MinValue, 0, 0, DateTime.Now);

            Assert.Empty(data.EntityIds);
            var error = Assert.Throws<NotSupportedException>(() => repository.GetUpdateData(1, 300, 0, DateTime.Now));
            Assert.Equal("GetUpdateData only supports SqlConnection.", error.Message);
        }

        [Fact]
        public void GetEntityItemPollingInfo_needs_a_SqlConnection()
        {
            // An empty entity list returns an empty result; a non-empty one reaches the
            // SqlConnection check. A null sales item list and an empty merge array behave the same
            // way below.
            Assert.Empty(repository.GetEntityItemPollingInfo(new long[0], new[] { 300L }));
            var error = Assert.Throws<NotSupportedException>(() => repository.GetEntityItemPollingInfo(new[] { 1L }, new[] { 300L }));
            Assert.Equal("GetEntityItemPollingInfo only supports SqlConnection.", error.Message);
        }

        [Fact]
        public void GetEntitySalesItemIdsForUpdate_needs_a_SqlConnection()
        {
            Assert.Empty(repository.GetEntitySalesItemIdsForUpdate(new[] { 1L }, null, DateTime.Now));
            var error = Assert.Throws<NotSupportedException>(() => repository.GetEntitySalesItemIdsForUpdate(new[] { 1L }, new[] { 20L }, DateTime.Now));
            Assert.Equal("GetEntitySalesItemIdsForUpdate only supports SqlConnection.", error.Message);
        }

        [Fact]
        public void MergeSalesItemQuantities_needs_a_SqlConnection()
        {
            repository.MergeSalesItemQuantities(new SalesItemInventoryItemQuantity[0], DateTime.Now);
            var error = Assert.Throws<NotSupportedException>(() => repository.MergeSalesItemQuantities(new[] { new SalesItemInventoryItemQuantity { EntityId = 1 } }, DateTime.Now));
            Assert.Equal("MergeSalesItemQuantities only supports SqlConnection.", error.Message);
        }

        [Fact]
        public void ListByEntityItemSalesItem_gives_the_entities_sales_items_items_recipes_boms_and_conversions_of_a_change()
        {
            // Item 302 is a component of BOM item 301, which is in sales item 21's recipe.
            // Entities 1 and 2 sell 21, and entity 2 has a quantity row dated 2024-03-01. Entity 3
            // sells 22, whose item 303 is unrelated.
            Execute(@"INSERT INTO tbSalesItem (SalesItemID, PLStatus) VALUES (20, 1), (21, NULL), (22, 1);
                INSERT INTO tbItem (ItemID, ItemType, IncludeInForecast) VALUES (300, 'Regular', 1), (301, 'BOM', 0), (302, 'Regular', 0), (303, 'Regular', 0);
                INSERT INTO tbSalesItemRecipe (SalesItemID, ItemID, Quantity) VALUES (20, 300, 1), (21, 301, 2), (22, 303, 1);
                INSERT INTO tbItemBOM (BOMID, ItemID) VALUES (301, 302);
                INSERT INTO tbEntitySalesItem (EntityID, SalesItemID) VALUES (1, 21), (2, 21), (3, 22);
                INSERT INTO tbSalesItemInventoryItemQuantity (EntityId, SalesItemId, ItemId, Quantity, LastUpdated) VALUES (2, 21, 302, 1, '2024-03-01');
                INSERT INTO tbUnit (FromUnit, ToUnit, fConversionRate) VALUES (1, 2, 12)");

            using (IDataReader reader = Call("qryRENVATECSalesItemInventoryItemQuantity_ListByEntityItemSalesItem", Parameter("@EntityId", SqlDbType.BigInt, 0L),
                Parameter("@ItemId", SqlDbType.BigInt, 302L), Parameter("@SalesItemId", SqlDbType.BigInt, 20L), Parameter("@DateTime", SqlDbType.DateTime, Day)))
            {
                // The entities set holds only entity 1; entity 2 differs by its quantity row dated
                // after @DateTime.
                Assert.Equal(new[] { 1L }, Rows(reader, r => r.GetInt64(0)));
                // Sales item 20 is the one passed in, and 21 is reached through item 302, with a
                // NULL PLStatus.
                Assert.Equal(new[] { "20:1", "21:" }, Rows(reader, r => r.GetInt64(0) + ":" + new SalesItemPollingInfo(r, false).PLStatus));
                // Item 300 comes from recipe 20, and items 301 and 302 from recipe 21 and its BOM;
                // item 303 is absent.
                Assert.Equal(new[] { "300:True", "301:False", "302:False" }, Rows(reader, r => new Item(r, false)).Select(i => i.ItemID + ":" + i.IncludeInForecast));
                Assert.Equal(new[] { 20L, 21L }, Rows(reader, r => new SalesItemRecipe(r, false).SalesItemID));
                // The BOM set carries BOMID in column 0; the last set holds the unit conversion
                // row.
                Assert.Equal(new[] { "301:302" }, Rows(reader, r => r.GetInt64(0) + ":" + new ItemBOM(r, false).ItemID));
                Assert.Equal(new[] { "1:2:12" }, Rows(reader, r => new UOMConversion(r, false)).Select(u => u.FromUnit + ":" + u.ToUnit + ":" + u.ConversionRate));
            }
        }

        [Fact]
        public void ListEntityItemsPollingInfo_gives_the_entity_items_of_the_entities_and_items()
        {
            Execute("INSERT INTO tbEntityItem (EntityID, ItemID, InUse, AverageCost) VALUES (1, 300, 1, 2.5), (1, 301, 1, 3), (2, 300, 0, 4), (3, 300, 1, 5)");

            // Only item 300 rows for entities 1 and 2 come back, including entity 2's row with
            // InUse 0.
            using (IDataReader reader = Call("qryRENVATECSalesItemInventoryItemQuantity_ListEntityItemsPollingInfo", Ids("@EntityIds", 1, 2), Ids("@ItemIds", 300)))
            {
                Assert.Equal(new[] { "1:300:True:2.5", "2:300:False:4" }, Rows(reader, r => new EntityItem(r, false)).Select(e => e.EntityID + ":" + e.ItemID + ":" + e.InUse + ":" + e.AverageCost));
            }
        }

        [Fact]
        public void ListEntitySalesItemsIdsForUpdate_gives_the_pairs_not_updated_since_the_time()
        {
            // Pair (1,21) has a quantity row updated after Day and is dropped. Pair (1,20) has no
            // row and (2,20) an older one, so both are returned.
            Execute(@"INSERT INTO tbEntitySalesItem (EntityID, SalesItemID) VALUES (1, 20), (1, 21), (2, 20), (3, 20);
                INSERT INTO tbSalesItemInventoryItemQuantity (EntityId, SalesItemId, ItemId, Quantity, LastUpdated) VALUES (1, 21, 301, 1, '2024-03-01'), (2, 20, 301, 1, '2024-01-01')");

            using (IDataReader reader = Call("qryRENVATECSalesItemInventoryItemQuantity_ListEntitySalesItemsIdsForUpdate", Ids("@EntityIds", 1, 2),
                Ids("@SalesItemIds", 20, 21), Parameter("@DateTime", SqlDbType.DateTime, Day)))
            {
                Assert.Equal(new[] { "1:20", "2:20" }, Rows(reader, r => r.GetInt64(0) + ":" + r.GetInt64(1)));
            }
        }

        [Fact]
        public void UpdateByDataTable_replaces_the_rows_of_the_same_key_and_adds_the_others()
        {
            // Columns follow the order of UDT_SalesItemInventoryItemQuantity, since a structured
            // parameter maps DataTable columns by position.
            DataTable table = new DataTable();
            table.Columns.Add("EntityId", typeof(long));
            table.Columns.Add("ItemId", typeof(long));
            table.Columns.Add("SalesItemId", typeof(long));
            table.Columns.Add("Quantity", typeof(double));
            table.Columns.Add("ServiceType", typeof(int));
            // The first row has the key of the seeded (1, 20, 300, type 0) row; the second, with a
            // NULL service type, is new.
            table.Rows.Add(1L, 300L, 20L, 5.0, 0);
            table.Rows.Add(1L, 302L, 21L, 1.0, DBNull.Value);

            // Dispose closes the connection that Call opened.
            Call("qryRENVATECSalesItemInventoryItemQuantity_UpdateByDataTable", DataHelper.CreateParameter("@SalesItemQuantities", SqlDbType.Structured, table,
                "UDT_SalesItemInventoryItemQuantity"), Parameter("@LastUpdated", SqlDbType.DateTime, Day)).Dispose();

            var rows = repository.GetAll();
            // The six seeded rows plus one added row make 7, and the replaced row now holds 5.
            Assert.Equal(7, rows.Count);
            Assert.Equal(5, rows.Single(q => q.EntityId == 1 && q.SalesItemId == 20 && q.ItemId == 300 && q.ServiceType == 0).Quantity);
            Assert.Null(rows.Single(q => q.ItemId == 302).ServiceType);
            // Only the two written rows carry Day as LastUpdated.
            Assert.Equal(new[] { 300L, 302L }, Session.CreateSQLQuery("SELECT ItemId FROM tbSalesItemInventoryItemQuantity WHERE LastUpdated = '2024-02-01' ORDER BY ItemId").List<long>());
        }

        private static IDbDataParameter Parameter(string name, SqlDbType type, object value)
        {
            return DataHelper.CreateParameter(name, type, value);
        }

        /// <summary>
        /// Builds a structured UDT_ListOfLong parameter from a DataTable of the ids.
        /// </summary>
        private static IDbDataParameter Ids(string name, params long[] ids)
        {
            return DataHelper.CreateParameter(name, SqlDbType.Structured, DataHelper.CreateDataTable(ids.ToList()), "UDT_ListOfLong");
        }

        /// <summary>
        /// The connection is not disposed here. The caller must dispose the reader, which closes
        /// the connection through CommandBehavior.CloseConnection.
        /// </summary>
        private static IDataReader Call(string procedure, params IDbDataParameter[] parameters)
        {
            IDbConnection connection = DataHelper.CreateDbConnection();
            connection.Open();
            IDbCommand command = DataHelper.CreateCommand(procedure, connection, CommandType.StoredProcedure, null);
            foreach (IDbDataParameter parameter in parameters)
                command.Parameters.Add(parameter);
            return command.ExecuteReader(CommandBehavior.CloseConnection);
        }

        /// <summary>
        /// Reads every row of the current result set, then moves to the next set. The result of
        /// NextResult is ignored, so each call consumes exactly one set.
        /// </summary>
        private static List<T> Rows<T>(IDataReader reader, Func<IDataReader, T> read)
        {
            var rows = new List<T>();
            while (reader.Read())
                rows.Add(read(reader));
            reader.NextResult();
            return rows;
        }
    }
}
