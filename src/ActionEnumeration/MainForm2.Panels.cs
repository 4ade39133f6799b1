/*
 * Keeps the main form's panel captions, command states and focus tracking in step with the
 * diagrams, entity lists and docked panels. Each diagram handler recomputes the add and delete
 * commands from the three diagram singletons, then sets its panel caption, cut to 40 characters.
 * Dock activation first syncs panel open states and then passes the active panel's content to
 * SetActiveDockable. SetActiveDockable records the focused dockable and the last used diagram,
 * then calls UpdateEditingState, which suspends or resumes BowTie editing. Selection requests go
 * to the case file tree, a popup editor or an overview report, and case files load through
 * LoadCaseFile, which returns null after reporting a failure.
 */
using System;
using System.Data;
using System.Drawing;
using System.Diagnostics;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;

using Tordaza.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Reporting;


namespace ActionEnumeration
{
    public sealed partial class MainForm2 : Form
	{
        /// <summary>
        /// Sets the details panel caption for the entity list now shown: a container owner gives a
        /// caption with just the plural item type, any other owner adds its own type description,
        /// and a null event, list or owner gives the "none" caption.
        /// </summary>
        private void UpdateListViewStatus(object sender, EntityTreePanel.EntityListEventArgs e)
        {
            // The handler returns without effect while detailsPanel is null.
            if (detailsPanel == null)
                return;

            if (e != null && e.entityList != null && e.entityList.Owner != null)
            {
                BowTieCaseFile owningCaseFile = e.entityList.Owner.OwningBowTieCaseFile;
                if (e.entityList.Owner is ContainerEntity)
                {
                    detailsPanel.Text = string.Format (ReportListViewIds.FormMain_Listview0, owningCaseFile.GetPluralTypeDescription(e.entityList.ItemType));
                }
                else
                {
                    detailsPanel.Text = string.Format (ReportListViewIds.FormMain_Listview0On1, owningCaseFile.GetPluralTypeDescription(e.entityList.ItemType),
                                    e.entityList.Owner.GetTypeDescription());
                }
            }
            else
            {
                detailsPanel.Text = ReportListViewIds.FormMain_ListviewNone;
            }
   
        }
        #region Diagram panels

        #region BowTie

        private void UpdateDiagramState(object sender, BowTieDiagramView.BowTieChangedEventArgs e)
        {
            // Publishes the hazard shown in the diagram to the shared Config; a null event clears
            // it.
            Config.Inst.CurrentHazardInDiagram = null == e ? null : e.Hazard;

            bool canEditBowTie = BowTieDiagramView.Instance.CanEdit;
            bool hasIncidentDiagram = IncidentDiagramEvents.Instance.HasDiagram;
            // Adding is allowed when the BowTie can be edited or an incident diagram exists;
            // unlike the Bscat and timeline handlers, timeline content is not counted here.
            m_CmdAddHazard.Enabled = canEditBowTie | hasIncidentDiagram;
            // The && means CurrentHazard is read only when the BowTie is editable; a read-only
            // hazard disables delete.
            m_CmdDeleteHazard.Enabled = (canEditBowTie && !BowTieDiagramView.Instance.CurrentHazard.IsReadOnly);

            if (e == null || e.Hazard == null)
            {
                hazardView.Text = ReportListViewIds.FormMain_Diagram;
            }
            else
            {
                // The em dash separates the panel name from the hazard text.
                string text = ReportListViewIds.FormMain_Diagram + " \u2014 " + e.Hazard.Text;
                // Same cut as TruncateTitle with 40: a 52-character caption keeps its first 37
                // characters plus "..." for exactly 40.
                if (text.Length > 40)
                {
                    text = text.Substring(0,37);
                    text += "...";
                }
                hazardView.Text = text;
            }
        }

        #endregion

        #region Bscat diagram

