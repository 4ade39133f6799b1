/*
 * Event data naming a Type, a user-data key and an integer index, all fixed at construction; the
 * class only stores the index.
 */
using Tordaza.BowTieXP.Data;
using System;

namespace Tordaza.BowTieXP.Data
{
    public class UserDataKeysModifiedEventArgs : System.EventArgs
    {

        private Type type;
        private string keyName;
        private int index;

        public UserDataKeysModifiedEventArgs(Type type, string keyName, int index)
        {
            this.type = type;
            this.keyName = keyName;
            this.index = index;
        }

        public Type Type { get => type; }
        public string KeyName { get => keyName; }
        public int Index { get => index; }
    }
}
