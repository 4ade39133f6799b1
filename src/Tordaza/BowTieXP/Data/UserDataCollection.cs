using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The user-data values of one entity (Entity.UserData): a string per user-data key the case
    /// file defines for the entity's type. Stored as the "UserDataCollection" element.
    /// </summary>
    public partial class UserDataCollection
    {
        private readonly Entity owner;
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        internal UserDataCollection(Entity owner)
        {
            this.owner = owner;
        }

        /// <summary>
        /// The value stored for the key, or "" when none is.
        /// </summary>
        public string this[string key]
        {
            get
            {
                string value;
                return values.TryGetValue(key, out value) ? value : "";
            }
            set
            {
                if (owner != null)
                    owner.EnsureWritable();
                values[key] = value ?? "";
            }
        }

        /// <summary>
        /// The keys that hold a non-empty value.
        /// </summary>
        public string[] UsedKeys
        {
            get { return values.Where(kv => !string.IsNullOrEmpty(kv.Value)).Select(kv => kv.Key).ToArray(); }
        }

        /// <summary>
        /// The stored values by key; a key without a stored value gives null.
        /// </summary>
        public StoredValues Results
        {
            get { return new StoredValues(values); }
        }

        public class StoredValues
        {
            private readonly Dictionary<string, string> values;

            internal StoredValues(Dictionary<string, string> values)
            {
                this.values = values;
            }

            public string this[string key]
            {
                get
                {
                    string value;
                    return values.TryGetValue(key, out value) ? value : null;
                }
            }
        }

        /// <summary>
        /// The value for a calculation: the stored value, or else the default the case file defines
        /// for the key.
        /// </summary>
        public string GetDefaultValueForCalculations(string key)
        {
            string value;
            if (values.TryGetValue(key, out value) && !string.IsNullOrEmpty(value))
                return value;
            value = "";
            LookupDefaultValue(key, ref value);
            return value;
        }

        partial void LookupDefaultValue(string key, ref string value);

        public Dictionary<string, string> GetValues()
        {
            return new Dictionary<string, string>(values);
        }

        public Dictionary<string, string> CopyValues()
        {
            return GetValues();
        }

        /// <summary>
        /// The key/value pairs; with skipEmpty, keys without a value are left out.
        /// </summary>
        public Dictionary<string, string> GetKeyValueDictionary(bool skipEmpty)
        {
            return values.Where(kv => !skipEmpty || !string.IsNullOrEmpty(kv.Value)).ToDictionary(kv => kv.Key, kv => kv.Value);
        }

        internal void RenameKey(string oldName, string newName)
        {
            string value;
            if (values.TryGetValue(oldName, out value))
            {
                values.Remove(oldName);
                values[newName] = value;
            }
        }

        internal void SetValues(Dictionary<string, string> newValues)
        {
            values.Clear();
            foreach (KeyValuePair<string, string> kv in newValues)
                values[kv.Key] = kv.Value;
        }

        /// <summary>
        /// A detached copy of the values; with skipEmpty, keys without a value are left out.
        /// </summary>
        public UserDataCollection DeepCopy(bool skipEmpty)
        {
            UserDataCollection copy = new UserDataCollection(null);
            copy.SetValues(GetKeyValueDictionary(skipEmpty));
            return copy;
        }

        public void CopyFrom(UserDataCollection source)
        {
            if (owner != null)
                owner.EnsureWritable();
            foreach (KeyValuePair<string, string> kv in source.values)
                values[kv.Key] = kv.Value;
        }

        internal void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("UserDataCollection");
            writer.WriteDictionary(values);
            writer.EndElement();
        }

        internal void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("UserDataCollection");
            reader.ReadDictionary(values);
            reader.EndElement();
        }
    }
}
