using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Text;
using System.Windows.Forms;
using System.Xml;

namespace Tordaza.BowTieXP
{
    /// <summary>
    /// The user's settings. Every value is kept as text under a key in XmlFragmentDictionary; the
    /// typed properties below read and write their own key. Classes that keep state of their own
    /// write it into the dictionary from a BeforeSerialize handler, which Save raises just before
    /// the file is written. The file lives in the user's application data folder (AppDataFolder).
    /// </summary>
    public partial class Config
    {
        static Config inst;
        string fileName;

        public static Config Inst
        {
            get
            {
                if (inst == null) inst = new Config();
                return inst;
            }
        }

        /// <summary>
        /// Raised by Save before the settings are written, so that other classes can put their
        /// state into XmlFragmentDictionary.
        /// </summary>
        public static event EventHandler BeforeSerialize;

        /// <summary>
        /// Raised when the user asks for the default window layout back.
        /// </summary>
        public static event EventHandler RestoreDefaultLayout;

        /// <summary>
        /// Raised by OnSetStatusBarRequest with the text the main window shows in its status bar.
        /// </summary>
        public event EventHandler<string> SetStatusBarRequest;

        public Dictionary<string, string> XmlFragmentDictionary { get; } = new Dictionary<string, string>();

        #region Files and folders

        /// <summary>
        /// Folder of this user's settings and files, created when first asked for.
        /// </summary>
        public static string AppDataFolder
        {
            get
            {
                string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    typeof(Config).Assembly.GetName().Name);
                Directory.CreateDirectory(folder);
                return folder;
            }
        }

        /// <summary>
        /// The settings a new user starts with, beside the program's own file.
        /// </summary>
        public const string DefaultSettingsFileName = "DefaultSettings.xml";

        /// <summary>
        /// Folder beside the program's own file.
        /// </summary>
        public static string ExeFolder
        {
            get { return Path.GetDirectoryName(typeof(Config).Assembly.Location); }
        }

