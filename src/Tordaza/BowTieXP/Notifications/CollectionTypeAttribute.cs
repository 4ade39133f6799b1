using System;

namespace Tordaza.BowTieXP.Notifications
{
    /// <summary>
    /// Marks an EntityList property as a child collection (the owner owns its items) or, with
    /// links set, as a collection of links to entities owned elsewhere.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    class CollectionTypeAttribute : Attribute
    {
        private readonly Type itemType;
        private readonly bool links;

        public bool ExcludeFromExtraInfo = false;

        public CollectionTypeAttribute(Type itemType)
            : this(false, itemType)
        {
        }

        public CollectionTypeAttribute(bool links, Type itemType)
        {
            this.links = links;
            this.itemType = itemType;
        }

        public Type ItemType
        {
            get { return itemType; }
        }

        public bool Links
        {
            get { return links; }
        }
    }
}
