namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Top-level holder of one entity list of the case file (the *Container classes). A container
    /// has no parent: it is part of the case file tree when it belongs to a case file.
    /// </summary>
    public abstract partial class ContainerEntity : Entity
    {
        protected ContainerEntity(BowTieCaseFile owner)
            : base(owner)
        {
        }

        public override bool IsPartOfCaseFileTree
        {
            get { return OwningBowTieCaseFile != null; }
        }

        /// <summary>
        /// The list the container holds.
        /// </summary>
        public IBowTieList ContainedCollection
        {
            get
            {
                IBowTieList[] lists = GetNonLinkedChildCollections();
                return lists.Length > 0 ? lists[0] : null;
            }
        }
    }
}
