/*
 * Reads a DLPSDisplay by entity and business date and writes on that same key; callers through
 * this interface get BumpVersion's version default of 1.
 */
using System;
using Brinofen.BusinessObjects.Inventory;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IDLPSDisplayRepository
    {
        DLPSDisplay GetDLPSDisplayByEntityIdAndBusinessDate(long entityId, DateTime businessDate);
        void BumpVersion(long entityId, DateTime businessDate, short version = 1);
        void DeletePrevious(long entityId, DateTime businessDate);
    }
}
