/*
 * Holds an invoice's supplier, number, date and total amount, with its cost of sales split into
 * food, drink and consumables, all as non-nullable decimals.
 */
using System;

namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An invoice with its cost of sales split.</summary>
    public class InvoiceTrackerLineItem
    {
        public string Supplier { get; set; }
        public string InvoiceNumber { get; set; }
        public DateTime InvoiceDate { get; set; }
        public decimal InvoiceTotalAmount { get; set; }
        public decimal FoodCostOfSales { get; set; }
        public decimal DrinkCostOfSales { get; set; }
        public decimal ConsumableCostOfSales { get; set; }
    }
}
