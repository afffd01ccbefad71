/*
 * Runs export queries for a single entity against the inventory database and returns the results
 * as typed export lists, a raw data reader, or a DataSet. Each query has a static method that
 * takes an optional IDbTransaction, plus an overload that passes null for it. The repository's
 * instance methods call those null overloads, so each of them opens its own connection. Reader
 * methods return an open reader that closes its own connection when closed. The safety-stock
 * method instead buffers all rows into a DataSet and closes its connection before returning.
 * Errors go to DataHelper.HandleException: when it returns true the error is rethrown, otherwise
 * the method returns null, or the DataSet as filled so far.
 */
using System;
using System.Data;
using Brinofen.Common.Data;
using Brinofen.Inventory.BusinessObjects.Custom.Export;
using Brinofen.Inventory.BusinessObjects.Export;
using Brinofen.Inventory.Data.Interfaces;

namespace Brinofen.Inventory.Data.Export
{
    /// <summary>
    /// Instance members implement IExportRepository by delegating to the static query methods
    /// below, always without a transaction.
    /// </summary>
    public class ExportRepository : IExportRepository
    {

        /// <summary>
        /// The list constructor receives a reader whose own connection closes only when that reader
        /// is closed.
        /// </summary>
        public InternalSalesExportList GetInternalSalesExportData(long entityId, DateTime startDate, DateTime endDate)
        {
            return new InternalSalesExportList(qry_MMS_XSLT_GetInternalSalesExportData_Reader(entityId, startDate, endDate));
        }
        public VendorEntityItemExportList GetVendorEntityItemExportData(long entityId, long exclVendorId)
        {
            return new VendorEntityItemExportList(GetVendorEntityItemExportData_Reader(entityId, exclVendorId));
        }
        public InventoryEntityItemExportList GetInventoryEntityItemExportData(long entityId)
        {
            return new InventoryEntityItemExportList(qryMMS_XSLT_InventoryEntityItemAttributes_Reader(entityId));
        }
        /// <summary>
        /// Unlike its neighbours, this returns the open reader itself, so the caller must close or
        /// dispose it to release the connection opened for it.
        /// </summary>
        public IDataReader GetProductSalesDataReader(long entityId, DateTime startDate, DateTime endDate)
        {
            return qryMMS_XSLT_ProductSales_RDS_Reader(entityId, startDate, endDate);
        }
        /// <summary>
        /// An instance method with the same signature cannot sit beside the static
        /// GetSafetyStockExportData(long, long), so the interface member is implemented explicitly
        /// and forwards to that static method.
        /// </summary>
        DataSet IExportRepository.GetSafetyStockExportData(long entityId, long vendorId)
        {
            return GetSafetyStockExportData(entityId, vendorId);
        }
        public FoodDonationExportList GetFoodDonationExportData(long entityId, DateTime applyDate)
        {
            return new FoodDonationExportList(qry_MMS_XSLT_FoodDonations_Reader(entityId, applyDate));
        }
        public static IDataReader qry_MMS_XSLT_GetInternalSalesExportData_Reader(long entityID, DateTime startDate, DateTime endDate, IDbTransaction transaction)
        {

            IDbConnection cnn = null;
            try
            {
                // Without a transaction the method owns a new connection. With one, it borrows the
                // transaction's connection and must leave it open for the caller.
                if (transaction == null)
                {
                    cnn = DataHelper.CreateDbConnection();
                    cnn.Open();
                }
                else
                {
                    cnn = transaction.Connection;
                }

                IDbCommand cmmd = DataHelper.CreateCommand("qry_MMS_XSLT_GetInternalSalesExportData", cnn, CommandType.StoredProcedure, transaction);
                cmmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
                cmmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(startDate)));
                cmmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(endDate)));
                // CloseConnection ties an owned connection's lifetime to the reader, so closing
                // the reader closes the connection. Under a transaction, Default leaves the
                // caller's connection open for later commands.
                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmmd.ExecuteReader(behavior));


            }
            catch (Exception e)
            {
                // Only a connection this method opened is closed on failure; a connection borrowed
                // from a transaction stays with its owner.
                if (transaction == null)
                    DataHelper.CloseConnection(cnn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            // Reached only when HandleException returns false, so callers can get null instead of
            // a reader, and GetInternalSalesExportData would then hand null to the list
            // constructor.
            return null;

        }
        public static IDataReader qry_MMS_XSLT_GetInternalSalesExportData_Reader(long entityID, DateTime startDate, DateTime endDate)
        {
            return qry_MMS_XSLT_GetInternalSalesExportData_Reader(entityID, startDate, endDate, null);
        }



        public static IDataReader qryMMS_XSLT_ProductSales_RDS_Reader(long entityId, DateTime startDate, DateTime endDate,
            IDbTransaction transaction)
        {

            IDbConnection cnn = null;
            try
            {
                if (transaction == null)
                {
                    cnn = DataHelper.CreateDbConnection();
                    cnn.Open();
                }
                else
                {
                    cnn = transaction.Connection;
                }

                IDbCommand cmmd = DataHelper.CreateCommand("qryMMS_XSLT_ProductSales_RDS", cnn, CommandType.StoredProcedure, transaction);
                cmmd.Parameters.Add(DataHelper.CreateParameter("@EntityId", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityId)));
                cmmd.Parameters.Add(DataHelper.CreateParameter("@StartDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(startDate)));
                cmmd.Parameters.Add(DataHelper.CreateParameter("@EndDate", SqlDbType.DateTime, 8, DataHelper.ParameterDbValue(endDate)));
                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmmd.ExecuteReader(behavior));
            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(cnn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            return null;

        }
        public static IDataReader qryMMS_XSLT_ProductSales_RDS_Reader(long entityId, DateTime startDate, DateTime endDate)
        {
            return qryMMS_XSLT_ProductSales_RDS_Reader(entityId, startDate, endDate, null);
        }



      
        public static IDataReader qryMMS_XSLT_InventoryEntityItemAttributes_Reader(long entityID, IDbTransaction transaction)
        {

            IDbConnection cnn = null;
            try
            {
                if (transaction == null)
                {
                    cnn = DataHelper.CreateDbConnection();
                    cnn.Open();
                }
                else
                {
                    cnn = transaction.Connection;
                }

                IDbCommand cmmd = DataHelper.CreateCommand("qryMMS_XSLT_InventoryEntityItemAttributes", cnn, CommandType.StoredProcedure, transaction);
                cmmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, 8, DataHelper.ParameterDbValue(entityID)));
                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmmd.ExecuteReader(behavior));


            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(cnn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            return null;

        }
        public static IDataReader qryMMS_XSLT_InventoryEntityItemAttributes_Reader(long entityID)
        {
            return qryMMS_XSLT_InventoryEntityItemAttributes_Reader(entityID, null);
        }
      

        /// <summary>
        /// Uses the same connection and reader handling, but runs inline SQL text instead of a
        /// stored procedure.
        /// </summary>
        public static IDataReader GetVendorEntityItemExportData_Reader(long entityID, long exclVendorID, IDbTransaction transaction)
        {

            IDbConnection cnn = null;
            try
            {
                if (transaction == null)
                {
                    cnn = DataHelper.CreateDbConnection();
                    cnn.Open();
                }
                else
                {
                    cnn = transaction.Connection;
                }

                // The query first looks up one accounting system id by name; if no row matches,
                // @AccSystemId stays NULL and the mapping join finds nothing, leaving both account
                // columns NULL. Rows come from the entity's vendor items, excluding one vendor.
                // The account mapping uses the vendor item's billing vendor when present,
                // otherwise the item's own vendor: for VendorID 10 with BillingVendorID 20 the
                // mapping for 20 is used, and with no matching vendor-item row (same vendor, item
                // and VendorCode equal to ItemCode) or a NULL billing vendor, the mapping for 10
                // is used. NOLOCK reads take no shared locks and can see uncommitted rows.
                string query = @"Declare @AccSystemId int
      Select @AccSystemId = AccSystemId from tbAccSystem where AccSystem = 'SUN A'
      SELECT
	      v.VendorID AS VendorID,
	      v.VendorName AS VendorName,
	      e.City AS City,
	      eo.Ownership AS Ownership,
	      e.StoreNumber AS StoreCode,
	      e.GlobalStoreNumber AS GlobalStoreCode,
	      i.ItemCode AS ItemCode,
	      i.Description AS ItemDescription,
	      vei.PurchasePrice AS UnitPrice,
	      vm.AccountName AS VendorAccountName,
	      vm.AccountNumber AS VendorAccountCode
      FROM
	      tbVendorEntityItem vei WITH (NOLOCK) 
	      INNER JOIN tbVendor v WITH (NOLOCK) ON vei.VendorID = v.VendorID
	      INNER JOIN tbEntity e WITH (NOLOCK) ON vei.EntityID = e.EntityID
	      LEFT JOIN tbEntityOwnership eo WITH (NOLOCK) on e.EntityOwnershipID = eo.EntityOwnershipID
	      INNER JOIN tbItem i WITH (NOLOCK) ON vei.ItemID = i.ItemID
        left join tbVendorItem vi with (nolock) on vi.VendorID = vei.VendorID and vi.ItemID = vei.ItemID and vi.VendorCode = i.ItemCode
	      left JOIN tbEntityAccSystemVendorMapping vm WITH (NOLOCK) ON vm.VendorID = isnull(vi.BillingVendorID,vei.VendorID) and vm.AccSystemId = @AccSystemId
      WHERE 
	      vei.EntityID = @EntityID AND
	      vei.VendorID <> @ExclVendorID
";
                // Both ids are bound as parameters rather than placed in the SQL text; unlike the
                // procedure calls, these parameters are created without a size argument.
                IDbCommand cmmd = DataHelper.CreateCommand(query, cnn, CommandType.Text, transaction);
                cmmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmmd.Parameters.Add(DataHelper.CreateParameter("@ExclVendorID", SqlDbType.BigInt, DataHelper.ParameterDbValue(exclVendorID)));
                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmmd.ExecuteReader(behavior));


            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(cnn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            return null;

        }
        public static IDataReader GetVendorEntityItemExportData_Reader(long entityID, long exclVendorID)
        {
            return GetVendorEntityItemExportData_Reader(entityID, exclVendorID, null);
        }
        /// <summary>
        /// When ds is null a new DataSet is created; when a DataSet is passed in, the results are
        /// filled into the one given.
        /// </summary>
        public static DataSet GetSafetyStockExportData(long entityID, long vendorID,
            DataSet ds, IDbTransaction transaction)
        {

            if (ds == null)
            {
                ds = new DataSet();
            }

            IDbConnection cnn = null;
            try
            {
                if (transaction == null)
                {
                    cnn = DataHelper.CreateDbConnection();
                    cnn.Open();
                }
                else
                {
                    cnn = transaction.Connection;
                }

                IDbCommand cmmd = DataHelper.CreateCommand("qry_MMS_XSLT_GetSafetyStockExportData", cnn, CommandType.StoredProcedure, transaction);
                cmmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmmd.Parameters.Add(DataHelper.CreateParameter("@VendorID", SqlDbType.BigInt, DataHelper.ParameterDbValue(vendorID)));
                // The results are loaded into a table named "table0", which is where consumers of
                // the returned DataSet find them.
                DataHelper.FillDataset(ref ds, cmmd, "table0");
            }
            catch (Exception e)
            {
                // The connection is not closed here because the finally block covers both the
                // success path and the failure path.
                if (DataHelper.HandleException(e))
                    throw;
            }
            finally
            {
                // Because the DataSet now holds every row, an owned connection is closed whether
                // the fill succeeded or failed; a transaction's connection is left open.
                if (transaction == null)
                {
                    DataHelper.CloseConnection(cnn);
                }
            }

            // If HandleException returned false, the DataSet is returned as it stood, which may be
            // empty or only partly filled.
            return ds;
        }
        public static DataSet GetSafetyStockExportData(long entityID, long vendorID)
        {
            return GetSafetyStockExportData(entityID, vendorID, null, null);
        }
        
        /// <summary>
        /// Lets a caller collect the results into an existing DataSet without using a transaction.
        /// </summary>
        public static DataSet GetSafetyStockExportData(long entityID, long vendorID, DataSet ds)
        {
            return GetSafetyStockExportData(entityID, vendorID, ds, null);
        }
        
        public static DataSet GetSafetyStockExportData(long entityID, long vendorID, IDbTransaction transaction)
        {
            return GetSafetyStockExportData(entityID, vendorID, null, transaction);
        }

        /// <summary>
        /// Same reader pattern, for the food donations procedure, keyed by entity and a single
        /// apply date.
        /// </summary>
        public static IDataReader qry_MMS_XSLT_FoodDonations_Reader(long entityID, DateTime applyDate, IDbTransaction transaction)
        {

            IDbConnection cnn = null;
            try
            {
                if (transaction == null)
                {
                    cnn = DataHelper.CreateDbConnection();
                    cnn.Open();
                }
                else
                {
                    cnn = transaction.Connection;
                }

                IDbCommand cmmd = DataHelper.CreateCommand("qry_MMS_XSLT_FoodDonations", cnn, CommandType.StoredProcedure, transaction);
                cmmd.Parameters.Add(DataHelper.CreateParameter("@EntityID", SqlDbType.BigInt, DataHelper.ParameterDbValue(entityID)));
                cmmd.Parameters.Add(DataHelper.CreateParameter("@ApplyDate", SqlDbType.DateTime, DataHelper.ParameterDbValue(applyDate)));
                CommandBehavior behavior = transaction == null ? CommandBehavior.CloseConnection : CommandBehavior.Default;
                return new MxDataReader(cmmd.ExecuteReader(behavior));


            }
            catch (Exception e)
            {
                if (transaction == null)
                    DataHelper.CloseConnection(cnn);
                if (DataHelper.HandleException(e))
                    throw;
            }
            return null;

        }
        public static IDataReader qry_MMS_XSLT_FoodDonations_Reader(long entityID, DateTime applyDate)
        {
            return qry_MMS_XSLT_FoodDonations_Reader(entityID, applyDate, null);
        }


    }
}
