namespace Tordaza.BowTieXP.Data
{
    public abstract partial class ContainerEntity
    {
        /// <summary>True for the containers of lookup values (the lookup tables and the incident lookups).</summary>
        public bool ContainsLookupValues
        {
            get { return Parent is LookupTableContainer || Parent is IncidentLookupContainer; }
        }
    }
}
