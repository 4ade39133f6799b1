/*
 * Keeps this diagram view subscribed to change events on a tree of graphable entities and redraws
 * it when they report changes, and also handles picking, double-click editing, the context menu
 * and selection tracking. SubscribeEntity and UnsubscribeEntity walk an entity's Children, Actions
 * and, for a BowTieControl, its Activities, attaching or removing the same nine handlers. Most
 * handlers end in RefreshDiagram, and OnChildAdded and OnPropertyBacklinksChanged also extend the
 * subscriptions. The isSelectionLocked flag, set and cleared by the suspend and resume callbacks,
 * decides whether Go selection events reach OnSelectionChanged. GetCurrentSelectionContext turns
 * the view's selected Go objects into entities paired with their bow-tie lists.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Northwoods.Go;

namespace ActionEnumeration
{
    public sealed partial class BowTieDiagramView : BaseDiagramForm
    {
        #region Events

        #region Logic tree change watchers

        /// <summary>
        /// Attaches the nine handlers and then recurses, so one call on a root covers its whole
        /// subtree. Calling it again on an entity that is already subscribed adds a second copy of
        /// each handler, and each event then runs that handler twice.
        /// </summary>
        private void SubscribeEntity(GraphableEntity entity)
        {
            entity.ChildAdded += new ChildAddedEventHandler(OnChildAdded);
            entity.ChildDeleted += new ChildDeletedEventHandler(OnChildDeleted);
            entity.PropertiesChanged += new EventHandler(OnPropertiesChanged);
            entity.LinkedChildPropertiesChanged += new LinkedChildPropertiesChangedEventHandler(OnLinkedChildPropertiesChanged);
            entity.PropertyBacklinksChanged += new PropertyBacklinksChangedEventHandler(OnPropertyBacklinksChanged);
            entity.Deleted += new EntityDeletedEventHandler(OnEntityDeleted2);
            entity.CollectionReordered += new CollectionReorderedEventHandler(OnCollectionReordered);
            entity.FontChanged += new EventHandler(OnFontChanged);
            entity.CollapsedChanged += new EventHandler(OnCollapsedChanged);

            foreach (GraphableEntity child in entity.Children)
                SubscribeEntity(child);

            foreach (GraphableEntity action in entity.Actions)
                SubscribeEntity(action);

            // Only a BowTieControl has Activities, and those are subscribed as well.
            if (entity is BowTieControl)
            {
                foreach (GraphableEntity activity in ((BowTieControl)entity).Activities)
                    SubscribeEntity(activity);
            }
        }

        /// <summary>
        /// Removes the handlers from the hazard directly instead of calling UnsubscribeEntity, so
        /// its generic Children are not walked. Instead the parent group, Actions, Threats,
        /// Consequences and the owners of its back links are unsubscribed explicitly.
        /// </summary>
        private void UnsubscribeHazard(Hazard removedHazard)
        {
            removedHazard.ChildAdded -= new ChildAddedEventHandler(OnChildAdded);
            removedHazard.ChildDeleted -= new ChildDeletedEventHandler(OnChildDeleted);
            removedHazard.PropertiesChanged -= new EventHandler(OnPropertiesChanged);
            removedHazard.LinkedChildPropertiesChanged -= new LinkedChildPropertiesChangedEventHandler(OnLinkedChildPropertiesChanged);
            removedHazard.PropertyBacklinksChanged -= new PropertyBacklinksChangedEventHandler(OnPropertyBacklinksChanged);
            removedHazard.Deleted -= new EntityDeletedEventHandler(OnEntityDeleted2);
            removedHazard.CollectionReordered -= new CollectionReorderedEventHandler(OnCollectionReordered);
            removedHazard.FontChanged -= new EventHandler(OnFontChanged);
            removedHazard.CollapsedChanged -= new EventHandler(OnCollapsedChanged);

            // The as-cast passes null on when the parent is not a BowTieGroup.
            UnsubscribeBowTieGroup(removedHazard.Parent as BowTieGroup);

            foreach (GraphableEntity action in removedHazard.Actions)
                UnsubscribeEntity(action);

            foreach (Threat threat in removedHazard.Threats)
                UnsubscribeEntity(threat);

            foreach (Consequence consequence in removedHazard.Consequences)
                UnsubscribeEntity(consequence);

            // Back-link owners that are a Consequence or a Threat are unsubscribed. Owners of any
            // other type are left as they are.
            foreach (PropertyBackLink backLink in removedHazard.PropertyBackLinks)
            {
                // Back links that are on the clipboard are skipped.
                if (backLink.IsOnClipboard)
                    continue;

                if (backLink.PropertyOwner is Consequence)
                    UnsubscribeEntity((Consequence)backLink.PropertyOwner);
                else if (backLink.PropertyOwner is Threat)
                    UnsubscribeEntity((Threat)backLink.PropertyOwner);
            }
        }

        private void UnsubscribeEntity(GraphableEntity entity)
        {
            // Removal with a new delegate works because delegates compare by target and method.
            entity.ChildAdded -= new ChildAddedEventHandler(OnChildAdded);
            entity.ChildDeleted -= new ChildDeletedEventHandler(OnChildDeleted);
            entity.PropertiesChanged -= new EventHandler(OnPropertiesChanged);
            entity.LinkedChildPropertiesChanged -= new LinkedChildPropertiesChangedEventHandler(OnLinkedChildPropertiesChanged);
            entity.PropertyBacklinksChanged -= new PropertyBacklinksChangedEventHandler(OnPropertyBacklinksChanged);
            entity.Deleted -= new EntityDeletedEventHandler(OnEntityDeleted2);
            entity.CollectionReordered -= new CollectionReorderedEventHandler(OnCollectionReordered);
            entity.FontChanged -= new EventHandler(OnFontChanged);
            entity.CollapsedChanged -= new EventHandler(OnCollapsedChanged);

            foreach (GraphableEntity child in entity.Children)
                UnsubscribeEntity(child);

            foreach (GraphableEntity action in entity.Actions)
                UnsubscribeEntity(action);

            if (entity is BowTieControl)
            {
                foreach (GraphableEntity activity in ((BowTieControl)entity).Activities)
                    UnsubscribeEntity(activity);
            }
        }

        /// <summary>
        /// Runs two independent checks, so one addition can trigger two redraws.
        /// </summary>
        void OnChildAdded(object sender, ChildAddedEventArgs e)
        {
            // The display options come from the added entity's own case file and are looked up by
            // the pair of types sender and added entity.
            DiagramDisplayOptions opts = e.AddedEntity.OwningBowTieCaseFile.DisplayOptions;

            if (opts.IsShowingAsExtraInfo(sender.GetType(), e.AddedEntity.GetType())
                || opts.IsColoring(sender.GetType(), e.AddedEntity.GetType()))
            {
                RefreshDiagram();
            }

            // IsSubclassOf is false for GraphableEntity itself, so only derived types get their
            // subtree subscribed here.
            if (e.AddedEntity.GetType().IsSubclassOf(typeof(GraphableEntity)))
            {
                SubscribeEntity((GraphableEntity)e.AddedEntity);
                RefreshDiagram();
            }
        }

        /// <summary>
        /// Only redraws. No unsubscribing happens here; OnEntityDeleted2 unsubscribes the sender of
        /// a Deleted event.
        /// </summary>
        void OnChildDeleted(object sender, ChildDeletedEventArgs e)
        {
            DiagramDisplayOptions opts = e.DeletedEntity.OwningBowTieCaseFile.DisplayOptions;

            if (opts.IsShowingAsExtraInfo(sender.GetType(), e.DeletedEntity.GetType())
                || opts.IsColoring(sender.GetType(), e.DeletedEntity.GetType()))
            {
                RefreshDiagram();
            }

            if (e.DeletedEntity.GetType().IsSubclassOf(typeof(GraphableEntity)))
            {
                RefreshDiagram();
            }
        }

        void OnPropertiesChanged(object sender, EventArgs e)
        {
            // An exact type comparison, so only a plain Hazard sender raises the selection change.
            // Every sender still causes a redraw.
            if (sender.GetType() == typeof(Hazard))
            {
                RaiseSelectionChanged();
            }

            RefreshDiagram();
        }

        /// <summary>
        /// The guards run in order: there must be a current hazard, no drag in progress, a
        /// BowTieControl sender, no global hazard on the current one, and a local hazard on it. The
        /// control must also belong to a different hazard. It redraws only if some relevant control
        /// in the current hazard matches the sender.
        /// </summary>
        void OnHazardStateChanged(object sender, EventArgs e)
        {
            if (hazard == null) return;
            if (isDragging) return;

            BowTieControl control = sender as BowTieControl;
            if (control == null) return;

            if (!hazard.GlobalHazard.IsNullValue) return;
            if (!hazard.HasLocalHazard) return;
            if (control.Hazard == hazard) return;

            if (hazard.GetAllContainedOfType<BowTieControl>()
                    .Where(IsRelevantControl)
                    .Any(other => IsMatchingControl(other, control)))
            {
                RefreshDiagram();
            }
        }

        /// <summary>
        /// The sender is cast to the type of e.PropertyOwner, so it must be that type or the cast
        /// throws. A set EquivalentTopEvent subscribes the sender, and a cleared one unsubscribes
        /// it.
        /// </summary>
        void OnPropertyBacklinksChanged(object sender, PropertyBacklinksChangedEventArgs e)
        {
            if (e.PropertyOwner is Consequence)
            {
                if (((Consequence)sender).EquivalentTopEvent.IsNullValue)
                    UnsubscribeEntity((Consequence)sender);
                else
                    SubscribeEntity((Consequence)sender);

                RefreshDiagram();
            }
            if (e.PropertyOwner is Threat)
            {
                if (((Threat)sender).EquivalentTopEvent.IsNullValue)
                    UnsubscribeEntity((Threat)sender);
                else
                    SubscribeEntity((Threat)sender);

                RefreshDiagram();
            }
        }

        void OnLinkedChildPropertiesChanged(object sender, LinkedChildPropertiesChangedEventArgs e)
        {
            // Passes LinksOwner as the sender, so a Hazard owner also raises the selection change.
            OnPropertiesChanged(e.LinksOwner, EventArgs.Empty);
        }

        /// <summary>
        /// Deletions from link collections are ignored. A plain Hazard clears CurrentHazard, any
        /// other graphable type has its subtree unsubscribed, and any other sender throws
        /// ApplicationException with a localized message.
        /// </summary>
        void OnEntityDeleted2(object sender, EntityDeletedEventArgs e)
        {
            if (Entity.IsLinkCollection(e.Collection)) return;

            if (sender.GetType() == typeof(Hazard))
            {
                CurrentHazard = null;
            }
            else if (sender.GetType().IsSubclassOf(typeof(GraphableEntity)))
            {
                UnsubscribeEntity((GraphableEntity)sender);
            }
            else
            {
                throw new ApplicationException(Strings.GetString("Diagram.Hazard_Deleted.InvalidSender"));
            }
        }

        void OnCollectionReordered(object sender, CollectionReorderedEventArgs e)
        {
            if (sender.GetType().IsSubclassOf(typeof(GraphableEntity)))
            {
                // A collection of zero or one item cannot change order, so, for example, a Count
                // of 1 skips this redraw. The extra-info check below is separate and can redraw a
                // second time.
                if (e.Collection.Count > 1
                    && e.Collection.ItemType.IsSubclassOf(typeof(GraphableEntity)))
                    RefreshDiagram();

                DiagramDisplayOptions opts =
                    ((Entity)sender).OwningBowTieCaseFile.DisplayOptions;

                if (opts.IsShowingAsExtraInfo(sender.GetType(), e.Collection.ItemType))
                    RefreshDiagram();
            }
        }

        void OnFontChanged(object sender, EventArgs e)
        {
            RefreshDiagram();
        }

        void OnCollapsedChanged(object sender, EventArgs e)
        {
            RefreshDiagram();
        }
        #endregion
        #endregion

        #region Entity Management

        public override void SelectEntity(Entity element)
        {
            SelectEntity(element, true, true);
        }

        public override void SelectEntity(EntitySelectionContext context)
        {
            SelectEntity(context, true, true);
        }

        public override void RevealEntity(Entity element)
        {
            // ExpandParents exists only on graphable entities; any other entity goes straight to
            // the base reveal.
            if (element is GraphableEntity)
                ((GraphableEntity)element).ExpandParents();
            base.RevealEntity(element);
        }

        #endregion

        #region Selection Changed methods
        public override void OnSelectionChanged()
        {
            // The menu state is brought up to date before the base class notifies listeners.
            UpdateMenuState();
            base.OnSelectionChanged();
        }

        protected override void OnObjectPicked(object sender, GoObjectEventArgs gea)
        {
            // The base pick handling runs first, and the Ctrl+click toggle runs after it.
            base.OnObjectPicked(sender, gea);

            ToggleSelectiveVisibility(gea);
        }

        /// <summary>
        /// Toggles the selective visibility of the clicked item on CTRL+click.
        /// </summary>
        /// <param name="gea"></param>
        private void ToggleSelectiveVisibility(GoObjectEventArgs gea)
        {
            if (!gea.Control) return;
            if (!(gea.GoObject is DiagramItem)) return;

            // ParentNode is cast explicitly, so a parent that is not a DiagramItem throws. A null
            // parent simply returns.
            DiagramItem item = (DiagramItem)gea.GoObject.ParentNode;
            // Hazard nodes never toggle.
            if (item == null || item is HazardNode4 || item is HazardNode3) return;

            SelectiveVisibilityFilter filter = FilterRegistry.Instance.CurrentFilter.Get<SelectiveVisibilityFilter>();
            // Toggling only applies while a selective visibility filter is active and not Off.
            if (filter == null || filter.Mode == SelectiveVisibilityFilter.SelectiveVisibilityMode.Off) return;

            if (item.GraphableEntity != null)
            {
                item.GraphableEntity.SelectiveVisibility = !item.GraphableEntity.SelectiveVisibility;
                RefreshDiagram();
            }
        }

        protected override void EndEditing()
        {
            isEditing = false;
            RefreshDiagram();
        }

        protected override void OnObjectDoubleClicked(object sender, GoObjectEventArgs gea)
        {
            base.OnObjectDoubleClicked(sender, gea);

            EntitySelectionContext selectionContext = GetCurrentSelectionContext();
            // In-place editing needs both the config switch and ShouldEditInPlace. The selected
            // entity must then be a GraphableEntity, or the cast throws.
            if (Tordaza.BowTieXP.Config.Inst.UseInPlaceEditing
                && ShouldEditInPlace(gea.GoObject, gea.DocPoint, selectionContext))
            {
                DisplayPopupEditorAtDocPosition(gea.GoObject, gea.DocPoint, (GraphableEntity)selectionContext.SelectedEntity.Entity, false);
            }
            else
            {
                // The same entity can appear in several selected entries with different bow-tie
                // lists, so duplicates are dropped while selection order is kept.
                List<Entity> shouldEdit = new List<Entity>();
                foreach (SelectedEntity child in selectionContext.SelectedEntities)
                {
                    if (!shouldEdit.Contains(child.Entity))
                        shouldEdit.Add(child.Entity);
                }

                EditOrShowEntities(shouldEdit);
            }
        }

        protected override void ShowContextMenu(object sender, GoObjectEventArgs gea)
        {
            if (EntityContextMenuStrip != null)
                EntityContextMenuStrip.Show(View, new Point(gea.MouseEventArgs.X, gea.MouseEventArgs.Y));
        }

        protected override void OnSelectionSuspended(object sender, EventArgs gea)
        {
            // While this is set, Go selection events stop reaching OnSelectionChanged until
            // resume.
            isSelectionLocked = true;
        }

        protected override void OnSelectionResumed(object sender, EventArgs gea)
        {
            isSelectionLocked = false;
            // Resuming fires one catch-up notification for any changes made while locked.
            OnSelectionChanged();
        }

        protected override void OnGoSelectionChanged(object sender, GoSelectionEventArgs gea)
        {
            if (!isSelectionLocked)
                OnSelectionChanged();
        }

        protected override void OnGoSelectionChanging(object sender, GoSelectionEventArgs gea)
        {
            // Both the changing and the changed events notify, so one selection change can reach
            // OnSelectionChanged twice.
            if (!isSelectionLocked)
                OnSelectionChanged();
        }
        #endregion

        public override EntitySelectionContext GetCurrentSelectionContext()
        {
            var ctxt = new EntitySelectionContext();

            // Objects that are neither barrier group shapes nor DiagramItems add nothing. Entities
            // outside the case file tree are skipped in both branches.
            foreach (GoObject go in View.Selection)
            {
                // Tested first, so a group shape always takes the group branch and adds every
                // entity it holds with the group's BowTieList.
                if (go is BarrierGroupShape)
                {
                    BarrierGroupShape group = (BarrierGroupShape)go;

                    foreach (Entity entity in group.Entities)
                    {
                        if (entity != null && entity.IsPartOfCaseFileTree)
                            ctxt.Add(entity, group.BowTieList);
                    }
                }
                // otherwise standard selection
                else if (go is DiagramItem)
                {
                    // Excluded are sub-node types, items listed in itemViewTypes, removable nodes,
                    // and action shapes whose entity sits under an incident entity.
                    if (!(go is BscatExtraInfoNode) && !(go is CauseTreeNode) && !(go is TripodLatentFailureLabel)
                        && !(go is BarrierNode) && !(go is PreconditionNode) && !(go is LatentFailureNode)
                        && !IsExcludedObject(go) && !HasIncidentParent(go))
                    {
                        DiagramItem node = (DiagramItem)go;
                        Entity entity = node.Entity;
                        if (entity != null && entity.IsPartOfCaseFileTree)
                        {
                            ctxt.Add(entity, node.BowTieList);
                        }
                    }
                }
            }
            return ctxt;
        }

        /// <summary>
        /// Checks whether this go object shows an entity whose parent is an incident entity.
        /// </summary>
        private static bool HasIncidentParent(GoObject checkObject)
        {
            // Any object other than an ActionShape, or one with no entity or parent, yields false.
            var shape = checkObject as ActionShape;
            if (shape != null && shape.Entity != null && shape.Entity.Parent != null)
            {
                var hostEntity = shape.Entity.Parent;
                return BowTieCaseFile.AllIncidentXPTypes.Contains(hostEntity.GetType());
            }

            return false;
        }

        private bool IsExcludedObject(GoObject checkObject)
        {
            // Matches the exact runtime type against itemViewTypes, so a subclass is excluded only
            // if it is listed itself or IsRemovableNode accepts it.
            return itemViewTypes.Contains(checkObject.GetType())
                || IsRemovableNode(checkObject);
        }
    }
}
