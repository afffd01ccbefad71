/*
 * Updates an MPC item detail row's PM adjustment flags and amount, or its PM start time, returning
 * an int.
 */
using System;

namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IMpcRepository
    {
        int UpdateMPCItemDetailPMAdjustment(long mPCItemDetailID, bool usePMAdjustment, bool overrideCalculatedPMAdjustment, decimal actualPMAdjustment);
        int UpdatePMStartTime(long mPCItemDetailID, DateTime pmStartTime);
    }
}
