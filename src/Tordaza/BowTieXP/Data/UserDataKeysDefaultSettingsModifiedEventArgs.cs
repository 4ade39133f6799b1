/*
 * Event data reporting changed default settings of one user-data key for a Type: the key name
 * together with its new default value and display name, all captured at construction and exposed
 * through read-only properties.
 */
using Tordaza.BowTieXP.Data;
using System;

namespace Tordaza.BowTieXP.Data
{
    public class UserDataKeysDefaultSettingsModifiedEventArgs : System.EventArgs
    {
        private Type type;
        private string keyName;
        private string defaultValue;
        private string displayName;

        public UserDataKeysDefaultSettingsModifiedEventArgs(Type type, string keyName, string defaultValue, string displayName)
        {
            this.type = type;
            this.keyName = keyName;
            this.defaultValue = defaultValue;
            this.displayName = displayName;
        }

        public Type Type { get => type; }
        public string KeyName { get => keyName; }
        public string DefaultValue { get => defaultValue ; }
        public string DisplayName { get => displayName ; }
    }
}
