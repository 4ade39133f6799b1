using System;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Notifications
{
    /// <summary>
    /// Marks an entity property for autocomplete, spell check, text search and extra info.
    /// PropertyMetadataCache reads it by reflection.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    class SearchableAttribute : Attribute
    {
        public bool UseAutoComplete = false;
        public bool UseInSpellCheck = false;
        public bool UseInTextSearch = false;
        public bool ExcludeFromExtraInfo = false;

        public BowTieCaseFile.LicenseEnum[] LicenseInfo = new BowTieCaseFile.LicenseEnum[] { };
    }
}
