/*
 * Event data for renaming a user-data key: the Type it applies to and the old and new key names,
 * all fixed by the constructor and read-only.
 */
using Tordaza.BowTieXP.Data;
using System;

namespace Tordaza.BowTieXP.Data
{
    public class UserDataKeyRenameEventArgs : System.EventArgs
    {

        private Type type;
        private string oldKeyName;
        private string newKeyName;

        public UserDataKeyRenameEventArgs(Type type, string oldKey, string newKey)
        {
            this.type = type;
            oldKeyName = oldKey;
            newKeyName = newKey;
        }

        public Type Type { get => type; }
        public string OldKeyName { get => oldKeyName; }
        public string NewKeyName { get => newKeyName; }
    }
}
