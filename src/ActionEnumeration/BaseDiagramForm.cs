using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using System.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// Base of the dockable diagram controls (bow tie, incident diagram, timeline). It hosts the
    /// GoView with the program's mouse tools, passes the view's events, the case file's coming and
    /// going and the keyboard on to the virtual hooks the diagrams override, and prints.
    /// </summary>
    public abstract partial class BaseDiagramForm : UserControl, IBowTieDockableControl
    {
        /// <summary>
        /// The view, with a selection that draws its handles in their own layer and greys them
        /// while the view has no focus.
        /// </summary>
        private sealed class DiagramGoView : GoView, AnchorProvider
        {
            private readonly BaseDiagramForm form;

            public DiagramGoView(BaseDiagramForm form)
            {
                this.form = form;
            }

            /// <summary>A print job the diagram prepares first (its header and footer).</summary>
            protected override PrintDocument CreatePrintDocument()
            {
                PrintDocument printDocument = base.CreatePrintDocument();
                form.EndEditing();
                form.BeginPrint(form, printDocument);
                return printDocument;
            }

            public Point GetPointerLocation()
            {
                return Point.Round(GetMouseDocPoint());
            }

            public Point GetAnchorPoint()
            {
                return GetPointerLocation();
            }

            protected override GoSelection CreateSelection()
            {
                FocusAwareSelection selection = new FocusAwareSelection(this);
                selection.SelectionsLayer = Layers.CreateNewLayerAfter(Layers.Default);
                return selection;
            }
        }

        private readonly GoView view;
        private readonly ObjectDragTool dragTool;
        private ICollapsibleDiagramView diagramView;
        private BowTieCaseFile caseFile;
        private bool isOpen;

        protected BaseDiagramForm()
        {
            view = new DiagramGoView(this);
            view.Dock = DockStyle.Fill;
            Controls.Add(view);

            // Dragging an object moves it; dragging the background pans, or draws a rubber band
            // while that is enabled; a right click on the background zooms.
            dragTool = new ObjectDragTool(view, this);
            ReplaceTool(view.MouseMoveTools, typeof(GoToolDragging), dragTool);
            view.MouseMoveTools.Add(new RubberBandSelectTool(view));
            view.MouseMoveTools.Add(new PanTool(view));
            view.MouseDownTools.Add(new RightClickZoomTool(view));

            view.ObjectSingleClicked += OnViewObjectSingleClicked;
            view.ObjectDoubleClicked += (sender, e) => OnObjectDoubleClicked(sender, e);
            view.ObjectContextClicked += (sender, e) => OnObjectContextRequested(sender, e);
            view.BackgroundContextClicked += (sender, e) => OnInputContextRequested(sender, e);
            view.ObjectGotSelection += (sender, e) => OnGoSelectionChanged(sender, e);
            view.ObjectLostSelection += (sender, e) => OnGoSelectionChanging(sender, e);
            view.KeyDown += OnViewKeyDown;
            view.MouseDown += (sender, e) => OnMouseDownRecordPoint(sender, e);
            view.MouseMove += OnViewMouseMove;

            Config.Inst.CurrentFileChanged += OnCurrentFileChanged;
            Application.Idle += OnApplicationIdle;
            // Changes that came while the diagram was hidden are caught up when it shows again.
            VisibleChanged += (sender, e) => { if (Visible) OnActivatedRefresh(sender, e); };
        }

        /// <summary>While the diagram is not shown, its change handlers only note what to redo.</summary>
        protected bool IgnoreDiagramChangedEvents
        {
            get { return !Visible; }
        }

        private static void ReplaceTool(System.Collections.Generic.IList<GoTool> tools, Type replaced, GoTool tool)
        {
            for (int i = 0; i < tools.Count; i++)
            {
                if (tools[i].GetType() == replaced)
                {
                    tools[i] = tool;
                    return;
                }
            }
            tools.Insert(0, tool);
        }

        #region View

        /// <summary>The view showing the diagram.</summary>
        public GoView View
        {
            get { return view; }
        }

        /// <summary>
        /// The presenter that lays out the diagram in the view's document; the subclasses set it.
        /// </summary>
        internal ICollapsibleDiagramView DiagramView
        {
            get { return diagramView; }
            set
            {
                diagramView = value;
                // A bow-tie presenter works through the view it is shown in.
                BowTieGraphBase graph = value as BowTieGraphBase;
                if (graph != null) graph.View = view;
                ColumnLayout grid = value as ColumnLayout;
                if (grid != null) grid.SetView(view);
            }
        }

        /// <summary>The animations of this diagram; the subclasses set it.</summary>
        internal AnimationManager CurrentAnimationManager { get; set; }

        internal ObjectDragTool DragTool
        {
            get { return dragTool; }
        }

        /// <summary>The case file the diagram shows.</summary>
        protected BowTieCaseFile ActiveBowTieCaseFile
        {
            get { return caseFile; }
        }

        public virtual bool HasContent
        {
            get { return !view.Document.DefaultLayer.IsEmpty; }
        }

        public virtual bool HasDiagram
        {
            get { return caseFile != null; }
        }

        public virtual bool ShowsNavigator
        {
            get { return false; }
        }

        internal virtual void FitToContent()
        {
            view.RescaleToFit();
        }

        internal virtual void ScrollIntoView(DiagramItem item)
        {
            RectangleF extent = view.DocExtent;
            RectangleF bounds = item.Bounds;
            if (extent.Contains(bounds)) return;
            view.DocPosition = new PointF(bounds.X + bounds.Width / 2 - extent.Width / 2, bounds.Y + bounds.Height / 2 - extent.Height / 2);
        }

        #endregion

        #region Dockable control

        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                if (isOpen == value) return;
                isOpen = value;
                if (isOpen) OnBeforeShow();
            }
        }

        public virtual void OnSelectionChanged()
        {
        }

        public virtual EntitySelectionContext GetCurrentSelectionContext()
        {
            return new EntitySelectionContext();
        }

        public virtual EntitySelectionContext GetDropTarget(Type[] draggedTypes, DragEventArgs e)
        {
            return null;
        }

        public virtual void OnDraggingOver(Type[] types)
        {
        }

        protected virtual void OnDragCancelled()
        {
        }

        #endregion

        #region Case file

        private void OnCurrentFileChanged(object sender, EventArgs e)
        {
            BowTieCaseFile newCaseFile = Config.Inst.CurrentFile;
            if (ReferenceEquals(newCaseFile, caseFile))
            {
                if (caseFile != null) OnFileReloaded();
                return;
            }
            if (caseFile != null)
            {
                OnDocumentClosing(view.Document);
                UnsubscribeFromCaseFile(caseFile);
                DetachCaseFile(caseFile);
                // The diagram of a closed case file goes with it.
                view.Document.Clear();
            }
            caseFile = newCaseFile;
            if (caseFile != null)
            {
                AttachCaseFile(caseFile);
                SubscribeToCaseFile(caseFile);
                OnDocumentOpening(view.Document);
                OnFileOpened();
            }
            UpdateStatusMessages();
        }

        protected virtual void AttachCaseFile(BowTieCaseFile entityTree)
        {
        }

        protected virtual void DetachCaseFile(BowTieCaseFile entityTree)
        {
        }

        protected virtual void SubscribeToCaseFile(BowTieCaseFile newCaseFile)
        {
            newCaseFile.UserDataKeyDefaultSettingsChanged += RefreshUserDataWarning;
        }

        protected virtual void UnsubscribeFromCaseFile(BowTieCaseFile oldCaseFile)
        {
            oldCaseFile.UserDataKeyDefaultSettingsChanged -= RefreshUserDataWarning;
        }

        protected virtual void OnDocumentOpening(GoDocument aDocument)
        {
        }

        protected virtual void OnDocumentClosing(GoDocument aDocument)
        {
            view.Selection.Clear();
        }

        protected virtual void OnFileOpened()
        {
        }

        protected virtual void OnFileReloaded()
        {
        }

        protected virtual void RefreshUserDataWarning(object sender, EventArgs e)
        {
        }

        protected virtual void UpdateStatusMessages()
        {
        }

        #endregion

        #region Layout

        public virtual void RefreshLayout()
        {
            DiagramView?.RefreshLayout();
        }

        public virtual void ReloadLayout()
        {
            RefreshLayout();
        }

        public virtual void RebuildLayout()
        {
            OnLayoutReset();
        }

        protected virtual void OnLayoutReset()
        {
            ResetDiagram();
        }

        protected virtual void ResetDiagram()
        {
            DiagramView?.ApplyLayout();
            RefreshLayout();
        }

        protected virtual void ResetView()
        {
            view.DocScale = 1;
            view.DocPosition = PointF.Empty;
        }

        protected virtual void OnBeginUpdate(object sender, EventArgs e)
        {
            view.BeginUpdate();
        }

        protected virtual void OnEndUpdate(object sender, EventArgs e)
        {
            view.EndUpdate();
        }

        protected virtual void OnActivatedRefresh(object sender, EventArgs e)
        {
        }

        protected virtual void OnBeforeShow()
        {
        }

        private void OnApplicationIdle(object sender, EventArgs e)
        {
            if (Visible) OnIdle(sender, e);
        }

        protected virtual void OnIdle(object sender, EventArgs e)
        {
        }

        #endregion

        #region Selection

        /// <summary>Selects the shape of the entity alone and scrolls it into view.</summary>
        public virtual void SelectEntity(Entity element)
        {
            DiagramItem item = element == null || DiagramView == null ? null : DiagramView.HitTest(element, element.ParentCollection);
            View.Selection.Clear();
            if (item == null) return;
            View.Selection.Add(item);
            ScrollIntoView(item);
        }

        public virtual void SelectEntity(EntitySelectionContext context)
        {
            SelectEntity(context == null || context.SelectedEntity == null ? null : context.SelectedEntity.Entity);
        }

        public virtual void RevealEntity(Entity element)
        {
            DiagramItem item = element == null || DiagramView == null ? null : DiagramView.HitTest(element, element.ParentCollection);
            if (item != null) ScrollIntoView(item);
        }

        protected virtual void OnGoSelectionChanged(object sender, GoSelectionEventArgs e)
        {
        }

        protected virtual void OnGoSelectionChanging(object sender, GoSelectionEventArgs e)
        {
        }

        protected virtual void OnSelectionSuspended(object sender, EventArgs e)
        {
        }

        protected virtual void OnSelectionResumed(object sender, EventArgs e)
        {
        }

        protected virtual void SelectNodeAbove(object sender, EventArgs e)
        {
        }

        protected virtual void SelectNodeBelow(object sender, EventArgs e)
        {
        }

        protected virtual void SelectUpstreamPort(object sender, EventArgs e)
        {
        }

        protected virtual void SelectDownstreamPort(object sender, EventArgs e)
        {
        }

        #endregion

        #region Mouse

        /// <summary>
        /// The subclass sees the pick and the click (a click on a node's button runs the button
        /// itself: EntityShape.OnSingleClick).
        /// </summary>
        private void OnViewObjectSingleClicked(object sender, GoObjectEventArgs e)
        {
            OnObjectPicked(sender, e);
            OnObjectClicked(sender, e);
        }

        protected virtual void OnObjectPicked(object sender, GoObjectEventArgs e)
        {
        }

        protected virtual void OnObjectClicked(object sender, GoObjectEventArgs e)
        {
        }

        protected virtual void OnObjectDoubleClicked(object sender, GoObjectEventArgs e)
        {
        }

        protected virtual void OnObjectContextRequested(object sender, GoObjectEventArgs e)
        {
            ShowContextMenu(sender, e);
        }

        protected virtual void ShowContextMenu(object sender, GoObjectEventArgs e)
        {
        }

        protected virtual void OnInputContextRequested(object sender, GoInputEventArgs e)
        {
        }

        protected virtual void OnInsertEntityInput(object sender, GoInputEventArgs e)
        {
        }

        protected virtual void OnMouseDownRecordPoint(object sender, MouseEventArgs e)
        {
        }

        private DiagramItem probedItem;

        /// <summary>
        /// With no button down, the item under or near the mouse (within the 16 units its hover area
        /// reaches beyond its bounds, see DiagramItem.UpdateHoverState) gets the mouse's point and shows
        /// its handles; the item probed before, while still in the view's document, gets it too and hides
        /// them. Over a shown handle nothing changes, so that the handle can be clicked.
        /// </summary>
        private void OnViewMouseMove(object sender, MouseEventArgs e)
        {
            PointF point = view.ConvertViewToDoc(e.Location);
            if (e.Button != MouseButtons.None || view.PickObject(true, false, point, false) is EntityShape) return;
            DiagramItem item = view.Document.PickObjectsInRectangle(new RectangleF(point.X - 16f, point.Y - 16f, 32f, 32f), GoPickInRectangleStyle.AnyIntersectsBounds, null, 10000).OfType<DiagramItem>().LastOrDefault();
            if (probedItem != null && probedItem != item && probedItem.Document == view.Document) probedItem.SetProbePoint(point);
            probedItem = item;
            if (item != null) item.SetProbePoint(point);
        }

        #endregion

        #region Keyboard

        private void OnViewKeyDown(object sender, KeyEventArgs e)
        {
            OnKeyDown(sender, e);
            if (!e.Handled && (e.KeyCode == Keys.Apps || e.KeyCode == Keys.F10 && e.Shift))
                OnKeyDownShowMenu(sender, e);
        }

        protected virtual void OnKeyDown(object sender, KeyEventArgs e)
        {
        }

        protected virtual void OnKeyDownShowMenu(object sender, KeyEventArgs e)
        {
        }

        protected virtual void EndEditing()
        {
            EndInPlaceEditing(true);
        }

        #endregion

        #region Profiles, header and footer

        /// <summary>A display options profile as an entry of the profile list.</summary>
        public sealed class ProfileItem
        {
            public ProfileItem(DiagramDisplayOptionsProfile profile)
            {
                Profile = profile;
            }

            public DiagramDisplayOptionsProfile Profile { get; private set; }

            public override string ToString()
            {
                return Profile == null ? "" : Profile.Name;
            }
        }

        protected virtual ToolStripComboBox ProfileComboBox
        {
            get { return null; }
        }

        protected virtual ToolStripComboBox SelectorComboBox
        {
            get { return null; }
        }

        protected virtual void FillProfileList(ToolStripComboBox comboBox)
        {
        }

        protected virtual BowTieAlignment DiagramAlignment
        {
            get { return BowTieAlignment.None; }
        }

        protected virtual string HeaderText
        {
            get { return ""; }
        }

        protected virtual string FooterText
        {
            get { return ""; }
        }

        #endregion

        #region Print and export

        protected virtual void BeginPrint(object sender, PrintDocument printDocument)
        {
            printDocument.DocumentName = HeaderText;
        }

        /// <summary>The diagram, as the view's document holds it, as a picture on the clipboard.</summary>
        public virtual void CopyDiagram()
        {
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                Tordaza.BowTieXP.Diagram.ImageGenerator.DrawPages(View.Document, new Tordaza.BowTieXP.Diagram.ImageOptions(), stream);
                using (Image image = Image.FromStream(stream)) Clipboard.SetImage(image);
            }
        }

        /// <summary>
        /// Saves the diagram under the name the user picks, the title proposed: an .svg file as
        /// the presenter's SVG drawing, where it makes one, another file as the view's document
        /// drawn in the image format its extension names.
        /// </summary>
        public virtual void ExportDiagram(string title)
        {
            string path = FileDialogHelper.Instance.ShowSaveDialogWithName(this, FileDialogHelper.FileDialogKind.Image, title);
            if (path == null) return;
            IXmlExportable svg = DiagramView as IXmlExportable;
            System.Drawing.Imaging.ImageFormat format;
            if (svg != null && string.Equals(System.IO.Path.GetExtension(path), ".svg", StringComparison.OrdinalIgnoreCase))
                svg.ToXml().Save(path);
            else if (DiagramControl.ImageFormatFromFileName(path, out format))
                using (System.IO.FileStream stream = System.IO.File.Create(path))
                    Tordaza.BowTieXP.Diagram.ImageGenerator.DrawPages(View.Document, new Tordaza.BowTieXP.Diagram.ImageOptions { ImageFormat = format }, stream);
        }

        #endregion

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                Config.Inst.CurrentFileChanged -= OnCurrentFileChanged;
                Application.Idle -= OnApplicationIdle;
            }
            base.Dispose(disposing);
        }
    }
}
