using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;
using Xunit;
using static ActionEnumeration.Tests.StartTests;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// xUnit runs tests in one collection one after another; these tests all drive the same main
    /// window and its singletons.
    /// </summary>
    [Collection("Windows")]
    public class NavigationWindowTests
    {
        /// <summary>A file dialog gets the path typed into its file name box, then its Open or Save button.</summary>
        private static void Choose(Form fileDialog, string path)
        {
            List<Control> controls = fileDialog.Controls.Cast<Control>().ToList();
            // The file name box is the ComboBox of exactly that type whose text is not a "*."
            // filter pattern. Single throws if the dialog has none or several.
            controls.OfType<ComboBox>().Single(box => box.GetType() == typeof(ComboBox) && !box.Text.Contains("*.")).Text = path;
            // Matched by caption, so a dialog with other captions makes Single throw.
            controls.OfType<Button>().Single(button => button.Text == "Open" || button.Text == "Save").PerformClick();
        }

        /// <summary>
        /// The open dialogs start in the folder the case files were last opened from; here the temporary folder (the
        /// desktop they start in otherwise is missing here, and Mono's dialog would first say so).
        /// </summary>
        private static void OpenedLastFromTheTemporaryFolder()
        {
            // A private instance field set by reflection. If it is renamed, GetField returns null
            // and SetValue throws.
            typeof(FileDialogHelper).GetField("lastDirectory", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(FileDialogHelper.Instance, Path.GetTempPath());
        }

        private static T Get<T>(object owner, string field)
        {
            // Throws if the field is missing, or if its value is not a T.
            return (T)owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static ToolStripMenuItem FileItem(string text)
        {
            // The text includes the ampersand mnemonic marker, as in "Save &as...".
            return Field<ToolStripMenuItem>("fileMenu").DropDownItems.OfType<ToolStripMenuItem>().Single(item => item.Text == text);
        }

        private static string SavedFileWithAHazard(string hazardName)
        {
            Window();
            // One group, "Machines", with one hazard, written under a fresh name in the temporary
            // folder. The caller deletes the file.
            BowTieCaseFile file = new BowTieCaseFile();
            BowTieGroup group = new BowTieGroup(file) { Name = "Machines" };
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            group.Hazards.Add(new Hazard(file) { Name = hazardName });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bow");
            file.Serialize(path);
            return path;
        }

        [Fact]
        public void OpenAndSaveAsAskForACaseFileAndTheFileKeepsItsOwnNameAndTitle()
        {
            string path = SavedFileWithAHazard("Rotating machinery");
            string copy = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bow");
            CommandManager.Inst.Clean = true;
            string openTitle = null, saveTitle = null;
            OpenedLastFromTheTemporaryFolder();
            try
            {
                // Making the file current fails at its end (see MakeCurrent); the name comes first all the same.
                Record.Exception(() => Answering(() => FileCommand(Keys.Control | Keys.O).PerformClick(), dialog => { openTitle = dialog.Text; Choose(dialog, path); }));
                // Record.Exception swallows that failure, so these asserts check the state reached
                // before it.
                Assert.Equal(path, Config.Inst.CurrentFileName);
                Assert.Equal("Rotating machinery", Config.Inst.CurrentFile.BowTieGroupContainer.BowTieGroups.Single().Hazards.Single().Name);
                // The window title begins with the file's own name followed by " - ".
                Assert.StartsWith(Path.GetFileName(path) + " - ", Window().Text);

                Answering(() => FileItem("Save &as...").PerformClick(), dialog => { saveTitle = dialog.Text; Choose(dialog, copy); });
                Assert.Equal(copy, Config.Inst.CurrentFileName);
                Assert.Equal("Rotating machinery", BowTieCaseFile.Deserialize(copy).BowTieGroupContainer.BowTieGroups.Single().Hazards.Single().Name);
                Assert.StartsWith(Path.GetFileName(copy) + " - ", Window().Text);
                // The titles captured in the callbacks show that the case-file dialogs were the
                // ones used, not other file dialogs.
                Assert.Equal(new[] { ResourceStrings.OpenFileDialog_LoadCase_Title, ResourceStrings.SaveFileDialog_SaveCaseAs_Title }, new[] { openTitle, saveTitle });
            }
            finally
            {
                // File.Delete does not throw for a file that does not exist, so this cleanup holds
                // even if Save As never wrote the copy.
                File.Delete(path);
                File.Delete(copy);
            }
        }

        [Fact]
        public void OpeningAFileFillsTheBowTieViewsFillOutListAndAChangedAnswerRefreshesTheSurveyResults()
        {
            Window();
            BowTieCaseFile saved = new BowTieCaseFile();
            Audit audit = new Audit(saved) { Name = "Site audit" };
            saved.Audits.Audits.Add(audit);
            Questionnaire questionnaire = ReportTests.AddQuestionnaire(audit, "Is the flange inspected");
            // The answer values are separated by newlines: "Yes" and "No".
            questionnaire.Questions[0].OrdinalAnswerValuesList = "Yes\nNo";
            foreach (string month in new[] { "March", "April" }) questionnaire.FillOuts.Add(new FillOut(saved) { Description = month });
            questionnaire.FillOuts[0].Answers.Add(new QuestionAnswer(saved) { Question = questionnaire.Questions[0], AnswerValue = "Yes" });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bow");
            saved.Serialize(path);
            OpenedLastFromTheTemporaryFolder();
            try
            {
                // The open fails at its end as in the first test. The file is deleted afterwards,
                // and the asserts use the loaded file.
                Record.Exception(() => Answering(() => FileCommand(Keys.Control | Keys.O).PerformClick(), dialog => Choose(dialog, path)));
            }
            finally
            {
                File.Delete(path);
            }

            // Both fill-outs are listed, and checked, so the survey filter holds them.
            var list = Get<TreeSelectorControl>(BowTieDiagramView.Instance, "fillOutTree");
            // Sorted, because the order of the tree is not what is being checked.
            Assert.Equal(new[] { "April", "March" }, list.GetCheckedNodesOfType<FillOut>().Select(fillOut => fillOut.Description).OrderBy(name => name));
            // An answer edited as the editors edit: the case file's change event refreshes the survey results.
            int refreshed = 0;
            FilterRegistry.Instance.AuditFilter.Changed += (sender, e) => refreshed++;
            // Taken from the file that was opened, not from the object that was serialized.
            QuestionAnswer answer = Config.Inst.CurrentFile.Audits.Audits[0].Questionnaires[0].FillOuts.Single(fillOut => fillOut.Answers.Count == 1).Answers[0];
            answer.BeginEdit();
            answer.AnswerValue = "No";
            answer.EndEdit();
            // Exactly one refresh for the edit made between BeginEdit and EndEdit.
            Assert.Equal(1, refreshed);
        }

        [Fact]
        public void ImportOfAGroupWithItsHazardBringsTheHazardOnce()
        {
            Hazard current = OpenFileWithAHazard();
            BowTieCaseFile file = current.OwningBowTieCaseFile;
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            string path = SavedFileWithAHazard("Rotating machinery");
            string title = null;
            OpenedLastFromTheTemporaryFolder();
            try
            {
                // The callback runs for each dialog: first the file dialog, which gets the path,
                // then the import form.
                Answering(() => FileItem("&Import from case file...").PerformClick(), dialog =>
                {
                    var import = dialog as ImportEntitiesForm;
                    if (import == null)
                    {
                        title = dialog.Text;
                        Choose(dialog, path);
                        return;
                    }
                    // The group is checked with its hazard from its context menu, then imported and the dialog closed.
                    var list = Get<ClvListView>(import, "entityListView");
                    // The list is a tree, so it is flattened. Contains is used because the item
                    // text may hold more than the name.
                    ClvItem item = Flatten(list.Items).Single(i => i.Text.Contains("Machines"));
                    item.Selected = true;
                    Get<ToolStripMenuItem>(import, "menuCheckItemAndChildren").PerformClick();
                    Get<Button>(import, "buttonImport").PerformClick();
                    // The second click ends the dialog. The final assert shows the hazard still
                    // arrives only once.
                    Get<Button>(import, "buttonImport").PerformClick();
                });
            }
            finally
            {
                File.Delete(path);
            }

            Assert.Equal(ResourceStrings.OpenFileDialog_ImportEntities_Title, title);
            List<Hazard> hazards = file.BowTieGroupContainer.BowTieGroups.SelectMany(group => group.Hazards).ToList();
            // "Gas under pressure" is the hazard already open; the imported one must appear
            // exactly once beside it.
            Assert.Equal(new[] { "Gas under pressure", "Rotating machinery" }, hazards.Select(hazard => hazard.Name).OrderBy(name => name));
        }

        [Fact]
        public void OpeningAMissingRecentFileGivesOneMessageNamingItAndTheLoadFails()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".bow");
            CommandManager.Inst.Clean = true;
            // The path is never written, so the recent-file entry points at a missing file.
            Call("AddToRecentFiles", path);
            ToolStripItem recent = Field<ToolStripMenuItem>("fileMenu").DropDownItems.Cast<ToolStripItem>().Single(item => path.Equals(item.Tag));
            var shown = new List<string>();
            Answering(() => recent.PerformClick(), dialog =>
            {
                // A message box keeps its text in the private msgbox_text field; other dialogs
                // fall back to their title.
                FieldInfo text = dialog.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance);
                shown.Add(dialog.GetType().Name + ": " + (text == null ? dialog.Text : text.GetValue(dialog)));
                dialog.Close();
            });

            // Exactly one dialog is shown, and it is the message box naming the path.
            Assert.Equal(new[] { "MessageBoxForm: " + string.Format(ReportListViewIds.FormMain_TheFile0CouldNotBeLoadedBecause, path) }, shown);
            Assert.Equal(ReportListViewIds.FormMain_LoadFailed, Field<ToolStripStatusLabel>("statusLabel1").Text);
        }

        [Fact]
        public void BackAndForwardWithTheMouseButtonsNameTheNextEntityInTheirToolTips()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            Hazard[] shown = { new Hazard(file) { Name = "Gas under pressure" }, new Hazard(file) { Name = "Working at height" }, new Hazard(file) { Name = "Rotating machinery" } };
            MainForm2 window = Window();
            // The history runs from "Gas under pressure" to "Rotating machinery", which is the
            // current entity.
            foreach (Hazard hazard in shown) AppCore.Instance.ShowEntity(hazard);
            try
            {
                // The mouse's back button (1) twice, then its forward button (2): each updates the buttons' tool tips.
                const int xButtonUp = 0x20C;
                window.HandleXButtonMessage(xButtonUp, (IntPtr)(1 << 16), IntPtr.Zero);
                window.HandleXButtonMessage(xButtonUp, (IntPtr)(1 << 16), IntPtr.Zero);
                Assert.Equal(string.Format(ReportListViewIds.FormMain_buttonTreeSelectionF_ForwardTo0Alt2, shown[1]), Field<ToolStripSplitButton>("forwardButton").ToolTipText);
                window.HandleXButtonMessage(xButtonUp, (IntPtr)(2 << 16), IntPtr.Zero);
                Assert.Equal(string.Format(ReportListViewIds.FormMain_buttonSelectionB_BackTo0Alt1, shown[0]), Field<ToolStripSplitButton>("backButton").ToolTipText);
            }
            finally
            {
                // Cleared so that later tests in the collection start with no history.
                ClearHistory();
            }
        }

        [Fact]
        public void DeleteDiagramDeletesTheIncidentDiagramShownAndIsOffWithoutOne()
        {
            BowTieCaseFile file = OpenFileWithAHazard().OwningBowTieCaseFile;
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.IncidentXP | BowTieCaseFile.LicenseEnum.Bscat;
            Incident incident = new Incident(file) { Description = "Leak at flange" };
            file.Incidents.Incidents.Add(incident);
            IncidentDiagram diagram = new IncidentDiagram(file) { Name = "Analysis", MethodologyType = IncidentDiagram.MethodologyTypes.Bscat };
            incident.IncidentDiagrams.Add(diagram);
            var deleteDiagram = Field<ToolStripMenuItem>("m_CmdDeleteDiagramItem");
            try
            {
                // The view shows the diagram and tells the window, as its DiagramChanged event does.
                IncidentDiagramEvents.Instance.Diagram = diagram;
                // The private handler is called directly, with the arguments the event would pass.
                Handle("UpdateBscatMenuState", IncidentDiagramEvents.Instance, new IncidentDiagramEvents.IncidentDiagramEventArgs(diagram));
                deleteDiagram.PerformClick();

                Assert.Empty(incident.IncidentDiagrams);
                // Neither an incident diagram nor a timeline is open.
                IncidentDiagramEvents.Instance.Diagram = null;
                TimelineDiagramControl.Instance.Diagram = null;
                // With nothing open there is no diagram to delete, so the item must be disabled.
                Handle("UpdateBscatMenuState", IncidentDiagramEvents.Instance, new IncidentDiagramEvents.IncidentDiagramEventArgs(null));
                Assert.False(deleteDiagram.Enabled);
            }
            finally
            {
                // The singleton is reset even if an assert fails.
                IncidentDiagramEvents.Instance.Diagram = null;
            }
        }

        [Fact]
        public void DeleteHazardDeletesTheShownHazardOnceItIsUnlockedAgain()
        {
            Hazard hazard = OpenFileWithAHazard();
            hazard.OwningBowTieCaseFile.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            BowTieGroup group = (BowTieGroup)hazard.Parent;
            var deleteHazard = Field<ToolStripMenuItem>("m_CmdDeleteHazard");
            BowTieDiagramView.Instance.CurrentHazard = hazard;
            ClickWithSelection(BowTieDiagramView.Instance, () => BowTieDiagramView.Instance.SelectEntity(hazard), "lockItem");
            // The window is not shown here, so the view's editing is resumed as the window resumes it for a shown diagram.
            BowTieDiagramView.Instance.ResumeEditing();
            // Opening the menu recomputes Enabled. A locked hazard cannot be deleted.
            Handle("OnMenuOpening", Field<ToolStripMenuItem>("editMenu"), EventArgs.Empty);
            Assert.False(deleteHazard.Enabled);

            ClickWithSelection(BowTieDiagramView.Instance, () => BowTieDiagramView.Instance.SelectEntity(hazard), "unlockItem");
            BowTieDiagramView.Instance.ResumeEditing();
            Handle("OnMenuOpening", Field<ToolStripMenuItem>("editMenu"), EventArgs.Empty);
            deleteHazard.PerformClick();

            Assert.Empty(group.Hazards);
        }

        [Fact]
        public void DuplicateCopiesTheSelectedThreatIntoItsHazardAndRenameEditsItsCaptionInTheDiagram()
        {
            Hazard hazard = OpenFileWithAHazard();
            hazard.OwningBowTieCaseFile.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            Threat threat = new Threat(hazard.OwningBowTieCaseFile) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            // The tree is built anew to show the threat (see DeleteMenuItemRemovesTheEntitySelectedInTheCaseFileTree).
            CaseFileTreePanel.Instance.CaseFile = null;
            CaseFileTreePanel.Instance.CaseFile = hazard.OwningBowTieCaseFile;
            ClickWithSelection(CaseFileTreePanel.Instance, () => CaseFileTreePanel.Instance.SelectEntity(threat), "duplicateItem");
            Assert.Equal(new[] { "Corrosion", "Corrosion" }, hazard.Threats.Select(t => t.Name));
            // The duplicate is a new object added after the original.
            Assert.NotSame(threat, hazard.Threats[1]);

            BowTieDiagramView.Instance.CurrentHazard = hazard;
            ClickWithSelection(BowTieDiagramView.Instance, () => BowTieDiagramView.Instance.SelectEntity(threat), "renameItem");
            // Rename puts exactly one TextBox editor into the view; Single throws otherwise.
            TextBox editor = BowTieDiagramView.Instance.View.Controls.OfType<TextBox>().Single();
            Assert.Equal("Corrosion", editor.Text);
            editor.Text = "Pitting corrosion";
            // Enter ends the edit.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(editor, new object[] { new KeyEventArgs(Keys.Enter) });
            Assert.Equal("Pitting corrosion", threat.Name);
        }

        [Fact]
        public void EditAllInGroupOpensTheEditorOnEveryBarrierOfTheSelectedOnesGroup()
        {
            Hazard hazard = OpenFileWithAHazard();
            BowTieCaseFile file = hazard.OwningBowTieCaseFile;
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            // A group: the barriers registered under one key (their text, trimmed and lower-cased).
            BowTieControl[] barriers = { new BowTieControl(file) { Name = "Inspection" }, new BowTieControl(file) { Name = "Coating" }, new BowTieControl(file) { Name = "inspection " } };
            foreach (BowTieControl barrier in barriers) threat.BowTieControls.Add(barrier);
            CaseFileTreePanel.Instance.CaseFile = null;
            CaseFileTreePanel.Instance.CaseFile = file;
            List<Entity> edited = null;
            Answering(() => ClickWithSelection(CaseFileTreePanel.Instance, () => CaseFileTreePanel.Instance.SelectEntity(barriers[0]), "editAllInGroupItem"), dialog =>
            {
                edited = Get<List<Entity>>(dialog, "entities");
                dialog.Close();
            });
            // The exact members and their order: "Coating" is left out.
            Assert.Equal(new Entity[] { barriers[0], barriers[2] }, edited);
        }

        [Fact]
        public void ReportBugAsksForTheDetailsAndDownloadUpdateSaysItFailed()
        {
            string asked = null;
            Answering(() => Field<ToolStripMenuItem>("reportBugItem").PerformClick(), dialog =>
            {
                asked = dialog.GetType().Name;
                dialog.Close();
            });
            Assert.Equal(nameof(ReportDetailsDialog), asked);

            // The download fails here. The status label shows the failure and keeps the error
            // arguments in its Tag.
            Field<ToolStripMenuItem>("downloadUpdateItem").PerformClick();
            var status = Field<ToolStripStatusLabel>("updateStatusLabel");
            Assert.Equal(ReportListViewIds.UpgradeFailed, status.Text);
            Assert.Equal(ReportListViewIds.FormMain_UpdateDownloadFailed, ((UpdateEvents.UpdateErrorEventArgs)status.Tag).Error.Message);
        }

        /// <summary>
        /// Depth first, each item before its children, so nested groups are found too.
        /// </summary>
        private static IEnumerable<ClvItem> Flatten(ClvItemCollection items)
        {
            foreach (ClvItem item in items)
            {
                yield return item;
                foreach (ClvItem child in Flatten(item.Items)) yield return child;
            }
        }
    }
}