        /// <summary>
        /// Folder shared by all users of this machine.
        /// </summary>
        public static string CommonAppDataFolder
        {
            get
            {
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData),
                    typeof(Config).Assembly.GetName().Name);
            }
        }

        public static string GetPluginsFolderNextToExe()
        {
            return Path.Combine(ExeFolder, "Plugins");
        }

        public static string GetPluginsFolderAppData()
        {
            return Path.Combine(AppDataFolder, "Plugins");
        }

        public static string GetIconCacheFilename()
        {
            return Path.Combine(AppDataFolder, "IconCache.dat");
        }

        public string GetBowTieServerSuppliedPluginsPath()
        {
            return Path.Combine(AppDataFolder, "ServerPlugins");
        }

        public string GetWebView2UserDataPath()
        {
            return Path.Combine(AppDataFolder, "WebView2");
        }

        /// <summary>
        /// Folder of the saved advanced filter settings; callers list it, so it is created here.
        /// </summary>
        public string GetAdvancedFilterSettingsPath()
        {
            string folder = Path.Combine(AppDataFolder, "AdvancedFilters");
            Directory.CreateDirectory(folder);
            return folder;
        }

        /// <summary>
        /// True when a debugger runs the program: developer-only controls are shown then.
        /// </summary>
        public static bool RunningUnderDevAccount
        {
            get { return System.Diagnostics.Debugger.IsAttached; }
        }

        #endregion

        #region Reading and writing the settings file

        /// <summary>
        /// Reads the settings file; a missing or unreadable file leaves the defaults. Save
        /// writes back to the same file.
        /// </summary>
        public void Load(string fileName)
        {
            this.fileName = fileName;
            XmlFragmentDictionary.Clear();
            // A new user starts from the settings shipped beside the program.
            if (!File.Exists(fileName)) fileName = Path.Combine(ExeFolder, DefaultSettingsFileName);
            if (!File.Exists(fileName)) return;
            var document = new XmlDocument();
            try
            {
                document.Load(fileName);
            }
            catch (XmlException)
            {
                return;
            }
            foreach (XmlElement element in document.DocumentElement.SelectNodes("value"))
                XmlFragmentDictionary[element.GetAttribute("key")] = element.InnerText;
        }

        /// <summary>
        /// Lets the BeforeSerialize handlers store their state, then writes the settings file
        /// given to Load.
        /// </summary>
        public void Save()
        {
            BeforeSerialize?.Invoke(this, EventArgs.Empty);
            if (fileName == null) return;
            var settings = new XmlWriterSettings { Indent = true, Encoding = new UTF8Encoding(false) };
            string temporary = fileName + ".tmp";
            using (XmlWriter writer = XmlWriter.Create(temporary, settings))
            {
                writer.WriteStartElement("settings");
                foreach (KeyValuePair<string, string> pair in XmlFragmentDictionary)
                {
                    writer.WriteStartElement("value");
                    writer.WriteAttributeString("key", pair.Key);
                    writer.WriteString(pair.Value ?? "");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
            if (File.Exists(fileName)) File.Delete(fileName);
            File.Move(temporary, fileName);
        }

        /// <summary>
        /// Writes one XML fragment, whose text goes into XmlFragmentDictionary.
        /// </summary>
        public sealed class FragmentWriter : IDisposable
        {
            readonly StringBuilder text = new StringBuilder();

            internal FragmentWriter()
            {
                XmlWriter = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true, ConformanceLevel = ConformanceLevel.Fragment });
            }

            public XmlWriter XmlWriter { get; }

            public override string ToString()
            {
                XmlWriter.Flush();
                return text.ToString();
            }

            public void Dispose()
            {
                ((IDisposable)XmlWriter).Dispose();
            }
        }

        public static FragmentWriter CreateFragmentWriter()
        {
            return new FragmentWriter();
        }

        public static XmlReader CreateFragmentReader(string fragment)
        {
            var reader = XmlReader.Create(new StringReader(fragment), new XmlReaderSettings { ConformanceLevel = ConformanceLevel.Fragment, IgnoreWhitespace = true });
            reader.MoveToContent();
            return reader;
        }

        #endregion

        #region Values by key

        /// <summary>
        /// The text stored under the key, or "" when there is none.
        /// </summary>
        public string GetValue(string key)
        {
            return GetValue(key, "");
        }

        public string GetValue(string key, string defaultValue)
        {
            string value;
            return XmlFragmentDictionary.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Stores the text under the key; true when that changed the stored value.
        /// </summary>
        public bool SetValue(string key, string value)
        {
            bool changed = GetValue(key, null) != value;
            XmlFragmentDictionary[key] = value;
            return changed;
        }

        bool GetBool(string key, bool defaultValue)
        {
            bool value;
            return bool.TryParse(GetValue(key, null), out value) ? value : defaultValue;
        }

        void SetBool(string key, bool value)
        {
            SetValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        int GetInt(string key, int defaultValue)
        {
            int value;
            return int.TryParse(GetValue(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        void SetInt(string key, int value)
        {
            SetValue(key, value.ToString(CultureInfo.InvariantCulture));
        }

        Color GetColor(string key, Color defaultValue)
        {
            int value;
            return int.TryParse(GetValue(key, null), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? Color.FromArgb(value) : defaultValue;
        }

        void SetColor(string key, Color value)
        {
            SetInt(key, value.ToArgb());
        }

        #endregion

        #region Settings

        /// <summary>
        /// Set once the user has accepted the licence terms in the first-run wizard.
        /// </summary>
        public bool LicenseTermsAccepted { get { return GetBool("LicenseTermsAccepted", false); } set { SetBool("LicenseTermsAccepted", value); } }

        /// <summary>
        /// Licence files beside the program are not read when set.
        /// </summary>
        public bool IgnoreLicensesNextToExe { get { return GetBool("IgnoreLicensesNextToExe", false); } set { SetBool("IgnoreLicensesNextToExe", value); } }

        /// <summary>
        /// Licence files in the folder shared by all users are not read when set.
        /// </summary>
        public bool IgnoreLicensesInCommonAppData { get { return GetBool("IgnoreLicensesInCommonAppData", false); } set { SetBool("IgnoreLicensesInCommonAppData", value); } }

        public CultureInfo UICulture
        {
            get
            {
                string name = GetValue("UICulture", null);
                if (name == null) return CultureInfo.CurrentUICulture;
                try { return CultureInfo.GetCultureInfo(name); }
                catch (CultureNotFoundException) { return CultureInfo.InvariantCulture; }
            }
            set { SetValue("UICulture", (value ?? CultureInfo.InvariantCulture).Name); }
        }

        public FormWindowState WindowState
        {
            get
            {
                FormWindowState value;
                return Enum.TryParse(GetValue("WindowState", null), out value) ? value : FormWindowState.Normal;
            }
            set { SetValue("WindowState", value.ToString()); }
        }

        /// <summary>
        /// File name of the open case file; null when it has none yet (new, or a temporary copy).
        /// </summary>
        public string CurrentFileName { get; set; }

        public bool CheckForUpdates { get { return GetBool("CheckForUpdates", true); } set { SetBool("CheckForUpdates", value); } }
        public bool SendAnonUsageStats { get { return GetBool("SendAnonUsageStats", false); } set { SetBool("SendAnonUsageStats", value); } }
        public bool UseInPlaceEditing { get { return GetBool("UseInPlaceEditing", true); } set { SetBool("UseInPlaceEditing", value); } }
        public bool DoNotCodeFocusIfNotMandatory { get { return GetBool("DoNotCodeFocusIfNotMandatory", false); } set { SetBool("DoNotCodeFocusIfNotMandatory", value); } }
        public bool UseIpcClipboard { get { return GetBool("UseIpcClipboard", false); } set { SetBool("UseIpcClipboard", value); } }
        public bool ShowOrangeMultiEditDiffIncdicators { get { return GetBool("ShowOrangeMultiEditDiffIncdicators", true); } set { SetBool("ShowOrangeMultiEditDiffIncdicators", value); } }
        public bool ShowDisplayUpdateSuggestions { get { return GetBool("ShowDisplayUpdateSuggestions", true); } set { SetBool("ShowDisplayUpdateSuggestions", value); } }
        public bool HideUserDataIDKeys { get { return GetBool("HideUserDataIDKeys", false); } set { SetBool("HideUserDataIDKeys", value); } }
        public bool FilterOutChildActionsWhilePasting { get { return GetBool("FilterOutChildActionsWhilePasting", false); } set { SetBool("FilterOutChildActionsWhilePasting", value); } }
        public bool EnableVerticalDiagramCompacting { get { return GetBool("EnableVerticalDiagramCompacting", false); } set { SetBool("EnableVerticalDiagramCompacting", value); } }
        public bool PreferIE11BrowserComponent { get { return GetBool("PreferIE11BrowserComponent", false); } set { SetBool("PreferIE11BrowserComponent", value); } }
        public bool LoadScrapbookOnStartup { get { return GetBool("LoadScrapbookOnStartup", true); } set { SetBool("LoadScrapbookOnStartup", value); } }
        public bool LoadPluginsOnStartup { get { return GetBool("LoadPluginsOnStartup", true); } set { SetBool("LoadPluginsOnStartup", value); } }
        public bool GrayReadOnlyTreeviewItems { get { return GetBool("GrayReadOnlyTreeviewItems", true); } set { SetBool("GrayReadOnlyTreeviewItems", value); } }
        public bool EdgeFromBowTieIncludesEscalationFactors { get { return GetBool("EdgeFromBowTieIncludesEscalationFactors", false); } set { SetBool("EdgeFromBowTieIncludesEscalationFactors", value); } }
        public bool CopyEntityGuidsToWindowsClipBoardWithCTLC { get { return GetBool("CopyEntityGuidsToWindowsClipBoardWithCTLC", false); } set { SetBool("CopyEntityGuidsToWindowsClipBoardWithCTLC", value); } }
        public bool AddSampleDiagramAtFileNew { get { return GetBool("AddSampleDiagramAtFileNew", false); } set { SetBool("AddSampleDiagramAtFileNew", value); } }
        public bool AutoScrollDiagramToShowNewItems { get { return GetBool("AutoScrollDiagramToShowNewItems", true); } set { SetBool("AutoScrollDiagramToShowNewItems", value); } }

        public bool SpellingIgnoreWordsStartingWithDigits { get { return GetBool("SpellingIgnoreWordsStartingWithDigits", true); } set { SetBool("SpellingIgnoreWordsStartingWithDigits", value); } }
        public bool SpellingIgnoreWordsContainingDigits { get { return GetBool("SpellingIgnoreWordsContainingDigits", true); } set { SetBool("SpellingIgnoreWordsContainingDigits", value); } }
        public bool SpellingIgnoreAllCapsWords { get { return GetBool("SpellingIgnoreAllCapsWords", true); } set { SetBool("SpellingIgnoreAllCapsWords", value); } }
        public bool SpellingIgnoreHtml { get { return GetBool("SpellingIgnoreHtml", true); } set { SetBool("SpellingIgnoreHtml", value); } }
        public int SpellingMaxSuggestions { get { return GetInt("SpellingMaxSuggestions", 10); } set { SetInt("SpellingMaxSuggestions", value); } }
        public string LastUsedDictionaryFile { get { return GetValue("LastUsedDictionaryFile"); } set { SetValue("LastUsedDictionaryFile", value ?? ""); } }

        /// <summary>
        /// Seconds between automatic saves.
        /// </summary>
        public int AutoSaveInterval { get { return GetInt("AutoSaveInterval", 600); } set { SetInt("AutoSaveInterval", value); } }

        public Color QnnPositiveColor { get { return GetColor("QnnPositiveColor", Color.ForestGreen); } set { SetColor("QnnPositiveColor", value); } }
        public Color QnnNegativeColor { get { return GetColor("QnnNegativeColor", Color.Firebrick); } set { SetColor("QnnNegativeColor", value); } }

        /// <summary>
        /// Diagram types added to a new incident, separated by ';'.
        /// </summary>
        public string DiagramTypesToAdd { get { return GetValue("DiagramTypesToAdd"); } set { SetValue("DiagramTypesToAdd", value ?? ""); } }

        public string InstalledWebViewLoaderPath { get { return GetValue("InstalledWebViewLoaderPath"); } set { SetValue("InstalledWebViewLoaderPath", value ?? ""); } }

        /// <summary>
        /// Full type names of the reports marked as favourite, kept in the settings by Save.
        /// </summary>
        public List<string> ReportFavorites
        {
            get
            {
                if (reportFavorites == null)
                {
                    reportFavorites = new List<string>();
                    foreach (string name in GetValue("ReportFavorites").Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries))
                        reportFavorites.Add(name);
                    BeforeSerialize += (sender, e) => SetValue("ReportFavorites", string.Join("\n", reportFavorites));
                }
                return reportFavorites;
            }
        }
        List<string> reportFavorites;

        public bool BowTieServer_IgnoreCertificateErrors { get { return GetBool("BowTieServer_IgnoreCertificateErrors", false); } set { SetBool("BowTieServer_IgnoreCertificateErrors", value); } }
        public bool BowTieServer_UseCompatPostBuffering { get { return GetBool("BowTieServer_UseCompatPostBuffering", false); } set { SetBool("BowTieServer_UseCompatPostBuffering", value); } }
        public bool BowTieServer_ShowAddColumnInCheckOutUI { get { return GetBool("BowTieServer_ShowAddColumnInCheckOutUI", true); } set { SetBool("BowTieServer_ShowAddColumnInCheckOutUI", value); } }
        public bool BowTieServer_HideHazardsWithoutAnyPurposeSet { get { return GetBool("BowTieServer_HideHazardsWithoutAnyPurposeSet", false); } set { SetBool("BowTieServer_HideHazardsWithoutAnyPurposeSet", value); } }
        public bool BowTieServer_CheckInOut_AutoIncludeDLandMS { get { return GetBool("BowTieServer_CheckInOut_AutoIncludeDLandMS", true); } set { SetBool("BowTieServer_CheckInOut_AutoIncludeDLandMS", value); } }
        public bool BowTieServer_ShowAuditsNode { get { return GetBool("BowTieServer_ShowAuditsNode", true); } set { SetBool("BowTieServer_ShowAuditsNode", value); } }
        public bool BowTieServer_ShowWikiGroupsNode { get { return GetBool("BowTieServer_ShowWikiGroupsNode", true); } set { SetBool("BowTieServer_ShowWikiGroupsNode", value); } }
        public bool BowTieServer_ShowManagementSystemGroupsNode { get { return GetBool("BowTieServer_ShowManagementSystemGroupsNode", true); } set { SetBool("BowTieServer_ShowManagementSystemGroupsNode", value); } }
        public bool BowTieServer_ShowIncidentsNode { get { return GetBool("BowTieServer_ShowIncidentsNode", true); } set { SetBool("BowTieServer_ShowIncidentsNode", value); } }
        public bool BowTieServer_ShowDocumentLinkGroupsNode { get { return GetBool("BowTieServer_ShowDocumentLinkGroupsNode", true); } set { SetBool("BowTieServer_ShowDocumentLinkGroupsNode", value); } }
        public bool BowTieServer_ShowCompianceFrameworksNode { get { return GetBool("BowTieServer_ShowCompianceFrameworksNode", true); } set { SetBool("BowTieServer_ShowCompianceFrameworksNode", value); } }
        public bool BowTieServer_ShowBowTieSystemGroupsNode { get { return GetBool("BowTieServer_ShowBowTieSystemGroupsNode", true); } set { SetBool("BowTieServer_ShowBowTieSystemGroupsNode", value); } }
        public bool BowTieServer_ShowBowTieGroupsNode { get { return GetBool("BowTieServer_ShowBowTieGroupsNode", true); } set { SetBool("BowTieServer_ShowBowTieGroupsNode", value); } }

        #endregion

        #region Requests to the main window

        /// <summary>
        /// Asks the main window to show the text in its status bar.
        /// </summary>
        public void OnSetStatusBarRequest(string text)
        {
            SetStatusBarRequest?.Invoke(this, text);
        }

        /// <summary>
        /// Gives a key pressed in a panel to the main menu of the panel's window (or of its owner,
        /// for a floating panel): the enabled menu command with that shortcut runs, and true is
        /// returned.
        /// </summary>
        public bool ProcessCmdKeyForMainMenu(Control control, ref Message msg, Keys keyData)
        {
            Form form = control?.FindForm();
            MenuStrip menu = form?.MainMenuStrip ?? form?.Owner?.MainMenuStrip;
            if (menu == null || keyData == Keys.None) return false;
            ToolStripMenuItem item = FindShortcut(menu.Items, keyData);
            if (item == null) return false;
            item.PerformClick();
            return true;
        }

        static ToolStripMenuItem FindShortcut(ToolStripItemCollection items, Keys keyData)
        {
            foreach (ToolStripItem entry in items)
            {
                var item = entry as ToolStripMenuItem;
                if (item == null || !item.Enabled) continue;
                if (item.ShortcutKeys == keyData) return item;
                ToolStripMenuItem found = FindShortcut(item.DropDownItems, keyData);
                if (found != null) return found;
            }
            return null;
        }

        #endregion
    }
}
