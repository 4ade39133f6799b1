/*
 * Drives the main window and its diagram views in-process, then checks the data model or the drawn
 * diagram document. It uses context-menu items, private tool-strip handlers reached by reflection,
 * simulated hover and clicks, and modal dialogs answered by callbacks. The tests share singleton
 * views such as BowTieDiagramView.Instance, DiagramHost.Instance and CaseFileTreePanel.Instance,
 * and each one opens a file through StartTests before it draws. Construction makes the window and
 * turns animation off so nodes stand at their final places, and Dispose restores animation and
 * clears the window history. Other tests paint icons onto bitmaps and test pixel brightness, or
 * export the bow tie and parse the SVG.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Xunit;

namespace ActionEnumeration.Tests
{
    /// <summary>
    /// All tests in the "Windows" xUnit collection run one after another, never in parallel with
    /// each other, which the shared singleton windows need.
    /// </summary>
    [Collection("Windows")]
    public class DiagramWindowTests : IDisposable
    {
        /// <summary>
        /// The field initializer runs before the constructor body, so this holds the animation
        /// setting from before the window was made, and Dispose puts it back.
        /// </summary>
        private readonly bool animated = TertiaryAnimationManager.Instance.Enabled;

        /// <summary>
        /// Without animation the bow tie's nodes are in place at once, as a shown view has them when its animation ends.
        /// The window and its bow-tie view come first: the view, when made, turns the animation on from the settings.
        /// </summary>
        public DiagramWindowTests()
        {
            StartTests.Window();
            TertiaryAnimationManager.Instance.Enabled = false;
        }

        /// <summary>The adds show the new entity, which puts it in the window's history; other tests start from none.</summary>
        public void Dispose()
        {
            TertiaryAnimationManager.Instance.Enabled = animated;
            StartTests.ClearHistory();
        }

        /// <summary>The open file's hazard shown in the bow tie, with a threat behind a control.</summary>
        private static Threat ShowHazardWithAThreat()
        {
            // The view is there before the file opens, as the window hosts it from its start.
            BowTieDiagramView view = BowTieDiagramView.Instance;
            Hazard hazard = StartTests.OpenFileWithAHazard();
            BowTieCaseFile file = hazard.OwningBowTieCaseFile;
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            threat.BowTieControls.Add(new BowTieControl(file) { Name = "Coating" });
            // CurrentHazard is set last, after the threat and its control exist, so the drawn bow
            // tie includes both.
            view.CurrentHazard = hazard;
            return threat;
        }

        [Fact]
        public void TheOperationsAndHazardsModelDrawsOnlyTheOperationsLineWhenABarrierHasAnActivity()
        {
            Hazard hazard = StartTests.OpenFileWithAHazard();
            BowTieCaseFile file = hazard.OwningBowTieCaseFile;
            Operation drilling = new Operation(file) { Description = "Drilling" };
            file.OperationContainer.Operations.Add(drilling);
            hazard.Operations.Add(drilling);
            ManagementSystem system = new ManagementSystem(file);
            file.ManagementSystemContainer.ManagementSystems.Add(system);
            system.Activities.Add(new Activity(file) { Name = "Inspect coating" });
            Threat threat = new Threat(file) { Name = "Corrosion" };
            hazard.Threats.Add(threat);
            threat.BowTieControls.Add(new BowTieControl(file) { Name = "Coating" });
            // The barrier's link to a management-system activity is the case the test name speaks
            // of.
            threat.BowTieControls[0].Activities.Add(system.Activities[0]);

            DiagramHost.Instance.BuildOperationsAndHazardsReducedDiagram();

            // All layers are flattened and their StyledLinks counted, and exactly one must be
            // drawn.
            Assert.Single(DiagramHost.Instance.DiagramView.Document.Layers.SelectMany(layer => layer).OfType<StyledLink>());
        }

        /// <summary>An open file's operation over its hazard "Gas under pressure" and a later-added "Ammonia release".</summary>
        private static Operation OperationOverTwoHazards(out Hazard ammonia)
        {
            Hazard gas = StartTests.OpenFileWithAHazard();
            BowTieCaseFile file = gas.OwningBowTieCaseFile;
            // The licence the operation's models ask for.
            file.License = BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP | BowTieCaseFile.LicenseEnum.Advanced;
            // The new hazard joins the group of the file's first hazard after "Gas under
            // pressure", which the tests read back as Hazards[0].
            ammonia = new Hazard(file) { Name = "Ammonia release" };
            ((BowTieGroup)gas.Parent).Hazards.Add(ammonia);
            Operation drilling = new Operation(file) { Description = "Drilling" };
            file.OperationContainer.Operations.Add(drilling);
            gas.Operations.Add(drilling);
            ammonia.Operations.Add(drilling);
            return drilling;
        }

        /// <summary>Draws the operation's simple job-titles model, the last of its models' menu items; gives where an entity's node lies.</summary>
        private static Func<Entity, RectangleF> DrawOperationModel(Operation operation)
        {
            // Last() takes the final entry of the operation's model menu items, and PerformClick
            // draws that model into DiagramHost's view.
            DiagramHost.Instance.ListItemsAvailableForDrawingRelationshipModel(operation, false).Last().PerformClick();
            DiagramItem[] nodes = DiagramHost.Instance.DiagramView.Document.OfType<DiagramItem>().ToArray();
            // Nodes are matched by UserTag being the entity, and Single throws if the entity is
            // drawn zero times or more than once.
            return entity => nodes.Single(node => node.UserTag == entity).Bounds;
        }

        [Fact]
        public void TheOperationModelDrawsTheOperationsHazardsInARowInNameOrder()
        {
            Operation drilling = OperationOverTwoHazards(out Hazard ammonia);
            Hazard gas = ((BowTieGroup)ammonia.Parent).Hazards[0];

            Func<Entity, RectangleF> drawn = DrawOperationModel(drilling);

            // "Ammonia release" sorts before "Gas under pressure", so in name order the ammonia
            // node lies wholly left of the gas node although it was added later.
            Assert.True(drawn(ammonia).Right < drawn(gas).Left);
        }

        [Fact]
        public void TheOperationModelPutsAHazardsSingleJobTitleOnItsRightClearOfTheNextHazard()
        {
            Operation drilling = OperationOverTwoHazards(out Hazard ammonia);
            BowTieCaseFile file = ammonia.OwningBowTieCaseFile;
            JobTitle operatorTitle = new JobTitle(file) { Description = "Operator" };
            file.JobTitles.JobTitles.Add(operatorTitle);
            Threat leak = new Threat(file) { Name = "Valve leak" };
            ammonia.Threats.Add(leak);
            // Making the operator accountable for the leak's control gives the ammonia hazard
            // exactly one job title.
            leak.BowTieControls.Add(new BowTieControl(file) { Name = "Valve inspection", Accountable = operatorTitle });

            Func<Entity, RectangleF> drawn = DrawOperationModel(drilling);

            // Below the hazard, between it and the next hazard "Gas under pressure".
            RectangleF title = drawn(operatorTitle);
            Assert.True(drawn(ammonia).Right < title.Left && title.Right < drawn(((BowTieGroup)ammonia.Parent).Hazards[0]).Left);
        }

        [Fact]
        public void TheGlobalHazardMarkersArrowIsPaintedBlackWithinItsWhiteOutline()
        {
            using (Bitmap image = new Bitmap(140, 100))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                // On a gray background, both the black arrow and its white outline differ in
                // brightness from the untouched pixels.
                graphics.Clear(Color.Gray);
                // A view zoomed to 400 %: the marker draws its icon at scale 2, so an icon unit is 8 pixels.
                graphics.ScaleTransform(4, 4);
                new MarkerShape2 { Mode = MarkerShape2.MarkerMode.Detailed }.Paint(graphics, null);

                // Inside the arrow's shaft (y 5.576 to 7.576, 44.6 to 60.6 pixels), within half a unit of its edges.
                Assert.True(image.GetPixel(19, 47).GetBrightness() < 0.3f);
                // Both probes at x 19, y 47 and y 57, lie in the 44.6 to 60.6 pixel shaft, and
                // brightness under 0.3 means near-black rather than the white outline or the gray
                // background.
                Assert.True(image.GetPixel(19, 57).GetBrightness() < 0.3f);
            }
        }

        [Fact]
        public void TheSpeakerIconsLayoutSizeHoldsAllItDraws()
        {
            SpeakerIcon icon = new SpeakerIcon();
            using (Bitmap image = new Bitmap(60, 40))
            using (Graphics graphics = Graphics.FromImage(image))
            {
                graphics.Clear(Color.White);
                // The icon is drawn at the origin at scale 1, so pixel coordinates compare
                // directly with GetIconSize(1).
                icon.DrawIcon(graphics, PointF.Empty, 1);

                SizeF size = icon.GetIconSize(1);
                // Every pixel its black strokes darken; smoothing's faint fringe and the arrow's white outline are left out.
                for (int x = 0; x < image.Width; x++)
                    for (int y = 0; y < image.Height; y++)
                        if (image.GetPixel(x, y).GetBrightness() < 0.8f)
                            Assert.True(x < size.Width && y < size.Height, x + ", " + y + " lies outside " + size);
            }
        }

        [Fact]
        public void AnEntityLinkIsDrawnAsThickAsItsCaseFilesDiagramLines()
        {
            Hazard hazard = StartTests.OpenFileWithAHazard();
            hazard.OwningBowTieCaseFile.DisplayOptions.DiagramLineThickness = 5;

            // The link is made with a null first argument, and its pen width must follow the
            // hazard's case-file display option, set to 5 above.
            BowTieEntityLink link = new BowTieEntityLink(null, hazard, hazard.Operations);

            Assert.Equal(5f, link.Pen.Width);
        }

        private static void ClickInTheBowTie(Entity selected, string menuItem)
        {
            // Selects the entity in the bow-tie view, then clicks the named menu item through
            // StartTests.ClickWithSelection.
            StartTests.ClickWithSelection(BowTieDiagramView.Instance, () => BowTieDiagramView.Instance.SelectEntity(selected), menuItem);
        }

        private static T ViewField<T>(string name)
        {
            // Reads a private instance field of the bow-tie view by reflection: a wrong name makes
            // GetField return null and the GetValue call throw.
            return (T)typeof(BowTieDiagramView).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BowTieDiagramView.Instance);
        }

        private static void Accept(Form form, string typeName)
        {
            // Only a form whose type name matches is accepted through its AcceptButton, and any
            // other form is left alone.
            if (form.GetType().Name == typeName) ((Button)form.AcceptButton).PerformClick();
        }

        [Fact]
        public void AddBowTieControlAndTheTermAndConsequencesItemsAddWhereTheirLabelsSay()
        {
            Threat threat = ShowHazardWithAThreat();
            Hazard hazard = (Hazard)threat.Parent;
            BowTieControl coating = threat.BowTieControls[0];
            // With in-place editing each add takes effect at once, without the editor dialog.
            StartTests.InPlace(() =>
            {
                ClickInTheBowTie(coating, "addBowTieControlToolStripMenuItem");
                // The added control goes ahead of the selected coating, moving coating from index
                // 0 to 1.
                Assert.Equal(1, threat.BowTieControls.IndexOf(coating));
                ClickInTheBowTie(coating, "termMenuItemRight2");
                // This item adds after the coating: the coating stays at index 1 and the count
                // becomes 3.
                Assert.Equal(new[] { 1, 3 }, new[] { threat.BowTieControls.IndexOf(coating), threat.BowTieControls.Count });
                ClickInTheBowTie(coating, "toolStripMenuItem_Consequences_AddThreat");
                ClickInTheBowTie(coating, "toolStripMenuItem_Consequences_AddConsequence");
                // The threat and consequence items each add one to the hazard, giving two threats
                // and one consequence.
                Assert.Equal(new[] { 2, 1 }, new[] { hazard.Threats.Count, hazard.Consequences.Count });
            });
        }

        [Fact]
        public void DeleteSelectedActionsDeletesTheActionSelectedInTheList()
        {
            Threat threat = ShowHazardWithAThreat();
            threat.Actions.Add(new Tordaza.BowTieXP.Data.Action(threat.OwningBowTieCaseFile) { Name = "Inspect the coating" });
            EntityTreePanel list = EntityTreePanel.Instance;
            list.LoadEntities(threat, threat.Actions);

            // The first list item is selected through the panel's private listView field, and
            // OnSelectionChanged is then called so the panel knows the selection before the delete
            // item is clicked.
            StartTests.ClickWithSelection(list, () =>
            {
                ((Tordaza.Windows.Forms.ClvListView)typeof(EntityTreePanel).GetField("listView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(list)).Items[0].Selected = true;
                list.OnSelectionChanged();
            }, "deleteSelectedActionsToolStripMenuItem");

            Assert.Empty(threat.Actions);
        }

        [Fact]
        public void AddHazardGivesTheGroupSelectedInAnEmptyFileItsFirstHazard()
        {
            // Clean is set before the Ctrl+N new-file command, and Record.Exception catches and
            // ignores anything that command throws.
            CommandManager.Inst.Clean = true;
            Record.Exception(() => StartTests.FileCommand(Keys.Control | Keys.N).PerformClick());
            BowTieCaseFile file = Config.Inst.CurrentFile;
            file.License = BowTieCaseFile.LicenseEnum.BowTieXP;
            BowTieGroup group = new BowTieGroup(file) { Name = "Plant" };
            file.BowTieGroupContainer.BowTieGroups.Add(group);
            // Setting CaseFile to null and back makes the tree panel load the file again, now with
            // the group added after opening.
            CaseFileTreePanel.Instance.CaseFile = null;
            CaseFileTreePanel.Instance.CaseFile = file;

            // With in-place editing the hazard is added at once, without the editor dialog.
            StartTests.InPlace(() =>
            {
                StartTests.ClickWithSelection(CaseFileTreePanel.Instance, () => CaseFileTreePanel.Instance.SelectEntity(group), "m_CmdAddHazard");
            });

            Assert.Single(group.Hazards);
        }

        private static DiagramItem Shown(Entity entity)
        {
            // FirstOrDefault gives null when the entity has no shape in the drawn bow tie, which
            // is how the tests detect hidden or collapsed entities.
            return BowTieDiagramView.Instance.View.Document.OfType<DiagramItem>().FirstOrDefault(item => item.Entity == entity);
        }

        private static void ViewHandler(string handler, string button)
        {
            // Invokes a private handler of the view, passing the named private tool-strip button
            // as sender and EventArgs.Empty.
            typeof(BowTieDiagramView).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(BowTieDiagramView.Instance, new object[] { ViewField<ToolStripButton>(button), EventArgs.Empty });
        }

        [Fact]
        public void AThreatToggledHiddenLeavesTheBowTieWhileOnlyVisibleItemsShowAndResetBringsItBack()
        {
            Threat threat = ShowHazardWithAThreat();

            ClickInTheBowTie(threat, "cmdFormDiagToggleVisibility");
            // The window is not shown here, so its focus change suspended editing in the view (UpdateEditingState).
            BowTieDiagramView.Instance.ResumeEditing();
            // The view's mode and reset buttons stand in a tool strip the view never shows: their handlers are called.
            ViewHandler("OnShowNoneModeChecked", "showNoneButton");
            // The finally switches back to show-selected mode, so later tests do not start in
            // show-none mode even if an assertion fails.
            try
            {
                Assert.True(threat.SelectiveVisibility);
                Assert.Null(Shown(threat));
                ViewHandler("OnResetVisibilityClicked", "zoomOutButton");
                Assert.NotNull(Shown(threat));
            }
            finally
            {
                ViewHandler("OnShowSelectedModeChecked", "cutButton");
            }
        }

        [Fact]
        public void AddHazardInAllBowTieControlsGivesTheLocalHazardTheGlobalOnesBarriers()
        {
            Threat threat = ShowHazardWithAThreat();
            Hazard hazard = (Hazard)threat.Parent;
            threat.BowTieControls.Add(new BowTieControl(threat.OwningBowTieCaseFile) { Name = "Wall thickness inspection" });
            BowTieGroup group = (BowTieGroup)hazard.Parent;

            // Answering runs the click and answers the dialog it opens, accepting only a
            // CopyOptionsDialog.
            StartTests.Answering(() => ClickInTheBowTie(hazard, "addHazardInAllBowTieControlsToolStripMenuItem"), form => Accept(form, "CopyOptionsDialog"));

            // The local hazard is added after the global one, at index 1 of the group.
            Hazard local = group.Hazards[1];
            Assert.Same(hazard, local.GlobalHazard);
            // Each local control links back to the global control at the same position, in the
            // same order.
            Assert.Equal(threat.BowTieControls, local.Threats.Single().BowTieControls.Select(control => control.GlobalBowTieControl));
            Assert.Equal(new[] { "Coating", "Wall thickness inspection" }, local.Threats.Single().BowTieControls.Select(control => control.Name));
            // The command's transaction must be closed once the command is done.
            Assert.False(CommandManager.Inst.IsInTransaction);
        }

        /// <summary>The save dialog is answered with the path, typed into its name box, and saved.</summary>
        private static void SaveAs(Form form, string path)
        {
            // Any form other than the save dialog is ignored.
            if (form.GetType().Name != "DialogForm") return;
            Control[] controls = Descendants(form).ToArray();
            // The name box is the first combo box with an editable drop-down style, and the two
            // exports differ only in the extension of the path typed here.
            controls.OfType<ComboBox>().First(box => box.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
            ((Button)form.AcceptButton).PerformClick();
        }

        private static IEnumerable<Control> Descendants(Control control)
        {
            // Walks the whole control tree depth-first, each parent before its children.
            foreach (Control child in control.Controls)
            {
                yield return child;
                foreach (Control descendant in Descendants(child)) yield return descendant;
            }
        }

        [Fact]
        public void ExportWritesTheBowTieAsAPictureAndAsAnSvgNamingEveryShape()
        {
            Threat threat = ShowHazardWithAThreat();
            // A fresh folder named by a new Guid under the temp path keeps the exports apart from
            // other files.
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            string png = Path.Combine(folder, "bowtie.png"), svg = Path.Combine(folder, "bowtie.svg");
            // The dialog opens on the desktop folder, which Mono's dialog refuses when it is missing.
            Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Desktop));

            StartTests.Answering(() => BowTieDiagramView.Instance.ExportDiagram("Gas under pressure"), form => SaveAs(form, png));
            StartTests.Answering(() => BowTieDiagramView.Instance.ExportDiagram("Gas under pressure"), form => SaveAs(form, svg));

            // The bow tie lies wide: threat, control, top event (the hazard above it).
            using (Image image = Image.FromFile(png))
                Assert.True(image.Width > image.Height);
            // The drawing's texts, its lines joined as the shapes wrap them.
            var document = new System.Xml.XmlDocument();
            document.Load(svg);
            // Whitespace-only text nodes are dropped, so the joined string holds only the visible
            // texts.
            string drawing = string.Join(" ", document.SelectNodes("//text()").Cast<System.Xml.XmlNode>().Select(node => node.Value.Trim()).Where(text => text.Length > 0));
            string[] captions = BowTieDiagramView.Instance.View.Document.OfType<DiagramItem>().Where(item => item.Entity != null).Select(item => item.Caption).ToArray();
            Assert.Contains("Coating", captions);
            Assert.All(captions, caption => Assert.Contains(caption, drawing));
            // Each box carries its area in the custom namespace the drawing declares.
            string custom = document.DocumentElement.GetNamespaceOfPrefix("ralnono");
            System.Xml.XmlElement[] boxes = document.GetElementsByTagName("g").Cast<System.Xml.XmlElement>().Where(g => g.GetAttribute("class") == "Box").ToArray();
            Assert.NotEmpty(boxes);
            Assert.All(boxes, box => Assert.NotEmpty(box.GetAttribute("custom_area", custom)));
            Directory.Delete(folder, true);
        }

        [Fact]
        public void CollapseTakesAThreatsBarriersOutOfTheDrawnBowTieAndExpandBringsThemBack()
        {
            Threat threat = ShowHazardWithAThreat();
            BowTieControl coating = threat.BowTieControls[0];
            Assert.NotNull(Shown(coating));

            // Collapse removes the control's shape from the document, and expand puts it back.
            ClickInTheBowTie(threat, "cmdFormDiagNormal_Collapse");
            Assert.Null(Shown(coating));
            ClickInTheBowTie(threat, "cmdFormDiagNormal_Expand");
            Assert.NotNull(Shown(coating));
        }

        [Fact]
        public void TheHazardsAddThreatHandleShowsWhileTheMouseIsNearAndItsClickAddsAThreat()
        {
            Hazard hazard = (Hazard)ShowHazardWithAThreat().Parent;
            // The handle is the one of the shape's ActionHandles lying wholly left of the shape,
            // and a point 10 pixels left of the shape at centre height counts as near.
            DiagramItem shape = Shown(hazard);
            // The add-threat handle stands left of the hazard, beyond its hover area.
            ActionHandle handle = shape.adornments.OfType<ActionHandle>().Single(h => h.Right < shape.Left);
            Northwoods.Go.GoView view = BowTieDiagramView.Instance.View;
            PointF near = new PointF(shape.Left - 10, shape.Center.Y);
            StartTests.Hover(view, near);
            Assert.True(handle.Visible);
            // A point 300 below the shape is far enough for the handle to hide.
            StartTests.Hover(view, new PointF(shape.Center.X, shape.Bottom + 300));
            Assert.False(handle.Visible);
            StartTests.InPlace(() =>
            {
                // The hover moves from the near point onto the handle centre before the press and
                // release, as a real mouse would.
                StartTests.Hover(view, near, handle.Center);
                StartTests.Mouse(view, "OnMouseDown", MouseButtons.Left, handle.Center);
                StartTests.Mouse(view, "OnMouseUp", MouseButtons.Left, handle.Center);
            });
            Assert.Equal(2, hazard.Threats.Count);
        }

        [Fact]
        public void ClearHazardFontAndFontsReturnTheHazardsEntitiesToTheDefaultFontUndoably()
        {
            Threat threat = ShowHazardWithAThreat();
            // Both menu items are tried in turn, each starting from the same non-default font.
            foreach (string item in new[] { "toolStripMenuItem_Consequences_ClearHazardFont", "toolStripMenuItem_Consequences_ClearHazardFonts" })
            {
                threat.Font = new BowTieFont("Arial", 12f, false, true);
                ClickInTheBowTie(threat, item);
                Assert.True(threat.IsDefaultFont);
                // Undo goes through the main window's Undo menu handler and must bring back the
                // exact font that was cleared.
                StartTests.Handle("OnUndoClick", StartTests.Field<ToolStripMenuItem>("Undo"), EventArgs.Empty);
                Assert.Equal(new BowTieFont("Arial", 12f, false, true), threat.Font);
            }
        }
    }
}
