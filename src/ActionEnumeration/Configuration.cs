/*
 * Holds the application's template settings in one lazily created shared instance: a list of
 * template entries plus a few scalar options. Construction scans the executable's folder for *.btt
 * list files, which add read-only entries, and its Templates subfolder for *.btf files, which add
 * read-only static entries. SetUserEntries replaces the other entries, and SaveToFile and
 * LoadFromFile persist them as XML; loading replaces the shared instance. NeedsRefresh checks a
 * local folder and the cache age against the non-static entries, and Export hands each of those
 * entries to a downloader. TemplateEntry is an immutable path with two flags.
 */
using System;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Collections.Generic;
using System.Windows.Forms;


namespace ActionEnumeration
{
    /// <summary>
    /// Code for loading and storing the Configuration data for the application.
    /// </summary>
    public sealed class TemplateSettings
    {
        #region Constructors and Singleton State
        /// <summary>
        /// Runs on every new instance, including the instances created by LoadFromFile and
        /// LoadConfiguration, so the entries from beside the executable are rebuilt from disk and
        /// never read from the saved file. Entries from .btt files are read-only but not static, so
        /// they still count as non-static in NeedsRefresh and Export. Only .btf entries are both
        /// read-only and static.
        /// </summary>
        private TemplateSettings()
        {
            // Becomes true only when at least one .btf file is found. While it is true, IsActive
            // reads false.
            HasStaticBtfTemplatesInTemplatesFolderNextToExe = false;
            List<string> staticTemplatePaths = GetStaticTemplatePathsFromExe();
            foreach (string p in staticTemplatePaths)
            {
                _templatePaths.Add(new TemplateEntry(p, true));
            }
            List<string> btfStaticTemplatePaths = GetBtfStaticTemplatePathsFromExe();
            foreach (string p in btfStaticTemplatePaths)
            {
                _templatePaths.Add(new TemplateEntry(p, true, true));
                HasStaticBtfTemplatesInTemplatesFolderNextToExe = true;
            }
        }

        /// <summary>
        /// Get the singleton instance of the TemplateSettings class.
        /// </summary>
        static public TemplateSettings Instance
        {
            // The instance is created on first access without any locking. LoadFromFile later
            // overwrites the same static field.
            get
            {
                if (null == instance)
                    instance = new TemplateSettings();
                return instance;
            }
        }
        #endregion

        #region Configuration Properties
        /// <summary>
        /// Indicates whether the configuration data has been stored into non-volatile storage,
        /// e.g. a file, since it was last changed.
        /// </summary>
        public bool IsActive
        {
            // The setter writes only the stored flag, so setting true can still read back false.
            // For example, with one .btf file in the Templates folder, IsActive is false whatever
            // value was assigned.
            get { return m_ConfigurationHasBeenStored && !(HasStaticBtfTemplatesInTemplatesFolderNextToExe); }
            set { m_ConfigurationHasBeenStored = value; }
        }


        /// <summary>
        /// Saved under the element name CheckNewVersion.
        /// </summary>
        public bool KeepBackups = true;


        /// <summary>
        /// Saved under the element name CheckNewTemplates.
        /// </summary>
        public bool ShowWarnings = true;


        /// <summary>
        /// Starting at DateTime.MinValue makes the age check in NeedsRefresh succeed on first use,
        /// provided there is at least one non-static entry.
        /// </summary>
        public DateTime LastUpdated = DateTime.MinValue;


        /// <summary>
        /// Number of days after LastUpdated before NeedsRefresh reports that a refresh is due. It
        /// is saved as TemplateChecksUpdateInDays.
        /// </summary>
        public int CacheDays = 14;

        /// <summary>
        /// Builds a new array on each call, so callers cannot change the internal list. The entries
        /// themselves are shared, but they are immutable.
        /// </summary>
        public TemplateEntry[] Templates
        {
            get 
            {
                return _templatePaths.ToArray();
            }
        }
        #endregion

        #region Public Functions

        /// <summary>
        /// Removes every entry that is not read-only. The .btt and .btf entries remain.
        /// </summary>
        public void ResetEntries()
        {
            SetUserEntries(new List<string>());
        }

