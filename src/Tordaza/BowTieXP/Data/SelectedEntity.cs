namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A selected entity together with the collection it was selected in.
    /// </summary>
    public class SelectedEntity
    {
        private readonly Entity entity;
        private readonly IBowTieList entityCollection;

        public SelectedEntity(Entity entity, IBowTieList entityCollection)
        {
            this.entity = entity;
            this.entityCollection = entityCollection;
        }

        public Entity Entity
        {
            get { return entity; }
        }

        public IBowTieList EntityCollection
        {
            get { return entityCollection; }
        }

        /// <summary>
        /// True when the entity was selected in a link collection rather than where it is owned.
        /// </summary>
        public bool IsLink
        {
            get { return entityCollection != null && Entity.IsLinkCollection(entityCollection); }
        }

        /// <summary>
        /// Describes the collection the entity was selected in, or null when it is not a child
        /// collection of an entity.
        /// </summary>
        public EntityChildCollectionInfo EntityChildCollectionContext
        {
            get
            {
                if (entityCollection == null || entityCollection.Owner == null)
                    return null;
                foreach (EntityChildCollectionInfo info in entityCollection.Owner.GetChildCollectionInfos())
                    if (info.Collection == entityCollection)
                        return info;
                return null;
            }
        }
    }
}
