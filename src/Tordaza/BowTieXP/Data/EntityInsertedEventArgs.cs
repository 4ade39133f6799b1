/*
 * Event data for an insertion: the collection, the entity inserted and the index it went in at,
 * all held in public writable fields.
 */
using System;

namespace Tordaza.BowTieXP.Data
{
    public class EntityInsertedEventArgs : System.EventArgs
    {
        public EntityInsertedEventArgs(IBowTieList collection, Entity insertedEntity, int index)
        {
            Collection = collection;
            InsertedEntity = insertedEntity;
            Index = index;
        }

        public int Index;
        public IBowTieList Collection = null;
        public Entity InsertedEntity = null;
    }
}
