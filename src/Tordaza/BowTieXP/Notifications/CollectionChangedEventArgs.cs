/*
 * Internal event data carrying a target entity and a message string, both public fields set by the
 * constructor and writable afterwards.
 */
using System;

namespace Tordaza.BowTieXP.Notifications
{
    class CollectionChangedEventArgs : EventArgs
    {
        public Tordaza.BowTieXP.Data.Entity TargetEntity = null;
        public string Message = null;

        public CollectionChangedEventArgs(Tordaza.BowTieXP.Data.Entity targetEntity, string message)
        {
            TargetEntity = targetEntity;
            Message = message;
        }
    }
}
