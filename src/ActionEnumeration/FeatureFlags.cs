using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Tordaza.BowTieXP;
using Tordaza.SoftwareActivation;
using Tordaza.SoftwareActivation.BowTie;

namespace ActionEnumeration
{
    /// <summary>
    /// What the program may do. Options holds the flags that the licence check allowed: Activate
    /// runs the check at the start and sets them from its result. Until then, and whenever the
    /// check refuses, only what needs no licence is on.
    /// </summary>
    public sealed partial class FeatureFlags
    {
        static FeatureFlags options = FromActivation(new ActivationResult());

        public static FeatureFlags Options
        {
            get { return options; }
            internal set { options = value; }
        }

        #region Licence check

        /// <summary>
        /// Extension of licence files: the activation code on the first line and, for a code
        /// issued to a host or a group, the host or site id on the second.
        /// </summary>
        const string LicenceFilePattern = "*.lic";
        const string LatestDateSeenKey = "LatestDateSeen";

        /// <summary>
        /// Runs the activation check on the licence files in the user's folder, beside the
        /// program and in the folder shared by all users (the last two unless the settings say
        /// to ignore them), and sets Options from the result. The first file that activates wins;
        /// without one, the refusal of the last file read (or, with no file, the missing-key
        /// refusal) is returned, and its Reason says why.
        /// </summary>
        public static ActivationResult Activate()
        {
            DateTime latestDateSeen = DateTime.MinValue;
            DateTime.TryParse(Config.Inst.GetValue(LatestDateSeenKey), CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out latestDateSeen);

            ActivationResult result = null;
            foreach (string file in FindLicenceFiles())
            {
                string[] lines = File.ReadAllLines(file).Select(l => l.Trim()).Where(l => l.Length > 0).ToArray();
                if (lines.Length == 0) continue;
                result = ActivationChecker.Initialize(lines.Length > 1 ? lines[1] : null, lines[0], latestDateSeen);
                if (result.IsActivated()) break;
            }
            if (result == null)
                result = ActivationChecker.Initialize(null, null, latestDateSeen);

            if (DateTime.Now > latestDateSeen)
                Config.Inst.SetValue(LatestDateSeenKey, DateTime.Now.ToString("o", CultureInfo.InvariantCulture));

            Options = FromActivation(result);
            return result;
        }

        static IEnumerable<string> FindLicenceFiles()
        {
            var folders = new List<string> { Config.AppDataFolder };
            if (!Config.Inst.IgnoreLicensesNextToExe) folders.Add(Config.ExeFolder);
            if (!Config.Inst.IgnoreLicensesInCommonAppData) folders.Add(Config.CommonAppDataFolder);
            foreach (string folder in folders)
            {
                if (!Directory.Exists(folder)) continue;
                foreach (string file in Directory.GetFiles(folder, LicenceFilePattern).OrderBy(f => f, StringComparer.OrdinalIgnoreCase))
                    yield return file;
            }
        }

        /// <summary>
        /// The flags a check result allows: every licensed feature is off unless the result is
        /// activated and carries its bit.
        /// </summary>
        internal static FeatureFlags FromActivation(ActivationResult result)
        {
            bool activated = result.IsActivated();
            return new FeatureFlags
            {
                IsRuntime = activated,
                editing = activated && !result.IsReadOnlyEnabled,
                IsBowTieEnabled = activated && result.IsBowTieEnabled,
                BscatEnabled = activated && result.IsBscatEnabled,
                TripodEnabled = activated && result.IsTripodEnabled,
                BfaEnabled = activated && result.IsBfaEnabled,
                RcaEnabled = activated && result.IsRcaEnabled,
                IsTopSetRca = activated && result.IsTopSetRcaEnabled,
                ServerEdition = activated && result.IsServerEnabled,
                SpreadsheetEnabled = activated && result.IsSpreadSheetEnabled,
                audit = activated && result.IsAuditEnabled,
                EnterpriseFeatures = activated && result.IsAdvancedEnabled,
                OnlineShareEnabled = activated && result.IsSharePointEnabled,
                lopa = activated && result.IsLopaEnabled,
                ShowLicenseNote = activated && result.IsEducationalLicense,
                UseAlternateTheme = activated && result.IsBowTieMedBranded,
            };
        }

        #endregion

        #region Licensed features

        bool editing;
        bool audit;
        bool lopa;

        /// <summary>
        /// A licence was activated: the full program runs, not the restricted one.
        /// </summary>
        public bool IsRuntime { get; private set; }
        public bool IsBowTieEnabled { get; private set; }
        public bool BscatEnabled { get; private set; }
        public bool TripodEnabled { get; private set; }
        public bool BfaEnabled { get; private set; }
        public bool RcaEnabled { get; private set; }
        public bool IsTopSetRca { get; private set; }
        public bool ServerEdition { get; private set; }
        public bool SpreadsheetEnabled { get; private set; }
        public bool EnterpriseFeatures { get; private set; }
        public bool OnlineShareEnabled { get; private set; }
        /// <summary>
        /// The licence is for teaching: the licence note is shown.
        /// </summary>
        public bool ShowLicenseNote { get; private set; }
        /// <summary>
        /// The licence is for the alternative brand, which has its own theme.
        /// </summary>
        public bool UseAlternateTheme { get; private set; }

