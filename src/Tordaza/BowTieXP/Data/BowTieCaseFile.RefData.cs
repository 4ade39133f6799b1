namespace Tordaza.BowTieXP.Data
{
    public partial class BowTieCaseFile
    {
        /// <summary>
        /// True when the file's reference data (the lookup tables and the user data keys defined for the entity
        /// types) may be changed: false when the lookup tables are read-only, as in a checkout without the right
        /// to edit them.
        /// </summary>
        public bool IsRefDataWriteable
        {
            get { return !LookupTableContainer.IsReadOnly; }
        }
    }
}
