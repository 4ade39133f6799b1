using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// The window's start-up path (menus, layout, DPI resources, the setup run once it is shown)
    /// and the helpers its parts share: the selection, the status text, the save-or-discard prompt
    /// and loading a case file.
    /// </summary>
    public sealed partial class MainForm2
    {
        /// <summary>Menu texts and shortcuts, and the status bar for drag messages.</summary>
        private void InitializeMenus()
        {
            Undo.ShortcutKeys = Keys.Control | Keys.Z;
            Redo.ShortcutKeys = Keys.Control | Keys.Y;
            StatusBarHost.Instance.Label = statusLabel1;
            // With no file open, undo and redo are off and the server buttons hidden.
            UpdateUndoRedoMenus(null, null);
            UpdateServerControls();
            JoinCommands();
        }

        /// <summary>
        /// Brings back the dock layout saved at the last exit; without one, or when it can't be
        /// read, the default arrangement of CreateDockItems stays.
        /// </summary>
        private void RestoreStartupLayout()
        {
            string path = Path.Combine(Config.AppDataFolder, LayoutFileName);
            if (!File.Exists(path)) return;
            isRestoringLayout = true;
            try
            {
                lastLayoutText = File.ReadAllText(path, Encoding.Default);
                // A layout loads only into an empty dock panel.
                foreach (DockablePanel panel in DockItems) panel.DockPanel = null;
                RestoreLayout(lastLayoutText);
            }
            catch (Exception ex)
            {
                ErrorReporter2.Instance.WriteLog(ex);
                foreach (DockablePanel panel in DockItems) panel.DockPanel = null;
                ApplyDockLayout();
            }
            finally
            {
                isRestoringLayout = false;
            }
        }

        /// <summary>Redraws the panel icons and the tool strip and menu images for the new DPI.</summary>
        private void UpdateDpiResources(int oldDpi, int newDpi)
        {
            ApplyIconDpi();
            Tordaza.Windows.Forms.DpiTools.RenderToolStripIcons(mainToolStrip);
            Tordaza.Windows.Forms.DpiTools.RenderToolStripIcons(mainMenu);
            Tordaza.Windows.Forms.DpiTools.RenderContextMenuStripIcons(entityContextMenu, this, oldDpi, newDpi);
        }

        /// <summary>Sizes the tool bar images for the given DPI.</summary>
        private void ApplyDpi(int dpi)
        {
            int size = Tordaza.Windows.Forms.DpiTools.From96Dpi(dpi, 16);
            mainToolStrip.ImageScalingSize = new Size(size, size);
        }

        /// <summary>
        /// Once the window is up: settings, events, the shared context menu, what the licence
        /// takes away, the offline-store drop-down, then the case file named on the command line.
        /// </summary>
        private void OnFormShown(object sender, EventArgs e)
        {
            BindSettings();
            WireEvents();
            AssignContextMenus();
            ApplyLicenseRestrictions();
            SetupDropDownMenu();
            isLoaded = true;
            _dockActivationEnabled = true;
            if (CommandLineArgs != null && CommandLineArgs.Length > 0)
            {
                // Opened as File > Open opens a path (a name that is no local file goes on to OpenFile). Under Mono,
                // Shown comes before the message loop, so what fails here is reported as the loop would report it.
                try
                {
                    OnRecentFileClick(new ToolStripMenuItem { Tag = CommandLineArgs[0] }, e);
                }
                catch (Exception ex)
                {
                    ErrorReporter2.Instance.ReportException(ex);
                }
            }
        }

        /// <summary>Files dragged onto the window can be opened.</summary>
        private void OnFormDragOver(object sender, DragEventArgs e)
        {
            e.Effect = e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.Copy : DragDropEffects.None;
        }

        /// <summary>Opens the first file dropped onto the window.</summary>
        private void OnFormDragDrop(object sender, DragEventArgs e)
        {
            string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
            if (files != null && files.Length > 0)
                OpenFile(files[0]);
        }

        /// <summary>
        /// The edit menu and the entity context menu follow the selection, and delete hazard the shown
        /// hazard's lock, when they open.
        /// </summary>
        private void OnMenuOpening(object sender, EventArgs e)
        {
            UpdateMenuState();
            m_CmdDeleteHazard.Enabled = BowTieDiagramView.Instance.CanEdit && !BowTieDiagramView.Instance.CurrentHazard.IsReadOnly;
            RefreshEditMenuSeparators();
        }

        /// <summary>
        /// The selection of the view that last had the focus, and which view that is (none: an
        /// empty selection).
        /// </summary>
        private void GetSelectionState(out SelectionKind selectionKind, out EntitySelectionContext selectionContext)
        {
            selectionKind = SelectionKind.None;
            selectionContext = null;
            if (dockedControl is IEntitySelector)
                selectionContext = ((IEntitySelector)dockedControl).GetCurrentSelectionContext();
            else if (dockedControl is BaseDiagramForm)
                selectionContext = ((BaseDiagramForm)dockedControl).GetCurrentSelectionContext();

            if (dockedControl == null) { }
            else if (ReferenceEquals(dockedControl, CaseFileTreePanel.Instance)) selectionKind = SelectionKind.First;
            else if (dockedControl is EntityTreePanel) selectionKind = SelectionKind.Second;
            else if (ReferenceEquals(dockedControl, BowTieDiagramView.Instance)) selectionKind = SelectionKind.Third;
            else if (dockedControl is BowTieTreeControl) selectionKind = SelectionKind.Fifth;
            else if (ReferenceEquals(dockedControl, IncidentDiagramEvents.Instance)) selectionKind = SelectionKind.Fourteenth;
            else if (ReferenceEquals(dockedControl, TimelineDiagramControl.Instance)) selectionKind = SelectionKind.Fifteenth;

            if (selectionContext == null) selectionContext = new EntitySelectionContext();
        }

        private void ShowStatusMessage(string text)
        {
            ShowStatusMessage(text, SystemColors.ControlText);
        }

        /// <summary>Shows a message in the status bar, in the given colour.</summary>
        private void ShowStatusMessage(string text, Color color)
        {
            statusLabel1.Text = text ?? "";
            statusLabel1.ForeColor = color;
        }

        /// <summary>
        /// Asks to save or discard the open case file's changes before it is left for the given
        /// reason. True: go on (nothing to save, saved, discarded or continued); false: cancelled
        /// or the save failed.
        /// </summary>
        private bool FileAsk(PromptReason reason, bool showOverlay)
        {
            if (Config.Inst.CurrentFile == null || CommandManager.Inst.Clean) return true;
            using (var prompt = new SaveChangesPromptForm())
            {
                prompt.Reason = reason;
                prompt.ShowDialog(this);
                currentMode = prompt.ActionToPerform;
            }
            switch (currentMode)
            {
                case SaveChangesPromptForm.PromptAction.Save:
                    if (string.IsNullOrEmpty(Config.Inst.CurrentFileName)) return false;
                    try
                    {
                        Config.Inst.CurrentFile.Serialize(Config.Inst.CurrentFileName);
                        return true;
                    }
                    catch (Exception ex)
                    {
                        ErrorReporter2.Instance.ReportException(ex);
                        return false;
                    }
                case SaveChangesPromptForm.PromptAction.Discard:
                case SaveChangesPromptForm.PromptAction.Continue:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Loads a case file from disk and makes it the open one, named first so that a view failing to
        /// follow the new file leaves it with its own name; false when it can't be read. A name that is
        /// no file on disk is left to the other ways of opening (tryOtherFileLoadMechanisms), which say so.
        /// </summary>
        private bool LoadFromPath(string path)
        {
            if (!File.Exists(path)) return false;
            BowTieCaseFile caseFile = LoadCaseFile(path);
            if (caseFile == null) return false;
            Config.Inst.CurrentFileName = path;
            Config.Inst.CurrentFile = caseFile;
            return true;
        }
    }
}
