/*
 * Event argument types that carry notification data: which list gained or lost which entity, and
 * which entity had which property change. Each is a plain holder whose public fields start as null
 * and are set once by its constructor, though callers can still overwrite them.
 */
using System;

namespace Tordaza.BowTieXP.Data
{
    public class ChildAddedEventArgs : EventArgs
    {
        public IBowTieList Collection = null;
        public Entity AddedEntity = null;

        public ChildAddedEventArgs(IBowTieList collection, Entity addedEntity)
        {
            Collection = collection;
            AddedEntity = addedEntity;
        }
    }

    public class ChildDeletedEventArgs : EventArgs
    {
        public IBowTieList Collection = null;
        public Entity DeletedEntity = null;

        public ChildDeletedEventArgs(IBowTieList collection, Entity deletedEntity)
        {
            Collection = collection;
            DeletedEntity = deletedEntity;
        }
    }
}

namespace Tordaza.BowTieXP.Notifications
{
    /// <summary>
    /// Declared without an access modifier, so it is internal and visible only inside its own
    /// assembly, unlike the two public classes above.
    /// </summary>
    class EntityPropertyChangedEventArgs : EventArgs
	{
        public Tordaza.BowTieXP.Data.Entity ChangedEntity = null;
        public string PropertyName = null;

        public EntityPropertyChangedEventArgs(Tordaza.BowTieXP.Data.Entity changedEntity, string propertyName)
		{
            ChangedEntity = changedEntity;
            PropertyName = propertyName;
		}
	}
}
