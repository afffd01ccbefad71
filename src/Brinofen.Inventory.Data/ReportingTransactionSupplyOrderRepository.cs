/*
 * Builds invoice tracker rows for one entity and date range from supply-order reporting data. One
 * grouped query totals line-item cost per invoice, supplier and cost classification, with results
 * ordered by invoice number and then supplier. A single pass then folds consecutive results for
 * the same invoice and supplier into one InvoiceTrackerLineItem, with separate food, drink and
 * consumables cost columns.
 */
using Brinofen.Common.Data;
#region

using System;
using System.Collections.Generic;
using System.Data;
using System.Linq.Expressions;
using System.Linq;
using Brinofen.Common.Data.Impl;
using Brinofen.Common.Utils;
using Brinofen.Inventory.BusinessObjects;
using Brinofen.Inventory.Data.Interfaces;
using NHibernate;
using StructureMap;
using NHibernate.Criterion;

#endregion

namespace Brinofen.Inventory.Data
{
    public class ReportingTransactionSupplyOrderRepository : BaseRepository<ReportingTransactionSupplyOrder, long>, IReportingTransactionSupplyOrderRepository
    {
        public ReportingTransactionSupplyOrderRepository(ISession session) : base(session) { }


        public IEnumerable<InvoiceTrackerLineItem> GetInvoiceTrackerLineItemsByEntityAndDateRange(long entityId, DateTimeRange dateRange)
        {
            var costClassifications = new string[] { "Food", "Drink", "Consumables" };  

            // The anonymous object only defines the shape of the query's results. ListAs builds
            // each result through its constructor, so each WithAlias below must name one of its
            // properties. The initial values are never read.
            var dtoAlias = new
            {
                Description = string.Empty,
                InvoiceNo = string.Empty,
                Supplier = string.Empty,
                Date = DateTime.Now,
                InvTotal = decimal.Zero,
                DescTotal = decimal.Zero
            };
            ReportingTransactionSupplyOrderDetail tsodAlias = null;
            ItemProductCostClassification ipccAlias = null;
            ReportingProductCostClassification pccAlias = null;
            // Joins each order to its line items and each line item's cost classification. Only
            // the three classifications listed above are kept, along with invoice dates in the
            // half-open range Start ≤ date < End. Line-item TotalCost is summed per classification
            // within each invoice group.
            var dtos = Session.QueryOver<ReportingTransactionSupplyOrder>()
                .JoinAlias(x => x.LineItems, () => tsodAlias)
                .JoinAlias(() => tsodAlias.ItemCostClassification, () => ipccAlias)
                .JoinAlias(() => ipccAlias.CostClassification, () => pccAlias)
                .SelectList(list => list
                        .SelectGroup(()=> pccAlias.Description).WithAlias(()=>dtoAlias.Description)
                        .SelectGroup(x => x.InvoiceNumber).WithAlias(() => dtoAlias.InvoiceNo)
                        .SelectGroup(x => x.VendorName).WithAlias(() => dtoAlias.Supplier)
                        .SelectGroup(x => x.InvoiceDate).WithAlias(() => dtoAlias.Date)
                        .SelectGroup(x => x.InvoiceTotal).WithAlias(() => dtoAlias.InvTotal)
                        .SelectSum(()=> tsodAlias.TotalCost).WithAlias(()=>dtoAlias.DescTotal)
                )
                .Where(x => x.EntityId == entityId && x.InvoiceDate >= dateRange.Start
                && x.InvoiceDate < dateRange.End && pccAlias.Description.IsIn(costClassifications))
                 .OrderBy(x => x.InvoiceNumber).Asc
                 .ThenBy(x => x.VendorName).Asc
                .ListAs(dtoAlias);

            var returnData = new List<InvoiceTrackerLineItem>();
            
            InvoiceTrackerLineItem row = null;
            var prevInv = string.Empty;
            var prevSupplier = string.Empty;
            foreach (var dto in dtos)
            {
                // A change in either invoice number or supplier stores the previous row and starts
                // a new one. For example, results (INV1, A, Food 120), (INV1, A, Drink 30) and
                // (INV2, A, Food 50) become two rows: INV1 with food 120 and drink 30, and INV2
                // with food 50.
                if (dto.InvoiceNo != prevInv || dto.Supplier != prevSupplier)
                {
                    if (row != null)
                    {
                        returnData.Add(row);
                    }
                    row = new InvoiceTrackerLineItem
                    {
                        Supplier = dto.Supplier,
                        InvoiceTotalAmount = dto.InvTotal,
                        InvoiceNumber = dto.InvoiceNo,
                        InvoiceDate = dto.Date
                    };
                    prevInv = dto.InvoiceNo;
                    prevSupplier = dto.Supplier;
                }
                // Descriptions are compared upper-cased, and any other description leaves the
                // row's cost columns unchanged.
                switch (dto.Description.ToUpper())
                {
                    case "FOOD":
                        row.FoodCostOfSales = dto.DescTotal;
                        break;
                    case "DRINK":
                        row.DrinkCostOfSales = dto.DescTotal;
                        break;
                    case "CONSUMABLES":
                        row.ConsumableCostOfSales = dto.DescTotal;
                        break;
                }


            }
            // The loop stores a row only when the next one begins, so the last row is added here.
            if (row != null)
            {
                returnData.Add(row);
            }
            return returnData;
        }
    }
}
