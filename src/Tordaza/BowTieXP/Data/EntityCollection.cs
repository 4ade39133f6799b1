/*
 * Event argument types for changes to entity collections and entity links. Two classes name the
 * list and the entity added to or deleted from it, in public fields. The other two expose their
 * entities only through read-only properties backed by private fields set in the constructor, so a
 * handler cannot replace them. Unlike the first two, these two do not derive from EventArgs.
 */
using System;

namespace Tordaza.BowTieXP.Data
{
    #region Event Argument Classes
    public class EntityAddedEventArgs : EventArgs
    {
        public IBowTieList Collection = null;
        public Entity AddedEntity = null;

        public EntityAddedEventArgs(IBowTieList collection, Entity addedEntity)
        {
            Collection = collection;
            AddedEntity = addedEntity;
        }
    }

    public class EntityDeletedEventArgs : EventArgs
    {
        public IBowTieList Collection = null;
        public Entity DeletedEntity = null;

        public EntityDeletedEventArgs(IBowTieList collection, Entity deletedEntity)
        {
            Collection = collection;
            DeletedEntity = deletedEntity;
        }
    }

    public class PropertyBacklinksChangedEventArgs
    {
        private Entity _PropertyOwner = null;
        public PropertyBacklinksChangedEventArgs(Entity propertyOwner)
        {
            _PropertyOwner = propertyOwner;
        }

        public Entity PropertyOwner
        {
            get
            {
                return _PropertyOwner;
            }
        }
    }

    /// <summary>
    /// Pairs the entity that holds the links with the linked entity whose properties changed; the
    /// constructor stores both unchecked, so either may be null.
    /// </summary>
    public class LinkedChildPropertiesChangedEventArgs
    {
        private Entity _LinksOwner = null;
        private Entity _ChangedEntity = null;

        public LinkedChildPropertiesChangedEventArgs(Entity linksOwner, Entity changedEntity)
        {
            _LinksOwner = linksOwner;
            _ChangedEntity = changedEntity;
        }

        public Entity LinksOwner
        {
            get
            {
                return _LinksOwner;
            }
        }

        public Entity ChangedEntity
        {
            get
            {
                return _ChangedEntity;
            }
        }
    }
    #endregion
}
