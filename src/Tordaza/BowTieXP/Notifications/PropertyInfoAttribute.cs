/*
 * Attribute for properties with flags for extra info, coloring and filtering, and a list of
 * license values; the flags default to false and the list to empty.
 */
using System;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml;

namespace Tordaza.BowTieXP.Notifications {
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    class PropertyInfoAttribute : Attribute {
        public bool ExcludeFromExtraInfo = false;
        public bool SupportsColoring = false;
        public bool ExcludeFromFiltering = false;

        public BowTieCaseFile.LicenseEnum[] LicenseInfo = new BowTieCaseFile.LicenseEnum[] { };
    }
}
