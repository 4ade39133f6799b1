using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.ComponentModel;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    public sealed class FileDialogHelper
    {
        private OpenFileDialog openFileDialog = null; // OpenFileDialog
        private SaveFileDialog saveFileDialog = null; // SaveAsFileDialog


        /// <summary>
        /// The only instance is created by the static initializer, so Config.Inst must be usable
        /// the first time FileDialogHelper is touched.
        /// </summary>
        public FileDialogHelper() // constructor
        {
            openFileDialog = new OpenFileDialog();
            openFileDialog.FilterIndex = 1;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            openFileDialog.ValidateNames = true;
            // RestoreDirectory puts the process's current directory back after the dialog closes.
            // The last folder is tracked by this class instead.
            openFileDialog.RestoreDirectory = true;

            saveFileDialog = new SaveFileDialog();
            saveFileDialog.FilterIndex = 1;
            // New file names must be accepted when saving, and OverwritePrompt asks before an
            // existing file is replaced.
            saveFileDialog.CheckFileExists = false;
            saveFileDialog.CheckPathExists = true;
            saveFileDialog.ValidateNames = true;
            saveFileDialog.RestoreDirectory = true;
            saveFileDialog.OverwritePrompt = true;
            saveFileDialog.AddExtension = true;
            saveFileDialog.SupportMultiDottedExtensions = true;


            LoadSettings();


            // SaveSettings copies the folders into Config just before Config serializes. It is the
            // only point where changes made during the session reach the stored settings.
            Config.BeforeSerialize += new EventHandler(SaveSettings);
        }


        // Singleton pattern - there is only one instance of this class
        private static FileDialogHelper instance = new FileDialogHelper();


        /// <summary>
        /// Field initializers run before the constructor body. These "" values are therefore
        /// overwritten by LoadSettings, not the other way round.
        /// </summary>
        private string lastDirectory = "";
        private string lastScrapbookDirectory = ""; // scrapbook folder


        /// <summary>
        /// Specifies the last-used folder for the OpenFileDialog.  A value of null means use the
        /// Desktop folder (MyDocuments on XP).
        /// </summary>
        private string LastOpenDirectory
        {
            get
            {
                // A folder that no longer exists resets the field to null. PersistedLastDirectory
                // then saves "", so a deleted folder is not written back to the settings.
                if ((lastDirectory != null) && (lastDirectory.Length > 0) && Directory.Exists(lastDirectory))
                    return lastDirectory;
                else
                {
                    lastDirectory = null;
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
            }
            set
            {
                lastDirectory = value;
            }
        }


        /// <summary>
        /// Specifies the last-used folder for the OpenFileDialog.  An empty value means use the
        /// Desktop folder (MyDocuments on XP).
        /// </summary>
        private string PersistedLastDirectory // persisted to XML
        {
            get
            {
                // Returns "" rather than null for a missing folder, so the settings dictionary
                // always receives a string.
                if ((lastDirectory != null) && (lastDirectory.Length > 0) && Directory.Exists(lastDirectory))
                    return lastDirectory;
                else
                    return "";
            }
            set
            {
                lastDirectory = value;
            }
        }


        /// <summary>
        /// Specifies the last-used scrapbook folder for the SaveAsFileDialog.  A value of null means use the
        /// Desktop folder (MyDocuments on XP).
        /// </summary>
        private string ScrapbookDirectory // not persisted
        {
            get
            {
                // Empty, null and missing folders all fall back to the Desktop. Resetting the
                // field to null also makes PersistedScrapbookDirectory return "".
                if (string.IsNullOrEmpty(lastScrapbookDirectory) || !Directory.Exists(lastScrapbookDirectory))
                {
                    lastScrapbookDirectory = null;
                    return Environment.GetFolderPath(Environment.SpecialFolder.Desktop);
                }
                else
                    return lastScrapbookDirectory;
            }
            set
            {
                lastScrapbookDirectory = value;
            }
        }


        /// <summary>
        /// Specifies the last-used scrapbook folder for the SaveAsFileDialog.  An empty value means use the
        /// Desktop folder (MyDocuments on XP).
        /// </summary>
        private string PersistedScrapbookDirectory // persisted to XML
        {
            get
            {
                if (string.IsNullOrEmpty(lastScrapbookDirectory) || !Directory.Exists(lastScrapbookDirectory))
                    return "";
                else
                    return lastScrapbookDirectory;
            }
            set
            {
                lastScrapbookDirectory = value;
            }
        }


        /// <summary>
        /// Singleton pattern - Instance to use for application.
        /// </summary>
        public static FileDialogHelper Instance
        {
            get { return instance; }
        }


        private void SaveSettings(object sender, EventArgs e)
        {
            // These keys must match the ones read in LoadSettings.
            Config.Inst.XmlFragmentDictionary["FileDialogs.LastDirectory"] = PersistedLastDirectory;
            Config.Inst.XmlFragmentDictionary["FileDialogs.LastScrapbookDirectory"] = PersistedScrapbookDirectory;
        }


        private void LoadSettings()
        {
            // When a key is absent, "" is loaded, and the folder getters then fall back to the
            // Desktop.
            PersistedLastDirectory = Config.Inst.GetValue("FileDialogs.LastDirectory", "");
            PersistedScrapbookDirectory = Config.Inst.GetValue("FileDialogs.LastScrapbookDirectory", "");
        }


        #region Show___Dialog Functions


        /// <summary>
        /// Shows an Open File dialog box.
        /// </summary>
        /// <param name="owner">Window handle that owns the modal dialog window.</param>
        /// <param name="fileType">The file type of which and only of which the user can browse.</param>
        /// <returns>Full pathname of selected file, or null if no file was selected.</returns>
        public string ShowOpenDialog(IWin32Window owner, FileDialogKind fileType)
        {
            PrepareOpenDialog(fileType);

            // The dialog instance is shared, so the previous selection is cleared before showing
            // it.
            openFileDialog.FileName = "";
            openFileDialog.Multiselect = false;
            openFileDialog.InitialDirectory = LastOpenDirectory;

            if (openFileDialog.ShowDialog(owner) == DialogResult.OK)
            {
                // GetFullPath normalizes the path before its folder is taken.
                LastOpenDirectory = Path.GetDirectoryName(Path.GetFullPath(openFileDialog.FileName));
                return openFileDialog.FileName;
            }

            return null;
        }


        /// <summary>
        /// Shows an Open File dialog box that allows the user to select multiple files.
        /// </summary>
        /// <param name="owner">Window handle that owns the modal dialog window.</param>
        /// <param name="fileType">The file type of which and only of which the user can browse.</param>
        /// <returns>Array containing the full pathnames of the selected files.</returns>
        public string[] ShowOpenDialogMultiple(IWin32Window owner, FileDialogKind fileType)
        {
            PrepareOpenDialog(fileType);

            openFileDialog.FileName = "";
            openFileDialog.Multiselect = true;
            openFileDialog.InitialDirectory = LastOpenDirectory;

            if (openFileDialog.ShowDialog(owner) == DialogResult.OK)
            {
                // With Multiselect, FileName is the first selected file. All selections come from
                // one folder, so that folder stands for all of them.
                LastOpenDirectory = Path.GetDirectoryName(Path.GetFullPath(openFileDialog.FileName));
                return openFileDialog.FileNames;
            }

            return null;
        }


        /// <summary>
        /// Shows an Open File dialog box.
        /// </summary>
        /// <param name="owner">Window handle that owns the modal dialog window.</param>
        /// <param name="title">File dialog Title string, or null.</param>
        /// <param name="fileType">The initial filter, and the default extension for the file dialog box.</param>
        /// <returns>Full pathname of the selected file, or null if no file was selected.</returns>
        public string ShowOpenDialogWithFilter(IWin32Window owner, string title, List<FileDialogKind> fileType)
        {
            // A null title makes the dialog show its standard caption.
            openFileDialog.Title = title;
            openFileDialog.Multiselect = false;
            openFileDialog.Filter = FileDialogOptions.BuildFilter(fileType);
            // The first list element supplies DefaultExt, so the list must not be empty. An empty
            // list makes fileType[0] throw ArgumentOutOfRangeException. No All Files entry is
            // appended here, and FileName and InitialDirectory are not set.
            openFileDialog.DefaultExt = new FileDialogOptions(fileType[0]).DefaultExt;

            if (openFileDialog.ShowDialog(owner) == DialogResult.OK)
            {
                LastOpenDirectory = Path.GetDirectoryName(Path.GetFullPath(openFileDialog.FileName));
                return openFileDialog.FileName;
            }

            return null;
        }



        /// <summary>
        /// Shows an Open File dialog box that allows the user to select multiple files.
        /// </summary>
        /// <param name="owner">Window handle that owns the modal dialog window.</param>
        /// <param name="title">File dialog Title string, or null.</param>
        /// <param name="fileTypes">Added to the initial filter, and the default extension for the file dialog box.</param>
        /// <returns>Array containing the full pathnames of the selected files, or null if no file was selected.</returns>
        public string[] ShowOpenDialogMultipleWithFilter(IWin32Window owner, string title, List<FileDialogKind> fileTypes)
        {
            openFileDialog.Title = title;
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = FileDialogOptions.BuildFilter(fileTypes);
            // As in ShowOpenDialogWithFilter, fileTypes must contain at least one element.
            openFileDialog.DefaultExt = new FileDialogOptions(fileTypes[0]).DefaultExt;

            if (openFileDialog.ShowDialog(owner) == DialogResult.OK)
            {
                LastOpenDirectory = Path.GetDirectoryName(Path.GetFullPath(openFileDialog.FileName));
                return openFileDialog.FileNames;
            }

            return null;
        }


        /// <summary>
        /// Shows a Save As dialog box.
        /// </summary>
        /// <param name="owner">Identifies the window that owns the Save As dialog box.</param>
        /// <param name="fileType">Determines the filter to use with the file dialog box.</param>
        /// <returns>Returns the name of the file selected by the user, or null if no file was selected.</returns>
        public string ShowSaveDialog(IWin32Window owner, FileDialogKind fileType)
        {
            return ShowSaveDialogWithDirectoryUpdate(owner, fileType, null, true);
        }


        /// <summary>
        /// Shows a Save As dialog box.
        /// </summary>
        /// <param name="owner">Identifies the window that owns the Save As dialog box.</param>
        /// <param name="fileType">Determines the filter to use with the file dialog box.</param>
        /// <param name="fileName">File name to preset in the file name text box.</param>
        /// <returns>Returns the name of the file selected by the user, or null if no file was selected.</returns>
        public string ShowSaveDialogWithName(IWin32Window owner, FileDialogKind fileType, string fileName)
        {
            return ShowSaveDialogWithDirectoryUpdate(owner, fileType, fileName, true);
        }


        /// <summary>
        /// Shows a Save As dialog box.
        /// </summary>
        /// <param name="owner">Identifies the window that owns the Save As dialog box.</param>
        /// <param name="fileType">Determines the filter to use with the file dialog box.</param>
        /// <param name="fileName">File name to preset in the file name text box.</param>
        /// <param name="updateDirectory">Whether the folder of the selected file is remembered.</param>
        /// <returns>Returns the name of the file selected by the user, or null if no file was selected.</returns>
        public string ShowSaveDialogWithDirectoryUpdate(IWin32Window owner, FileDialogKind fileType, string fileName, bool updateDirectory)
        {
            return ShowSaveDialogCore(owner, fileType, fileName, updateDirectory, null);
        }


        /// <summary>
        /// Shows a Save As dialog box.
        /// </summary>
        /// <param name="owner">Identifies the window that owns the Save As dialog box.</param>
        /// <param name="fileType">Determines the filter to use with the file dialog box.</param>
        /// <param name="fileName">File name to preset in the file name text box.</param>
        /// <param name="updateDirectory">Whether the folder of the selected file is remembered.</param>
        /// <param name="fileOkHandler">Handler attached to the dialog's FileOk event, or null.</param>
        /// <returns>Returns the name of the file selected by the user, or null if no file was selected.</returns>
        public string ShowSaveDialogCore(IWin32Window owner, FileDialogKind fileType, string fileName, bool updateDirectory, CancelEventHandler fileOkHandler)
        {
            DialogResult dlgResult;
            // This loop only repeats when the user picks Retry after a too-long path. Every other
            // path through the body returns.
            while (true)
            {
                PrepareSaveDialog(fileType);

                // Path parsing of an odd fileName can throw here. The exception is ignored, and
                // the dialog then opens with whatever FileName and InitialDirectory were already
                // set by earlier steps or by the previous call.
                try
                {
                    if ((fileName != null) && (fileName != ""))
                    {
                        // Only the bare name is preset, and its extension is dropped. AddExtension
                        // with the kind's DefaultExt then supplies the extension. For example,
                        // "C:\Cases\Plant A.xml" as a CaseFile presets "Plant A" in C:\Cases, and
                        // the saved name ends in .bow unless the user types an extension.
                        string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(fileName);
                        string directory = Path.GetDirectoryName(fileName);

                        saveFileDialog.FileName = SanitizeFileName(fileNameWithoutExtension);
                        // A fileName with no folder part gives an empty directory.
                        // Directory.Exists is false for that, so the remembered scrapbook folder
                        // is used, just as for a missing folder.
                        if (Directory.Exists(directory))
                            saveFileDialog.InitialDirectory = directory;
                        else
                            saveFileDialog.InitialDirectory = ScrapbookDirectory;
                    }
                    else
                    {
                        saveFileDialog.FileName = "";
                        saveFileDialog.InitialDirectory = ScrapbookDirectory;
                    }
                }
                catch
                {
                }


                // The handler is attached only for this one ShowDialog call and detached straight
                // after, because the same SaveFileDialog instance is reused by every caller.
                // Without the detach, handlers from earlier calls would build up and all run on
                // later saves.
                if ((object)fileOkHandler != null)
                    saveFileDialog.FileOk += fileOkHandler;

                dlgResult = saveFileDialog.ShowDialog(owner);

                if ((object)fileOkHandler != null)
                    saveFileDialog.FileOk -= fileOkHandler;


                if (dlgResult == DialogResult.OK)
                {
                    string pathName = "";
                    try
                    {
                        // The catch below expects reading FileName after OK to throw
                        // PathTooLongException for an over-long chosen path. That is why the value
                        // is read inside its own try and not used directly.
                        pathName = saveFileDialog.FileName;
                    }
                    catch (PathTooLongException e)
                    {
                        ErrorReporter2.Instance.WriteLog(e);
                        DialogResult dialogResult = ShowSaveErrorMessage(owner, e);
                        // Retry goes round the loop again, so the dialog is re-prepared and the
                        // original fileName is preset afresh. Cancel returns null, the same result
                        // as cancelling the dialog itself.
                        if (dialogResult == DialogResult.Retry)
                            continue;
                        else
                            return null;
                    };

                    // The save dialog remembers its folder in the scrapbook field, separate from
                    // the open dialog's folder. Passing updateDirectory false leaves that folder
                    // unchanged.
                    if (updateDirectory)
                        ScrapbookDirectory = Path.GetDirectoryName(Path.GetFullPath(pathName));
                    return pathName;
                }
                else
                    return null;
            }
        }


        /// <summary>
        /// Retry is the default button, and only the Retry result makes ShowSaveDialogCore reopen
        /// the dialog.
        /// </summary>
        private DialogResult ShowSaveErrorMessage(IWin32Window owner, Exception exception)
        {
            string caption = ResourceStrings.FormMain_ErrorSavingFile;
            string msg = ResourceStrings.FileDialogs_FileWasNotSaved + " -- " + exception.Message;
            return MessageBox.Show(owner, msg, caption, MessageBoxButtons.RetryCancel, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
        }


        private void PrepareOpenDialog(FileDialogKind fileType)
        {
            FileDialogOptions o = new FileDialogOptions(fileType);

            openFileDialog.Title = o.OpenFileDialogTitle;
            // The filter is the kind's own entries followed by All Files. FilterIndex 1 selects
            // the first entry of the kind. For ScrapbookItemsAndCase that first entry is already
            // "All (*.*)".
            openFileDialog.Filter = FileDialogOptions.BuildFilter(new List<FileDialogKind>() { fileType, FileDialogKind.AllFiles });
            openFileDialog.DefaultExt = o.DefaultExt;
        }


        private void PrepareSaveDialog(FileDialogKind fileType)
        {
            FileDialogOptions o = new FileDialogOptions(fileType);

            saveFileDialog.Title = o.SaveAsFileDialogTitle;
            // Unlike the open dialog, no All Files entry is added, so the user can only pick the
            // kind's own types.
            saveFileDialog.Filter = o.Filter;
            saveFileDialog.DefaultExt = o.DefaultExt;
        }


        /// <summary>
        /// Strips characters that are invalid or awkward in a file name, but keeps spaces and dots.
        /// For example, "Q3 R&amp;D {draft}: v2" becomes "Q3 RD draft v2". Input made only of such
        /// characters yields "", so the dialog opens with an empty name.
        /// </summary>
        private static string SanitizeFileName(string fileName)
        {
            foreach(char ch in Path.GetInvalidPathChars())
                fileName = fileName.Replace(ch.ToString(), "");
            foreach(char ch in Path.GetInvalidFileNameChars())
                fileName = fileName.Replace(ch.ToString(), "");
            // On Windows, PathSeparator is ';' and VolumeSeparatorChar is ':'.
            fileName = fileName.Replace(Path.PathSeparator.ToString(), "");
            fileName = fileName.Replace(Path.VolumeSeparatorChar.ToString(), "");

            fileName = fileName.Replace(Path.AltDirectorySeparatorChar.ToString(), "");
            fileName = fileName.Replace(Path.DirectorySeparatorChar.ToString(), "");

            string other = "#%&{}\\<>*?/$!\'\":@+`|=";
            foreach (char ch in other.ToCharArray())
                fileName = fileName.Replace(ch.ToString(), "");
            return fileName;
        }


        #endregion // Show___Dialog Functions


        private sealed class FileDialogOptions
        {
            private FileDialogKind kind;

            public string OpenFileDialogTitle { get; private set; }
            public string SaveAsFileDialogTitle { get; private set; }
            public string Filter { get; private set; }
            public string DefaultExt { get; private set; }


            public static string BuildFilter(List<FileDialogKind> fileTypes)
            {
                List<FileDialogOptions> settings = new List<FileDialogOptions>();
                foreach(FileDialogKind c in fileTypes)
                {
                    settings.Add(new FileDialogOptions(c));
                }
                return BuildFilter(settings);
            }


            /// <summary>
            /// Each entry's Filter is already a complete sequence of "text|pattern" pairs, so
            /// joining entries with "|" keeps the pairs aligned. For example, CaseFile plus
            /// AllFiles gives "&lt;case text&gt; (*.bow;*.xml)|*.bow;*.xml|All Files|*.*".
            /// </summary>
            public static string BuildFilter(List<FileDialogOptions> settings)
            {
                // An empty list gives an empty filter, and the dialog then shows no type list.
                if (settings.Count == 0)
                    return "";

                StringBuilder filter = new StringBuilder();
                for (int i = 0; i < settings.Count; i++)
                {
                    filter.Append(settings[i].Filter);
                    if (i != settings.Count - 1)
                        filter.Append("|");
                }

                return filter.ToString();
            }


            public FileDialogOptions(FileDialogKind fileType)
            {
                kind = fileType;
                // Every FileDialogKind member has a case. A member added without one leaves all
                // four properties null.
                switch (kind)
                {
                    case FileDialogKind.AllFiles:
                        {
                            // An empty title makes the dialog show its standard Open or Save As
                            // caption.
                            OpenFileDialogTitle = "";
                            SaveAsFileDialogTitle = "";
                            Filter = string.Format("All Files|*.*", ResourceStrings.FormMain_AllFiles);
                            DefaultExt = "";
                            break;
                        }
                    case FileDialogKind.CaseFile:
                        {
                            OpenFileDialogTitle = ResourceStrings.OpenFileDialog_LoadCase_Title;
                            SaveAsFileDialogTitle = ResourceStrings.SaveFileDialog_SaveCaseAs_Title;
                            Filter = string.Format("{0} (*.bow;*.xml)|*.bow;*.xml", ResourceStrings.FormMain_CaseFile, LicenseManager2.Instance.GetLicenseName());
                            DefaultExt = ".bow";
                            break;
                        }
                    case FileDialogKind.ImportEntities:
                        {
                            OpenFileDialogTitle = ResourceStrings.OpenFileDialog_ImportEntities_Title;
                            SaveAsFileDialogTitle = ResourceStrings.SaveFileDialog_SaveCaseAs_Title;
                            Filter = string.Format("{0} (*.bow;*.xml)|*.bow;*.xml", ResourceStrings.FormMain_CaseFile, LicenseManager2.Instance.GetLicenseName());
                            DefaultExt = ".bow";
                            break;
                        }
                    case FileDialogKind.VisioDiagram:
                        {
                            OpenFileDialogTitle = "";
                            SaveAsFileDialogTitle = ResourceStrings.FormMain_SaveVisioDiagram;
                            Filter = string.Format("{0} (*.vdx)|*.vdx", ResourceStrings.FormMain_DiagramFile);
                            DefaultExt = ".vdx";
                            break;
                        }
                    case FileDialogKind.WindowLayout:
                        {
                            OpenFileDialogTitle = ResourceStrings.OpenFileDialog_LoadWindowLayout_Title;
                            SaveAsFileDialogTitle = ResourceStrings.FormMain_SaveWindowLayout;
                            Filter = string.Format("{0} (*.xml)|*.xml", ResourceStrings.FormMain_WindowLayoutFile, LicenseManager2.Instance.GetLicenseName());
                            DefaultExt = ".xml";
                            break;
                        }
                    case FileDialogKind.SqlScript:
                        {
                            OpenFileDialogTitle = "";
                            SaveAsFileDialogTitle = ResourceStrings.FormMain_SaveSqlScript;
                            Filter = string.Format("SQL Script (*.sql)|*.sql");
                            DefaultExt = ".sql";
                            break;
                        }
                    case FileDialogKind.Dictionary:
                        {
                            OpenFileDialogTitle = ResourceStrings.OpenFileDialog_LoadDictionary_Title;
                            SaveAsFileDialogTitle = "";
                            Filter = string.Format("{0} (*.xml)|*.xml", ResourceStrings.FormMain_DictionaryFile);
                            DefaultExt = ".xml";
                            break;
                        }
                    case FileDialogKind.BlackBoxInvestigation:
                        {
                            OpenFileDialogTitle = ResourceStrings.FileDialog_LoadTOPSETTordazaBlackBoxInvestigation;
                            SaveAsFileDialogTitle = "";
                            Filter = string.Format("{0} (*.tgb)|*.tgb", ResourceStrings.FormMain_CaseFile);
                            DefaultExt = ".tgb";
                            break;
                        }
                    case FileDialogKind.ScrapbookItems:
                        {
                            OpenFileDialogTitle = ResourceStrings.FileDialog_LoadItems;
                            SaveAsFileDialogTitle = ResourceStrings.FileDialog_SaveScrapBookItems;
                            Filter = string.Format("{0} (*.ski)|*.ski", ResourceStrings.FileDialog_ScrapbookItems);
                            DefaultExt = ".ski";
                            break;
                        }
                    case FileDialogKind.ScrapbookItemsAndCase:
                        {
                            OpenFileDialogTitle = ResourceStrings.FileDialog_LoadItems;
                            SaveAsFileDialogTitle = "";
                            // This filter has several entries. FilterIndex 1 selects "All", while
                            // DefaultExt still adds .ski to a typed name without an extension.
                            Filter = "All (*.*)|*.*" +
                                "|Scrapbook Items (*.ski)|*.ski" +
                                "|Case File (*.bow)|*.bow" +
                                "|Comma Separated Values (*.csv)|*.csv";
                            DefaultExt = ".ski";
                            break;
                        }
                    case FileDialogKind.Image:
                        {
                            OpenFileDialogTitle = "";
                            SaveAsFileDialogTitle = ResourceStrings.FormMain_SaveImage;
                            // With FilterIndex 1 the first entry, JPeg, is preselected, which
                            // matches DefaultExt.
                            Filter = "JPeg (*.jpg)|*.jpg|Png (*.png)|*.png|Bmp (*.bmp)|*.bmp|Emf (*.emf)|*.emf|Svg (*.svg)|*.svg";
                            DefaultExt = ".jpg";
                            break;
                        }
                    case FileDialogKind.Generic:
                        {
                            OpenFileDialogTitle = "";
                            SaveAsFileDialogTitle = "";
                            Filter = "Word File (*.docx)|*.docx";
                            DefaultExt = ".docx";
                            break;
                        }
                    case FileDialogKind.CommaSeparated:
                        {
                            OpenFileDialogTitle = "";
                            SaveAsFileDialogTitle = "";
                            Filter = string.Format("Comma Separated File (*.csv)|*.csv", ResourceStrings.FileDialogs_CommaSeparated);
                            DefaultExt = ".csv";
                            break;
                        }
                    case FileDialogKind.TextFile:
                        {
                            OpenFileDialogTitle = "";
                            SaveAsFileDialogTitle = "";
                            Filter = "Excel files (*.xlsx)|*.xlsx|Comma Separated File (*.csv)|*.csv";
                            DefaultExt = ".xlsx";
                            break;
                        }
                    case FileDialogKind.Miscellaneous:
                        {
                            OpenFileDialogTitle = "";
                            SaveAsFileDialogTitle = "";
                            Filter = "Text files (*.txt)|*.txt";
                            DefaultExt = ".txt";
                            break;
                        }
                    case FileDialogKind.Auxiliary:
                        {
                            OpenFileDialogTitle = "";
                            SaveAsFileDialogTitle = "";
                            Filter = "XML (*.xml)|*.xml";
                            DefaultExt = ".xml";
                            break;
                        }
                }
            }
        }


        /// <summary>
        /// Each member must have a matching case in the FileDialogOptions constructor.
        /// </summary>
        public enum FileDialogKind
        {
            AllFiles,
            CaseFile,
            VisioDiagram,
            WindowLayout,
            Dictionary,
            Image,
            ImportEntities,
            SqlScript,
            BlackBoxInvestigation,
            ScrapbookItems,
            ScrapbookItemsAndCase,
            TextFile,
            CommaSeparated,
            Generic,
            Miscellaneous,
            Auxiliary,
        }
    } // class
} // namespace
