namespace Brinofen.BusinessObjects
{
    /// <summary>Entity type codes of tbEntity.EntityTypeID.</summary>
    public enum EntityType
    {
        StoreEntity = 4
    }
}
