/*
 * Describes one production item on an entity's display for a business date: its timing (interval,
 * lead-up seconds, on and off times), batch and pan texts, colour, sort order and optional sales
 * item.
 */
using System;

namespace Brinofen.BusinessObjects.Inventory
{
    /// <summary>An item shown on the production display of an entity (tbDLPSDisplayItem).</summary>
    public class DLPSDisplayItem
    {
        /// <summary>
        /// Id is long? and so may hold no value, unlike EntityId and ProductionItemId.
        /// </summary>
        public virtual long? Id { get; set; }
        public virtual long EntityId { get; set; }
        public virtual DateTime BusinessDate { get; set; }
        public virtual long ProductionItemId { get; set; }
        public virtual short DisplayItemType { get; set; }
        public virtual double Interval { get; set; }
        public virtual int LeadupSeconds { get; set; }
        public virtual int PieceCountBatchSize { get; set; }
        public virtual int SortOrder { get; set; }
        public virtual string Alias { get; set; }
        public virtual string BatchValueText { get; set; }
        public virtual string PanCountText { get; set; }
        public virtual string DisplayColor { get; set; }
        public virtual string PreAssemblyValue { get; set; }
        public virtual DateTime? TimeOnDisplay { get; set; }
        public virtual DateTime? TimeOffDisplay { get; set; }
        public virtual long? SalesItemId { get; set; }
        /// <summary>
        /// IsDirty is not read from any column, and DLPSDisplayItemList leaves it false.
        /// </summary>
        public virtual bool IsDirty { get; set; }
    }
}
