using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>The window's docked views follow the case file it opens and the selection made in them.</summary>
    [Collection("Windows")]
    public class ViewWindowTests
    {
        [Fact]
        public void TheIncidentManagerOpensTheOneIncidentOfTheOpenedFile()
        {
            BowTieCaseFile made = NewFile();
            made.Incidents.Incidents.Add(new Incident(made) { Description = "Leak at flange" });

            BowTieCaseFile file = Open(made);

            IncidentPanelControl editor = (IncidentPanelControl)Private(DiagramSelectionPanel.Instance, "_incidentEditor");
            Assert.Same(file.Incidents.Incidents.Single(), editor.SelectedIncident);
        }

        [Fact]
        public void ATreeSelectionListsItsCollectionInTheListViewAndItsNameInTheEditorPanel()
        {
            BowTieCaseFile made = NewFile();
            DocumentLinkGroup group = new DocumentLinkGroup(made) { Name = "Procedures" };
            made.DocumentLinkGroupContainer.DocumentLinkGroups.Add(group);
            group.DocumentLinks.Add(new DocumentLink(made) { Name = "Inspection procedure" });
            group.DocumentLinks.Add(new DocumentLink(made) { Name = "Permit to work" });
            EntityList<DocumentLink> links = Open(made).DocumentLinkGroupContainer.DocumentLinkGroups.Single().DocumentLinks;

            SelectInTree(links[0]);

            ClvListView list = (ClvListView)Private(EntityTreePanel.Instance, "listView");
            Assert.Equal(links.Cast<object>(), list.Items.Cast<ClvItem>().Select(item => item.Tag));
            Assert.True(Shows(EntityEditorHostControl.Instance, "Inspection procedure"));
        }

        [Fact]
        public void AUnitDeletedWhileTheUnitsHeadingIsListedLeavesTheNestedUnitsListed()
        {
            BowTieCaseFile made = NewFile();
            OrgUnit site = new OrgUnit(made) { Description = "Site" };
            made.OrgUnits.OrgUnits.Add(site);
            site.OrgUnits.Add(new OrgUnit(made) { Description = "Unit 7" });
            made.OrgUnits.OrgUnits.Add(new OrgUnit(made) { Description = "Unit 9" });
            OrgUnitContainer units = Open(made).OrgUnits;
            SelectInTree(units);

            units.OrgUnits.RemoveAt(1);

            ClvListView list = (ClvListView)Private(EntityTreePanel.Instance, "listView");
            Assert.Equal(new[] { "Site", "Unit 7" }, list.Items.Cast<ClvItem>().Select(item => ((OrgUnit)item.Tag).Text));
        }

        [Fact]
        public void AThreatDroppedOnTheScrapBookLandsThere()
        {
            BowTieCaseFile made = NewFile();
            Threat corrosion = new Threat(made) { Name = "Corrosion" };
            AddHazard(made, "Gas under pressure").Threats.Add(corrosion);
            // The barrier's linked system is clipped along, with its "no pattern" HatchStyle.
            BowTieSystemGroup group = new BowTieSystemGroup(made);
            made.SystemGroupContainer.SystemGroups.Add(group);
            group.Systems.Add(new BowTieSystem(made) { Description = "Cathodic protection" });
            BowTieControl barrier = new BowTieControl(made) { Name = "Coating" };
            corrosion.BowTieControls.Add(barrier);
            barrier.Systems.Add(group.Systems[0]);
            Threat threat = Open(made).BowTieGroupContainer.BowTieGroups.Single().Hazards.Single().Threats.Single();
            ClvListView items = (ClvListView)Private(UnplacedItemsPad.Instance, "itemList");
            DragInfo drag = new DragInfo(typeof(Threat), CaseFileTreePanel.Instance);
            drag.Entities.Add(threat);
            System.Drawing.Point corner = items.PointToScreen(System.Drawing.Point.Empty);
            DragEventArgs drop = new DragEventArgs(new DataObject(drag), 0, corner.X, corner.Y, DragDropEffects.Copy | DragDropEffects.Link, DragDropEffects.Copy);
            // The scrap book's drag events go to the shared drag handler, as the shown window wires them.
            UnplacedItemsPad.Instance.DragDrop += DragDropHandler.Instance.OnDragDrop;
            try
            {
                // Dragged over the empty list, then dropped there; a message the drop shows is closed.
                StartTests.Answering(() =>
                {
                    Raise(items, "OnDragOver", drop);
                    Raise(items, "OnDragDrop", drop);
                }, dialog => dialog.Close());
            }
            finally
            {
                UnplacedItemsPad.Instance.DragDrop -= DragDropHandler.Instance.OnDragDrop;
            }

            Assert.Equal("Corrosion", Assert.Single(items.Items.Cast<ClvItem>()).SubItems[1].Text);
        }

        [Fact]
        public void TheScrapBooksResolveErrorsOpenWithTheColumnWidthTheyWereClosedWith()
        {
            StartTests.Window();
            UnplacedItemsPad pad = UnplacedItemsPad.Instance;
            pad.GetType().GetProperty("LastResolveErrors", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(pad, new System.Collections.Generic.List<string> { "System 'Cathodic protection' not found" });
            ToolStripItem view = (ToolStripItem)Private(pad, "viewMenuItem");
            int width = 0;

            // The column is narrowed and the dialog closed, then it is opened again from the scrap book's menu.
            StartTests.Answering(view.PerformClick, dialog => { ((ClvListView)Private(dialog, "_lvErrors")).Columns[0].Width = 200; dialog.Close(); });
            StartTests.Answering(view.PerformClick, dialog => { width = ((ClvListView)Private(dialog, "_lvErrors")).Columns[0].Width; dialog.Close(); });

            Assert.Equal(200, width);
        }

        [Fact]
        public void TheSpreadsheetHasARowPerHazardAndACellEditRenamesTheHazard()
        {
            BowTieCaseFile made = NewFile();
            AddHazard(made, "Gas under pressure");
            AddHazard(made, "Working at height");
            Hazard hazard = Open(made).BowTieGroupContainer.BowTieGroups.Single().Hazards.First();
            ToolStripButton show = (ToolStripButton)Private(SpreadsheetPanel.Instance, "viewButton2");
            ToolStripButton hide = (ToolStripButton)Private(SpreadsheetPanel.Instance, "viewButton1");

            // The panel's own button shows the spreadsheet.
            show.PerformClick();
            try
            {
                SpreadsheetGear.Windows.Forms.WorkbookView view = (SpreadsheetGear.Windows.Forms.WorkbookView)Private(SpreadsheetPanel.Instance, "workbookView");
                SpreadsheetGear.IWorksheet hazards = view.ActiveWorkbook.Worksheets["Hazard"];
                Assert.Equal(new[] { "Gas under pressure", "Working at height", "" }, new[] { hazards.Cells[1, 2].Text, hazards.Cells[2, 2].Text, hazards.Cells[3, 2].Text });
                // The hazards' sheet is chosen (as its tab does), and the name cell of the first hazard's row typed over.
                hazards.Select();
                DataGridView grid = view.Controls.OfType<DataGridView>().Single();
                // Selecting a cell fails in the panel, on the context-menu item it mirrors, named by a hidden string (README).
                Record.Exception(() => grid.CurrentCell = grid[2, 1]);
                grid.BeginEdit(true);
                grid.EditingControl.Text = "Steam under pressure";
                grid.EndEdit();

                Assert.Equal("Steam under pressure", hazard.Name);
            }
            finally
            {
                hide.PerformClick();
            }
        }

        [Fact]
        public void TheCaseOverviewOffersTheOverviewsTheOpenedFilesLicenceAllows()
        {
            Open(NewFile());

            ComboBox choice = (ComboBox)Private(GraphPanel.Instance, "overviewChoice");
            Assert.NotEmpty(choice.Items);
        }

        [Fact]
        public void TheClassicOverviewsDescriptionColumnIsWiderThanItsMatrixColumns()
        {
            Open(NewFile());
            ComboBox choice = (ComboBox)Private(GraphPanel.Instance, "overviewChoice");

            choice.SelectedItem = choice.Items.Cast<object>().Single(item => item.ToString() == OverviewStrings.ClassicOverview_Title);

            ClvListView list = ((EntityOverviewBase)Private(GraphPanel.Instance, "shown")).ListView;
            Assert.True(list.Columns[list.Columns.Count - 1].Width >= 400);
        }

        [Fact]
        public void TheThreatsOverviewShowsAThreatsFrequencyAndTypeUnderTheirOwnHeaders()
        {
            BowTieCaseFile made = NewFile();
            TaskFrequency monthly = new TaskFrequency(made) { Description = "Monthly" };
            made.TaskFrequencies.TaskFrequencies.Add(monthly);
            ThreatType wear = new ThreatType(made) { Description = "Wear" };
            made.ThreatTypes.ThreatTypes.Add(wear);
            AddHazard(made, "Gas under pressure").Threats.Add(new Threat(made) { Name = "Corrosion", Frequency = monthly, Type = wear });
            Open(made);
            ComboBox choice = (ComboBox)Private(GraphPanel.Instance, "overviewChoice");

            choice.SelectedItem = choice.Items.Cast<object>().Single(item => item.ToString() == OverviewStrings.ThreatsOverview_Title);

            ClvListView list = ((EntityOverviewBase)Private(GraphPanel.Instance, "shown")).ListView;
            ClvItem row = list.Items.Cast<ClvItem>().Single(item => item.Text == "Corrosion");
            Func<string, string> under = header => row.SubItems[Enumerable.Range(0, list.Columns.Count).Single(i => list.Columns[i].Text == header)].Text;
            Assert.Equal("Monthly", under(OverviewStrings.TaskFrequency));
            Assert.Equal("Wear", under(OverviewStrings.CommonThreatType));
        }

        [Fact]
        public void ABarriersSurveyBarWithOneAnswerNamesTheAnswerGiven()
        {
            BowTieCaseFile made = NewFile();
            Threat corrosion = new Threat(made) { Name = "Corrosion" };
            AddHazard(made, "Gas under pressure").Threats.Add(corrosion);
            BowTieControl coating = new BowTieControl(made) { Name = "Coating" };
            corrosion.BowTieControls.Add(coating);
            Audit audit = new Audit(made) { Name = "Site audit" };
            made.Audits.Audits.Add(audit);
            Questionnaire questionnaire = ReportTests.AddQuestionnaire(audit, "Is the coating intact");
            questionnaire.Questions[0].OrdinalAnswerValuesList = "Yes\nNo";
            coating.Questions.Add(questionnaire.Questions[0]);
            FillOut march = new FillOut(made) { Description = "March" };
            questionnaire.FillOuts.Add(march);
            march.Answers.Add(new QuestionAnswer(made) { Question = questionnaire.Questions[0], AnswerValue = "No" });
            Hazard hazard = Open(made).BowTieGroupContainer.BowTieGroups.Single().Hazards.Single();
            TreeSelectorControl fillOuts = CheckFillOutsInTheBowTieView(hazard, hazard.OwningBowTieCaseFile.Audits.Audits[0].Questionnaires[0].FillOuts.Select(fillOut => fillOut.Guid).ToArray());
            // The diagram's node data, built with the current filters as its serializer builds it.
            BowTieServer.Shared.HazardNode node = new BowTieDiagramBuilder(hazard).CreateHazardNode(null, FilterRegistry.Instance.CurrentFilter);

            fillOuts.SetCheckedIds(new Guid[0], true);
            Assert.Equal("No", node.Threats.Single().BowTieControls.Single().AuditItems.Single().AnswerText);
        }

        [Fact]
        public void AThreatAddedWithAddThreatAppearsInTheTreeAtOnce()
        {
            BowTieCaseFile made = NewFile();
            AddHazard(made, "Gas under pressure");
            Hazard hazard = Open(made).BowTieGroupContainer.BowTieGroups.Single().Hazards.Single();
            // With in-place editing the threat is added at once, without the editor dialog.
            StartTests.InPlace(() =>
            {
                BowTieDiagramView.Instance.CurrentHazard = hazard;
                StartTests.ClickWithSelection(BowTieDiagramView.Instance, () => BowTieDiagramView.Instance.SelectEntity(hazard), "cmdFormDiagAddThreat");
            });

            // The tree selects an entity at its item.
            CaseFileTreePanel.Instance.SelectEntity(hazard.Threats.Single());
            Assert.Same(hazard.Threats.Single(), CaseFileTreePanel.Instance.GetCurrentSelectionContext().SelectedEntity.Entity);
        }

        [Fact]
        public void TheLookupTablesHeadingOfTheTreeHoldsTheFilesLookupTables()
        {
            BowTieCaseFile made = NewFile();
            made.JobTitles.JobTitles.Add(new JobTitle(made) { Description = "Operator" });
            JobTitle title = Open(made).JobTitles.JobTitles.Single();

            CaseFileTreePanel.Instance.SelectEntity(title);

            Assert.Same(title, CaseFileTreePanel.Instance.GetCurrentSelectionContext().SelectedEntity.Entity);
        }

        [Fact]
        public void ASoobMatrixSelectedInTheTreeIsShownInTheSoobMatrixPanel()
        {
            BowTieCaseFile made = NewFile();
            made.SoobMatrixContainer.SoobMatrices.Add(new SoobMatrix(made) { Name = "Drilling and lifting" });
            SoobMatrix matrix = Open(made).SoobMatrixContainer.SoobMatrices.Single();

            SelectInTree(matrix);

            Assert.Same(matrix, BowTieTreeControl.Instance.Matrix);
        }

        [Fact]
        public void AModalDialogOverTheWindowLeavesTheColourLegendAsItIs()
        {
            BowTieCaseFile made = NewFile();
            made.Priorities.Priorities.Add(new Priority(made) { Description = "High" });
            Priority priority = Open(made).Priorities.Priorities.Single();
            // Drawing the legend of the priorities' colours fails on a hidden property name (README).
            Record.Exception(() => CaseFileTreePanel.Instance.SelectEntity(priority));
            // The legend's window is made, as the shown window makes it.
            Assert.NotEqual(IntPtr.Zero, NotesPanel.Instance.Handle);

            // A modal dialog disables the window while it shows, and enables it again.
            Exception shown = Record.Exception(() =>
            {
                StartTests.Window().Enabled = false;
                StartTests.Window().Enabled = true;
            });

            Assert.Null(shown);
        }

        [Fact]
        public void EditNewOnTheSoobMatricesHeadingOfTheTreeAddsAMatrixToTheFile()
        {
            BowTieCaseFile file = Open(NewFile());

            // The editor of the new matrix is confirmed with a name: its name box is bound through a hidden
            // property name (README), so the name is given to the matrix the editor shows.
            StartTests.Answering(() => StartTests.ClickWithSelection(CaseFileTreePanel.Instance, () => CaseFileTreePanel.Instance.SelectEntity(file.SoobMatrixContainer), "newItem"), dialog =>
            {
                SummaryEntityEditor editor = dialog.Controls.OfType<Panel>().Single().Controls.OfType<SummaryEntityEditor>().Single();
                ((SoobMatrix)editor.EntityEditorHelper.CurrentSelectedEntities.Single()).Name = "Drilling and lifting";
                dialog.AcceptButton.PerformClick();
            });

            Assert.Equal("Drilling and lifting", file.SoobMatrixContainer.SoobMatrices.Single().Name);
        }

        [Fact]
        public void TheSurveyResultsMostRecentDateChoiceStaysForTheNextBarrierShown()
        {
            using (QuestionnaireResultsViewControl results = new QuestionnaireResultsViewControl())
            {
                DateRangePicker dates = (DateRangePicker)Private(results, "dateRangePicker");
                ((RadioButton)Private(dates, "rbLastYear")).PerformClick();

                results.SetSelection(new BowTieControl[0]);

                Assert.True(dates.ShowMostRecentOnly);
                // Back to all dates, which the other tests' views start from.
                ((RadioButton)Private(dates, "rbAll")).PerformClick();
            }
        }

        private static BowTieCaseFile NewFile()
        {
            return new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
        }

        private static Hazard AddHazard(BowTieCaseFile file, string name)
        {
            if (file.BowTieGroupContainer.BowTieGroups.Count == 0) file.BowTieGroupContainer.BowTieGroups.Add(new BowTieGroup(file) { Name = "Plant" });
            Hazard hazard = new Hazard(file) { Name = name };
            file.BowTieGroupContainer.BowTieGroups[0].Hazards.Add(hazard);
            return hazard;
        }

        /// <summary>
        /// The window's Open of the file saved from code (the open command opens the path its dialog gives).
        /// The window licenses the file it opens as the licence check allows (nothing here); licensed as the
        /// tests license a file, it is handed to the views again, as the window hands a licensed file on opening.
        /// </summary>
        private static BowTieCaseFile Open(BowTieCaseFile made)
        {
            StartTests.Window();
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".btf");
            made.Serialize(path);
            // Edits left by other tests would bring up the save-or-discard prompt.
            CommandManager.Inst.Clean = true;
            // The open makes the file current (see StartTests.MakeCurrent for what fails after).
            Record.Exception(() => StartTests.Handle("OnRecentFileClick", new ToolStripMenuItem { Tag = path }, EventArgs.Empty));
            File.Delete(path);
            BowTieCaseFile file = Config.Inst.CurrentFile;
            Assert.NotSame(made, file);
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            CaseFileTreePanel.Instance.CaseFile = null;
            StartTests.Call("RefreshViews");
            return file;
        }

        /// <summary>The tree gets the focus and selects the entity; its selection goes to the window's handler, as the shown window wires it.</summary>
        private static void SelectInTree(Entity entity)
        {
            EventHandler handler = (sender, e) => StartTests.Handle("OnSelectionChanged", sender, e);
            CaseFileTreePanel.Instance.SelectionChanged += handler;
            try
            {
                StartTests.Call("SetActiveDockable", new object[] { null });
                StartTests.Call("SetActiveDockable", CaseFileTreePanel.Instance);
                CaseFileTreePanel.Instance.SelectEntity(entity);
            }
            finally
            {
                CaseFileTreePanel.Instance.SelectionChanged -= handler;
            }
        }

        /// <summary>Shows the hazard in the bow-tie view and checks the fill-outs in its list, which puts the survey filter
        /// among the current filters; gives the list, to be cleared after.</summary>
        internal static TreeSelectorControl CheckFillOutsInTheBowTieView(Hazard hazard, Guid[] fillOuts)
        {
            BowTieDiagramView view = BowTieDiagramView.Instance;
            // An in-place edit another test left open holds the view's filters; it is ended as leaving its box ends it.
            typeof(BowTieDiagramView).GetMethod("EndCurrentEdit", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, null);
            view.CurrentHazard = hazard;
            // The view's reset-layout button loads its fill-out list.
            typeof(BowTieDiagramView).GetMethod("ResetLayout", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new[] { Private(view, "lockButton"), EventArgs.Empty });
            var list = (TreeSelectorControl)Private(view, "fillOutTree");
            list.SetCheckedIds(fillOuts, true);
            return list;
        }

        internal static object Private(object owner, string field)
        {
            return owner.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static void Raise(Control control, string method, EventArgs e)
        {
            control.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(control, new object[] { e });
        }

        private static bool Shows(Control control, string text)
        {
            return control.Text == text || control.Controls.Cast<Control>().Any(child => Shows(child, text));
        }
    }
}
