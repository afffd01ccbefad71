using System;
using System.Data;
using StructureMap;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.BusinessObjects.Interfaces;
using Brinofen.Inventory.Data.Interfaces;

namespace Brinofen.Inventory.Data
{
	/// <summary>
	/// Implementation of WasteRepository.
	/// </summary>
	[Pluggable("IWasteRepository")]
	public class WasteRepository : IWasteRepository
	{
		/// <summary>
		/// Method to retrieve an instance from DB
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="itemID"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <returns></returns>
		public IDailyStockAdjust GetItemWaste(long entityID, long itemID, DateTime startDate, DateTime endDate)
		{
			using (IDataReader reader = GetItemWaste_Reader(entityID, itemID, startDate, endDate))
			{
				// The query aggregates without GROUP BY, so it yields one row even when nothing
				// matches. No spoilage in the range gives a Waste with zero quantity and value,
				// not null.
				if (reader.Read())
					return new Waste(reader);
			}
			return null;
		}

		/// <summary>
		/// Method to retrieve an instance from DB
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <returns></returns>
		public WasteList GetAllItemWaste(long entityID, DateTime startDate, DateTime endDate)
		{
			using (IDataReader reader = GetAllItemWaste_Reader(entityID, startDate, endDate))
			{
				// Rows are grouped by item, so a range with no spoilage yields no row and this
				// returns null rather than an empty list. The reader reaches WasteList already on
				// its first row.
				if (reader.Read())
					return new WasteList(reader);
			}
			return null;
		}

		/// <summary>
		/// method to return a datareader to retrieve waste entries based one date range and entityId and itemId
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="itemID"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <param name="transaction"></param>
		/// <returns>IDataReader</returns>
		public static IDataReader GetItemWaste_Reader(long? entityID, long? itemID, DateTime? startDate, DateTime? endDate, IDbTransaction transaction)
		{
			IDbConnection dbConn = null;

			try
			{
				// Without a transaction, this method opens its own connection and leaves closing
				// it to the reader. With one, it runs on the transaction's connection and leaves
				// that connection open.
				if (transaction == null)
				{
					dbConn = DataHelper.CreateDbConnection();
					dbConn.Open();
				}
				else
				{
					dbConn = transaction.Connection;
				}

				// The range is half-open: a start at midnight of one day and an end at midnight of
				// the next take in that whole day exactly once. Only rows of type
				// TRX_SPOILAGE_TYPE count as waste. NOLOCK lets the sums include uncommitted rows.
				IDbCommand cmd = DataHelper.CreateCommand
				(@"SELECT
            @EntityID AS EntityID, @ItemID AS ItemID,
            ISNULL(SUM(StockAdjust_Qty),0) AS Quantity,
            ISNULL(SUM(StockAdjust_Amt),0) AS Value
            from tbTransactionStockAdjust with (Nolock)
            where
             EntityID = @EntityID AND
             ItemID = @ItemID AND
            ApplyDate >= @StartDate AND
            ApplyDate < @EndDate AND
            StockAdjustType = 'TRX_SPOILAGE_TYPE'
", dbConn, CommandType.Text, transaction);

				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@ItemID", SqlDbType.BigInt, DataHelper.ParameterDbValue(itemID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

				CommandBehavior behavior = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(cmd.ExecuteReader(behavior));
			}
			catch (Exception ex)
			{
				// Only a connection this method opened is closed here; a transaction's connection
				// belongs to the caller.
				if (transaction == null)
					DataHelper.CloseConnection(dbConn);
				// When HandleException returns false, the error is swallowed and the method
				// returns null.
				if (DataHelper.HandleException(ex))
					throw;
			}

			return null;

		}

		/// <summary>
		/// method to return a datareader to retrieve item waste based at a given date range and entityId
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="itemID"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <returns></returns>
		public static IDataReader GetItemWaste_Reader(long? entityID, long? itemID, DateTime? startDate, DateTime? endDate)
		{
			return GetItemWaste_Reader(entityID, itemID, startDate, endDate, null);
		}

		/// <summary>
		/// method to return a datareader to retrieve all item waste based at a given date range, entityId and Date
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <param name="transaction"></param>
		/// <returns>IDataReader</returns>
		public static IDataReader GetAllItemWaste_Reader(long? entityID, DateTime? startDate, DateTime? endDate, IDbTransaction transaction)
		{
			IDbConnection dbConn = null;

			try
			{
				if (transaction == null)
				{
					dbConn = DataHelper.CreateDbConnection();
					dbConn.Open();
				}
				else
				{
					dbConn = transaction.Connection;
				}

				// Unlike the single-item query, the sums are not wrapped in ISNULL, so an item
				// whose rows all hold NULL amounts gives NULL.
				IDbCommand cmd = DataHelper.CreateCommand
				(@"select
              ItemID,
              (Sum(StockAdjust_Qty)) as Quantity,
              (Sum(StockAdjust_Amt)) as Value
            from tbTransactionStockAdjust with (Nolock)
            where
              EntityID = @EntityID
            and ApplyDate >= @StartDate
            and ApplyDate < @EndDate
            and StockAdjustType = 'TRX_SPOILAGE_TYPE'
            group by
              ItemId
", dbConn, CommandType.Text, transaction);

				cmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(startDate)));
				cmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(endDate)));

				CommandBehavior behavior = (transaction == null) ? CommandBehavior.CloseConnection : CommandBehavior.Default;
				return new MxDataReader(cmd.ExecuteReader(behavior));
			}
			catch (Exception ex)
			{
				if (transaction == null)
					DataHelper.CloseConnection(dbConn);
				if (DataHelper.HandleException(ex))
					throw;
			}

			return null;

		}

		/// <summary>
		/// method to return a datareader to retrieve item waste quantity based at a given date range and entityId, date
		/// </summary>
		/// <param name="entityID"></param>
		/// <param name="startDate"></param>
		/// <param name="endDate"></param>
		/// <returns></returns>
		public static IDataReader GetAllItemWaste_Reader(long? entityID, DateTime? startDate, DateTime? endDate)
		{
			return GetAllItemWaste_Reader(entityID, startDate, endDate, null);
		}

	}
}