        /// <summary>
        /// Any incident analysis method is licensed.
        /// </summary>
        public bool IncidentsEnabled { get { return BscatEnabled || TripodEnabled || BfaEnabled || RcaEnabled || IsTopSetRca; } }

        // The licence allows changing case files (not a read-only licence).
        public bool ProfessionalEdition { get { return editing; } }
        public bool EditMode { get { return editing; } }
        public bool AllowEdit { get { return editing; } }
        public bool DiagramEditorMode { get { return editing; } }
        public bool LicenseEditorMode { get { return editing; } }
        public bool MergeEnabled { get { return editing; } }

        // Bow-tie analysis and its risk assessment.
        public bool IsSupportApp_BowTie { get { return IsBowTieEnabled; } }
        public bool IsSupportApp_BowTieTemplate { get { return IsBowTieEnabled; } }
        public bool ShowBowTieGroupsInCheckOutUI { get { return IsBowTieEnabled; } }
        public bool CriteriaEnabled { get { return IsBowTieEnabled; } }
        public bool EnableRiskAssessments { get { return IsBowTieEnabled; } }
        public bool BowTieIsRiskAssessment { get { return IsBowTieEnabled; } }
        public bool RiskMatricesEnabled { get { return IsBowTieEnabled; } }
        public bool MatrixEnabled { get { return IsBowTieEnabled; } }
        public bool RiskRegisterEnabled { get { return IsBowTieEnabled; } }
        public bool EditGroupsEnabled { get { return IsBowTieEnabled && editing; } }

        // Audits and compliance frameworks.
        public bool IsSupportApp_Audit { get { return audit; } }
        public bool IsSupportApp_ComplianceFramework { get { return audit; } }
        public bool CanReferenceAudits { get { return audit; } }
        public bool CanReferenceComplianceFrameworkRequirements { get { return audit; } }
        public bool ShowAuditsInCheckOutUI { get { return audit; } }

        // Systems, equipment and the relationship model (advanced licence).
        public bool OnlineEnabled { get { return EnterpriseFeatures; } }
        public bool CanReferenceEquipment { get { return EnterpriseFeatures; } }
        public bool MultipleCaseFiles { get { return EnterpriseFeatures; } }
        public bool IsDrawRelationshipModelPluginAvailable { get { return EnterpriseFeatures; } }
        public bool BrowserLoadControlledSystemsDiags { get { return EnterpriseFeatures; } }
        public bool BrowserLoadControlSystemsDiags { get { return EnterpriseFeatures; } }
        public bool BrowserLoadLoadIncidentLinkedDiags { get { return IncidentsEnabled; } }
        public bool BrowserLogicBoxTriplesDiags { get { return lopa; } }
        public bool GroupEndpointMode { get { return ServerEdition; } }

        // Modules named in the licence description.
        public bool HasFirstModule { get { return IsBowTieEnabled; } }
        public bool HasSecondModule { get { return IncidentsEnabled; } }
        public bool HasThirdModule { get { return audit; } }

        // Features of the full program.
        public bool ValidationEnabled { get { return IsRuntime; } }
        public bool DisplayOptionsEnabled { get { return IsRuntime; } }
        public bool ObjectivesEnabled { get { return IsRuntime; } }
        public bool ExtraReportsEnabled { get { return IsRuntime; } }
        public bool DashboardEnabled { get { return IsRuntime; } }
        public bool GroupMemberReports { get { return IsRuntime; } }
        public bool ScrapBookEnabled { get { return IsRuntime; } }
        public bool IsDiagramFilterEnabled { get { return IsRuntime; } }
        public bool CanReferenceWikiPageResources { get { return IsRuntime; } }

        #endregion

        #region Features that need no licence

        public bool UpdateCheckEnabled { get { return true; } }
        public bool EmailEnabled { get { return true; } }
        public bool SaveAdvFilteringSettings { get { return true; } }
        public bool ShowTreeControl { get { return true; } }
        public bool ShowUnplacedItems { get { return true; } }
        public bool UseTreeViewEntries { get { return true; } }
        public bool ContextMenuLinking { get { return true; } }
        public bool AllowAssignToAll { get { return true; } }
        public bool AllowProfileManagement { get { return true; } }
        public bool ShowStatusUI { get { return true; } }
        public bool SelectAllUsages { get { return true; } }
        public bool SelAllEscThrBarAll { get { return true; } }
        public bool ApplyToSimilar { get { return true; } }
        public bool GetMultipleEntitySelect { get { return true; } }
        public bool EditLinkedEntities { get { return false; } }
        public bool ModeEditBypassPopupEditControl { get { return false; } }
        public bool IsCompact { get { return false; } }
        public bool EnableReportLogging { get { return false; } }

        /// <summary>
        /// The clipboard shared between running copies works through Windows messages only.
        /// </summary>
        public bool IpcClipboardAvailable { get { return Environment.OSVersion.Platform == PlatformID.Win32NT; } }

        public bool IsDebugging { get { return System.Diagnostics.Debugger.IsAttached; } }

        #endregion
    }
}
