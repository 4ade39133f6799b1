/*
 * Handles the main form's menu and toolbar commands: most handlers first record a UI analytics
 * event, then pass the work to other form methods or to shared singletons such as Config.Inst,
 * CommandManager.Inst and EntityEditor2.Instance. Commands that would leave the open file call
 * FileAsk first and stop when it returns false. Entity commands start from GetSelectionState,
 * which yields the active SelectionKind and an EntitySelectionContext, and act only for the kinds
 * their switch or if names. Layout commands act on the dockableControl field, cast to
 * BaseDiagramForm.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;


namespace ActionEnumeration
{
    public sealed partial class MainForm2 : Form
    {
        #region Event handlers

        /// <summary>
        /// Reads a second case file chosen by the user and shows it in ImportEntitiesForm;
        /// Config.Inst.CurrentFile is only read here, for its licence, and is not replaced.
        /// </summary>
        private void OnOpenFileClick(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemFileLoad_Click");
            string str = FileDialogHelper.Instance.ShowOpenDialog(this, FileDialogHelper.FileDialogKind.ImportEntities);
            // A null path from the dialog helper ends the command with nothing loaded.
            if (str == null) return;

            BowTieCaseFile newFile;
            // The catch blocks run from the most specific exception to the general one, and each
            // shows its own message and returns, so newFile is always assigned once the code below
            // runs.
            try
            {
                newFile = BowTieCaseFile.Deserialize(str);
            }
            catch (BowTieFileFormatTooNewException)
            {
                // If the file version is too new we should alert the user that they must upgrade
                string message = ReportListViewIds.FormMain_TheSelectedFileCannotBeLoadedBecause +
                    Environment.NewLine + Environment.NewLine +
                    String.Format(ReportListViewIds.FormMain_ItWasWrittenUsingANewerVersionOf0ToBeAbleToLoadTheSelectedFileYouMustUpgrade0, LicenseManager2.Instance.GetLicenseName());
                MessageBox.Show(this, message, ReportListViewIds.FormMain_FileVersionIncompatible, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            catch (FileNotRecognizedException ex)
            {
                // An unrecognized file is logged, and its exception message is shown to the user
                // as it stands.
                ErrorReporter2.Instance.WriteLog(ex);
                string message = ex.Message;
                DialogResult ret = MessageBox.Show(this, message, ReportListViewIds.Error, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            catch (Exception ex)
            {
                string message = ReportListViewIds.FormMain_TheFileCouldNotBeLoaded_1 +
                    Environment.NewLine + Environment.NewLine +
                    String.Format(ReportListViewIds.FormMain_ToSeeTechnicalDetailsAboutTheErrorClickTheShowDetailsButtonIfYouBelieveThisToBeCausedByABugIn0PleaseClickTheSendBugReportButtonToSendABugReport, LicenseManager2.Instance.GetLicenseName());
                string caption = ReportListViewIds.FormMain_ErrorLoadingFile;
                // Any other failure passes the exception itself to ShowReport together with the
                // localized text and caption.
                ErrorReporter2.Instance.ShowReport(ex, message, caption);
                return;
            }

            // The dialog is created before the try so that finally disposes it whether ShowDialog
            // returns or throws; the dialog result is not used.
            ImportEntitiesForm dlog = new ImportEntitiesForm();
            try
            {
                // The file read for the import is allowed what the licence allows the open file.
                newFile.License = Config.Inst.CurrentFile.License;
                // The licence is assigned before the file is handed to the dialog.
                dlog.CaseFile = newFile;
                DialogResult result = dlog.ShowDialog(this);
            }
            finally
            {
                if (dlog != null) dlog.Dispose();
            }
        }

        private void OnAboutClick(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemFileCreateFromTemplate_Click");
            // The using block disposes the About form once its modal loop closes.
            using (AboutForm frm = new AboutForm())
            {
                frm.ShowDialog(this);
            }
        }

        void OnFocusButtonClick(object sender, EventArgs e)
        {
            // When the click comes from focusButton, focus moves to the button's parent strip
            // before the export runs; clicks from any other sender go straight to ExportHtml.
            if (sender == focusButton)
            {
                focusButton.GetCurrentParent().Focus();
            }
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemFileSave_Click");
            ExportHtml();
        }

        private void OnRunPrimaryAction(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemFileSaveAs_Click");
            // Saving to a bowtie file is delegated entirely to SaveToBowtieFile.
            SaveToBowtieFile();
        }

        private void OnValidateClick(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemValidate_Click");
            ValidateCurrentFile();
        }

        /// <summary>
        /// Exit takes two gates: FileAsk with ExitApplication may cancel, then a Yes/No
        /// confirmation whose default button is No; state is saved and the application exits only
        /// when the answer is not No.
        /// </summary>
        void OnExitClick(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemFileExit_Click");
            if (!FileAsk(PromptReason.ExitApplication, false))
                return;

            MessageBoxChk msgBox = new MessageBoxChk();
            msgBox.Caption = ReportListViewIds.FormMain_ConfirmExit;
            msgBox.Text = ReportListViewIds.FormMain_AreYouSureYouWantToExit;
            msgBox.Buttons = MessageBoxButtons.YesNo;
            msgBox.DefaultButton = MessageBoxDefaultButton.Button2;
            msgBox.Icon = MessageBoxIcon.Question;
            msgBox.MessageKey = "AG.BowTie9110.UI.FormMain.FormMain_Closing.AreYouSureYouWantToExit";
            DialogResult result = msgBox.Show(this);
            if (result == DialogResult.No)
            {
                return;
            }
            else
            {
                // SaveApplicationState runs before Application.Exit, so state is written while the
                // form still exists.
                SaveApplicationState();
                Application.Exit();
            }
        }

        /// <summary>
        /// Does nothing when there is no current file or its Server is null or empty; otherwise it
        /// saves locally and refreshes the server controls only while currentMode is Save or
        /// Discard, and any other mode leaves both untouched.
        /// </summary>
        void DisconnectFromServer()
        {
            BowTieCaseFile cf = Config.Inst.CurrentFile;
            if (cf == null)
                return;
            if (string.IsNullOrEmpty(cf.Server))
                return;
            if (currentMode == SaveChangesPromptForm.PromptAction.Save || currentMode == SaveChangesPromptForm.PromptAction.Discard)
            {
                AttemptLocalSave();
                UpdateServerControls();
            }
        }

        private void OnRecentFileClick(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.treeView_AfterSelect");
            // The open-another-file prompt comes first, so declining it leaves the current file
            // and the status bar unchanged.
            if (!FileAsk(PromptReason.OpenAnotherFile, false))
                return;

            // The sender must be a ToolStripMenuItem whose Tag holds the path as a string; a Tag
            // of another type makes the cast throw, and a null Tag ends the command.
            ToolStripMenuItem item = (ToolStripMenuItem)sender;
            string queryString = (string)item.Tag;
            if (queryString == null) return;

            ShowStatusMessage(ReportListViewIds.FormMain_LoadingFile);
            // The previous cursor is kept so that it is restored after either branch.
            Cursor cur = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            // The timer starts just before LoadFromPath, so the success message reports only the
            // load and not the prompt above.
            ElapsedTimer.Start();
            if (LoadFromPath(queryString))
            {
                VerifyNetwork(queryString);
                ShowStatusMessage(string.Format(ReportListViewIds.FormMain_SuccessLoadTimeWas0Seconds, ElapsedTimer.ElapsedText()));
                ShowHomePageControls();
            }
            else
            {
                // The same path is passed to tryOtherFileLoadMechanisms, and the status then still
                // reads load failed.
                tryOtherFileLoadMechanisms(queryString);
                ShowStatusMessage(ReportListViewIds.FormMain_LoadFailed);
            }
            Cursor.Current = cur;
        }

        void ShowSettingsDialog(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemFileAppOptions_Click");
            using (OptionsForm frm = new OptionsForm())
            {
                DialogResult result = frm.ShowDialog(this);
            }
        }

        /// <summary>
        /// Refresh, reload and rebuild share one pattern: a null dockableControl is a no-op, and
        /// any other value is cast to BaseDiagramForm, which throws if it is a different type.
        /// </summary>
        private void RefreshDockableControl(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemRefreshLayout_Click");
            if (dockableControl != null)
                ((BaseDiagramForm)dockableControl).RefreshLayout();
        }

        private void ActivateDockableControl(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemReloadLayout_Click");
            if (dockableControl != null)
                ((BaseDiagramForm)dockableControl).ReloadLayout();
        }

        private void ResetDockableControl(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemRebuildLayout_Click");
            if (dockableControl != null)
                ((BaseDiagramForm)dockableControl).RebuildLayout();
        }

        private void OnUndoClick(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemFileUndo_Click");
            // While the entity editor host is dirty or has unsaved changes, Undo only refreshes
            // its entities and leaves the command history alone; CommandManager.Undo runs only
            // when the editor is clean.
            if (EntityEditorHostControl.Instance.IsDirty || EntityEditorHostControl.Instance.HasUnsavedChanges)
                EntityEditorHostControl.Instance.RefreshEntities();
            else
                CommandManager.Inst.Undo();
        }

        void OnRedoClick(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemFileRedo_Click");
            // Mirrors Undo: pending editor changes are refreshed instead of redoing a command.
            if (EntityEditorHostControl.Instance.IsDirty || EntityEditorHostControl.Instance.HasUnsavedChanges)
                EntityEditorHostControl.Instance.RefreshEntities();
            else
            {
                CommandManager.Inst.Redo();
            }
        }

        private void OnViewModeChanged(object sender, EventArgs e)
        {
            EntitySelectionContext context;
            SelectionKind currentApp;
            GetSelectionState(out currentApp, out context);
            // Only the Third, Fourteenth and Fifteenth kinds have a diagram whose view mode is
            // updated; every other kind is ignored.
            switch (currentApp)
            {
                case SelectionKind.Third:
                    BowTieDiagramView.Instance.UpdateViewMode();
                    break;
                case SelectionKind.Fourteenth:
                    IncidentDiagramEvents.Instance.UpdateViewMode();
                    break;
                case SelectionKind.Fifteenth:
                    TimelineDiagramControl.Instance.UpdateViewMode();
                    break;
            }
        }

        private void OnEditSelectedEntity(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.BowTieUserControl_UnifiedItemInvoked");
            Cursor cur = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            EntitySelectionContext context;
            SelectionKind currentApp;
            GetSelectionState(out currentApp, out context);

            // The editor opens only for the eight kinds listed, and only when an entity is
            // selected; other kinds just restore the cursor.
            switch (currentApp)
            {
                case SelectionKind.First:
                case SelectionKind.Second:
                case SelectionKind.Third:
                case SelectionKind.Fourth:
                case SelectionKind.Fifth:
                case SelectionKind.Seventh:
                case SelectionKind.Fourteenth:
                case SelectionKind.Fifteenth:
                    if (context.SelectedEntity != null)
                    {
                        if (context.IsMultipleSelection)
                        {
                            // With several entities selected, the list from GetValidListForEditing
                            // is edited with no owning collection; the EditLinkedEntities flag
                            // decides which entities that list includes.
                            EntityEditorForm.ShowEditor(this, context.GetValidListForEditing(FeatureFlags.Options.EditLinkedEntities), null);
                        }
                        else
                        {
                            // With one entity selected, its owning collection goes to the editor
                            // along with the entity.
                            EntityEditorForm.ShowEditor(this, context.SelectedEntity.Entity, context.SelectedEntity.EntityCollection);
                        }
                    }
                    break;
            }
            Cursor.Current = cur;
        }

        private void OnShowEntityList(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemShowEntityList_Click");
            EntitySelectionContext context;
            SelectionKind currentApp;
            GetSelectionState(out currentApp, out context);
            List<Entity> entities = GetEditAllList(currentApp, context);
            // The members of the selected entity's group, which the item's label counts, are edited
            // together, as a multiple selection is; a group of one opens nothing.
            if (entities.Count > 1)
                EntityEditorForm.ShowEditor(this, entities, null);
        }

        private void OnShowEntityDiagram(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemShowEntityDiagram_Click");
            EntitySelectionContext context;
            SelectionKind currentApp;
            GetSelectionState(out currentApp, out context);

            // For First, a new entity is added to the selected entity's collection and then shown;
            // for Second it is only added, and any other kind does nothing.
            if (currentApp == SelectionKind.First)
            {
                Entity newEntity = EntityEditor2.Instance.AddNewEntity(context.SelectedEntity.EntityCollection, null);
                if (newEntity != null)
                {
                    Incident incident = newEntity as Incident;
                    // A new Incident that has diagrams is shown through its first diagram: with
                    // two diagrams IncidentDiagrams[0] is shown, while with none the Incident
                    // itself is shown.
                    if (incident != null && incident.IncidentDiagrams.Count > 0)
                        newEntity = incident.IncidentDiagrams[0];
                    AppCore.Instance.ShowEntity(newEntity);
                }
            }
            else if (currentApp == SelectionKind.Second)
            {
                EntityEditor2.Instance.AddNewEntity(context.SelectedEntity.EntityCollection, null);
            }
        }

        private void OnAddAction(object sender, EventArgs e)
        {
            Analytics.Instance.TrackEvent("UI", "FormMain.menuItemAddAction_Click");
            EntitySelectionContext context;
            SelectionKind currentApp;
            Instance.GetSelectionState(out currentApp, out context);
            // Each guard returns silently: there must be a context, exactly one selected entity,
            // that entity must not already be an Action, and it must be a GraphableEntity.
            if (context == null)
                return;
            if (!context.IsSingleSelection)
                return;
            if (context.SelectedEntity.Entity is Tordaza.BowTieXP.Data.Action)
                return;
            GraphableEntity graphable = context.SelectedEntity.Entity as GraphableEntity;
            if (graphable == null)
                return;

            // The new action goes into the selected entity's Actions collection, and a null result
            // means nothing was added.
            Entity newAction = EntityEditor2.Instance.AddNewEntity(graphable.Actions, null);
            if (newAction != null && Config.Inst.AutoScrollDiagramToShowNewItems)
            {
                // The new action is selected in the diagram only when
                // AutoScrollDiagramToShowNewItems is on and the view is Third or Fourteenth.
                if (currentApp == SelectionKind.Third)
                    BowTieDiagramView.Instance.SelectEntity(newAction);
                else if (currentApp == SelectionKind.Fourteenth)
                    IncidentDiagramEvents.Instance.SelectEntity(newAction);
            }
        }

        #endregion
    }
}
