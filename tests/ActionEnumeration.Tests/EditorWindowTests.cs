/*
 * Exercises the editor windows, editor controls and menus by building case files in memory and
 * acting on them as a user would. Each test raises a menu item, button or private handler, either
 * directly or through the StartTests helpers, and then checks the entities or the editor's state.
 * Private fields and handlers are reached through reflection. The tree panel, diagram view, main
 * window and command manager are shared instances, so a test sets them up before use. A test that
 * adds items to a shared menu removes them again when it ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// xUnit never runs two tests of one collection at the same time, and these tests change the
    /// same shared views and windows.
    /// </summary>
    [Collection("Windows")]
    public class EditorWindowTests
    {
        /// <summary>A hazard with a threat and its barrier, in a file made current and shown in the bow-tie view and the tree.</summary>
        private static BowTieControl OpenFileWithABarrier()
        {
            // Gives a hazard in an open file, which the threat and barrier below are added under.
            Hazard hazard = StartTests.OpenFileWithAHazard();
            BowTieCaseFile file = hazard.OwningBowTieCaseFile;
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            BowTieControl barrier = new BowTieControl(file) { Name = "Inspection" };
            threat.BowTieControls.Add(barrier);
            // The file is given its licence before the tree and diagram are handed the file.
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            // Cleared and then set, so the panel moves from no file to this one, whatever file an
            // earlier test left in it.
            CaseFileTreePanel.Instance.CaseFile = null;
            CaseFileTreePanel.Instance.CaseFile = file;
            // The diagram view shows the hazard, so later selections in it can reach the threat
            // and barrier.
            BowTieDiagramView.Instance.CurrentHazard = hazard;
            return barrier;
        }

        /// <summary>
        /// Searches depth first for the first control of type T under parent and returns null when
        /// there is none.
        /// </summary>
        private static T Find<T>(Control parent) where T : Control
        {
            // Direct children are checked before any grandchild. For example, a dialog whose only
            // child is a panel holding a CheckedListBox finds no match at its own level, then
            // recurses into the panel and returns the list box.
            return parent.Controls.OfType<T>().FirstOrDefault() ?? parent.Controls.Cast<Control>().Select(Find<T>).FirstOrDefault(found => found != null);
        }

        [Fact]
        public void PropertiesOnABarrierSelectedInTheTreeOpensTheEditorOnIt()
        {
            BowTieControl barrier = OpenFileWithABarrier();
            string shown = null;
            List<Entity> edited = null;
            // The barrier is selected in the tree before the properties item is clicked. The
            // second lambda gets the dialog, records its title and the entities its editor holds,
            // and closes it so the test can go on.
            StartTests.Answering(() => StartTests.ClickWithSelection(CaseFileTreePanel.Instance, () => CaseFileTreePanel.Instance.SelectEntity(barrier), "propertiesItem"), dialog =>
            {
                shown = dialog.Text;
                // The summary editor is searched for anywhere inside the dialog, and its helper
                // reports what is loaded.
                edited = Find<SummaryEntityEditor>(dialog).EntityEditorHelper.CurrentSelectedEntities;
                dialog.Close();
            });

            // A barrier has no editor of its own: it gets the generic one, on the barrier.
            Assert.EndsWith("Inspection", shown);
            // Comparing sequences element by element also proves that exactly one entity, the
            // barrier, was loaded.
            Assert.Equal(new Entity[] { barrier }, edited);
        }

        [Fact]
        public void AddEscalationFactorAddsToTheBarrierAndAddActionOpensTheEditorOnANewAction()
        {
            BowTieControl barrier = OpenFileWithABarrier();
            // OpenFileWithABarrier added the barrier to the threat's controls, so its parent is
            // that threat.
            Threat threat = (Threat)barrier.Parent;
            // The program's start makes the window the instance the Diagram menu's add action asks for its selection.
            typeof(MainForm2).GetProperty("Instance").SetValue(null, StartTests.Window());
            // With in-place editing the new escalation factor is added at once, to be named in the diagram.
            string shown = null;
            StartTests.InPlace(() =>
            {
                // The barrier is selected first because the escalation factor is added to the
                // selected item.
                StartTests.ClickWithSelection(BowTieDiagramView.Instance, () => BowTieDiagramView.Instance.SelectEntity(barrier), "cmdFormDiagAddEscalationFactor");
                // An action is no shape of the bow tie to name in place: Add action opens the editor on a new action (closed here).
                StartTests.Answering(() => StartTests.ClickWithSelection(BowTieDiagramView.Instance, () => BowTieDiagramView.Instance.SelectEntity(threat), "toolStripMenuItem_Actions_NewAction"), dialog =>
                {
                    // The type name is taken before Close, to check which editor class opened.
                    shown = dialog.GetType().Name;
                    dialog.Close();
                });
            });

            // One escalation factor, from the single click above.
            Assert.Single(barrier.EscalationFactors);
            Assert.Equal("EntityEditorForm", shown);
            // Closing the editor without accepting leaves the threat with no action.
            Assert.Empty(threat.Actions);
        }

        [Fact]
        public void GlobalsThreatsSetsWhichThreatsMeetTheirAcceptanceCriteria()
        {
            BowTieControl barrier = OpenFileWithABarrier();
            Threat corrosion = (Threat)barrier.Parent;
            // A second threat is needed so the check list holds both a checked item and an
            // unchecked one.
            Threat overpressure = new Threat(corrosion.OwningBowTieCaseFile) { Name = "Overpressure" };
            // Added to the hazard, the same parent that holds the first threat.
            corrosion.Parent.Children.Add(overpressure);
            // The global threats option is raised through its menu item, and the handler fills in
            // the dialog it opens.
            StartTests.Answering(StartTests.Field<ToolStripMenuItem>("menuItemGlobalOptions_Threats").PerformClick, dialog =>
            {
                CheckedListBox threats = Find<CheckedListBox>(dialog);
                // The list's items are the threat entities, so the index is looked up by the
                // entity itself.
                threats.SetItemChecked(threats.Items.IndexOf(overpressure), true);
                // The dialog's accept button applies the choices, much as pressing Enter would.
                dialog.AcceptButton.PerformClick();
            });

            // Only the overpressure threat was checked, so the corrosion threat stays false.
            Assert.Equal(new[] { false, true }, new[] { corrosion.AcceptanceCriteriaMet, overpressure.AcceptanceCriteriaMet });
            // Undo returns true only when there was a command to undo, so the option change was
            // recorded as a single undoable command.
            Assert.True(CommandManager.Inst.Undo());
            Assert.False(overpressure.AcceptanceCriteriaMet);
        }

        [Fact]
        public void TheAttachmentsMenuOffersDeleteOnlyWhileAnAttachmentIsSelected()
        {
            // Creates or fetches the main window, which the editor control below needs to be in
            // place.
            StartTests.Window();
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();
            Incident incident = file.Incidents.Incidents[0];
            incident.Attachments.Add(new Attachment(file) { Description = "Photo of the flange" });
            using (AttachmentCollectionEditorControl editor = new AttachmentCollectionEditorControl())
            {
                // Binds the incident as owner and its attachments as the list shown.
                editor.BindEntities(new List<Entity> { incident }, incident.Attachments);
                System.Reflection.BindingFlags hidden = System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic;
                // The list view and the delete item are private fields, read through reflection.
                var list = (Tordaza.Windows.Forms.ClvListView)typeof(AttachmentCollectionEditorControl).GetField("ListViewAttachments", hidden).GetValue(editor);
                var delete = (ToolStripItem)typeof(AttachmentCollectionEditorControl).GetField("DeleteAttachmentMI", hidden).GetValue(editor);
                // The list's menu opens, as a right click opens it.
                System.Action open = () => typeof(AttachmentCollectionEditorControl).GetMethod("ContextMenuAttachments_Opening", hidden).Invoke(editor, new object[] { list, new System.ComponentModel.CancelEventArgs() });
                // The list holds the one attachment just added, which is selected here.
                list.Items[0].Selected = true;
                // The enabled state is worked out when the menu opens, so each check raises the
                // opening handler first.
                open();
                Assert.True(delete.Enabled);

                // With nothing selected, a second opening must disable delete again.
                list.SelectedItems.Clear();
                open();

                Assert.False(delete.Enabled);
            }
        }

        [Fact]
        public void APlanWithoutAPictureShowsNoneOfThePlanShownBeforeIt()
        {
            // A bare file is enough here, because plot plans are loaded straight into an editor
            // helper, without the window.
            BowTieCaseFile file = new BowTieCaseFile();
            // Two plans in one list, so the second load can reuse the editor shown for the first.
            PlotPlan drawn = new PlotPlan(file), blank = new PlotPlan(file);
            file.PlotPlans.PlotPlans.Add(drawn);
            file.PlotPlans.PlotPlans.Add(blank);
            using (var image = new System.Drawing.Bitmap(400, 200))
            using (var png = new System.IO.MemoryStream())
            {
                // A blank 400 x 200 bitmap is encoded as PNG, so the drawn plan has real image
                // bytes.
                image.Save(png, System.Drawing.Imaging.ImageFormat.Png);
                drawn.ImageBytes = png.ToArray();
            }
            // A helper on a throwaway panel, with no editor given and false as its last argument.
            var helper = new EditorHelper(new Panel(), null, false);
            helper.LoadEntities(new List<Entity> { drawn }, file.PlotPlans.PlotPlans);
            // The picture viewer is searched for inside whatever editor the helper chose for the
            // plan.
            var viewer = Find<Tordaza.Windows.Forms.MapLocationPickerControl>((Control)helper.CurrentEditor);
            Assert.NotNull(viewer.Image);

            // The blank plan goes through the same helper.
            helper.LoadEntities(new List<Entity> { blank }, file.PlotPlans.PlotPlans);

            // The viewer checked is the one found for the first plan, so this shows that its
            // picture was cleared and not left from before.
            Assert.Null(viewer.Image);
        }

        [Fact]
        public void EachTypeGetsTheEditorThatEditsItNotTheOneItsNameCrosses()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            PlotPlan plan = new PlotPlan(file);
            file.PlotPlans.PlotPlans.Add(plan);
            SirQuestionAnswer answer = new SirQuestionAnswer(file);
            var helper = new EditorHelper(new Panel(), null, false);

            // A plot plan gets the plot plan editor control.
            helper.LoadEntities(new List<Entity> { plan }, file.PlotPlans.PlotPlans);
            Assert.IsType<PlotPlanEditorControl>(helper.CurrentEditor);
            // The question answer is loaded with no collection and gets the incident editor.
            helper.LoadEntities(new List<Entity> { answer }, null);
            Assert.IsType<IncidentEditor>(helper.CurrentEditor);
        }

        [Fact]
        public void ClearAllOfTheRiskAssessmentsWithNoHazardLoadedChangesNothing()
        {
            // A shown form gives the control handles and a real layout, as in the window.
            using (Form form = new Form())
            {
                RiskAssessmentsControl risks = new RiskAssessmentsControl();
                form.Controls.Add(risks);
                form.Show();
                // A hazard editor's Reset leaves the control so, its clear-all button still shown.
                risks.ClearEntities();

                ((Button)risks.Controls["clearAllButton"]).PerformClick();

                // An empty string shows that the button changed no risk assessment.
                Assert.Equal("", risks.RiskAssessment1);
            }
        }

        [Fact]
        public void OpeningTheEditMenuHidesASeparatorWithNothingShownAfterItAndShowsItAgainOnceThereIs()
        {
            // Makes a file current, so the Edit menu's opening handler has a file to work on.
            OpenFileWithABarrier();
            ToolStripMenuItem editMenu = StartTests.Field<ToolStripMenuItem>("editMenu");
            ToolStripSeparator separator = new ToolStripSeparator();
            // Added hidden, so at first the separator has nothing shown after it.
            ToolStripMenuItem last = new ToolStripMenuItem("Last") { Visible = false };
            editMenu.DropDownItems.AddRange(new ToolStripItem[] { separator, last });
            try
            {
                // Raises the main window's opening handler on the Edit menu through
                // StartTests.Handle.
                StartTests.Handle("OnMenuOpening", editMenu, EventArgs.Empty);
                // Available is checked because Visible reads false while the menu is closed,
                // whatever the item's own setting.
                Assert.False(separator.Available);

                // Once the item after the separator is shown, the next opening must bring the
                // separator back.
                last.Visible = true;
                StartTests.Handle("OnMenuOpening", editMenu, EventArgs.Empty);
                Assert.True(separator.Available);
            }
            finally
            {
                // The Edit menu is shared by all tests, so the added items are always removed,
                // even when an assert fails.
                editMenu.DropDownItems.Remove(separator);
                editMenu.DropDownItems.Remove(last);
            }
        }

        [Fact]
        public void TheOrgUnitEditorGivenNoSelectionEmptiesItselfAndTurnsOffItsPlotPlanButtons()
        {
            using (PlotPlanEditor2 editor = new PlotPlanEditor2())
            {
                // The plot plan drop-down is a private field. Before anything is loaded, its first
                // button is enabled.
                var plotPlan = (Tordaza.BowTieXP.Controls.DropDownEdit)ViewWindowTests.Private(editor, "cbPlotPlan");
                Assert.True(plotPlan.Button1Enabled);

                // A null selection is taken as none: nothing loaded, nothing to add or reorder for.
                editor.LoadEntities(null, null);

                // The parent organisation unit field goes back to null.
                Assert.Null(ViewWindowTests.Private(editor, "parentOU"));
                Assert.False(plotPlan.Button1Enabled);
            }
        }

        [Fact]
        public void ClearingTheEditorOfAServerLinkedItemHidesItsServerDetailsLink()
        {
            // A built case file with at least one incident.
            BowTieCaseFile file = CaseFileTests.BuildCaseFile();
            // A server and a checkout spec together make the file's items server-linked, which
            // shows the link.
            file.Server = "server";
            file.ServerCheckOutSpec = "project";
            Incident incident = file.Incidents.Incidents[0];
            using (Form form = new Form())
            {
                Panel host = new Panel();
                form.Controls.Add(host);
                // Shown, so that Visible on the link reflects its own state and not an unshown
                // parent.
                form.Show();
                // The helper is given a shown host and an EntityEditorControl5, so the incident is
                // edited inside the form.
                var helper = new EditorHelper(host, new EntityEditorControl5(), false);
                helper.LoadEntities(new List<Entity> { incident }, file.Incidents.Incidents);
                // The link is a private field of whatever editor the helper chose for the
                // incident.
                var link = (LinkLabel)ViewWindowTests.Private(helper.CurrentEditor, "serverDetailsLink");
                Assert.True(link.Visible);

                // The editor stays shown, emptied: its link would open the details of no item.
                helper.Clear();

                Assert.False(link.Visible);
            }
        }

        [Fact]
        public void AFillOutsAnswersNoLongerCountAsChangedOnceCommittedOrWhenAnotherFillOutIsLoaded()
        {
            BowTieCaseFile file = new BowTieCaseFile();
            Audit audit = new Audit(file) { Name = "Site audit" };
            file.Audits.Audits.Add(audit);
            Questionnaire questionnaire = ReportTests.AddQuestionnaire(audit, "Is the flange inspected");
            // Two answer values. The picks below use drop-down index 1 for Yes and 2 for No, one
            // past their place in the list.
            questionnaire.Questions[0].OrdinalAnswerValuesList = "Yes\nNo";
            // Two fill-outs, so the test can switch from the first to the second.
            foreach (string month in new[] { "March", "April" }) questionnaire.FillOuts.Add(new FillOut(file) { Description = month });
            using (Form form = new Form())
            {
                var answers = new FillOutQuestionnaireEditor();
                form.Controls.Add(answers);
                form.Show();
                var helper = new EditorHelper(new Panel(), null, false);
                // The editor's session is the helper, so helper.ApplyChanges below is what commits
                // the editor's answers.
                answers.EditSession = helper;
                // Picks the drop-down entry at index for the first question's answer.
                Action<int> pick = index =>
                {
                    // The answer picked as the user picks it: in the drop-down shown on the answer.
                    var row = ((Tordaza.Windows.Forms.ClvListView)ViewWindowTests.Private(answers, "_clvCompare")).Items[0];
                    // Shows the drop-down on the answer column, the second sub-item of the first
                    // row, as a click on it would.
                    typeof(FillOutQuestionnaireEditor).GetMethod("_ShowComboBox", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(answers, new object[] { row.SubItems[1] });
                    ((ComboBox)ViewWindowTests.Private(answers, "_cboComboBox")).SelectedIndex = index;
                };

                // Loads the first fill-out, whose answers start out unchanged.
                answers.LoadFillOut(new List<Entity> { questionnaire.FillOuts[0] }, questionnaire.FillOuts);
                // Index 1 is stored as Yes, as the assert after ApplyChanges shows.
                pick(1);
                Assert.True(answers.IsDirty());
                // Committing writes the pick to the fill-out and clears the editor's changed
                // state.
                helper.ApplyChanges();
                Assert.Equal("Yes", questionnaire.FillOuts[0].Answers[0].AnswerValue);
                Assert.False(answers.IsDirty());

                // An uncommitted change, to check that loading another fill-out drops it.
                pick(2);
                Assert.True(answers.IsDirty());
                // Loading the second fill-out drops the pending change, so the editor no longer
                // reports changes.
                answers.LoadFillOut(new List<Entity> { questionnaire.FillOuts[1] }, questionnaire.FillOuts);
                Assert.False(answers.IsDirty());
            }
        }
    }
}