        /// <summary>
        /// Removal runs in two passes because removing items from _templatePaths while enumerating
        /// it would throw. Duplicate paths are accepted here and are only dropped when saving.
        /// </summary>
        public void SetUserEntries(List<string> paths)
        {
            List<TemplateEntry> newTemplatePaths = new List<TemplateEntry>();

            foreach (TemplateEntry tp in _templatePaths)
            {
                if (tp.IsReadonly == false)
                {
                    newTemplatePaths.Add(tp);
                }
            }

            foreach (TemplateEntry tp in newTemplatePaths)
            {
                // TemplateEntry does not override Equals, so Remove matches by reference and
                // removes exactly the collected objects.
                _templatePaths.Remove(tp);
            }

            foreach (string p in paths)
            {
                _templatePaths.Add(new TemplateEntry(p));
            }
        }

        /// <summary>
        /// Includes read-only .btt entries as well as user entries, because only .btf entries are
        /// flagged static.
        /// </summary>
        private List<TemplateEntry> NonStaticTemplatePaths
        {
            get
            {
                List<TemplateEntry> tv = new List<TemplateEntry>();
                foreach (TemplateEntry tp in _templatePaths)
                {
                    if (tp.IsStatic == false)
                    {
                        tv.Add(tp);
                    }
                }
                return tv;
            }
        }


        /// <summary>
        /// Returns a fresh list that holds only the .btf entries from the Templates folder.
        /// </summary>
        public List<TemplateEntry> StaticEntries
        {
            get
            {
                List<TemplateEntry> tv = new List<TemplateEntry>();
                foreach (TemplateEntry tp in _templatePaths)
                {
                    if (tp.IsStatic == true)
                    {
                        tv.Add(tp);
                    }
                }
                return tv;
            }
        }

