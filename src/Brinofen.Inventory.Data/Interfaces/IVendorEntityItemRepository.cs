/*
 * Declares lookups of a vendor entity item, by ID or by entity, vendor, code and item, and a
 * string-returning clear.
 */
namespace Brinofen.Inventory.Data.Interfaces
{
    public interface IVendorEntityItemRepository
    {
        Brinofen.BusinessObjects.VendorEntityItem Get(long vendorEntityItemId);
        Brinofen.BusinessObjects.VendorEntityItem Get(long entityID, long vendorID, string vendorCode, long itemID);
        string ClearVendorEntityItemMinMax();
    }
}
