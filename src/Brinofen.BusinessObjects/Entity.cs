namespace Brinofen.BusinessObjects
{
    /// <summary>An entity of the organisation: store, area, company (tbEntity).</summary>
    public class Entity
    {
        public virtual long Id { get; set; }
        public virtual int EntityTypeId { get; set; }
        public virtual Entity Owner { get; set; }
    }
}
