using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Xunit;

namespace ActionEnumeration.Tests
{
    [Collection("Windows")]
    public class StartTests
    {
        private static MainForm2 window;

        internal static void DisposeWindow()
        {
            if (window != null) window.Dispose();
        }

        /// <summary>The main window, made once as the start makes it, for a new user without a licence.</summary>
        internal static MainForm2 Window()
        {
            if (window != null) return window;
            Tordaza.BowTieXP.Notifications.CaseFileFlagSetter.EnableFlag();
            // A new user: no settings file yet, so the settings shipped beside the program apply.
            Config.Inst.Load(Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".xml"));
            Assert.False(FeatureFlags.Activate().IsActivated());
            window = (MainForm2)Activator.CreateInstance(typeof(MainForm2), true);
            return window;
        }

        internal static T Field<T>(string name)
        {
            return (T)typeof(MainForm2).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Window());
        }

        /// <summary>
        /// The window's menu texts, set last when a file becomes current, ask for property descriptions
        /// under hidden names, which the string-table stand-in can't give; what the window does before it counts.
        /// </summary>
        internal static void MakeCurrent(BowTieCaseFile file)
        {
            Record.Exception(() => Config.Inst.CurrentFile = file);
        }

        [Fact]
        public void WindowHostsItsViewsAndAFileOpenedWithoutALicenceStaysRestricted()
        {
            var qualityChecks = Field<QualityChecksControl>("qualityChecksControl");

            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            MakeCurrent(file);
            Assert.Equal(FeatureFlags.Options.License, file.License);
            Assert.False(file.IsLicensedType(typeof(Hazard)));
            Assert.Same(file, qualityChecks.CaseFile);
            Assert.Same(file, CaseFileTreePanel.Instance.CaseFile);
        }

        internal static ToolStripMenuItem FileCommand(Keys keys)
        {
            return Field<ToolStripMenuItem>("fileMenu").DropDownItems.OfType<ToolStripMenuItem>().Single(item => item.ShortcutKeys == keys);
        }

        internal static void Handle(string handler, object sender, EventArgs e)
        {
            Call(handler, sender, e);
        }

        /// <summary>The view gets the focus and its selection, as a click in it gives them; then the menu item is clicked.</summary>
        internal static void ClickWithSelection(object view, System.Action select, string menuItem)
        {
            Call("SetActiveDockable", view);
            select();
            Call("UpdateMenuState");
            Field<ToolStripMenuItem>(menuItem).PerformClick();
        }

        /// <summary>A mouse event of the button at a document point, given to the diagram view as the mouse gives it.</summary>
        internal static void Mouse(Northwoods.Go.GoView view, string handler, MouseButtons button, System.Drawing.PointF docPoint)
        {
            System.Drawing.Point point = view.ConvertDocToView(docPoint);
            typeof(Northwoods.Go.GoView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(view, new object[] { new MouseEventArgs(button, 1, point.X, point.Y, 0) });
        }

        /// <summary>The left button goes down at from, the mouse moves to to, and the button goes up there.</summary>
        internal static void Drag(Northwoods.Go.GoView view, System.Drawing.PointF from, System.Drawing.PointF to)
        {
            Mouse(view, "OnMouseDown", MouseButtons.Left, from);
            Mouse(view, "OnMouseMove", MouseButtons.Left, to);
            Mouse(view, "OnMouseUp", MouseButtons.Left, to);
        }

        /// <summary>Runs the clicks with in-place editing on, so that adds are made at once, without the editor dialog.</summary>
        internal static void InPlace(System.Action clicks)
        {
            bool inPlace = Config.Inst.UseInPlaceEditing;
            Config.Inst.UseInPlaceEditing = true;
            try
            {
                clicks();
            }
            finally
            {
                Config.Inst.UseInPlaceEditing = inPlace;
            }
        }

        /// <summary>
        /// The mouse moved with no button down through the document points, as the view gets it, once an animation an
        /// earlier view left running has ended (its timer does not tick here, and handles stay hidden while it runs).
        /// </summary>
        internal static void Hover(Northwoods.Go.GoView view, params System.Drawing.PointF[] docPoints)
        {
            bool animated = TertiaryAnimationManager.Instance.Enabled;
            // Turned off, the animation runs its steps to the end at once.
            TertiaryAnimationManager.Instance.Enabled = false;
            TertiaryAnimationManager.Instance.Enabled = animated;
            foreach (System.Drawing.PointF point in docPoints) Mouse(view, "OnMouseMove", MouseButtons.None, point);
        }

        internal static void Call(string method, params object[] arguments)
        {
            typeof(MainForm2).GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Window(), arguments);
        }

        /// <summary>The window's history of shown entities lasts as long as the program; a test that fills it empties it, as the program starts.</summary>
        internal static void ClearHistory()
        {
            foreach (string list in new[] { "back", "forward" }) ((System.Collections.IList)typeof(AppCore).GetField(list, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(AppCore.Instance)).Clear();
            typeof(AppCore).GetField("current", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(AppCore.Instance, null);
        }

        /// <summary>
        /// Runs the action while each modal dialog that shows is answered by the given function, as a user answers it:
        /// the topmost first, after the timer's tick (so that a dialog the answer opens is answered too), and again while
        /// it stays open. A dialog whose answer fails is closed.
        /// </summary>
        internal static void Answering(System.Action action, Action<Form> answer)
        {
            var answering = new HashSet<Form>();
            Exception failed = null;
            var timer = new Timer { Interval = 100 };
            timer.Tick += (sender, e) =>
            {
                Form dialog = Application.OpenForms.Cast<Form>().LastOrDefault(form => form.Modal);
                if (dialog == null || !answering.Add(dialog)) return;
                dialog.BeginInvoke((MethodInvoker)(() =>
                {
                    try
                    {
                        answer(dialog);
                    }
                    catch (Exception ex)
                    {
                        failed = ex;
                        dialog.Close();
                    }
                    answering.Remove(dialog);
                }));
            };
            timer.Start();
            try
            {
                action();
            }
            finally
            {
                timer.Dispose();
            }
            if (failed != null) throw failed;
        }

        [Fact]
        public void NewFileWithAHazardSavedAndOpenedAgainGivesTheSameFile()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".btf");
            // Edits left by other tests would bring up the save-or-discard prompt.
            CommandManager.Inst.Clean = true;
            // New makes the file current (see MakeCurrent for what fails after).
            Record.Exception(() => FileCommand(Keys.Control | Keys.N).PerformClick());
            BowTieCaseFile file = Config.Inst.CurrentFile;
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            BowTieGroup group = new BowTieGroup(file) { Name = "Plant" };
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure" };
            group.Hazards.Add(hazard);
            // Save as without its dialog: the save command writes under the name the file is given.
            Config.Inst.CurrentFileName = path;
            FileCommand(Keys.Control | Keys.S).PerformClick();

            // Opened as the open command opens the path its dialog gives.
            Record.Exception(() => Handle("OnRecentFileClick", new ToolStripMenuItem { Tag = path }, EventArgs.Empty));
            Assert.NotSame(file, Config.Inst.CurrentFile);
            BowTieGroup readGroup = Config.Inst.CurrentFile.BowTieGroupContainer.BowTieGroups.Single();
            Hazard read = readGroup.Hazards.Single();
            Assert.Equal(new object[] { group.Guid, "Plant", hazard.Guid, "Gas under pressure" }, new object[] { readGroup.Guid, readGroup.Name, read.Guid, read.Name });
            File.Delete(path);
        }

        internal static Hazard OpenFileWithAHazard()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            BowTieGroup group = new BowTieGroup(file) { Name = "Plant" };
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure" };
            group.Hazards.Add(hazard);
            MakeCurrent(file);
            return hazard;
        }

        [Fact]
        public void UndoAfterAnEditRestoresTheValue()
        {
            Hazard hazard = OpenFileWithAHazard();
            // An edit as the editors make one.
            hazard.BeginEdit();
            hazard.Name = "Steam under pressure";
            hazard.EndEdit();

            // The undo command's handler: its menu item is enabled once the shown window wires the events.
            Handle("OnUndoClick", Field<ToolStripMenuItem>("Undo"), EventArgs.Empty);

            Assert.Equal("Gas under pressure", hazard.Name);
        }

        [Fact]
        public void DeleteRemovesTheEntityAndItsLinks()
        {
            Hazard hazard = OpenFileWithAHazard();
            BowTieCaseFile file = hazard.OwningBowTieCaseFile;
            DocumentLinkGroup documents = new DocumentLinkGroup(file) { Name = "Procedures" };
            file.DocumentLinkGroupContainer.DocumentLinkGroups.Add(documents);
            DocumentLink procedure = new DocumentLink(file) { Name = "Inspection procedure" };
            documents.DocumentLinks.Add(procedure);
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            threat.DocumentLinks.Add(procedure);

            var request = new RequestEditEntitiesEventArgs(new List<Entity> { threat });
            Handle("HandleDeleteEntities", null, request);

            Assert.False(request.Cancel);
            Assert.Empty(hazard.Threats);
            Assert.Empty(procedure.BackLinks.Where(link => !link.IsOnClipboard));
        }

        [Fact]
        public void CompareFindsTheOneChangedEntityBetweenTwoFiles()
        {
            // Neither file is made current, so both keep the licence they are given.
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            BowTieGroup group = new BowTieGroup(file) { Name = "Plant" };
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            Hazard hazard = new Hazard(file) { Name = "Gas under pressure" };
            group.Hazards.Add(hazard);
            group.Hazards.Add(new Hazard(file) { Name = "Working at height" });
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".btf");
            file.Serialize(path);
            BowTieCaseFile other = BowTieCaseFile.Deserialize(path);
            other.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            other.BowTieGroupContainer.BowTieGroups.Single().Hazards.First().Owner = "Operations";

            // The compare window's own worker: the window reaches it only through file dialogs.
            var differ = new CaseFileDiffer(file);
            differ.CompareEntities(file, other);

            PageCache change = Assert.Single(differ.Changes);
            Assert.Same(hazard, change.X);
            Assert.Equal(PageCache.ModTypeEnum.UpdateProperties, change.ModType);
            File.Delete(path);
        }

        [Fact]
        public void CompareScriptShowsTheNewNameOfAThreatRenamedUnderTheComparedHazard()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            Hazard[] hazards = { new Hazard(file) { Name = "Gas under pressure" }, new Hazard(file) { Name = "Gas under pressure" } };
            string[] threats = { "Corrosion", "Erosion" };
            for (int i = 0; i < 2; i++)
            {
                Threat threat = new Threat(file) { Name = threats[i] };
                hazards[i].Threats.Add(threat);
                threat.BowTieControls.Add(new BowTieControl(file) { Name = "Coating" });
            }

            // The barrier stays under the renamed threat, so the compare reads a rename, not a delete and an add.
            CaseDiffDialog.Instance.CompareEntities(hazards[0], "Before", hazards[1], "After");

            object script = typeof(CaseDiffDialog).GetField("scriptViewerControl", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(CaseDiffDialog.Instance);
            RichTextBox output = (RichTextBox)script.GetType().GetField("richTextBoxOutput", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(script);
            Assert.Contains("Erosion", output.Text);
        }

        [Fact]
        public void BackAndForwardWalkTheShownEntities()
        {
            BowTieCaseFile file = new BowTieCaseFile { License = BowTieCaseFile.LicenseEnum.BowTieXP };
            Hazard first = new Hazard(file) { Name = "Gas under pressure" };
            Hazard second = new Hazard(file) { Name = "Working at height" };
            Window();
            AppCore.Instance.ShowEntity(first);
            AppCore.Instance.ShowEntity(second);

            Field<ToolStripMenuItem>("backMenuItem").PerformClick();
            Assert.Empty(AppCore.Instance.BackList);
            Assert.Equal(new[] { second.ToString() }, AppCore.Instance.ForwardList);
            Field<ToolStripMenuItem>("forwardMenuItem").PerformClick();
            Assert.Equal(new[] { first.ToString() }, AppCore.Instance.BackList);
        }

        [Fact]
        public void DeleteMenuItemRemovesTheEntitySelectedInTheCaseFileTree()
        {
            Hazard hazard = OpenFileWithAHazard();
            BowTieCaseFile file = hazard.OwningBowTieCaseFile;
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            // Licensed again (see the first test), the tree is built anew to show the threat.
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            CaseFileTreePanel.Instance.CaseFile = null;
            CaseFileTreePanel.Instance.CaseFile = file;
            ClickWithSelection(CaseFileTreePanel.Instance, () => CaseFileTreePanel.Instance.SelectEntity(threat), "deleteItem");

            Assert.Empty(hazard.Threats);
        }

        [Fact]
        public void AddThreatInTheDiagramsContextMenuAddsAThreatToTheHazardShown()
        {
            Hazard hazard = OpenFileWithAHazard();
            hazard.OwningBowTieCaseFile.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            // With in-place editing the threat is added at once, without the editor dialog.
            InPlace(() =>
            {
                BowTieDiagramView.Instance.CurrentHazard = hazard;
                ClickWithSelection(BowTieDiagramView.Instance, () => BowTieDiagramView.Instance.SelectEntity(hazard), "cmdFormDiagAddThreat");

                Assert.Single(hazard.Threats);
                // Only the commands that apply to a hazard in the bow-tie are offered.
                Assert.True(Field<ToolStripMenuItem>("cmdFormDiagAddThreat").Available);
                Assert.False(Field<ToolStripMenuItem>("cmdFormDiagAddEvent").Available);
            });
        }

        [Fact]
        public void AFileThatIsNotACaseFileIsRefusedWithTheProgramsMessage()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".btf");
            File.WriteAllText(path, "not a case file");
            CommandManager.Inst.Clean = true;
            BowTieCaseFile current = Config.Inst.CurrentFile;
            // The program's message box is read and closed as soon as it shows (the file's text is not read: Mono draws it).
            string shown = null;
            try
            {
                Answering(() => Handle("OnRecentFileClick", new ToolStripMenuItem { Tag = path }, EventArgs.Empty), box => { shown = box.Text; box.Close(); });
            }
            finally
            {
                File.Delete(path);
            }

            Assert.Same(current, Config.Inst.CurrentFile);
            Assert.Equal(ReportListViewIds.FormMain_ErrorLoadingFile, shown);
            Assert.Equal(ReportListViewIds.FormMain_LoadFailed, Field<ToolStripStatusLabel>("statusLabel1").Text);
        }
    }
}
