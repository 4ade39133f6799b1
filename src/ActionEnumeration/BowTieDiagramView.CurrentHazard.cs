using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    /// <summary>
    /// The current hazard of the bow-tie view and the drawing of its bow tie.
    /// </summary>
    public sealed partial class BowTieDiagramView : BaseDiagramForm
    {
        public delegate void ViewMode(object sender, BowTieChangedEventArgs e);

        /// <summary>Tells which hazard the view shows; the hazard may be null.</summary>
        public sealed class BowTieChangedEventArgs : EventArgs
        {
            public BowTieChangedEventArgs(Hazard hazard)
            {
                Hazard = hazard;
            }

            public Hazard Hazard { get; private set; }
        }

        private ViewMode viewMode;
        private EventHandler changedHandler;
        private ToolStrip[] toolStrips;
        private bool inTransaction;
        private bool refreshPending;
        private bool hadCutEntities;

        /// <summary>
        /// The hazard whose bow tie is shown. A new hazard is watched for changes from then on,
        /// and its bow tie is drawn.
        /// </summary>
        public Hazard CurrentHazard
        {
            get { return hazard; }
            set
            {
                if (ReferenceEquals(hazard, value)) return;
                if (hazard != null) UnsubscribeHazard(hazard);
                hazard = value;
                if (hazard != null) SubscribeHazard(hazard);
                RefreshDiagram();
                RaiseSelectionChanged();
            }
        }

        /// <summary>Asks the main window to edit, or show, the given entities.</summary>
        public event RequestEditEntitiesEventHandler RequestEditEntities;
        public event RequestGoToDefinitionEventHandler RequestGoToDefinition;
        public event ItemDragEventHandler ItemDrag;
        public event EventHandler EditModeEntered;
        public event EventHandler EditModeExited;
        public event EventHandler DisplayChanged;
        public event EventHandler ViewLayoutChanged;

        /// <summary>Passes the entities to the editor, through the main window.</summary>
        internal void EditOrShowEntities(List<Entity> entities)
        {
            if (entities.Count == 0) return;
            RequestEditEntities?.Invoke(this, new RequestEditEntitiesEventArgs(entities));
        }

        /// <summary>Opens both sides of the bow tie and everything on them.</summary>
        private void ExpandAllNodes()
        {
            if (hazard == null) return;
            hazard.ExpandLeftRecursive();
            hazard.ExpandRightRecursive();
            RefreshDiagram();
        }

        /// <summary>Selects the nodes of the entities that the bow tie shows.</summary>
        private void SelectEntities(List<Entity> entities)
        {
            View.Selection.Clear();
            if (Presenter == null) return;
            foreach (Entity entity in entities)
            {
                DiagramItem item = Presenter.HitTest(entity, entity.ParentCollection);
                if (item != null && item.IsInDocument) View.Selection.Add(item);
            }
        }

        /// <summary>Stops following the hazard and lets go of the nodes.</summary>
        private void ReleaseDiagram()
        {
            if (hazard != null) UnsubscribeHazard(hazard);
            hazard = null;
            if (Presenter != null) Presenter.ResetState();
        }

        /// <summary>
        /// The shown bow tie can be edited: the view is interactive and shows a hazard.
        /// </summary>
        internal bool CanEdit
        {
            get { return IsEditable && !editingSuspended && hazard != null; }
        }

        /// <summary>The counterpart of UnsubscribeHazard.</summary>
        private void SubscribeHazard(Hazard addedHazard)
        {
            addedHazard.ChildAdded += new ChildAddedEventHandler(OnChildAdded);
            addedHazard.ChildDeleted += new ChildDeletedEventHandler(OnChildDeleted);
            addedHazard.PropertiesChanged += new EventHandler(OnPropertiesChanged);
            addedHazard.LinkedChildPropertiesChanged += new LinkedChildPropertiesChangedEventHandler(OnLinkedChildPropertiesChanged);
            addedHazard.PropertyBacklinksChanged += new PropertyBacklinksChangedEventHandler(OnPropertyBacklinksChanged);
            addedHazard.Deleted += new EntityDeletedEventHandler(OnEntityDeleted2);
            addedHazard.CollectionReordered += new CollectionReorderedEventHandler(OnCollectionReordered);
            addedHazard.FontChanged += new EventHandler(OnFontChanged);
            addedHazard.CollapsedChanged += new EventHandler(OnCollapsedChanged);

            SubscribeBowTieGroup(addedHazard.Parent as BowTieGroup);

            foreach (GraphableEntity action in addedHazard.Actions)
                SubscribeEntity(action);

            foreach (Threat threat in addedHazard.Threats)
                SubscribeEntity(threat);

            foreach (Consequence consequence in addedHazard.Consequences)
                SubscribeEntity(consequence);

            foreach (PropertyBackLink backLink in addedHazard.PropertyBackLinks)
            {
                if (backLink.IsOnClipboard)
                    continue;

                if (backLink.PropertyOwner is Consequence)
                    SubscribeEntity((Consequence)backLink.PropertyOwner);
                else if (backLink.PropertyOwner is Threat)
                    SubscribeEntity((Threat)backLink.PropertyOwner);
            }
        }

        /// <summary>The hazard's group: a change of it (its org units) redraws the bow tie.</summary>
        private void SubscribeBowTieGroup(BowTieGroup group)
        {
            if (group != null) group.PropertiesChanged += new EventHandler(OnPropertiesChanged);
        }

        private void UnsubscribeBowTieGroup(BowTieGroup group)
        {
            if (group != null) group.PropertiesChanged -= new EventHandler(OnPropertiesChanged);
        }

        private readonly Dictionary<string, string> gridInfo = new Dictionary<string, string>();

        /// <summary>
        /// Sets the status message kept under the key (an empty text clears it); the status label
        /// shows the messages there are, in the given colour.
        /// </summary>
        private void SetGridInfo(string key, string text, System.Drawing.Color color)
        {
            if (string.IsNullOrEmpty(text)) gridInfo.Remove(key);
            else gridInfo[key] = text;
            statusLabel.Text = string.Join(" ", gridInfo.Values);
            statusLabel.ForeColor = color;
        }

        /// <summary>Draws the current hazard's bow tie with the current filters.</summary>
        private void RefreshDiagram()
        {
            if (Presenter == null) return;
            // Inside a command the bow tie is drawn once, when the command ends.
            if (inTransaction)
            {
                refreshPending = true;
                return;
            }
            Presenter.UpdateModelHazard(hazard, FilterRegistry.Instance.CurrentFilter);
            ViewLayoutChanged?.Invoke(this, EventArgs.Empty);
        }

        private void OnTransactionBegun(object sender, EventArgs e)
        {
            inTransaction = true;
        }

        private void OnTransactionEnded(object sender, EventArgs e)
        {
            inTransaction = false;
            if (refreshPending)
            {
                refreshPending = false;
                RefreshDiagram();
            }
        }

        /// <summary>
        /// Redraws when items of this hazard are cut, or no longer cut, so their nodes show it.
        /// </summary>
        private void OnClipboardChanged(object sender, EventArgs e)
        {
            if (hazard == null) return;
            bool hasCutEntities = false;
            foreach (SelectedEntity cutEntity in EntityClipboard.Inst.CutEntities)
            {
                if (cutEntity.Entity is GraphableEntity && cutEntity.Entity.GetNearestParent<Hazard>() == hazard)
                {
                    hasCutEntities = true;
                    break;
                }
            }
            if (hadCutEntities | hasCutEntities) RefreshDiagram();
            hadCutEntities = hasCutEntities;
        }

        /// <summary>The bow tie is laid out from the model, so moved nodes go back to their places.</summary>
        private void OnSelectionMoved(object sender, EventArgs e)
        {
            RefreshDiagram();
        }

        /// <summary>Forgets every node and draws the bow tie anew.</summary>
        internal void RebuildDiagram()
        {
            if (Presenter != null) Presenter.ResetState();
            RefreshDiagram();
        }

        /// <summary>Lays the bow tie out anew; the nodes are kept.</summary>
        private void RedrawLayout()
        {
            if (Presenter != null) Presenter.ApplyLayout();
            RefreshDiagram();
        }

        private void SetFilters(List<IBowTieFilter> filters)
        {
            FilterRegistry.Instance.CurrentFilter.Set(filters);
        }

        /// <summary>The current filters hold the selective visibility filter while its mode is on.</summary>
        private void HoldSelectiveVisibilityFilter()
        {
            SelectiveVisibilityFilter filter = FilterRegistry.Instance.SelectiveVisibilityFilter;
            HoldFilter(filter, filter.Mode != SelectiveVisibilityFilter.SelectiveVisibilityMode.Off);
        }

        /// <summary>The current filters hold the filter while held is true; setting them draws the bow tie again.</summary>
        private void HoldFilter(IBowTieFilter filter, bool held)
        {
            List<IBowTieFilter> filters = new List<IBowTieFilter>(FilterRegistry.Instance.CurrentFilter.ActiveFilters);
            filters.Remove(filter);
            if (held) filters.Add(filter);
            SetFilters(filters);
        }

        private void ApplyFilters()
        {
            RefreshDiagram();
        }

        private void OnPresenterStateChanged(object sender, EventArgs e)
        {
            UpdateMenuState();
        }
    }
}
