using System;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The case file's licence flags, register key modes, user-data key definitions and the flags
    /// its entities read.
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
        public partial class UserDataDefinition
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
        }

        /// <summary>
        /// Set when the program runs the case file API itself (CaseFileFlagSetter.EnableFlag).
        /// </summary>
        internal static bool isPluginContext;

        /// <summary>
        /// Set by the start from the licence check's result; a read-only navigator licence.
        /// </summary>
        public static bool IsNavigatorReadonlyLicense { get; set; }

        /// <summary>
        /// True while the case file is being read from a file.
        /// </summary>
        internal bool IsDeserializing { get; set; }
    }
}