        private void UpdateBscatMenuState(object sender, IncidentDiagramEvents.IncidentDiagramEventArgs e)
        {
            bool canEditBowTie = BowTieDiagramView.Instance.CanEdit;
            bool hasIncidentDiagram = IncidentDiagramEvents.Instance.HasDiagram;
            bool hasTimeline = TimelineDiagramControl.Instance.HasContent;
            // This computation matches UpdateTimelineMenuState exactly, so the command state is
            // the same whichever of the two handlers ran last.
            m_CmdAddHazard.Enabled = canEditBowTie | hasIncidentDiagram | hasTimeline;
            // Short-circuiting means each Diagram is read only when its HasDiagram or HasContent
            // check is true; delete needs at least one present diagram that is not read-only.
            m_CmdDeleteDiagramItem.Enabled = (hasIncidentDiagram && !IncidentDiagramEvents.Instance.Diagram.IsReadOnly)
                || (hasTimeline && !TimelineDiagramControl.Instance.Diagram.IsReadOnly);

            // With no diagram the caption is just the panel name.
            if (e == null || e.Diagram == null)
            {
                diagramView.Text = ReportListViewIds.BscatDiagram;
            }
            else
            {
                string text = TruncateTitle(ReportListViewIds.BscatDiagram 
                    + " \u2014 " 
                    + e.Diagram.Text, 40);
                diagramView.Text = text;
            }
        }
        #endregion

        #region Timeline

        private void UpdateTimelineMenuState(object sender, TimelineDiagramControl.DiagramChangedEventArgs e)
        {
            bool canEditBowTie = BowTieDiagramView.Instance.CanEdit;
            bool hasIncidentDiagram = IncidentDiagramEvents.Instance.HasDiagram;
            bool hasTimeline = TimelineDiagramControl.Instance.HasContent;
            m_CmdAddHazard.Enabled = canEditBowTie | hasIncidentDiagram | hasTimeline;
            m_CmdDeleteDiagramItem.Enabled = (hasIncidentDiagram && !IncidentDiagramEvents.Instance.Diagram.IsReadOnly)
                || (hasTimeline && !TimelineDiagramControl.Instance.Diagram.IsReadOnly);

            if (e == null || e.Diagram == null)
            {
                // With no timeline diagram the caption is just the panel name.
                timelineView.Text = ReportListViewIds.FormMain_IncidentTimeline;
            }
            else
            {
                string text = TruncateTitle(ReportListViewIds.FormMain_IncidentTimeline
                    + " \u2014 "
                    + e.Diagram.Text, 40);
                timelineView.Text = text;
            }
        }

        #endregion

        /// <summary>
        /// Returns the text unchanged up to maxLength characters; longer text is cut to maxLength -
        /// 3 characters plus "...", so the result is exactly maxLength long, e.g. 45 characters
        /// with 40 gives 37 + 3.
        /// </summary>
        private string TruncateTitle(string panelText, int maxLength)
        {
            if (panelText.Length > maxLength)
            {
                return panelText.Substring(0, maxLength - 3) + "...";
            }
            return panelText;
        }

        #endregion

        /// <summary>
        /// Ignores an empty selection and a single selection with a null entity; this check must
        /// come before e.Entity is dereferenced below.
        /// </summary>
        private void OnRequestGoToDefinition(object sender, RequestGoToDefinitionEventArgs e)
        {
            if (e.Entities.Count == 0)
                return;

            if (e.IsSingleSelection && e.Entity == null)
                return;

			if (e.IsSingleSelection)
            {
                // The exact type check means only SoobValue itself, not a subclass, opens the
                // value editor, and not when the request comes from BowTieTreeControl; every other
                // single entity is focused in the case file tree.
                if (e.Entity.GetType().Equals(typeof(SoobValue)) && !ReferenceEquals(sender, BowTieTreeControl.Instance))
                    OnSoobValueEditRequest((SoobValue)e.Entity);
                else
                    CaseFileTreePanel.Instance.GoToInDocumentFocusInEntityList(e.Entity, true);
            }
            else
            {
                // Multiple selections are focused together in the case file tree.
                CaseFileTreePanel.Instance.GoToInDocumentFocusInEntityList(e.Entities, true);
            }
        }

