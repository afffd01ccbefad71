/*
 * Maps one data reader row into the stock count status of an entity on an apply date, copying each
 * column into the property of the same name through DataHelper.TryGetValueFromReader; the reader
 * must already be positioned on a row.
 */
using System;
using System.Data;
using Brinofen.Common.Data;

namespace Brinofen.Inventory.BusinessObjects.Reporting
{
    /// <summary>The stock count status of an entity on an apply date.</summary>
    public class CountStatus
    {
        public CountStatus(IDataReader reader)
        {
            Entity = DataHelper.TryGetValueFromReader<string>(reader, "Entity");
            Owner = DataHelper.TryGetValueFromReader<string>(reader, "Owner");
            ApplyDate = DataHelper.TryGetValueFromReader<DateTime?>(reader, "ApplyDate");
            Status = DataHelper.TryGetValueFromReader<string>(reader, "Status");
            // The generic argument sets the target type of each column, so changing a property's
            // type needs the matching change here.
            ExtendedStatusID = DataHelper.TryGetValueFromReader<int?>(reader, "ExtendedStatusID");
        }

        public string Entity { get; set; }
        public string Owner { get; set; }
        public DateTime? ApplyDate { get; set; }
        public string Status { get; set; }
        public int? ExtendedStatusID { get; set; }
    }
}
