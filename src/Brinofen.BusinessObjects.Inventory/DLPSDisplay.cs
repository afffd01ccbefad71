/*
 * Records which display version applies to an entity on a business date. The public constructor
 * sets entity, date and version but leaves Id at 0; the protected parameterless one is open only
 * to subclasses.
 */
using System;

namespace Brinofen.BusinessObjects.Inventory
{
    /// <summary>The display version of an entity's business date (tbDLPSDisplay).</summary>
    public class DLPSDisplay
    {
        protected DLPSDisplay()
        {
        }

        public DLPSDisplay(long entityId, DateTime businessDate, short version)
        {
            EntityId = entityId;
            BusinessDate = businessDate;
            Version = version;
        }

        public virtual long Id { get; set; }
        public virtual long EntityId { get; set; }
        public virtual DateTime BusinessDate { get; set; }
        public virtual short Version { get; set; }
    }
}
