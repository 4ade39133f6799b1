using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The case file's licence flags, register key modes, user-data key definitions and its index
    /// of entities (ChildIndex).
    /// </summary>
    public partial class BowTieCaseFile
    {
        /// <summary>
        /// Licences and licensed features. BowTieXP and IncidentXP are the products; AnyLicense
        /// asks for either of them; the bits under AllFeaturesMask are the optional features.
        /// </summary>
        [Flags]
        public enum LicenseEnum
        {
            BowTieXP = 0x1,
            IncidentXP = 0x2,
            BowTieXPAndIncidentXP = BowTieXP | IncidentXP,
            AnyLicense = 0x4,
            Lopa = 0x10,
            Advanced = 0x20,
            Audit = 0x40,
            Tripod = 0x80,
            Rca = 0x100,
            TopSetRca = 0x200,
            Bfa = 0x400,
            Bscat = 0x800,
            CreateDocumentGenerator = 0x1000,
            AllFeaturesMask = Lopa | Advanced | Audit | Tripod | Rca | TopSetRca | Bfa | Bscat | CreateDocumentGenerator,
        }

        /// <summary>
        /// What the register key of actions and controls is made of.
        /// </summary>
        public enum RegisterKeyModeEnum
        {
            Text,
            CodeOnly,
            NameOnly,
        }

        /// <summary>
        /// One user-data key of an entity type: its name, the name shown, its default value and
        /// whether it is hidden.
        /// </summary>
        public class UserDataDefinition
        {
            private Type type;
            private string keyName;
            private string displayName = "";

            public UserDataDefinition(Type type)
                : this(type, "")
            {
            }

            public UserDataDefinition(Type type, string keyName)
            {
                this.type = type;
                this.keyName = keyName;
                DefaultValue = "";
            }

            public Type Type
            {
                get { return type; }
            }

            public string KeyName
            {
                get { return keyName; }
                internal set { keyName = value; }
            }

            /// <summary>
            /// The name shown for the key; the key name when none was given.
            /// </summary>
            public string DisplayName
            {
                get { return string.IsNullOrEmpty(displayName) ? keyName : displayName; }
                set { displayName = value ?? ""; }
            }

            public string DefaultValue { get; set; }

            public bool HideFromUI { get; set; }

            internal void WriteToXml(BowTieXmlWriter writer)
            {
                writer.BeginElement("UserDataDefinition");
                writer.WriteValue("KeyName", keyName);
                writer.WriteValue("DisplayName", displayName);
                writer.WriteValue("DefaultValue", DefaultValue);
                writer.WriteValue("HideFromUI", HideFromUI);
                writer.EndElement();
            }

            internal bool ReadFromXml(XmlCaseReader reader)
            {
                reader.BeginElement("UserDataDefinition");
                keyName = reader.ReadStringElement("KeyName");
                displayName = reader.ReadStringElement("DisplayName");
                DefaultValue = reader.ReadStringElement("DefaultValue");
                HideFromUI = reader.ReadBoolElement("HideFromUI");
                reader.EndElement();
                return !string.IsNullOrEmpty(keyName);
            }
        }

        /// <summary>
        /// Set when the program runs the case file API itself (CaseFileFlagSetter.EnableFlag).
        /// </summary>
        internal static bool isPluginContext;

        private EntityRegister childIndex;

        /// <summary>
        /// Index of the case file's entities by Guid and by register key.
        /// </summary>
        internal EntityRegister ChildIndex
        {
            get
            {
                if (childIndex == null)
                    childIndex = new EntityRegister();
                return childIndex;
            }
        }

        /// <summary>
        /// True while the case file is being read from a file.
        /// </summary>
        internal bool IsDeserializing { get; set; }

        private readonly Dictionary<Type, Entity> missingLookups = new Dictionary<Type, Entity>();

        /// <summary>
        /// Per lookup type, the placeholder that stands for a lookup value the file refers to but
        /// does not hold.
        /// </summary>
        public Dictionary<Type, Entity> MissingLookups
        {
            get { return missingLookups; }
        }

        public static EntityTypes AllEntityTypes
        {
            get { return PropertyMetadataCache.AllEntityTypes; }
        }
    }
}
