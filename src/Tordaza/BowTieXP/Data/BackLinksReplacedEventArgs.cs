/*
 * Event data naming an entity and its replacement, both held in public fields that stay writable
 * after construction.
 */
using System;

namespace Tordaza.BowTieXP.Data
{
    public class BackLinksReplacedEventArgs : System.EventArgs
    {
        public BackLinksReplacedEventArgs(Entity originalEntity, Entity replacementEntity)
        {
            OriginalEntity = originalEntity;
            ReplacementEntity = replacementEntity;
        }

        public Entity OriginalEntity = null;
        public Entity ReplacementEntity = null;

    }
}
