namespace Brinofen.BusinessObjects
{
    /// <summary>Enumerations shared with the POS.</summary>
    public static class MxEnums
    {
        public enum PosServiceType
        {
            Undecided = 0
        }
    }
}