        private void OnRequestOverviewReport(object sender, RequestOverviewReportEventArgs e)
        {
            if (e.Entities.Count == 0)
                return;

            if (e.IsSingleSelection && e.Entity == null)
                return;

            // Mixed entity types end the request silently, before any tracking or cursor change.
            if (!Entity.AreOfSameEntityType(e.Entities))
                return;

            Analytics.Instance.TrackEvent(StringTable.GetResourceString(36363), StringTable.GetResourceString(36394));

			// The wait cursor stays while the report is built and shown; the saved cursor is put
			// back afterwards.
			Cursor oldCursor = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

            // The report title is the untitled text when there is no current file name, otherwise
            // the bare file name, e.g. "plant.btf" gives "plant".
            string name = null == Config.Inst.CurrentFileName
                ? ReportListViewIds.FormMain_Untitled
                : Path.GetFileNameWithoutExtension(Config.Inst.CurrentFileName);

			// The resolver container lives only for the report call and is disposed when it
			// returns.
			using (LinkResolverContainer resolverContainer = new LinkResolverContainer (this))
			{
                BowTieReportSectionBase.CreateAndShowReport(Config.Inst.CurrentFile, name, e.Entities, resolverContainer);
            }

			Cursor.Current = oldCursor;
        }

        /// <summary>
        /// Opens the popup editor for a selection: null or empty lists do nothing, and more than
        /// one entity is accepted only when the ModeEditBypassPopupEditControl option is on.
        /// </summary>
        private void EditInPopupEditor(List<Entity> entities)
        {
            if (entities == null)
                return;

            if (entities.Count == 0)
                return;

            // Disallow multiple selction when popup edit control was not explicitly requested
            if (!FeatureFlags.Options.ModeEditBypassPopupEditControl && entities.Count > 1)
                return;

            IBowTieList parentList;

            // A selection mixing entity types shows an OK message box and opens no editor.
            if (!Entity.AreOfSameEntityType(entities))
            {
                MessageBoxChk mb = new MessageBoxChk ();
                mb.Caption = ReportListViewIds.FormMain_EditInPopupEditor;
                mb.Text = ReportListViewIds.FormMain_YourSelectionCanNotBeEditedInThePopupEditorBecauseThe;
                mb.Buttons = MessageBoxButtons.OK;
                mb.DefaultButton = MessageBoxDefaultButton.Button1;
                mb.Icon = MessageBoxIcon.Asterisk;
                mb.MessageKey = "ErrorDifferentEntityTypesMsg";
                mb.Show(this);
                return;
            }

            parentList = null;

            // The parent collection is passed only for a single entity; a multiple selection gets
            // a null parent list.
            if (entities.Count == 1)
                parentList = entities[0].ParentCollection;

            EntityEditorForm.ShowEditor(this, entities, parentList);
        }

        private void OnDockableActivated(object sender, EventArgs e)
        {
            // Activations that arrive while _dockActivationEnabled is false are ignored.
            // SyncDockableOpenStates clears it on purpose while it hides panels.
            if (!_dockActivationEnabled)
            {
                return;
            }
            else if (this.Handle != IntPtr.Zero)
            {
                // Open states are synced before the active panel is read, so empty panels are
                // already hidden.
                SyncDockableOpenStates();

                DockablePanel activePanel = dockPanel.ActiveContent as DockablePanel;
                Control ctrlFocused = null;
                if (activePanel != null)
                {
                    // When the active content is not a DockablePanel, ctrlFocused stays null and
                    // SetActiveDockable blurs the dock windows.
                    ctrlFocused = activePanel.Content;
                }
                SetActiveDockable(ctrlFocused);
            }
        }

        /// <summary>
        /// Hides every dock panel that has no content, then sets IsOpen on each control in
        /// panelList from whether its parent DockablePanel is shown; a control with no
        /// DockablePanel parent is marked closed.
        /// </summary>
        private void SyncDockableOpenStates()
        {
            if (this.Handle == IntPtr.Zero)
                return;

            bool savedActivationEnabled = _dockActivationEnabled;
            // Activation is switched off while panels are hidden, so activations raised by
            // HideContent are ignored by OnDockableActivated.
            _dockActivationEnabled = false;

            foreach (DockablePanel dockContent in DockItems)
            {
                if (dockContent.Content == null) dockContent.HideContent();
            }
            // The saved value is restored rather than true, so a caller that had activation off
            // keeps it off.
            _dockActivationEnabled = savedActivationEnabled;

            foreach (IBowTieDockableControl dockContent in panelList)
            {
                bool isOpen = false;
                DockablePanel ownerPanel = ((Control) dockContent).Parent as DockablePanel;
                if (ownerPanel != null)
				{
					isOpen = ownerPanel.IsShown;
				}

                dockContent.IsOpen = isOpen;
            }
        }

