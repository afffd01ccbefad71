namespace Brinofen.Inventory.BusinessObjects
{
    /// <summary>An item class adjustment transaction.</summary>
    public class TransactionItemClassAdjust
    {
    }
}
