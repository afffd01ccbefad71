/*
 * Reads and writes rows of tbEntitySalesItemCost, where a cost is identified by entity, sales
 * item, cost change date and cost type, using ADO.NET commands built through DataHelper. Each
 * static *_Reader method opens its own connection when no transaction is passed and returns a
 * reader that closes that connection when it is closed. When a transaction is passed, the method
 * uses the transaction's connection and leaves it open. The instance methods sit on top of these.
 * List methods hand a reader to EntitySalesItemCostList, save methods choose update or insert by
 * whether the ID is set, and BatchUpdateSalesItemCosts sends many rows through a SqlDataAdapter.
 * Exceptions go to DataHelper.HandleException, which decides whether to rethrow; when it does not,
 * reader methods return null.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;

namespace Brinofen.Inventory.Data
{
	/// <summary>
	/// Instance methods build business objects or persist them; the static methods hold the SQL and
	/// the connection handling, and callers that already hold a transaction can call them directly.
	/// </summary>
	public class EntitySalesItemCostRepository : IEntitySalesItemCostRepository
	{
		/// <summary>
		/// Returns every row for the entity whose date and type match exactly; no date range is
		/// applied. The reader comes from the no-transaction overload, so closing it also releases
		/// its connection.
		/// </summary>
		public EntitySalesItemCostList ListEntitySalesItemCostByEntityDate(long entityID, DateTime costChangeDate, short costType)
		{
			IDataReader dataReader = ListEntitySalesItemCostByEntityDateType_Reader(entityID, costChangeDate, costType);
			
			return new EntitySalesItemCostList(dataReader);
		}

		/// <summary>
		/// Yields at most one row per sales item: the one with the latest CostChangeDate for the
		/// given entity and cost type.
		/// </summary>
		public EntitySalesItemCostList ListRecentEntitySalesItemCostByEntityType(long entityID, short costType)
		{
			IDataReader dataReader = ListRecentEntitySalesItemCostByEntityType_Reader(entityID, costType);
			
			return new EntitySalesItemCostList(dataReader);
		}

		/// <summary>
		/// Without a transaction, each item is saved on its own freshly opened connection, so a
		/// failure partway leaves earlier items committed.
		/// </summary>
		public void SaveEntitySalesItemCosts(EntitySalesItemCostList entitySalesItemCostList)
		{
			this.SaveEntitySalesItemCosts(entitySalesItemCostList, null);
		}

		/// <summary>
		/// Saves items one at a time in list order, each as a single insert or update; rows are not
		/// batched here (see BatchUpdateSalesItemCosts). New items get their generated IDs written
		/// back, so saving the same list again updates rather than duplicates.
		/// </summary>
		public void SaveEntitySalesItemCosts(EntitySalesItemCostList entitySalesItemCostList, IDbTransaction transaction)
		{
			foreach (EntitySalesItemCost entitySalesItemCost in entitySalesItemCostList)
			{
				this.SaveEntitySalesItemCost(entitySalesItemCost, transaction);
			}
		}

		public void SaveEntitySalesItemCost(EntitySalesItemCost entitySalesItemCost)
		{
			this.SaveEntitySalesItemCost(entitySalesItemCost, null);
		}

		/// <summary>
		/// Chooses the operation from EntitySalesItemCostID alone. An item with ID 42 overwrites
		/// every column of row 42, including the key columns, while an item with a null ID is
		/// inserted as a new row.
		/// </summary>
		public void SaveEntitySalesItemCost(EntitySalesItemCost entitySalesItemCost, IDbTransaction transaction)
		{
			if (entitySalesItemCost.EntitySalesItemCostID != null)
			{
				UpdateEntitySalesItemCost(entitySalesItemCost.EntitySalesItemCostID, entitySalesItemCost.EntityID, entitySalesItemCost.SalesItemID, entitySalesItemCost.CostChangeDate, entitySalesItemCost.SalesCost, entitySalesItemCost.CostType, transaction);
			}
			else
			{
		        // Stays null if the insert fails and HandleException swallows the error, so the
		        // item keeps a null ID and a later save tries to insert it again.
		        long? entitySalesItemCostID;
				
				InsertEntitySalesItemCost(out entitySalesItemCostID, entitySalesItemCost.EntityID, entitySalesItemCost.SalesItemID, entitySalesItemCost.CostChangeDate, entitySalesItemCost.SalesCost, entitySalesItemCost.CostType, transaction);
				// Writing the identity back turns the next save of this same object into an
				// update.
				entitySalesItemCost.EntitySalesItemCostID = entitySalesItemCostID;
			}
		}

		/// <summary>
		/// Looks up one cost by its full natural key. Only the first row read is used, and null
		/// means no match. The using block disposes the reader, which, because it was opened
		/// without a transaction, also closes the connection.
		/// </summary>
		public EntitySalesItemCost GetEntitySalesItemCost(long entityID, long salesItemID, DateTime costChangeDate, short costType)
		{
			using (IDataReader dataReader = GetEntitySalesItemCost_Reader(entityID, salesItemID, costChangeDate, costType))
			{
				if (dataReader.Read())
				{
					return new EntitySalesItemCost(dataReader);
				}
			}
			
			return null;
		}

		/// <summary>
		/// Writes many costs in round trips of up to batchSize statements. Rows without an ID are
		/// inserted, and rows with an ID are upserted by natural key rather than by ID. Generated
		/// IDs are not read back.
		/// </summary>
		public void BatchUpdateSalesItemCosts(System.Collections.Generic.IEnumerable<EntitySalesItemCost> costs, int batchSize, IDbTransaction transaction)
		{
			// A batch size of 1 still works and just sends one statement per round trip; zero and
			// negative values are rejected before any connection is opened.
			if (batchSize < 1)
			{
				throw new InvalidOperationException("Batch size must be at least 1");
			}

		    // Typed as SqlConnection because SqlDataAdapter batching needs SqlCommand objects, so
		    // DataHelper must produce SQL Server connections here.
		    SqlConnection connection = null;
			
            try
            {
                if (transaction == null)
                {
                    connection = (SqlConnection)DataHelper.CreateDbConnection();
                    connection.Open();
                }
                else
                {
                    connection = (SqlConnection)transaction.Connection;
                }

                // The table exists only to drive the adapter. Its column names must match the
                // source-column names given to the command parameters below.
                var adapt = new SqlDataAdapter();
                var table = new DataTable();

                table.Columns.Add("EntitySalesItemCostID");
                table.Columns.Add("EntityID");
                table.Columns.Add("SalesItemID");
                table.Columns.Add("CostChangeDate");
                table.Columns.Add("SalesCost");
                table.Columns.Add("CostType");

                foreach (var cost in costs)
                {
                    // A missing ID becomes 0, which marks the row as new in the check below.
                    var entitySalesItemCostId = cost.EntitySalesItemCostID ?? 0;
                    // A row added to the table starts in the Added state, which the adapter sends
                    // to InsertCommand.
                    var datarow = table.NewRow();

                    datarow["EntitySalesItemCostID"] = entitySalesItemCostId;
                    datarow["EntityID"] = cost.EntityID;
                    datarow["SalesItemID"] = cost.SalesItemID;
                    datarow["CostChangeDate"] = cost.CostChangeDate;
                    datarow["SalesCost"] = cost.SalesCost;
                    datarow["CostType"] = cost.CostType;

                    // Add the new row to the collection
                    table.Rows.Add(datarow);

                    // AcceptChanges followed by SetModified moves the row from Added to Modified,
                    // so the adapter runs UpdateCommand for it instead. For example, ID 42 goes to
                    // the upsert, while a null ID (0) stays Added and is inserted.
                    if (entitySalesItemCostId > 0)
                    {
                        datarow.AcceptChanges();
                        datarow.SetModified();
                    }
                }

                // A plain insert with no identity retrieval, so the cost objects passed in keep
                // their null IDs after the batch.
                const string InsertSql = @"INSERT INTO tbEntitySalesItemCost (
    [EntityID],
    [SalesItemID],
    [CostChangeDate],
    [SalesCost],
    [CostType]
) VALUES (
    @EntityID,
    @SalesItemID,
    @CostChangeDate,
    @SalesCost,
    @CostType)
";

                // Matches on entity, sales item, cost type and date, not on EntitySalesItemCostID.
                // If no row has that key, a new one is inserted; otherwise only SalesCost changes.
                // As a result, an object whose ID exists but whose key fields were edited produces
                // a new row and leaves the old one untouched.
                const string UpdateSql = @"IF NOT EXISTS (SELECT * FROM tbEntitySalesItemCost 
WHERE EntityID = @EntityID
AND SalesItemID = @SalesItemID
AND CostType = @CostType
AND CostChangeDate = @CostChangeDate)
BEGIN
INSERT INTO tbEntitySalesItemCost(EntityID,[SalesItemID],[CostChangeDate],[SalesCost],[CostType])
VALUES(@EntityID, @SalesItemID, @CostChangeDate, @SalesCost, @CostType)
END ELSE 
BEGIN
UPDATE tbEntitySalesItemCost Set 
    [SalesCost] = @SalesCost
WHERE 
    EntityID = @EntityID
AND SalesItemID = @SalesItemID
AND CostChangeDate = @CostChangeDate
AND CostType = @CostType
END
";
                    
                // Casting a null transaction yields null, so the command then runs outside any
                // transaction on the connection opened above.
                var insertCmd = new SqlCommand(InsertSql, connection, (SqlTransaction)transaction);
                // The fourth argument maps each parameter to a table column, so the adapter fills
                // the values row by row.
                insertCmd.Parameters.Add("@EntityID", SqlDbType.BigInt, 8, "EntityID");
                insertCmd.Parameters.Add("@SalesItemID", SqlDbType.BigInt, 8, "SalesItemID");
                insertCmd.Parameters.Add("@CostChangeDate", SqlDbType.DateTime, 8, "CostChangeDate");
                insertCmd.Parameters.Add("@SalesCost", SqlDbType.Money, 8, "SalesCost");
                insertCmd.Parameters.Add("@CostType", SqlDbType.SmallInt, 2, "CostType");
                // SqlDataAdapter requires UpdatedRowSource to be None or OutputParameters when
                // UpdateBatchSize is not 1, and nothing needs to flow back into the rows.
                insertCmd.UpdatedRowSource = UpdateRowSource.None;

                // Uses the same parameter mapping as the insert command, because both statements
                // read the same five columns.
                var updateCmd = new SqlCommand(UpdateSql, connection, (SqlTransaction)transaction);
                updateCmd.Parameters.Add("@EntityID", SqlDbType.BigInt, 8, "EntityID");
                updateCmd.Parameters.Add("@SalesItemID", SqlDbType.BigInt, 8, "SalesItemID");
                updateCmd.Parameters.Add("@CostChangeDate", SqlDbType.DateTime, 8, "CostChangeDate");
                updateCmd.Parameters.Add("@SalesCost", SqlDbType.Money, 8, "SalesCost");
                updateCmd.Parameters.Add("@CostType", SqlDbType.SmallInt, 2, "CostType");
                updateCmd.UpdatedRowSource = UpdateRowSource.None;

                adapt.InsertCommand = insertCmd;
                adapt.UpdateCommand = updateCmd;
                // Each round trip carries up to batchSize row statements. For example, 250 rows
                // with a batch size of 100 take three round trips.
                adapt.UpdateBatchSize = batchSize;
                // Runs the insert or upsert for every Added or Modified row, in table order.
                adapt.Update(table);
            }
            catch (Exception Exc)
            {
                // HandleException decides whether the error propagates. If it returns false, the
                // batch ends silently, and any batches already sent stay applied unless the
                // caller's transaction rolls them back.
                if (DataHelper.HandleException(Exc))
                    throw;
            }
            finally
            {
                // Closes only a connection this method opened; a caller's transaction connection
                // must stay open for the caller.
                if (transaction == null)
                    DataHelper.CloseConnection(connection);
            }
		}

        /// <summary>
        /// Returns food and paper cost side by side for each sales item code on one exact date. Per
        /// the column aliases, cost type 1 feeds FoodCost and cost type 2 feeds PaperCost. Only
        /// items linked to the entity in tbEntitySalesItem are considered.
        /// </summary>
        public static IDataReader ListEntitySalesItemPaperFoodCost_Reader(long entityID, DateTime costDate, IDbTransaction transaction)
        {
            IDbConnection dbConnection = null;

            try
            {
                if (transaction == null)
                {
                    dbConnection = DataHelper.CreateDbConnection();
                    dbConnection.Open();
                }
                else
                {
                    dbConnection = transaction.Connection;
                }

                // The WHERE clause drops items with neither cost, and ISNULL shows a missing cost
                // as 0. For example, an item with only a paper row of 0.15 returns FoodCost 0 and
                // PaperCost 0.15.
                IDbCommand dbCommand = DataHelper.CreateCommand(
@"select si.ItemCode SalesItemCode,
                   isnull(food.SalesCost, 0) FoodCost,
                   isnull(paper.SalesCost, 0) PaperCost
              from tbEntitySalesItem esi with (nolock)
              join tbSalesItem si with (nolock) on esi.SalesItemID = si.SalesItemID                                                      
              left join tbEntitySalesItemCost food with (nolock) on esi.EntityID = food.EntityID 
                                                                and esi.SalesItemID = food.SalesItemID
                                                                and food.CostType = 1
                                                                and food.CostChangeDate = @CostDate 
              left join tbEntitySalesItemCost paper with (nolock) on esi.EntityID = paper.EntityID 
                                                                 and esi.SalesItemID = paper.SalesItemID
                                                                 and paper.CostType = 2
                                                                 and paper.CostChangeDate = @CostDate 
             where esi.EntityID = @EntityID
               and (food.SalesCost is not null or paper.SalesCost is not null)
", dbConnection, CommandType.Text, transaction);

	            dbCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(costDate)));

            	// When we create our own transaction then we don't want to close
                // the connection until we are done with all of our reading from this
                // reader.
                CommandBehavior commandBehaviour = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;

                return new MxDataReader(dbCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception Exc)
            {
                // The reader is never handed out on this path, so a connection opened here must be
                // closed here or it would leak.
                if (transaction == null)
                    DataHelper.CloseConnection(dbConnection);
                if (DataHelper.HandleException(Exc))
                    throw;
            }
            // Reached only when HandleException swallows the error; callers get null instead of a
            // reader.
            return null;
        }

        /// <summary>
        /// Opens and owns its connection; closing the returned reader closes it.
        /// </summary>
        public static IDataReader ListEntitySalesItemPaperFoodCost_Reader(long entityID, DateTime costDate)
        {
            return ListEntitySalesItemPaperFoodCost_Reader(entityID, costDate, null);
        }

        /// <summary>
        /// Like the dated food/paper query, but takes each item's latest cost per type, so the food
        /// and paper figures on one row can come from different dates. It starts from tbSalesItem
        /// rather than tbEntitySalesItem, so any item with a cost row for the entity appears.
        /// </summary>
        public static IDataReader ListRecentEntitySalesItemPaperFoodCost_Reader(long entityID, IDbTransaction transaction)
        {
            IDbConnection dbConnection = null;

            try
            {
                if (transaction == null)
                {
                    dbConnection = DataHelper.CreateDbConnection();
                    dbConnection.Open();
                }
                else
                {
                    dbConnection = transaction.Connection;
                }

                // ROW_NUMBER restarts for each entity, item and type, and numbers rows newest
                // first. With rows dated d1 < d2 < d3, the d3 row gets RowNumber 1 and is the only
                // one joined. If two rows share the latest date, which one wins is not defined.
                IDbCommand dbCommand = DataHelper.CreateCommand(
@"with esic as
            (
                select Row_Number() OVER (partition by EntityID, SalesItemID, CostType order by CostChangeDate desc) AS RowNumber, 
                       EntitySalesItemCostID,
                       EntityID,
                       SalesItemID,
                       CostChangeDate,
                       SalesCost,
                       CostType
                  from tbEntitySalesItemCost with (nolock)
                 where EntityID = @EntityID
            )
             select si.ItemCode SalesItemCode,
                    isnull(food.SalesCost, 0) FoodCost,
                    isnull(paper.SalesCost, 0) PaperCost
               from tbSalesItem si with (nolock) 
               left join esic food on si.SalesItemID = food.SalesItemID and food.CostType = 1 and food.RowNumber = 1
               left join esic paper on si.SalesItemID = paper.SalesItemID and paper.CostType = 2 and paper.RowNumber = 1 
               where food.SalesCost is not null or paper.SalesCost is not null
", dbConnection, CommandType.Text, transaction);

	            dbCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));

            	// When we create our own transaction then we don't want to close
                // the connection until we are done with all of our reading from this
                // reader.
                CommandBehavior commandBehaviour = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;

                return new MxDataReader(dbCommand.ExecuteReader(commandBehaviour));
            }
            catch (Exception Exc)
            {
                // Closes only a self-opened connection, since no reader will carry it to the
                // caller.
                if (transaction == null)
                    DataHelper.CloseConnection(dbConnection);
                if (DataHelper.HandleException(Exc))
                    throw;
            }
            return null;
        }

        /// <summary>
        /// No transaction, so the returned reader owns and closes its own connection.
        /// </summary>
        public static IDataReader ListRecentEntitySalesItemPaperFoodCost_Reader(long entityID)
        {
            return ListRecentEntitySalesItemPaperFoodCost_Reader(entityID, null);
        }

		/// <summary>
		/// Exact match on entity, date and type; a date carrying a time part matches only rows
		/// stored with that same time.
		/// </summary>
		public static IDataReader ListEntitySalesItemCostByEntityDateType_Reader(long entityID, DateTime costChangeDate, short costType, IDbTransaction transaction)
		{
			IDbConnection dbConnection = null;
			
			try
			{
				if (transaction == null)
				{
					dbConnection = DataHelper.CreateDbConnection();
					dbConnection.Open();
				}
				else
				{
					dbConnection = transaction.Connection;
				}

			    IDbCommand dbCommand = DataHelper.CreateCommand(
@"select EntitySalesItemCostID,
                    EntityID,
                    SalesItemID,
                    CostChangeDate,
                    SalesCost,
                    CostType
               from tbEntitySalesItemCost with (nolock)
              where EntityID = @EntityID
                and CostChangeDate = @CostChangeDate
                and CostType = @CostType
", dbConnection, CommandType.Text, transaction);

				dbCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostChangeDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(costChangeDate)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostType", SqlDbType.SmallInt, DataHelper.ParameterDbValue(costType)));

				// When we create our own transaction then we don't want to close
				// the connection until we are done with all of our reading from this
				// reader.
				CommandBehavior commandBehaviour = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;

				return new MxDataReader(dbCommand.ExecuteReader(commandBehaviour));
			}
			catch (Exception Exc)
			{
				// Nothing will close this connection later, because no reader is returned on this
				// path.
				if (transaction == null)
					DataHelper.CloseConnection(dbConnection);
				if (DataHelper.HandleException(Exc))
					throw;
			}

			return null;
		}

        /// <summary>
        /// Opens its own connection, which is released when the reader is closed.
        /// </summary>
        public static IDataReader ListEntitySalesItemCostByEntityDateType_Reader(long entityID, DateTime costChangeDate, short costType)
        {
            return ListEntitySalesItemCostByEntityDateType_Reader(entityID, costChangeDate, costType, null);
        }

		/// <summary>
		/// Keeps RowNumber 1 from each entity and item partition, which gives one latest row per
		/// sales item for this cost type.
		/// </summary>
		public static IDataReader ListRecentEntitySalesItemCostByEntityType_Reader(long entityID, short costType, IDbTransaction transaction)
		{
			IDbConnection dbConnection = null;
			
			try
			{
				if (transaction == null)
				{
					dbConnection = DataHelper.CreateDbConnection();
					dbConnection.Open();
				}
				else
				{
					dbConnection = transaction.Connection;
				}

				IDbCommand dbCommand = DataHelper.CreateCommand(@"select EntitySalesItemCostID,
                    EntityID,
                    SalesItemID,
                    CostChangeDate,
                    SalesCost,
                    CostType
               from (select Row_Number() OVER (partition by EntityID, SalesItemID, CostType order by CostChangeDate desc) AS RowNumber, 
                            EntitySalesItemCostID,
                            EntityID,
                            SalesItemID,
                            CostChangeDate,
                            SalesCost,
                            CostType
                       from tbEntitySalesItemCost with (nolock)
                      where EntityID = @EntityID 
                        and CostType = @CostType ) as esic
                WHERE esic.RowNumber = 1
", dbConnection, CommandType.Text, transaction);

				dbCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostType", SqlDbType.SmallInt, DataHelper.ParameterDbValue(costType)));

				// When we create our own transaction then we don't want to close
				// the connection until we are done with all of our reading from this
				// reader.
				CommandBehavior commandBehaviour = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;

				return new MxDataReader(dbCommand.ExecuteReader(commandBehaviour));
			}
			catch (Exception Exc)
			{
				// The reader is not returned here, so a connection opened by this method is closed
				// directly.
				if (transaction == null)
					DataHelper.CloseConnection(dbConnection);
				if (DataHelper.HandleException(Exc))
					throw;
			}

			return null;
		}

        /// <summary>
        /// Opens its own connection, which is released when the reader is closed.
        /// </summary>
        public static IDataReader ListRecentEntitySalesItemCostByEntityType_Reader(long entityID, short costType)
        {
            return ListRecentEntitySalesItemCostByEntityType_Reader(entityID, costType, null);
        }

		/// <summary>
		/// Selects by the full natural key; more than one row can match only if the table allows
		/// duplicates of it, and GetEntitySalesItemCost then uses the first.
		/// </summary>
		public static IDataReader GetEntitySalesItemCost_Reader(long entityID, long salesItemID, DateTime costChangeDate, short costType, IDbTransaction transaction)
		{
			IDbConnection dbConnection = null;
			
			try
			{
				if (transaction == null)
				{
					dbConnection = DataHelper.CreateDbConnection();
					dbConnection.Open();
				}
				else
				{
					dbConnection = transaction.Connection;
				}

				IDbCommand dbCommand = 	DataHelper.CreateCommand(
@"select EntitySalesItemCostID,
                    EntityID,
                    SalesItemID,
                    CostChangeDate,
                    SalesCost,
                    CostType
               from tbEntitySalesItemCost with (nolock)
              where EntityID = @EntityID
                and SalesItemID = @SalesItemID
                and CostChangeDate = @CostChangeDate
                and CostType = @CostType
", dbConnection, CommandType.Text, transaction);

				dbCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@SalesItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(salesItemID)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostChangeDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(costChangeDate)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostType", SqlDbType.SmallInt, DataHelper.ParameterDbValue(costType)));

				// When we create our own transaction then we don't want to close
				// the connection until we are done with all of our reading from this
				// reader.
				CommandBehavior commandBehaviour = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;

				return new MxDataReader(dbCommand.ExecuteReader(commandBehaviour));
			}
			catch (Exception Exc)
			{
				// On failure, a self-opened connection is closed here because no reader will close
				// it.
				if (transaction == null)
					DataHelper.CloseConnection(dbConnection);
				if (DataHelper.HandleException(Exc))
					throw;
			}

			return null;
		}

        /// <summary>
        /// Opens its own connection, which is released when the reader is closed.
        /// </summary>
        public static IDataReader GetEntitySalesItemCost_Reader(long entityID, long salesItemID, DateTime costChangeDate, short costType)
        {
            return GetEntitySalesItemCost_Reader(entityID, salesItemID, costChangeDate, costType, null);
        }

		/// <summary>
		/// Overwrites all columns of the row with the given ID and returns the affected row count.
		/// A count of 0 means no row had that ID, or that HandleException swallowed an error.
		/// </summary>
		public static int UpdateEntitySalesItemCost(long? entitySalesItemCostID, long? entityID, long? salesItemID, DateTime? costChangeDate, decimal? salesCost, short? costType, IDbTransaction transaction)
		{
			int rowsAffected = 0;
			IDbConnection dbConnection = null;
			
			try
			{
				if (transaction == null)
				{
					dbConnection = DataHelper.CreateDbConnection();
					dbConnection.Open();
				}
				else
				{
					dbConnection = transaction.Connection;
				}

				IDbCommand dbCommand = 	DataHelper.CreateCommand(
@"Update tbEntitySalesItemCost Set 
        [EntityID] = @EntityID,
        [SalesItemID] = @SalesItemID,
        [CostChangeDate] = @CostChangeDate,
        [SalesCost] = @SalesCost,
        [CostType] = @CostType
 Where 
    EntitySalesItemCostID = @EntitySalesItemCostID
", dbConnection, CommandType.Text, transaction);

				dbCommand.Parameters.Add(DataHelper.CreateParameter("@EntitySalesItemCostID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entitySalesItemCostID)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@SalesItemID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(salesItemID)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostChangeDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(costChangeDate)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@SalesCost", SqlDbType.Money, 8, DataHelper.ParameterDbValue(salesCost)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostType", SqlDbType.SmallInt, 2, DataHelper.ParameterDbValue(costType)));

				// Executes inside the caller's transaction when one was given, so the change is
				// committed or rolled back with it.
				rowsAffected = dbCommand.ExecuteNonQuery();

				dbCommand.Dispose();
			}
			catch (Exception Exc)
			{
				if (DataHelper.HandleException(Exc))
					throw;
			}
			finally
			{
				// A caller-supplied connection belongs to the caller's transaction and is left
				// open.
				if (transaction == null) {DataHelper.CloseConnection(dbConnection);}
			}
			return rowsAffected;
		}

        /// <summary>
        /// Runs on its own connection, which is closed before returning.
        /// </summary>
        public static int UpdateEntitySalesItemCost(long? entitySalesItemCostID, long? entityID, long? salesItemID, DateTime? costChangeDate, decimal? salesCost, short? costType)
        {
            return UpdateEntitySalesItemCost(entitySalesItemCostID, entityID, salesItemID, costChangeDate, salesCost, costType, null);
        }

		public static int InsertEntitySalesItemCost(out long? entitySalesItemCostID, long? entityID, long? salesItemID, DateTime? costChangeDate, decimal? salesCost, short? costType, IDbTransaction transaction)
		{
			int rowsAffected = 0;
			// An out parameter must be assigned on every path; it stays null unless the insert and
			// the identity read both succeed.
			entitySalesItemCostID = null;
			IDbConnection dbConnection = null;
			
			try
			{
				if (transaction == null)
				{
					dbConnection = DataHelper.CreateDbConnection();
					dbConnection.Open();
				}
				else
				{
					dbConnection = transaction.Connection;
				}

				IDbCommand dbCommand = 	DataHelper.CreateCommand( 
@"Insert into tbEntitySalesItemCost (
    [EntityID],
    [SalesItemID],
    [CostChangeDate],
    [SalesCost],
    [CostType]
) Values (
    @EntityID,
    @SalesItemID,
    @CostChangeDate,
    @SalesCost,
    @CostType)
" + DataHelper.GetIdentity("@EntitySalesItemCostID"), dbConnection, CommandType.Text, transaction);

				dbCommand.Parameters.Add(DataHelper.CreateParameter("@EntitySalesItemCostID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entitySalesItemCostID), true));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@SalesItemID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(salesItemID)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostChangeDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(costChangeDate)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@SalesCost", SqlDbType.Money, 8, DataHelper.ParameterDbValue(salesCost)));
				dbCommand.Parameters.Add(DataHelper.CreateParameter("@CostType", SqlDbType.SmallInt, 2, DataHelper.ParameterDbValue(costType)));

				// The row count is captured before the identity is read, so a failure in the
				// identity read still returns the count with a null ID.
				rowsAffected = dbCommand.ExecuteNonQuery();
				// Takes the generated key from the command after execution;
				// SaveEntitySalesItemCost stores it on the object.
				entitySalesItemCostID = DataHelper.GetIdentityValue<long>(dbCommand, "@EntitySalesItemCostID");

				dbCommand.Dispose();
			}
			catch (Exception Exc)
			{
				if (DataHelper.HandleException(Exc))
					throw;
			}
			finally
			{
				// Closes only a connection this method opened itself.
				if (transaction == null) {DataHelper.CloseConnection(dbConnection);}
			}
			return rowsAffected;
		}

        /// <summary>
        /// Runs on its own connection, so the insert is committed independently of any other work.
        /// </summary>
        public static int InsertEntitySalesItemCost(out long? entitySalesItemCostID, long? entityID, long? salesItemID, DateTime? costChangeDate, decimal? salesCost, short? costType)
        {
            return InsertEntitySalesItemCost(out entitySalesItemCostID, entityID, salesItemID, costChangeDate, salesCost, costType, null);
        }
    }
}
