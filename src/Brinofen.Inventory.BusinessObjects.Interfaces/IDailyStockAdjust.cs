namespace Brinofen.Inventory.BusinessObjects.Interfaces
{
    /// <summary>The totals of one item of an entity over a period.</summary>
    public interface IDailyStockAdjust
    {
    }
}
