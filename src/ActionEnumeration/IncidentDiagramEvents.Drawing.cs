using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// The incident diagram view's drawing cycle (build, refresh, rebuild on idle), its selection,
    /// the events the main window listens to, the toolbar and menu commands, the hazards menu and
    /// the model-change handlers that move or drop shapes.
    /// </summary>
    public sealed partial class IncidentDiagramEvents : IDragDropControl
    {
        private IncidentDiagramEventHandler toolbarState;
        private bool isUpdatingSelection = false;
        private bool hasHiddenCausations = false;
        private bool hasHiddenIncidentControls = false;
        private Label warningBanner;

        /// <summary>Raised when the selection in the diagram changes.</summary>
        public event EventHandler SelectionChanged;

        /// <summary>Asks the main window to open entities in the editor.</summary>
        public event RequestEditEntitiesEventHandler RequestEditEntities;

        /// <summary>Raised when shapes are dragged out of the view.</summary>
        public event ItemDragEventHandler ItemDrag;

        #region IDragDropControl

        Control IDragDropControl.Control
        {
            get { return this; }
        }

        /// <summary>Drops are taken while an editable diagram is shown.</summary>
        public bool AcceptScrapBookDrop
        {
            get { return HasDiagram && !Diagram.IsReadOnly; }
        }

        public DragDropEffects DefaultEffects
        {
            get { return DragDropEffects.Link; }
        }

        #endregion

        #region View settings

        internal bool ShowGrid { get; set; }

        internal bool SnapToGrid { get; set; }

        internal int GridSize { get; set; }

        internal bool ShowZones { get; set; }

        /// <summary>The tool strips the main window registers for this view.</summary>
        internal ToolStrip[] ToolStrips { get; set; }

        internal GoSelection Selection
        {
            get { return View.Selection; }
        }

        #endregion

        #region Drawing

        /// <summary>Marks the diagram for a rebuild on the next idle pass.</summary>
        internal void requestDiagramUpdate()
        {
            isDirty = true;
        }

        /// <summary>Lays the current diagram out in the view again from the model.</summary>
        internal void RefreshDiagram()
        {
            if (!HasDiagram) return;
            isUpdatingSelection = true;
            try
            {
                List<Entity> selected = SelectedEntities();
                Presenter.LoadDiagram(Diagram);
                foreach (Entity entity in selected) SelectItem(entity, false);
            }
            finally
            {
                isUpdatingSelection = false;
            }
            UpdateHiddenContentFlags();
            ShowDiagramWarning();
            UpdateCommandStates();
        }

        /// <summary>The whole redraw the layout menu, the grid and the idle pass ask for.</summary>
        private void RebuildDiagram()
        {
            RefreshDiagram();
        }

        /// <summary>Called by the colour assignment: the layout depends on the shown entities.</summary>
        internal void DoLayout()
        {
            RefreshDiagram();
        }

        /// <summary>The view mode of the main window changed: the shapes show other things.</summary>
        public void UpdateViewMode()
        {
            RefreshDiagram();
        }

        /// <summary>Redraws now when level is above 0; otherwise on the next idle pass.</summary>
        internal void UpdateView(int level)
        {
            if (level > 0) RefreshDiagram();
            else requestDiagramUpdate();
        }

        private void BuildDiagram()
        {
            View.BeginUpdate();
            try
            {
                RefreshDiagram();
                UpdateZoneMenuItems();
                UpdateRenderModeChecks();
            }
            finally
            {
                View.EndUpdate();
            }
            FitToContent();
        }

        private void ClearDiagram()
        {
            Presenter.Diagram = null;
            View.Document.Clear();
            hasHiddenCausations = false;
            hasHiddenIncidentControls = false;
            SetWarningBanner(string.Empty, string.Empty, Color.Red);
            UpdateZoneMenuItems();
            UpdateCommandStates();
        }

        /// <summary>Ends an in-place edit, so its text is kept before the diagram changes.</summary>
        private void CommitPendingChanges()
        {
            if (View.Focused || ContainsFocus) View.Focus();
        }

        private void UpdateTitle()
        {
            Text = Diagram == null ? string.Empty : Diagram.Text;
        }

        private void UpdateHiddenContentFlags()
        {
            hasHiddenCausations = false;
            hasHiddenIncidentControls = false;
            if (Diagram == null) return;
            foreach (IncidentControl control in Diagram.GetAllContainedOfType<IncidentControl>())
            {
                hasHiddenIncidentControls = true;
                if (control.BscatCausations.Count > 0 || control.BfaCausations.Count > 0) hasHiddenCausations = true;
            }
        }

        /// <summary>A line of text over the top of the view; an empty text hides it.</summary>
        private void SetWarningBanner(string title, string text, Color color)
        {
            if (warningBanner == null)
            {
                warningBanner = new Label { AutoSize = true, BackColor = Color.Transparent, Location = new Point(4, 4) };
                View.Controls.Add(warningBanner);
            }
            warningBanner.Tag = title;
            warningBanner.Text = text;
            warningBanner.ForeColor = color;
            warningBanner.Visible = !string.IsNullOrEmpty(text);
        }

        /// <summary>Draws attention to a tool strip button by checking it.</summary>
        private void HighlightButton(ToolStripButton button)
        {
            button.Checked = true;
        }

        private void SetNoneCheckState()
        {
            UpdateRenderModeChecks();
            UpdateLayoutMenuItems();
            UpdateZoneMenuItems();
        }

        private void ApplyEditMode()
        {
            editModeButton.Checked = EditMode;
            UpdateDragBehavior();
            View.Invalidate();
        }

        /// <summary>The icon of the entity's kind for menu items, or null when there is none.</summary>
        internal Image GetMenuIcon(Entity entity)
        {
            int index = (int)entity.TreeViewImageIndex;
            return index >= 0 && index < menuIconImages.Images.Count ? menuIconImages.Images[index] : null;
        }

        private void SetExpandLevel(int level)
        {
            Presenter.ModelLevel = level;
            RefreshDiagram();
        }

        #endregion

        #region Selection

        public override void SelectEntity(Entity element)
        {
            // A change still waiting for the idle pass is drawn first, so an entity just added has its shape.
            if (isDirty) { isDirty = false; RebuildDiagram(); }
            isUpdatingSelection = true;
            try
            {
                View.Selection.Clear();
                SelectItem(element, true);
            }
            finally
            {
                isUpdatingSelection = false;
            }
            OnSelectionChanged();
        }

        private void SelectItem(Entity element, bool scroll)
        {
            DiagramItem item = element == null ? null : Presenter.FindDisplayItem(element);
            if (item == null) return;
            View.Selection.Add(item);
            if (scroll) ScrollIntoView(item);
        }

        internal void ScrollToEntity(Entity entity)
        {
            RevealEntity(entity);
        }

        /// <summary>The entities of the selected shapes, each once.</summary>
        private List<Entity> SelectedEntities()
        {
            List<Entity> entities = new List<Entity>();
            foreach (GoObject obj in View.Selection)
            {
                DiagramItem item = obj as DiagramItem;
                if (item != null && item.Entity != null && !entities.Contains(item.Entity)) entities.Add(item.Entity);
            }
            return entities;
        }

        /// <summary>The selection of the view as entities in their lists.</summary>
        private EntitySelectionContext SelectionContextFromView()
        {
            EntitySelectionContext context = new EntitySelectionContext();
            foreach (GoObject obj in View.Selection)
            {
                DiagramItem item = obj as DiagramItem;
                if (item != null && item.Entity != null) context.Add(item.Entity, item.BowTieList);
            }
            return context;
        }

        private void RaiseSelectionChanged()
        {
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        private void EditEntities(List<Entity> entities)
        {
            RequestEditEntities?.Invoke(this, new RequestEditEntitiesEventArgs(entities));
        }

        internal bool CanEditInPlace(GoObject goObject, PointF docPoint, EntitySelectionContext context)
        {
            return ShouldEditInPlace(goObject, docPoint, context);
        }

        internal void StartInPlaceEdit(GoObject goObject, PointF docPoint, GraphableEntity entity, bool selectAll)
        {
            DisplayPopupEditorAtDocPosition(goObject, docPoint, entity, selectAll);
        }

        internal void BeginInPlaceEdit(GraphableEntity entity, bool selectAll)
        {
            BeginInPlaceEditing(entity, selectAll);
        }

        /// <summary>Enables the commands that need a diagram, a selection or something to undo.</summary>
        private void UpdateCommandStates()
        {
            bool hasDiagram = HasDiagram;
            bool editable = hasDiagram && !Diagram.IsReadOnly;
            EntitySelectionContext selection = SelectionContextFromView();
            bool hasSelection = !selection.IsEmptySelection;
            deleteButton.Enabled = editable && hasSelection;
            cutMenuItem.Enabled = editable && hasSelection && EntityClipboard.Inst.CanCut(selection);
            copyMenuItem.Enabled = hasSelection;
            pasteMenuItem.Enabled = editable;
            undoButton.Enabled = CommandManager.Inst.CanUndo;
            redoButton.Enabled = CommandManager.Inst.CanRedo;
            hazardsDropDown.Enabled = editable && Diagram.IsBarrierBasedMethodology;
            alignButton.Enabled = editable && hasSelection;
            sendBackButton.Enabled = hasSelection;
            foreach (ToolStripItem item in new ToolStripItem[] { printButton, saveButton, openButton, fitButton, actualSizeButton, exportButton, zoomInButton, zoomOutButton, zoomButton, bringForwardButton })
                item.Enabled = hasDiagram;
        }

        #endregion

        #region Hazards menu

        /// <summary>One item per hazard of the case file; picking one adds an event for it.</summary>
        private void UpdateHazardsMenu()
        {
            if (hazardsDropDown == null) return;
            hazardsDropDown.DropDownItems.Clear();
            BowTieCaseFile caseFile = CaseFile;
            if (caseFile == null) return;
            foreach (Hazard hazard in caseFile.BowTieGroupContainer.AllRecursiveHazards)
            {
                ToolStripMenuItem item = new ToolStripMenuItem(hazard.Text) { Tag = hazard };
                item.Click += OnHazardMenuItemClick;
                hazardsDropDown.DropDownItems.Add(item);
            }
        }

        private void hazardsDropDown_DropDownOpening(object sender, EventArgs e)
        {
            if (hazardChangePending || hazardsDropDown.DropDownItems.Count == 0)
            {
                hazardChangePending = false;
                UpdateHazardsMenu();
            }
        }

        /// <summary>A new event at the last clicked point that stands for the hazard's top event.</summary>
        private void OnHazardMenuItemClick(object sender, EventArgs e)
        {
            Hazard hazard = (Hazard)((ToolStripMenuItem)sender).Tag;
            if (!HasDiagram || Diagram.IsReadOnly) return;
            BbmEvent newEvent = EntityEditor2.Instance.AddIncidentEvent(Diagram, LastMouseDocPoint.X, LastMouseDocPoint.Y, true) as BbmEvent;
            if (newEvent == null) return;
            newEvent.EquivalentHazards.Add(hazard);
            SelectEntity(newEvent);
        }

        /// <summary>
        /// True while the view is not shown: hazard changes then only mark the menu, which is
        /// filled again when it opens.
        /// </summary>
        private bool IsLoadingMigratedFile
        {
            get { return !IsOpen; }
        }

        #endregion

        #region Model changes

        private void OnIncidentEventRemoved(BaseIncidentEvent incidentEvent)
        {
            requestDiagramUpdate();
        }

        private void OnActiveFailureRemoved(Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure activeFailure)
        {
            requestDiagramUpdate();
        }

        private void OnPreconditionRemoved(Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition precondition)
        {
            requestDiagramUpdate();
        }

        private void OnLatentFailureRemoved(Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure latentFailure)
        {
            requestDiagramUpdate();
        }

        private void OnIncidentEdgeRemoved(BaseIncidentEdge edge)
        {
            requestDiagramUpdate();
        }

        private void OnIncidentControlRemoved(IncidentControl control)
        {
            requestDiagramUpdate();
        }

        private void OnCausationRemoved(Entity causation)
        {
            requestDiagramUpdate();
        }

        /// <summary>The controls of an edge were reordered: they are laid out again in their new order.</summary>
        private void ReorderIncidentControls(IBowTieList controls)
        {
            BbmEdge edge = controls.Owner as BbmEdge;
            if (edge != null && !edge.Incident.UseTopologicalLayout && edge.IncidentControls.Count > 0)
                LayoutBbmControls(edge, edge.IncidentControls[0]);
            requestDiagramUpdate();
        }

        private void SetControlPositionX(IncidentControl control, float x)
        {
            control.PositionX = x;
        }

        private void SetControlPositionY(IncidentControl control, float y)
        {
            control.PositionY = y;
        }

        private void SetCausationPosition(GraphableEntity causation, float x, float y)
        {
            causation.PositionX = x;
            causation.PositionY = y;
        }

        #endregion

        #region Toolbar and menu

        private void helpButton_Click(object sender, EventArgs e) { RefreshDiagram(); }

        /// <summary>Opens the diagram itself in the editor.</summary>
        private void openButton_Click(object sender, EventArgs e)
        {
            if (HasDiagram) EditEntities(new List<Entity> { Diagram });
        }

        private void saveButton_Click(object sender, EventArgs e)
        {
            if (HasDiagram) ExportDiagram(Diagram.Text);
        }

        private void copyMenuItem_Click(object sender, EventArgs e)
        {
            List<Entity> entities = SelectedEntities();
            if (entities.Count > 0 && EntityClipboard.Inst.CanCopy(entities)) EntityClipboard.Inst.Copy(entities);
            else CopyDiagram();
        }

        /// <summary>Pastes at the last clicked point.</summary>
        private void pasteMenuItem_Click(object sender, EventArgs e)
        {
            if (!HasDiagram || Diagram.IsReadOnly) return;
            IBowTieList target = Diagram.IsBarrierBasedMethodology ? (IBowTieList)Diagram.BbmEvents : Diagram.RcaEvents;
            if (EntityClipboard.Inst.CanPaste(Diagram, target))
                EntityClipboard.Inst.Paste(Diagram, target, LastMouseDocPoint.X, LastMouseDocPoint.Y);
        }

        private void printButton_Click(object sender, EventArgs e) { if (HasDiagram) View.Print(); }

        /// <summary>Sends the selected shapes behind the others.</summary>
        private void sendBackButton_Click(object sender, EventArgs e)
        {
            foreach (GoObject obj in new List<GoObject>(View.Selection))
            {
                GoLayer back = obj.Document == null ? null : obj.Document.Layers.Find(LayerNames.IncidentLinks);
                if (back == null || obj.Layer == back) continue;
                obj.Layer.Remove(obj);
                back.Add(obj);
            }
            View.Invalidate();
        }

        private void undoButton_Click(object sender, EventArgs e) { CommandManager.Inst.Undo(); RefreshDiagram(); }

        private void redoButton_Click(object sender, EventArgs e) { CommandManager.Inst.Redo(); RefreshDiagram(); }

        /// <summary>The level buttons and items: events only, events and controls, everything.</summary>
        private void fitButton_Click(object sender, EventArgs e) { SetExpandLevel(1); }

        private void actualSizeButton_Click(object sender, EventArgs e) { SetExpandLevel(2); }

        private void exportButton_Click(object sender, EventArgs e) { SetExpandLevel(3); }

        private void fileMenuItem_Click(object sender, EventArgs e) { SetExpandLevel(1); }

        private void editMenuItem_Click(object sender, EventArgs e) { SetExpandLevel(2); }

        private void viewMenuItem_Click(object sender, EventArgs e) { SetExpandLevel(3); }

        private void labelsButton_Click(object sender, EventArgs e)
        {
            ApplicationSettings.Instance.ShowLabels = !ApplicationSettings.Instance.ShowLabels;
            RefreshDiagram();
        }

        private void editModeButton_Click(object sender, EventArgs e)
        {
            ApplicationSettings.Instance.EditModeEnabled = !ApplicationSettings.Instance.EditModeEnabled;
            EditMode = ApplicationSettings.Instance.EditModeEnabled;
        }

        /// <summary>Edits the display profiles of the case file.</summary>
        private void addNodeButton_Click(object sender, EventArgs e)
        {
            addNodeButton.Checked = false;
            if (CaseFile == null) return;
            using (DisplayOptionsForm form = new DisplayOptionsForm(CaseFile))
                form.ShowDialog(this);
            RefreshDiagram();
        }

        private void deleteButton_Click(object sender, EventArgs e)
        {
            EntitySelectionContext selection = SelectionContextFromView();
            if (!selection.IsEmptySelection) EntityEditor2.Instance.DeleteSelectedEntities(selection);
        }

        private void cutMenuItem_Click(object sender, EventArgs e)
        {
            EntitySelectionContext selection = SelectionContextFromView();
            if (!selection.IsEmptySelection && EntityClipboard.Inst.CanCut(selection)) EntityClipboard.Inst.Cut(selection);
        }

        private void zoomInButton_Click(object sender, EventArgs e) { View.DocScale *= 1.25f; }

        private void zoomOutButton_Click(object sender, EventArgs e) { View.DocScale /= 1.25f; }

        /// <summary>Fits the diagram in the view.</summary>
        private void zoomButton_Click(object sender, EventArgs e) { FitToContent(); }

        /// <summary>Grid lines instead of dots.</summary>
        private void exportMenuItem_Click(object sender, EventArgs e)
        {
            if (ApplicationSettings.Instance.IncidentGridRenderMode != Tordaza.BowTieXP.Diagram.IncidentGridRenderModes.Lines)
            {
                ApplicationSettings.Instance.IncidentGridRenderMode = Tordaza.BowTieXP.Diagram.IncidentGridRenderModes.Lines;
                UpdateRenderModeChecks();
                View.Invalidate();
            }
        }

        private void gridButton_Click(object sender, EventArgs e)
        {
            ApplicationSettings.Instance.ShowGrid = !ApplicationSettings.Instance.ShowGrid;
            gridButton.Checked = ApplicationSettings.Instance.ShowGrid;
            View.Invalidate();
        }

        /// <summary>Puts the selected shapes on the row of the first one.</summary>
        private void alignButton_Click(object sender, EventArgs e)
        {
            List<Entity> entities = SelectedEntities();
            if (entities.Count < 2 || Diagram.IsReadOnly) return;
            GraphableEntity first = entities[0] as GraphableEntity;
            if (first == null) return;
            LayoutChangedCommand command = new LayoutChangedCommand(Diagram, DiagramStrings.BscatRenderer_AutomaticLayout);
            command.RecordStartState();
            foreach (Entity entity in entities)
                if (entity is GraphableEntity) ((GraphableEntity)entity).PositionY = first.PositionY;
            command.RecordEndState();
            CommandManager.Inst.AddCommand(command);
            RefreshDiagram();
        }

        #endregion
    }
}