        /// <summary>
        /// Makes a control the focused dockable unless m_bIgnoreFocusCall is set; activeControl is
        /// cleared on each call that passes that check.
        /// </summary>
        private void SetActiveDockable(Control control)
        {
            if (m_bIgnoreFocusCall)
                return;

            activeControl = null;

            // A null control blurs the dock windows only once, while a dockable is still recorded.
            if (control == null)
            {
                // cause dock windows to blur
                if (dockedControl != null)
                {
                    dockedControl = null;
                    this.BlurDockWindows();
                }
            }
            else if (typeof(IBowTieDockableControl).IsAssignableFrom(control.GetType()))
            {
                IBowTieDockableControl dockable = (IBowTieDockableControl)control;
                // Choosing the dockable that is already focused does nothing more, so tracking and
                // selection updates run only on a real change.
                if (!ReferenceEquals(dockedControl, dockable))
                {
                    dockedControl = dockable;

                    string name = ((Control) dockedControl).Name;
                    Analytics.Instance.TrackEvent("SetFocusedControl", string.Format("Name({0})", name));

                    // Diagram forms also become dockableControl, and the three diagram singletons
                    // each record their kind as the file's last used diagram when a file is open.
                    if (dockedControl is BaseDiagramForm)
                    {
                        dockableControl = dockedControl;
                        if (Config.Inst.CurrentFile != null)
                        {
                            if (ReferenceEquals(dockableControl, BowTieDiagramView.Instance))
                                Config.Inst.CurrentFile.LastUsedDiagram = BowTieCaseFile.Diagrams.BowTie;
                            else if (ReferenceEquals(dockableControl, IncidentDiagramEvents.Instance))
                                Config.Inst.CurrentFile.LastUsedDiagram = BowTieCaseFile.Diagrams.Bscat;
                            else if (ReferenceEquals(dockableControl, TimelineDiagramControl.Instance))
                                Config.Inst.CurrentFile.LastUsedDiagram = BowTieCaseFile.Diagrams.Timeline;
                        }
                    }
                    // The diagram selection panel records the Incident diagram as last used.
                    if (dockedControl is DiagramSelectionPanel)
                    {
                        if (Config.Inst.CurrentFile != null)
                            Config.Inst.CurrentFile.LastUsedDiagram = BowTieCaseFile.Diagrams.Incident;
                    }
                    // The case file tree holds entity list selection changes, marks that it
                    // regained focus and refreshes the menus; any other dockable is told its
                    // selection changed.
                    if (ReferenceEquals(dockedControl, CaseFileTreePanel.Instance))
                    {
                        m_bHoldEntityListSelectionChanged = true;
                        CaseFileTreePanel.Instance.RegainedFocus = true;
                        this.UpdateMenuState();
                    }
                    else
                    {
                        dockedControl.OnSelectionChanged();
                    }
                    // Editing state is rechecked after every focus change.
                    UpdateEditingState();
                }
            }
        }

        /// <summary>
        /// Suspends BowTie editing on every call while the diagram is not editable; ResumeEditing
        /// runs only once after a suspension, because m_editingSuspended is cleared after it.
        /// </summary>
        private void UpdateEditingState()
        {
            if (!IsDiagramEditable())
            {
                m_editingSuspended = false;
                BowTieDiagramView.Instance.SuspendEditing();
                m_editingSuspended = true;
            }
            else
            {
                if (m_editingSuspended)
                {
                    BowTieDiagramView.Instance.ResumeEditing();
                    m_editingSuspended = false;
                }
            }
        }

        /// <summary>
        /// The diagram counts as editable only when the BowTie view is visible and the hazard panel
        /// is shown.
        /// </summary>
        private bool IsDiagramEditable()
        {
            if (!BowTieDiagramView.Instance.Visible)
                return false;
            if (!hazardView.IsShown)
                return false;
            return (true);
        }

