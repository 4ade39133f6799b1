/*
 * Supplies license-dependent text and logo images by testing bit flags in
 * FeatureFlags.Options.License and reading strings from StringTable by numeric id. VersionInfo
 * exposes one version parsed once from a resource string. LicenseManager2 is one shared instance
 * whose private flag tests pick the resource string or embedded image each public method returns.
 * Where the combined-license test is used, it is checked before the single-license tests, so a
 * license passing it never reaches those branches. Flags are read again on every call and no
 * result is cached.
 */
using System;

namespace ActionEnumeration
{
    internal sealed class VersionInfo
    {
        /// <summary>
        /// Parsed once during static initialization, so a resource string that is not a valid
        /// version makes the type fail to initialize.
        /// </summary>
        public static readonly Version BuildVersion = new System.Version(StringTable.GetResourceString(148315));
        /// <summary>
        /// Static initializers run in textual order, so BuildVersion is already set when this copy
        /// is taken; as a writable field it can later be reassigned without changing Version.
        /// </summary>
        public static Version CurrentVersion = Version;
        public static Version Version
        {
            get { return BuildVersion; }
        }
    }

    public sealed class LicenseManager2
    {
        /// <summary>
        /// Created eagerly; together with the private constructor this keeps Instance the only
        /// object of this class.
        /// </summary>
        private static LicenseManager2 instance = new LicenseManager2();
        public static LicenseManager2 Instance
        {
            get { return instance; }
        }

        private LicenseManager2()
        {
        }

        private bool IsBowTie
        {
            // A mask test that is true only when every bit of the mask is set in the license
            // value.
            get { return (FeatureFlags.Options.License & Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP) == Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXP; }
        }
        private bool IsIncident
        {
            get { return (FeatureFlags.Options.License & Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.IncidentXP) == Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.IncidentXP; }
        }
        private bool IsBowTieAndIncident
        {
            // True only when every bit of the combined value is present, so having just some of
            // them falls through to the single-license checks in callers.
            get { return (FeatureFlags.Options.License & Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP) == Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP; }
        }
        private bool IsAudit
        {
            get { return (FeatureFlags.Options.License & Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Audit) == Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.Audit; }
        }

        public void ConfigureForm(System.Windows.Forms.Form form)
        {
            if (IsBowTieAndIncident)
            { }
            else if (IsBowTie)
            {
                return;
            }
            else if (IsIncident)
            { }
        }
        public int GetEditionLevel()
        {
            if (IsBowTieAndIncident)
            {
                return 3;
            }
            else if (IsBowTie)
            {
                return 3;
            }
            else if (IsIncident)
            {
                return 3;
            }
            else
                return 3;
        }

        public string GetLicenseNote()
        {
            // Returns an empty string rather than null when the note is switched off, so callers
            // can display the result directly.
            if(FeatureFlags.Options.ShowLicenseNote)
                return StringTable.GetResourceString(197687);
            else
                return "";
        }
        public string GetLicenseName()
        {
            // A license matching none of the flags takes the last branch, which returns the same
            // string as the single IsBowTie branch.
            if (IsBowTieAndIncident)
            {
                return StringTable.GetResourceString(197742);
            }
            else if (IsBowTie)
            {
                return StringTable.GetResourceString(10786);
            }
            else if (IsIncident)
            {
                return StringTable.GetResourceString(8520);
            }
            else
            {
                return StringTable.GetResourceString(10786);
            }
        }
        public string GetFeatureList()
        {
            // Module texts are appended in a fixed order: first, second, then third.
            string features = "";
            if (FeatureFlags.Options.HasFirstModule)
                features += StringTable.GetResourceString(197785);
            if (FeatureFlags.Options.HasSecondModule)
                features += StringTable.GetResourceString(197860);
            if (FeatureFlags.Options.HasThirdModule)
                features += StringTable.GetResourceString(197947);
            // Strips trailing '\n' characters, so no line break is left after the last entry
            // appended; with no modules enabled the result is empty.
            return features.TrimEnd(new char[] { '\n' });
        }
        public string GetProductTitle()
        {
            return StringTable.GetResourceString(198081);
        }
        public string GetProductSummary()
        {
            // Returns the same resource as GetProductTitle.
            return StringTable.GetResourceString(198081);
        }
        public string GetSupportInfo()
        {
            return StringTable.GetResourceString(198122);
        }
        public string GetLegalNotice()
        {
            return StringTable.GetResourceString(198243);
        }

        public System.Drawing.Image LoadLogo()
        {
            string fileName;
            // The IsAudit flag only changes the chosen file inside the combined and single
            // IsBowTie branches; an unrecognized license uses the same file as the non-audit
            // IsBowTie case.
            if (IsBowTieAndIncident)
            {
                if (IsAudit)
                    fileName = StringTable.GetResourceString(198332);
                else
                    fileName = StringTable.GetResourceString(198403);
            }
            else if (IsBowTie)
            {
                if (IsAudit)
                    fileName = StringTable.GetResourceString(198454);
                else
                    fileName = StringTable.GetResourceString(198499);
            }
            else if (IsIncident)
            {
                fileName = StringTable.GetResourceString(198524);
            }
            else
            {
                fileName = StringTable.GetResourceString(198499);
            }
            // The prefix plus file name must match the embedded manifest resource name exactly.
            string resourceName = StringTable.GetResourceString(198553) + fileName;
            System.IO.Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream(resourceName);
            System.Drawing.Image logo = null;
            // The image is copied into a new Bitmap so the returned logo stays usable after the
            // source image is disposed when this block ends.
            using (System.Drawing.Image source = System.Drawing.Image.FromStream(stream))
            {
                logo = new System.Drawing.Bitmap(source);
            }
            return logo;
        }
    }
}
