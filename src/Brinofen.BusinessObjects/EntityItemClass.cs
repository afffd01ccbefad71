namespace Brinofen.BusinessObjects
{
    /// <summary>An item class in use at an entity (tbEntityItemClass).</summary>
    public class EntityItemClass
    {
        public virtual int Id { get; set; }
        public virtual long EntityID { get; set; }
        public virtual ItemClass ItemClass { get; set; }
    }
}