        /// When should we check again to see if there are new templates (and if so, would this be under the current scheduling policy)?
        public bool NeedsRefresh(string btftemplatepath)
        {
            // With no non-static entries there is nothing to fetch, so the answer is false
            // whatever the age.
            if (this.NonStaticTemplatePaths.Count == 0)
                return false;

            // For example, with CacheDays 14 and LastUpdated 20 days ago, the sum lies in the past
            // and the method returns true.
            if (LastUpdated.AddDays(CacheDays) < DateTime.Now)
                return true;

            // Directory.GetFiles throws if the folder does not exist. It returns paths built on
            // the given string, which is why the expected paths below are built with Path.Combine
            // on that same string.
            List<string> localBtfFiles = new List<string>(Directory.GetFiles(btftemplatepath));
            List<string> newBtfFilePaths = new List<string>();
            foreach (TemplateEntry tp in this.NonStaticTemplatePaths)
            {
                try
                {
                    string btfFileName = Path.GetFileName(tp.Path);
                    // Only the file name of each entry is kept. For example, an entry ending in
                    // a.btf is expected at the path of a.btf inside btftemplatepath.
                    newBtfFilePaths.Add(Path.Combine(btftemplatepath, btfFileName));
                }
                catch (ArgumentException ex)
                {
                    // An entry whose path contains invalid characters is logged and skipped, so it
                    // is not counted as expected.
                    Console.WriteLine(@"Invalid path was provided by user: 
from: " + btftemplatepath +
"\n this file: " + tp.Path + "\n reason: " + ex.Message);
                }
            }

            // Fewer files on disk than expected means at least one is missing. Extra local files
            // never cause a refresh.
            if (localBtfFiles.Count < newBtfFilePaths.Count)
                return true;

            localBtfFiles.Sort();
            newBtfFilePaths.Sort();

            // Each expected path must match a listed file exactly by ordinal, case-sensitive
            // string comparison. The first expected path with no match returns true.
            foreach (string p2 in newBtfFilePaths)
            {
                bool found = false;
                foreach (string p1 in localBtfFiles)
                {
                    if (p2 == p1)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                    return true;
            }
            return false;
        }


        /// Conduct the needed steps to get the current templates to reflect the list of paths (which should match with the
        /// currently stored (hidden) in the TemplateSettings object).  The target directory is created when missing,
        /// and then the templates of each user path are copied in.
        public void Export(string btftemplatepath)
        {
            Export(btftemplatepath, false);
        }

        public void Export(string btftemplatepath, bool deleteBtfTemplatePath)
        {
            // Normalizes the path so that the delete, the existence check and the downloader all
            // see the same absolute folder.
            btftemplatepath = Path.GetFullPath(btftemplatepath);
            // are we deleting the templates folder completely before loading all the templates
            if (deleteBtfTemplatePath && Directory.Exists(btftemplatepath))
                DeleteDirectoryThatMayContainReadOnlyFiles(btftemplatepath);

            // Waits 250 ms whether or not a deletion took place.
            System.Threading.Thread.Sleep(250);

            if (!Directory.Exists(btftemplatepath))
                Directory.CreateDirectory(btftemplatepath);

            // Each non-static entry, including .btt entries, gets its own downloader. That
            // downloader is given the main form instance and the target folder, and is disposed
            // after its download.
            foreach (TemplateEntry tp in this.NonStaticTemplatePaths)
            {
                CachedDownloader downloader = new CachedDownloader();
                downloader.Download(MainForm2.Instance, tp.Path, btftemplatepath);
                downloader.Dispose();
            }
        }



        /// <summary>
        /// If the recursive delete fails, it falls back to deleting the top-level files one by one.
        /// Files that still cannot be deleted, and any subfolders, are left in place without an
        /// error.
        /// </summary>
        private static void DeleteDirectoryThatMayContainReadOnlyFiles(string btftemplatepath)
        {
            try
            {
                Directory.Delete(btftemplatepath, true);
            }
            catch
            {
                foreach (string p in Directory.GetFiles(btftemplatepath))
                {
                    try
                    {
                        File.Delete(p);
                    }
                    catch
                    {
                    }
                }
            }
        }

        /// <summary>
        /// Each *.btt file beside the executable is read as a list of lines. Lines are trimmed,
        /// blank lines and lines starting with ';' are skipped, and duplicates are removed across
        /// all files in order of first appearance. For example, the text "; header\n
        /// x.btf\r\n\nx.btf" yields only x.btf, because Trim also removes the trailing '\r'.
        /// </summary>
        private List<string> GetStaticTemplatePathsFromExe()
        {
            List<string> templatesList = new List<string>();
            // required to get the directory when running as a published clickonce application
            string exePath = Assembly.GetExecutingAssembly().Location;
            // to anchor the file search at the Exe File Location
            string exeDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            // Starts empty so that the loop is skipped when the directory search fails; that
            // failure is only logged.
            string[] files = new string[0];
            try
            {
                files = Directory.GetFiles(exeDir, "*.btt");
            }
            catch (Exception ex)
            {
                ErrorReporter2.Instance.WriteLog(ex);
            }

            foreach (string file in files)
            {
                if (File.Exists(file))
                {
                    StreamReader stream = null;
                    try
                    {
                        stream = File.OpenText(file);
                        String text = stream.ReadToEnd();
                        stream.Close();
                        String[] paths = text.Split(new char[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
                        for (int i = 0; i < paths.Length; i++)
                        {
                            String str = paths[i].Trim();
                            // skip over empty lines and comment lines
                            if (str.Length == 0) continue;
                            if (str[0] == ';') continue; // serves as a comment line
                            if (templatesList.Contains(str)) continue; // avoid duplicates
                            templatesList.Add(str);
                        }                        
                    }
                    catch (Exception ex)
                    {
                        // A file that cannot be read is reported in a message box, and processing
                        // moves on to the next .btt file.
                        MessageBox.Show(string.Format(@"Exception while trying to read the template source file
{0}: {1}", file, ex.Message), "BowTieXP Warning", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        Console.WriteLine("Exception while trying to read the template source file {0}: {1}", file, ex.ToString());
                    }
                    finally
                    {
                        try
                        {
                            // The stream may already be closed on the success path; closing it
                            // again is harmless.
                            if (stream != null)
                                stream.Close();
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine("Stream cleanup (1) issue: " + ex.ToString());
                        }
                    }
                }
            }
            return templatesList;
        }


        /// <summary>
        /// Set only by the constructor. It feeds IsActive.
        /// </summary>
        private bool HasStaticBtfTemplatesInTemplatesFolderNextToExe { get; set; }

        /// <summary>
        /// Searches only the top level of the Templates folder and returns full paths. A missing
        /// folder gives an empty list, and other errors are logged.
        /// </summary>
        private List<string> GetBtfStaticTemplatePathsFromExe()
        {
            List<string> templatesList = new List<string>();
            // required to get the directory when running as a published clickonce application
            string exePath = Assembly.GetExecutingAssembly().Location;
            // to anchor the file search at the Exe File Location
            string templatesFolderNextToExe = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "Templates");
            try
            {
                if (Directory.Exists(templatesFolderNextToExe))
                {
                    string[] files = Directory.GetFiles(templatesFolderNextToExe, "*.btf");
                    foreach (string file in files)
                    {
                        templatesList.Add(file);
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorReporter2.Instance.WriteLog(ex);
            }
            return templatesList;
        }
        #region loading / saving configuration
        /// Load the configuration from the supplied path.  Returns true on success.
        public static bool LoadFromFile(string path)
        {
            FileStream fs = null;
            try
            {
                fs = File.Open(path, FileMode.Open, FileAccess.Read, FileShare.Read);
                instance = LoadConfiguration(fs);
                fs.Close();
                return true;
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception thrown: " + ex.ToString());
                instance = new TemplateSettings();
            }
            finally
            {
                try
                {
                    if (fs != null)
                        fs.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Stream cleanup (3) issue: " + ex.ToString());
                }
            }
            return false;
        }

        /// Save the configuration (to a file or wherever) at the supplied path.  Returns true on success.
        public bool SaveToFile(string path)
        {
            FileStream fs = null;
            try
            {
                fs = File.Open(path, FileMode.Create, FileAccess.Write, FileShare.None);
                StoreConfiguration(fs);
                fs.Close();
            }
            catch (Exception ex)
            {
                Console.WriteLine("Exception thrown: " + ex.ToString());
                return false;
            }
            finally
            {
                try
                {
                    if (fs != null)
                        fs.Close();
                }
                catch (Exception ex)
                {
                    Console.WriteLine("Stream cleanup (2) issue: " + ex.ToString());
                }
            }
            return true;
        }
        #endregion
        #region loading / serializing configuration

        void StoreConfiguration(Stream stream)
        {
            // Writes UTF-16 with a standalone declaration, indented by one space per level. The
            // writer is flushed but not closed; the stream is closed by SaveToFile.
            XmlTextWriter writer = new XmlTextWriter(stream, System.Text.Encoding.Unicode);
            writer.Formatting = Formatting.Indented;
            writer.Indentation = 1;
            writer.IndentChar = ' ';
            writer.WriteStartDocument(true);
            writer.WriteStartElement("Configuration");
            StoreConfiguration(writer);
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
        }


        void StoreConfiguration(XmlTextWriter writer)
        {
            // Always writes the fixed BuildVersion. On load, this value becomes
            // VersionInfo2.CurrentVersion.
            writer.WriteElementString("FileVersion", VersionInfo2.BuildVersion.ToString(4));

            // Stores IsActive, not the raw flag, so false is saved whenever .btf templates are
            // present.
            writer.WriteElementString("ConfigurationHasBeenStored", XmlConvert.ToString(IsActive));
            
            writer.WriteElementString("CheckNewVersion", XmlConvert.ToString(KeepBackups));
            writer.WriteElementString("CheckNewTemplates", XmlConvert.ToString(ShowWarnings));
            writer.WriteElementString("LastTemplateUpdateTime", XmlConvert.ToString(LastUpdated, XmlDateTimeSerializationMode.Unspecified));
            writer.WriteElementString("TemplateChecksUpdateInDays", XmlConvert.ToString(CacheDays));

            // Only user entries are persisted, deduplicated by Path in their original order.
            List<string> tpList = new List<string>();
            foreach (TemplateEntry ctp in _templatePaths)
            {
                if (ctp.IsStatic == true) continue;
                if (ctp.IsReadonly == true) continue; // do not store this (pseudo) path

                if (tpList.Contains(ctp.Path) == false)
                    tpList.Add(ctp.Path);
            }
            StoreStringCollection(writer, "TemplatePaths", "TemplatePath", tpList);            

            writer.Flush();
        }

        /// <summary>
        /// The Count attribute is written before the items. LoadStringCollection reads exactly that
        /// many items.
        /// </summary>
        private void StoreStringCollection(XmlTextWriter writer, string blocktag, string itemtag, List<string> collection)
        {
            writer.WriteStartElement(blocktag);
            writer.WriteAttributeString("Count", XmlConvert.ToString(collection.Count));
            foreach(string o in collection)
                writer.WriteElementString(itemtag, o);
            writer.WriteEndElement();
        }

        static TemplateSettings LoadConfiguration(Stream stream)
        {
            XmlTextReader reader = new XmlTextReader(stream);
            reader.DtdProcessing = DtdProcessing.Prohibit;
            // MoveToContent skips the XML declaration, so ReadStartElement consumes the root
            // element and reading starts at FileVersion.
            reader.MoveToContent();
            reader.ReadStartElement("Configuration");
            return LoadConfiguration(reader);
        }

        /// <summary>
        /// The elements must appear in exactly the order StoreConfiguration writes them, because
        /// each ReadElementString reads the next element. A missing or reordered element throws,
        /// which makes LoadFromFile fall back to defaults.
        /// </summary>
        static TemplateSettings LoadConfiguration(XmlTextReader reader)
        {
            TemplateSettings cfg = new TemplateSettings();
            string fileversion = reader.ReadElementString("FileVersion");
            // Overwrites the process-wide CurrentVersion with the version stored in the file.
            VersionInfo2.CurrentVersion = new Version(fileversion);
            // Only the stored flag is set; the getter still depends on the .btf scan run by the
            // constructor.
            cfg.IsActive = XmlConvert.ToBoolean(reader.ReadElementString("ConfigurationHasBeenStored"));
            cfg.KeepBackups = XmlConvert.ToBoolean(reader.ReadElementString("CheckNewVersion"));
            cfg.ShowWarnings = XmlConvert.ToBoolean(reader.ReadElementString("CheckNewTemplates"));
            string lastUpdateTemp = reader.ReadElementString("LastTemplateUpdateTime");
            // DateTime.MinValue is matched by its exact text as written with Unspecified kind. Any
            // other text is parsed with the same Unspecified mode.
            cfg.LastUpdated = (lastUpdateTemp == "0001-01-01T00:00:00") ? DateTime.MinValue : XmlConvert.ToDateTime(lastUpdateTemp, XmlDateTimeSerializationMode.Unspecified);
            cfg.CacheDays = XmlConvert.ToInt32(reader.ReadElementString("TemplateChecksUpdateInDays"));

            List<string> tpList = new List<string>();
            LoadStringCollection(reader, "TemplatePaths", "TemplatePath", tpList);
            foreach (string tp in tpList)
            {
                // Loaded paths become plain user entries that are neither read-only nor static.
                cfg._templatePaths.Add(new TemplateEntry(tp));
            }
            
            return cfg;
        }


        /// <summary>
        /// An unexpected block name throws ApplicationException.
        /// </summary>
        static void LoadStringCollection(XmlTextReader reader, string blocktag, string itemtag, List<string> collection)
        {
            LocateElement(reader);
            if (reader.Name != blocktag)
                throw new System.ApplicationException();

            int count = XmlConvert.ToInt32(reader.GetAttribute("Count"));
            reader.MoveToElement();
            reader.ReadStartElement(blocktag);
            for (int i = 0; i < count; i++)
                collection.Add(reader.ReadElementString(itemtag));
            // With Count 0, the writer produced a self-closing element, and ReadStartElement
            // already consumed it completely, so there is no end tag to read.
            if (count > 0)
                reader.ReadEndElement();
        }

        static void LocateElement(XmlTextReader reader)
        {
            // Skips whitespace, text and other non-element nodes. It stops at an element, an end
            // element, or the end of the input.
            while (reader.NodeType != System.Xml.XmlNodeType.Element
                && reader.NodeType != System.Xml.XmlNodeType.None
                && reader.NodeType != System.Xml.XmlNodeType.EndElement)
                reader.Read();
        }
        #endregion

        #endregion
        static TemplateSettings instance = null;
        /// <summary>
        /// Starts true, so a fresh instance reports IsActive as true unless .btf templates were
        /// found.
        /// </summary>
        private bool m_ConfigurationHasBeenStored = true;
        private List<TemplateEntry> _templatePaths = new List<TemplateEntry>();
    }

    /// <summary>
    /// BuildVersion always returns DefaultVersion. CurrentVersion starts equal to it and is
    /// replaced when a configuration is loaded.
    /// </summary>
    internal sealed class VersionInfo2
    {
        static public readonly Version DefaultVersion = new Version(@"12.0.10.0");
        /// <summary>
        /// Static fields initialize in textual order, so DefaultVersion is already set when
        /// BuildVersion is read here.
        /// </summary>
        static public Version CurrentVersion = BuildVersion;
        static public Version BuildVersion { get { return DefaultVersion; } }
    }


    /// <summary>
    /// Some templates are not to be deleted by link (they are not regenerated
    /// and then cached locally).  Also, static templates will not be saved
    /// when saving the Configuration.
    /// </summary>
    public sealed class TemplateEntry
    {
        /// <summary>
        /// All three values are fixed at construction because the setters are private.
        /// </summary>
        public TemplateEntry(string path, bool isreadonly, bool isstatic)
        {
            Path = path;
            IsReadonly = isreadonly;
            IsStatic = isstatic;
        }

        /// <summary>
        /// Read-only but not static; used for entries taken from .btt lists.
        /// </summary>
        public TemplateEntry(string path, bool isreadonly)
            : this(path, isreadonly, false)
        {
        }

        /// <summary>
        /// A plain user entry that SetUserEntries can replace and SaveToFile persists.
        /// </summary>
        public TemplateEntry(string path)
            : this(path, false, false)
        {
        }


        public string Path { get; private set; }
        public bool IsReadonly { get; private set; }
        public bool IsStatic { get; private set; }
    }
}
