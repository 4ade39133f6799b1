using System;
using System.Windows.Forms;
using ActionEnumeration;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace Tordaza.BowTieXP
{
    /// <summary>
    /// The open case file and the settings kept in the types of the data model and the forms.
    /// </summary>
    public partial class Config
    {
        BowTieCaseFile currentFile;
        BowTieCaseFile emptyCaseFile;
        GroupByConfig groupByConfig;

        /// <summary>
        /// Raised after CurrentFile has been set to another case file.
        /// </summary>
        public event EventHandler CurrentFileChanged;

        /// <summary>
        /// The case file open in the main window, or null.
        /// </summary>
        public BowTieCaseFile CurrentFile
        {
            get { return currentFile; }
            set
            {
                if (ReferenceEquals(currentFile, value)) return;
                currentFile = value;
                CurrentFileChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// A case file with nothing in it, for views that need one while no file is open.
        /// </summary>
        public BowTieCaseFile EmptyCaseFile
        {
            get
            {
                if (emptyCaseFile == null) emptyCaseFile = new BowTieCaseFile();
                return emptyCaseFile;
            }
        }

        public bool IsBowTieServerFile
        {
            get { return currentFile != null && currentFile.IsBowTieServerFile; }
        }

        /// <summary>
        /// Whether, and why, the open case file may not be written; set when it is opened.
        /// </summary>
        public ReadOnlyStatus ReadOnlyStatus { get; set; }

        /// <summary>
        /// The lock held on the open case file, or null.
        /// </summary>
        public LockFile CurrentLockFile { get; set; }

        /// <summary>
        /// The hazard shown in the bow-tie diagram.
        /// </summary>
        public Hazard CurrentHazardInDiagram { get; set; }

        /// <summary>
        /// The group-by choices of the views, kept in the settings.
        /// </summary>
        public GroupByConfig GroupByConfig
        {
            get
            {
                if (groupByConfig == null)
                {
                    GroupByConfig.TryLoadFromXml(GetValue("GroupByConfig"), out groupByConfig);
                    BeforeSerialize += (sender, e) => SetValue("GroupByConfig", groupByConfig.ToXml());
                }
                return groupByConfig;
            }
        }

        /// <summary>
        /// The report settings (paper size, diagrams as EMF, the custom template and the built-in
        /// switch), kept in the settings.
        /// </summary>
        public ReportSettings DefaultReportSettings
        {
            get
            {
                if (defaultReportSettings == null)
                {
                    PaperSizeValue paperSize;
                    defaultReportSettings = new ReportSettings
                    {
                        PaperSize = Enum.TryParse(GetValue("ReportPaperSize", null), out paperSize) ? paperSize : PaperSizeValue.A4,
                        InsertDiagramsAsEmf = GetBool("ReportInsertDiagramsAsEmf", false),
                        CustomTemplatePath = GetValue("ReportCustomTemplatePath"),
                        UseDefaultBuiltInTemplate = GetBool("ReportUseDefaultBuiltInTemplate", true),
                    };
                    BeforeSerialize += (sender, e) =>
                    {
                        SetValue("ReportPaperSize", defaultReportSettings.PaperSize.ToString());
                        SetBool("ReportInsertDiagramsAsEmf", defaultReportSettings.InsertDiagramsAsEmf);
                        SetValue("ReportCustomTemplatePath", defaultReportSettings.CustomTemplatePath ?? "");
                        SetBool("ReportUseDefaultBuiltInTemplate", defaultReportSettings.UseDefaultBuiltInTemplate);
                    };
                }
                return defaultReportSettings;
            }
        }
        ReportSettings defaultReportSettings;

        public DpiTools.DpiScalingLevel DpiScalingLevel
        {
            get
            {
                DpiTools.DpiScalingLevel value;
                return Enum.TryParse(GetValue("DpiScalingLevel", null), out value) ? value : DpiTools.DpiScalingLevel.System;
            }
            set { SetValue("DpiScalingLevel", value.ToString()); }
        }

        /// <summary>
        /// Puts the form where it was when SaveSettings last saved it under the same key.
        /// </summary>
        public void LoadSettings(Form form, string key)
        {
            WindowPlacementStore.Instance.RestoreWindowPosition(form, key);
        }

        /// <summary>
        /// Keeps the form's place and size under the key, for LoadSettings.
        /// </summary>
        public void SaveSettings(Form form, string key)
        {
            WindowPlacementStore.Instance.SaveWindowPosition(form, key);
        }
    }
}
