namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Records that an entity is listed in a link collection of Parent.
    /// </summary>
    public class BackLink
    {
        private readonly Entity parent;
        private readonly Entity child;
        private readonly IBowTieList collectionInParent;

        public BackLink(Entity parent, Entity child, IBowTieList collectionInParent)
        {
            this.parent = parent;
            this.child = child;
            this.collectionInParent = collectionInParent;
        }

        public Entity Parent
        {
            get { return parent; }
        }

        public Entity Child
        {
            get { return child; }
        }

        public IBowTieList CollectionInParent
        {
            get { return collectionInParent; }
        }

        /// <summary>
        /// True when the linking parent is not part of a case file tree, as with a copy held on the
        /// clipboard.
        /// </summary>
        public bool IsOnClipboard
        {
            get { return parent == null || !parent.IsPartOfCaseFileTree; }
        }
    }
}