        /// <summary>
        /// A cancelled dialog (null or empty path) leaves the event arguments unchanged; after a
        /// failed load the path is still set but BowTieCaseFile is null.
        /// </summary>
        private void OpenCaseFile(object sender, CaseDiffDialog.CaseFileSelectedEventArgs e)
        {
            string riskAnalysisPath = FileDialogHelper.Instance.ShowOpenDialog(this, FileDialogHelper.FileDialogKind.CaseFile);
            if (string.IsNullOrEmpty(riskAnalysisPath)) return;
            BowTieCaseFile newFile = LoadCaseFile(riskAnalysisPath);
            e.FilePath = riskAnalysisPath;
            e.BowTieCaseFile = newFile;
        }


        #region LoadCaseFile()

        /// <summary>
        /// Shows the wait cursor and returns the deserialized file; each failure is reported by
        /// kind, the cursor is restored and null is returned.
        /// </summary>
        private BowTieCaseFile LoadCaseFile(string fileToLoad)
        {
            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                return BowTieCaseFile.Deserialize(fileToLoad);
            }
            catch (Tordaza.BowTieXP.Data.BowTieFileFormatTooNewException)
            {
                string message = ReportListViewIds.FormMain_CanNotLoadFile + " \u201c" + fileToLoad + "\u201d. "
                    + string.Format(ReportListViewIds.FormMain_ItWasWrittenUsingANewerVersionOf0ToBeAbleToLoadTheSelectedFileYouMustUpgrade0, 
                    LicenseManager2.Instance.GetLicenseName());
                MessageBox.Show(this, message, ReportListViewIds.FormMain_FileVersionIncompatible, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Tordaza.BowTieXP.Data.FileNotRecognizedException ex)
            {
                ErrorReporter2.Instance.WriteLog(ex);
                string message = ex.Message;
                DialogResult dr = MessageBox.Show(this, message, ReportListViewIds.FormMain_ErrorLoadingFile, 
                    MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (Exception ex)
            {
                string message = ReportListViewIds.FormMain_CanNotLoadFile + " \u201c" + fileToLoad + "\u201d. "
                    + string.Format(ReportListViewIds.FormMain_ToSeeTechnicalDetailsAboutTheErrorClickTheShowDetailsButtonIfYouBelieveThisToBeCausedByABugIn0PleaseClickTheSendBugReportButtonToSendABugReport,
                    LicenseManager2.Instance.GetLicenseName());
                string title = ReportListViewIds.FormMain_ErrorLoadingFile;
                ErrorReporter2.Instance.ShowReport(ex, message, title);
            }
            Cursor.Current = oldCursor;
            return null;
        }

        #endregion

		#region OnEntitySelected

		/// <summary>
		/// The sender is the selected entity itself; any other sender is ignored.
		/// </summary>
		private void OnEntitySelected(object sender, System.EventArgs e)
		{
			Entity entity = sender as Entity;

			if (null == entity)
				return ;

            CaseFileTreePanel.Instance.GoToInDocumentFocusInEntityList(entity);

            // IsSubclassOf means only types derived from GraphableEntity, not GraphableEntity
            // itself, bring up the active diagram.
            if (entity.GetType().IsSubclassOf(typeof(GraphableEntity)))
                ShowActiveDiagram(null, null);
        }
		#endregion

        private void OnFocusDiagramRequested(object sender, System.EventArgs e)
		{
            // Selects the diagram host, then shows and activates the relationship model panel.
            DiagramHost.Instance.Select();
            relationshipModelPanel.ShowPanel(false);
            relationshipModelPanel.ActivatePanel();
		}

        /// <summary>
        /// Embeds a scrolling list in the offline store button's drop-down and wires its item
        /// clicks and opening; each call adds another host and more handlers.
        /// </summary>
        private void SetupDropDownMenu()
        {
            entityTree = new ScrollHost(this);
            ControlTools.CompactDropDownMenu(offlineStoreButton, false);
            offlineStoreButton.DropDownItems.Add((ToolStripItem)entityTree.Host);
            entityTree.Cdd.ItemClicked += HandleOfflineStoreItemClick;
            offlineStoreButton.DropDown.Opening += new CancelEventHandler(OnDropDownOpening);
        }

        private void OnDropDownOpening(object sender, CancelEventArgs e)
        {
            // Opening is cancelled when the list has no items, so an empty drop-down never
            // appears; otherwise the items are refreshed before it shows.
            if (entityTree.ItemCount > 0)
                entityTree.RefreshItems();
            else
                e.Cancel = true;
        }
    }
}
