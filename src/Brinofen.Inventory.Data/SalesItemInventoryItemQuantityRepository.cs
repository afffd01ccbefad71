/*
 * Reads and writes quantity rows keyed by entity, sales item and inventory item. The session-based
 * readers each open a read-uncommitted transaction, clear the session, run one QueryOver query and
 * commit. The two service-type readers then pass their rows through GroupQuantities, so a row of
 * the requested type and an Undecided row add up to one result. The polling and merge methods open
 * a stateless session from the same factory and need its connection to be a SqlConnection. They
 * call stored procedures, send id sets and quantity rows as table-valued parameters built by the
 * private helpers, and read the results through MxDataReader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using BusinessObjects = Brinofen.Inventory.BusinessObjects;
using Data = Brinofen.Inventory.Data;
using Interfaces = Brinofen.Inventory.Data.Interfaces;
using Brinofen.BusinessObjects;
using Brinofen.BusinessObjects.InventoryMovement;
using Brinofen.Common.Data;
using NHibernate;
using NHibernate.Linq;
using PosServiceType = Brinofen.BusinessObjects.MxEnums.PosServiceType;

namespace Brinofen.Inventory.Data
{
	public class SalesItemInventoryItemQuantityRepository : BaseRepository<Inventory.BusinessObjects.SalesItemInventoryItemQuantity, Int64>, Interfaces.ISalesItemInventoryItemQuantityRepository
	{
		public SalesItemInventoryItemQuantityRepository(ISession session) : base(session)
		{ }

		/// <summary>
		/// Matches rows of the given service type plus Undecided rows; a null serviceType becomes
		/// Undecided, so then only Undecided rows match. Example: a row of type T with quantity 2
		/// and an Undecided row with quantity 3 become one result with quantity 5, stamped with T.
		/// </summary>
		public Inventory.BusinessObjects.SalesItemInventoryItemQuantity Get(Int64 entityId, Int64 salesItemId, Int64 itemId, PosServiceType? serviceType)
		{
			using (ITransaction transaction = this.Session.BeginTransaction(IsolationLevel.ReadUncommitted))
			{
				// clear before retrieving quantities, phantom-read solution
				// since retrieving quantities happen in one query
				this.Session.Clear();

				// Return all product inventory item quantities of the given sales item
				IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> quantities = this.Session.QueryOver<Inventory.BusinessObjects.SalesItemInventoryItemQuantity>()
								.Where(x => x.SalesItemId == salesItemId)
								.And(x => x.ItemId == itemId)
								.And(x => x.EntityId == entityId)
								.And(x => x.ServiceType == (int)(serviceType ?? PosServiceType.Undecided) ||
												  x.ServiceType == (int)PosServiceType.Undecided)
					             .List();
				transaction.Commit();
				// All three key fields are fixed by the filter, so there is at most one group;
				// with no matching rows the result is null.
				return GroupQuantities(quantities, serviceType).FirstOrDefault();
			}			
		}
		
		
			/// <summary>
			/// Same matching as the single-item overload, but it spans every inventory item of the
			/// sales item, giving one summed row per item id.
			/// </summary>
			public IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> Get(Int64 entityId, Int64 salesItemId, PosServiceType serviceType)
		{
			using (ITransaction transaction = this.Session.BeginTransaction(IsolationLevel.ReadUncommitted))
			{
				this.Session.Clear();

				// Return all product inventory item quantities of the given sales item
				IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> quantities = this.Session.QueryOver<Inventory.BusinessObjects.SalesItemInventoryItemQuantity>()
								.Where(x => x.SalesItemId == salesItemId)
								.And(x => x.EntityId == entityId)
								.And(x => x.ServiceType == (int)serviceType || x.ServiceType == (int)PosServiceType.Undecided)
								.List();
				transaction.Commit();
				return GroupQuantities(quantities, serviceType).ToList();
			}
			
		}
		
		
		/// <summary>
		/// Has no service-type filter and no grouping, so rows of different service types for the
		/// same item come back as separate entries.
		/// </summary>
		public IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> Get(Int64 entityId, Int64 salesItemId)
		{
			using (ITransaction transaction = this.Session.BeginTransaction(IsolationLevel.ReadUncommitted))
			{
				this.Session.Clear();

				// Return all product inventory item quantities of the given sales item
				IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> quantities = this.Session.QueryOver<Inventory.BusinessObjects.SalesItemInventoryItemQuantity>()
                                .Where(x => x.SalesItemId == salesItemId)
                                .And(x => x.EntityId == entityId)
                                .List();
				transaction.Commit();
				return quantities;
			}
		}

		public IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> Get(Int64 entityId)
		{
			using (ITransaction transaction = this.Session.BeginTransaction(IsolationLevel.ReadUncommitted))
			{
				this.Session.Clear();

				// Return all product inventory item quantities of the given entity
				IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> quantities = this.Session.QueryOver<Inventory.BusinessObjects.SalesItemInventoryItemQuantity>()
								.Where(x => x.EntityId == entityId)
								.List();
				transaction.Commit();
				return quantities;
			}
		}

        /// <summary>
        /// Has no entity filter, so it returns the item's rows for every entity.
        /// </summary>
        public IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> GetByItem( Int64 itemId)
        {
            using ( var transaction = Session.BeginTransaction( IsolationLevel.ReadUncommitted ) )
            {
                Session.Clear();

                // Return all product inventory item quantities of the given inventory item
                var quantities = Session.QueryOver<Inventory.BusinessObjects.SalesItemInventoryItemQuantity>()
                                .Where( x => x.ItemId == itemId )
                                .List();
                transaction.Commit();
                return quantities;
            }
        }
		
		
		public IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> GetByEntityIdAndItemId( Int64 entityId, Int64 itemId )
        {
            using ( var transaction = Session.BeginTransaction( IsolationLevel.ReadUncommitted ) )
            {
                Session.Clear();

                // Return all product inventory item quantities of the given entity and inventory item
                var quantities = Session.QueryOver<Inventory.BusinessObjects.SalesItemInventoryItemQuantity>()
                    .Where( x => x.EntityId == entityId )
                    .And( x => x.ItemId == itemId )
                    .List();
                transaction.Commit();
                return quantities;
            }
        }


		public IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> GetAll()
		{
			using (ITransaction transaction = this.Session.BeginTransaction(IsolationLevel.ReadUncommitted))
			{
				this.Session.Clear();

				// Return all product inventory item quantities
				IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> quantities = this.Session.QueryOver<Inventory.BusinessObjects.SalesItemInventoryItemQuantity>()
								.List();
				transaction.Commit();
				return quantities;
			}
		}

		/// <summary>
		/// Builds the data needed to detect quantity updates from up to six result sets returned by
		/// one stored procedure. A missing result set ends the read early and returns what was
		/// filled so far.
		/// </summary>
		public Inventory.BusinessObjects.SalesItemInventoryItemQuantityUpdateData GetUpdateData(Int64 entityId,
			Int64 itemId, Int64 salesItemId, DateTime dateTime)
		{
			// Handle Int64.MinValue for now so legacy code can work.
			if (entityId == Int64.MinValue)
			{
				// After this mapping, 0 stands for "not given" in the check below and in the
				// procedure parameters.
				entityId = 0;
			}
			if (itemId == Int64.MinValue)
			{
				itemId = 0;
			}
			if (salesItemId == Int64.MinValue)
			{
				salesItemId = 0;
			}
			var data = new Inventory.BusinessObjects.SalesItemInventoryItemQuantityUpdateData(entityId, itemId, salesItemId);

			// There isn't enough data submitted to detect updates
			if (itemId == 0 && salesItemId == 0)
			{
				// Returns the data built from the ids alone, without calling the database.
				return data;
			}
			// The stateless session is only used to obtain a connection from the session factory.
			using (IStatelessSession session = this.Session.SessionFactory.OpenStatelessSession())
			{
				// Obtain SqlConnection only until after mono support is needed to 
				// remove dependency of the service from the SqlConnection
				SqlConnection connection = session.Connection as SqlConnection;
				if (connection == null)
				{
					throw new NotSupportedException("GetUpdateData only supports SqlConnection.");
				}
				// Disposing the connection here overlaps with CommandBehavior.CloseConnection,
				// which closes it when the reader is disposed; closing twice is harmless for
				// SqlConnection.
				using (connection)
				using (SqlCommand command = connection.CreateCommand())
				{
					command.CommandText = "[dbo].[qryRENVATECSalesItemInventoryItemQuantity_ListByEntityItemSalesItem]";
					command.CommandType = CommandType.StoredProcedure;
					// A CommandTimeout of 0 lets the procedure run without a time limit.
					command.CommandTimeout = 0;
					command.Parameters.Add("@EntityId", SqlDbType.BigInt).Value = entityId;
					command.Parameters.Add("@ItemId", SqlDbType.BigInt).Value = itemId;
					command.Parameters.Add("@SalesItemId", SqlDbType.BigInt).Value = salesItemId;
					command.Parameters.Add("@DateTime", SqlDbType.DateTime).Value = dateTime;

					using (var reader = new MxDataReader(command.ExecuteReader(CommandBehavior.CloseConnection)))
					{
						// First result: entity ids
						while (reader.Read())
						{
							// Reuses the entityId parameter variable; data already took the
							// requested id in its constructor, so overwriting it here does not
							// change that.
							entityId = reader.GetInt64(0);
							data.EntityIds.Add(entityId);
						}

						if (!reader.NextResult())
						{
							return data;
						}

						// Second result: sales items
						while (reader.Read())
						{
							salesItemId = reader.GetInt64(0);
							// Column 0 is the dictionary key, and the same row is passed to
							// SalesItemPollingInfo to fill the rest; Dictionary.Add throws if a
							// sales item id repeats.
							var info = new SalesItemPollingInfo(reader, false);
							data.SalesItems.Add(salesItemId, info);
						}

						if (!reader.NextResult())
						{
							return data;
						}

						// Third result: inventory items
						while (reader.Read())
						{
							var item = new Item(reader, false);
							data.Items.Add(item);
						}

						if (!reader.NextResult())
						{
							return data;
						}

						// Fourth result: sales item recipes
						var recipesDictionary = new Dictionary<long, List<Brinofen.BusinessObjects.IIngredients>>();
						while (reader.Read())
						{
							var recipe = new SalesItemRecipe(reader, false);
							List<Brinofen.BusinessObjects.IIngredients> recipes;
							if (!recipesDictionary.TryGetValue(recipe.SalesItemID, out recipes))
							{
								recipes = new List<Brinofen.BusinessObjects.IIngredients>();
								recipesDictionary.Add(recipe.SalesItemID, recipes);
							}
							recipes.Add(recipe);
						}
						foreach (var item in recipesDictionary)
						{
							data.Recipes.Add(item.Key, new IngredientsCache(true, item.Value, IIngredients.IngredientsType.Recipe));
						}

						if (!reader.NextResult())
						{
							return data;
						}

						// Fifth result: item boms
						var bomDictionary = new Dictionary<long, List<Brinofen.BusinessObjects.IIngredients>>();
						while (reader.Read())
						{
							// Column 0 is the key for grouping BOM rows; the whole row is also
							// read by ItemBOM.
							var bomId = reader.GetInt64(0);
							List<Brinofen.BusinessObjects.IIngredients> bom;
							if (!bomDictionary.TryGetValue(bomId, out bom))
							{
								bom = new List<Brinofen.BusinessObjects.IIngredients>();
								bomDictionary.Add(bomId, bom);
							}
							var itemBOM = new ItemBOM(reader, false);
							bom.Add(itemBOM);
						}
						foreach (var item in bomDictionary)
						{
							// Each BOM list becomes one IngredientsCache typed as a bill of
							// material, keyed by the column 0 value.
							data.Ingredients.Add(item.Key, new IngredientsCache(true, item.Value, IIngredients.IngredientsType.BillOfMaterial));
						}

						if (!reader.NextResult())
						{
							return data;
						}

						// Sixth result: unit of measure conversions
						while (reader.Read())
						{
							var conversion = new UOMConversion(reader, false);
							data.UnitOfMeasureConversions.Add(conversion);
						}
					}
				}
			}
			return data;
		}

		/// <summary>
		/// Returns an empty list, without calling the database, when either id set is null or
		/// empty. Otherwise it reads one EntityItem per row of a single result set.
		/// </summary>
		public IList<EntityItem> GetEntityItemPollingInfo(ICollection<long> entityIds, ICollection<long> itemIds)
		{
			var entityItems = new List<EntityItem>();
			if (entityIds == null || entityIds.Count == 0 ||
			    itemIds == null || itemIds.Count == 0)
			{
				return entityItems;
			}

			using (IStatelessSession session = Session.SessionFactory.OpenStatelessSession())
			{
				// Obtain SqlConnection only until after mono support is needed to 
				// remove dependency of the service from the SqlConnection
				var connection = session.Connection as SqlConnection;
				if (connection == null)
				{
					throw new NotSupportedException("GetEntityItemPollingInfo only supports SqlConnection.");
				}
				using (connection)
				using (SqlCommand command = connection.CreateCommand())
				{
					command.CommandText = "[dbo].[qryRENVATECSalesItemInventoryItemQuantity_ListEntityItemsPollingInfo]";
					command.CommandType = CommandType.StoredProcedure;
					command.CommandTimeout = 0;
					// Each id set travels as one table-valued parameter instead of a parameter per
					// id.
					command.Parameters.Add(CreateListOfLongParameter("@EntityIds", entityIds));
					command.Parameters.Add(CreateListOfLongParameter("@ItemIds", itemIds));
					using (var reader = new MxDataReader(command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection)))
					{
						while (reader.Read())
						{
							var entityItem = new EntityItem(reader, false);
							entityItems.Add(entityItem);
						}
					}
				}
			}
			return entityItems;
		}

		/// <summary>
		/// Returns the entity and sales item id pairs that the stored procedure selects for the
		/// given sets and time. Either set being null or empty gives an empty list with no database
		/// call.
		/// </summary>
		public IList<Inventory.BusinessObjects.EntitySalesItemId> GetEntitySalesItemIdsForUpdate(ICollection<long> entityIds,
			ICollection<long> salesItemIds, DateTime dateTime)
		{
			var entitySalesItems = new List<Inventory.BusinessObjects.EntitySalesItemId>();
			if (entityIds == null || entityIds.Count == 0 ||
			    salesItemIds == null || salesItemIds.Count == 0)
			{
				return entitySalesItems;
			}

			using (IStatelessSession session = Session.SessionFactory.OpenStatelessSession())
			{
				// Obtain SqlConnection only until after mono support is needed to 
				// remove dependency of the service from the SqlConnection
				var connection = session.Connection as SqlConnection;
				if (connection == null)
				{
					throw new NotSupportedException("GetEntitySalesItemIdsForUpdate only supports SqlConnection.");
				}
				using (connection)
				using (SqlCommand command = connection.CreateCommand())
				{
					command.CommandText = "[dbo].[qryRENVATECSalesItemInventoryItemQuantity_ListEntitySalesItemsIdsForUpdate]";
					command.CommandType = CommandType.StoredProcedure;
					command.CommandTimeout = 0;
					command.Parameters.Add(CreateListOfLongParameter("@EntityIds", entityIds));
					command.Parameters.Add(CreateListOfLongParameter("@SalesItemIds", salesItemIds));
					command.Parameters.Add("@DateTime", SqlDbType.DateTime).Value = dateTime;

					using (var reader = new MxDataReader(command.ExecuteReader(CommandBehavior.SingleResult | CommandBehavior.CloseConnection)))
					{
						while(reader.Read())
						{
							// Column 0 holds the entity id and column 1 the sales item id.
							var entityId = reader.GetInt64(0);
							var salesItemId = reader.GetInt64(1);
							entitySalesItems.Add(new Inventory.BusinessObjects.EntitySalesItemId(entityId, salesItemId));
						}
					}
				}
			}
			return entitySalesItems;
		}

		/// <summary>
		/// Sends every quantity row in one stored-procedure call as a table-valued parameter,
		/// together with the update time. Null or empty input returns at once without opening a
		/// session.
		/// </summary>
		public void MergeSalesItemQuantities(ICollection<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> salesItemQuantities,
			DateTime updatedAt)
		{
			if (salesItemQuantities == null || salesItemQuantities.Count == 0)
			{
				return;
			}
			using (IStatelessSession session = Session.SessionFactory.OpenStatelessSession())
			{
				// Obtain SqlConnection only until after mono support is needed to 
				// remove dependency of the service from the SqlConnection
				var connection = session.Connection as SqlConnection;
				if (connection == null)
				{
					throw new NotSupportedException("MergeSalesItemQuantities only supports SqlConnection.");
				}
				using (connection)
				using (SqlCommand command = connection.CreateCommand())
				{
					command.CommandText = "[dbo].[qryRENVATECSalesItemInventoryItemQuantity_UpdateByDataTable]";
					command.CommandType = CommandType.StoredProcedure;
					command.CommandTimeout = 0;
					command.Parameters.Add(CreateSalesItemQuantitiesParameter("@SalesItemQuantities", salesItemQuantities));
					command.Parameters.Add("@LastUpdated", SqlDbType.DateTime).Value = updatedAt;
					command.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Builds a one-column "Value" table typed as UDT_ListOfLong. Values are added in
		/// enumeration order and duplicates are kept. Empty or null input still gives a valid
		/// parameter with an empty table.
		/// </summary>
		private static SqlParameter CreateListOfLongParameter(string parameterName, ICollection<long> values)
		{
			var table = new DataTable();
			table.Columns.Add("Value", typeof(long));
			var parameter = new SqlParameter(parameterName, SqlDbType.Structured)
			{
				TypeName = "[dbo].[UDT_ListOfLong]",
				Value = table,
			};
			if (values == null || values.Count == 0)
			{
				return parameter;
			}
			foreach (var item in values)
			{
				table.Rows.Add(item);
			}
			return parameter;
		}

		/// <summary>
		/// The column order here must match the UDT_SalesItemInventoryItemQuantity type, because
		/// rows are added by position.
		/// </summary>
		private static SqlParameter CreateSalesItemQuantitiesParameter(string parameterName,
			ICollection<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> salesItemQuantities)
		{
			var table = new DataTable();
			table.Columns.Add("EntityId", typeof(long));
			table.Columns.Add("ItemId", typeof(long));
			table.Columns.Add("SalesItemId", typeof(long));
			table.Columns.Add("Quantity", typeof(double));
			table.Columns.Add("ServiceType", typeof(int));
			var parameter = new SqlParameter(parameterName, SqlDbType.Structured)
			{
				TypeName = "[dbo].[UDT_SalesItemInventoryItemQuantity]",
				Value = table
			};
			if (salesItemQuantities == null || salesItemQuantities.Count == 0)
			{
				return parameter;
			}
			foreach (var item in salesItemQuantities)
			{
				// A null ServiceType is written as DBNull, because a DataTable cell cannot hold a
				// C# null.
				table.Rows.Add(item.EntityId, item.ItemId, item.SalesItemId, item.Quantity, item.ServiceType == null ? (object)DBNull.Value : (int)item.ServiceType);
			}
			return parameter;
		}
		
		
		/// <summary>
		/// Groups rows by entity, sales item and item, sums Quantity, and stamps every result with
		/// the requested serviceType, not the source rows' types. Example: quantities 1.5 and 2.5
		/// under one key give one row of 4. It is evaluated lazily when the caller runs
		/// FirstOrDefault or ToList; this works after the commit because the input is an
		/// already-loaded list.
		/// </summary>
		private static IEnumerable<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> GroupQuantities(IList<Inventory.BusinessObjects.SalesItemInventoryItemQuantity> quantities, PosServiceType? serviceType)
		{
			return quantities.GroupBy(x => new { x.EntityId, x.SalesItemId, x.ItemId })
								 .Select(x => new Inventory.BusinessObjects.SalesItemInventoryItemQuantity
								 {
									 EntityId = x.Key.EntityId,
									 SalesItemId = x.Key.SalesItemId,
									 ItemId = x.Key.ItemId,
									 Quantity = x.Sum(y => y.Quantity),
									 ServiceType = (int?)serviceType
								 });
		}
	}
}
