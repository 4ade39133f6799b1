/*
 * Event data for reordering a Type's user-data keys; Type is read-only while Order is a public
 * writable field.
 */
using Tordaza.BowTieXP.Data;
using System;

namespace Tordaza.BowTieXP.Data
{
    public class UserDataKeysReorderedEventArgs : System.EventArgs
    {
        private Type type;
        public int[] Order;

        public UserDataKeysReorderedEventArgs(Type type, int[] order)
        {
            this.type = type;
            Order = order;
        }

        public Type Type { get => type; }
    }
}
