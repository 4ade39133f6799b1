/*
 * Turns change notifications from the incident data model into diagram updates. The child added
 * and deleted handlers check the entity's concrete type. For the matching type they call that
 * type's change or removal routine, then Attach or Detach it. The refresh handlers look up the
 * sender's display item through Presenter, call RefreshAll on it and request a diagram update. The
 * layout helpers place new events and lay out new edges when topological layout is on. They skip
 * that work while the command manager is undoing, or return early when auto layout adjustment is
 * suspended.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Northwoods.Go;
using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    public sealed partial class IncidentDiagramEvents : BaseDiagramForm
    {
        /// <summary>
        /// Type tests run in order and the first match wins, so a type that passes more than one
        /// test only gets the earliest branch. Each branch updates the diagram for the entity
        /// before calling Attach on it.
        /// </summary>
        private void OnChildAdded(object sender, ChildAddedEventArgs e)
        {
            if (e.AddedEntity is BaseIncidentEvent)
            {
                AdjustEventLayout((BaseIncidentEvent)e.AddedEntity);
                Attach((BaseIncidentEvent)e.AddedEntity);
            }
            else
                if (e.AddedEntity is ActiveFailure)
                {
                    OnActiveFailureChanged((ActiveFailure)e.AddedEntity);
                    Attach((ActiveFailure)e.AddedEntity);
                }
                else
                    if (e.AddedEntity is Precondition)
                    {
                        OnPreconditionChanged((Precondition)e.AddedEntity);
                        Attach((Precondition)e.AddedEntity);
                    }
                    else
                        if (e.AddedEntity is LatentFailure)
                        {
                            OnLatentFailureChanged((LatentFailure)e.AddedEntity);
                            Attach((LatentFailure)e.AddedEntity);
                        }
                        else
                            if (e.AddedEntity is BaseIncidentEdge && ((BaseIncidentEdge)e.AddedEntity).IsFullyConnected)
                            {
                                AdjustEdgeLayout((BaseIncidentEdge)e.AddedEntity);
                                SubscribeToEntity((BaseIncidentEdge)e.AddedEntity);
                            }
        }

        /// <summary>
        /// Mirrors OnChildAdded with the order reversed. The removal routine runs first and Detach
        /// comes last, where the add path ends with Attach.
        /// </summary>
        private void OnChildDeleted(object sender, ChildDeletedEventArgs e)
        {
            if (e.DeletedEntity is BaseIncidentEvent)
            {
                OnIncidentEventRemoved((BaseIncidentEvent)e.DeletedEntity);
                Detach((BaseIncidentEvent)e.DeletedEntity);
            }
            else
                if (e.DeletedEntity is ActiveFailure)
                {
                    OnActiveFailureRemoved((ActiveFailure)e.DeletedEntity);
                    Detach((ActiveFailure)e.DeletedEntity);
                }
                else
                    if (e.DeletedEntity is Precondition)
                    {
                        OnPreconditionRemoved((Precondition)e.DeletedEntity);
                        Detach((Precondition)e.DeletedEntity);
                    }
                    else
                        if (e.DeletedEntity is LatentFailure)
                        {
                            OnLatentFailureRemoved((LatentFailure)e.DeletedEntity);
                            Detach((LatentFailure)e.DeletedEntity);
                        }
                        else
                            if (e.DeletedEntity is BaseIncidentEdge && ((BaseIncidentEdge)e.DeletedEntity).IsFullyConnected)
                            {
                                OnIncidentEdgeRemoved((BaseIncidentEdge)e.DeletedEntity);
                                Detach((BaseIncidentEdge)e.DeletedEntity);
                            }
        }

        /// <summary>
        /// The &amp;&amp; means the cast of Parent to BaseIncidentEdge runs only for
        /// IncidentControl entities. It assumes every such control's Parent is an edge, and the
        /// control is ignored unless that edge is fully connected.
        /// </summary>
        private void OnIncidentControlAdded(object sender, ChildAddedEventArgs e)
        {
            if (e.AddedEntity is IncidentControl && ((BaseIncidentEdge)e.AddedEntity.Parent).IsFullyConnected)
            {
                OnIncidentControlChanged((IncidentControl)e.AddedEntity);
                Attach((IncidentControl)e.AddedEntity);
            }
        }

        /// <summary>
        /// Same precondition as OnIncidentControlAdded: a deleted control's Parent is cast to
        /// BaseIncidentEdge, and the removal routine and Detach run only when that edge is fully
        /// connected.
        /// </summary>
        private void OnIncidentControlDeleted(object sender, ChildDeletedEventArgs e)
        {
            if (e.DeletedEntity is IncidentControl && ((BaseIncidentEdge)e.DeletedEntity.Parent).IsFullyConnected)
            {
                OnIncidentControlRemoved((IncidentControl)e.DeletedEntity);
                Detach((IncidentControl)e.DeletedEntity);
            }
        }

        /// <summary>
        /// Causations and actions sit two levels below an edge, so Parent.Parent is cast to
        /// BaseIncidentEdge. That cast runs before any type test, so it applies to every child
        /// added to a collection that is not a link collection.
        /// </summary>
        private void OnCausationChildAdded(object sender, ChildAddedEventArgs e)
        {
            // Additions to a link collection return here before any cast, Attach or redraw.
            if (Entity.IsLinkCollection(e.Collection)) return;
            if (((BaseIncidentEdge)e.AddedEntity.Parent.Parent).IsFullyConnected)
            {
                if (e.AddedEntity is BscatCausation)
                {
                    OnBscatCausationChanged((BscatCausation)e.AddedEntity);
                    Attach((BscatCausation)e.AddedEntity);
                }
                else
                    if (e.AddedEntity is BfaCausation)
                    {
                        OnBfaCausationChanged((BfaCausation)e.AddedEntity);
                        Attach((BfaCausation)e.AddedEntity);
                    }
                    else
                        if (e.AddedEntity is Data.Action)
                        {
                            Attach((Data.Action)e.AddedEntity);
                            Instance.requestDiagramUpdate();
                        }
            }
        }

        /// <summary>
        /// Same shape as OnCausationChildAdded. Both causation types share OnCausationRemoved, and
        /// actions only get Detach plus an update request.
        /// </summary>
        private void OnCausationChildDeleted(object sender, ChildDeletedEventArgs e)
        {
            if (Entity.IsLinkCollection(e.Collection)) return;
            if (((BaseIncidentEdge)e.DeletedEntity.Parent.Parent).IsFullyConnected)
            {
                if (e.DeletedEntity is BscatCausation)
                {
                    OnCausationRemoved((BscatCausation)e.DeletedEntity);
                    Detach((BscatCausation)e.DeletedEntity);
                }
                else
                    if (e.DeletedEntity is BfaCausation)
                    {
                        OnCausationRemoved((BfaCausation)e.DeletedEntity);
                        Detach((BfaCausation)e.DeletedEntity);
                    }
                    else
                        if (e.DeletedEntity is Data.Action)
                        {
                            Detach((Data.Action)e.DeletedEntity);
                            Instance.requestDiagramUpdate();
                        }
            }
        }

        /// <summary>
        /// The checked and unchecked add handlers have identical bodies, as do the two delete
        /// handlers. Each skips link collections, then attaches or detaches actions and requests an
        /// update.
        /// </summary>
        private void OnActionAddedChecked(object sender, ChildAddedEventArgs e)
        {
            if (Entity.IsLinkCollection(e.Collection)) return;
            if (e.AddedEntity is Data.Action)
            {
                Attach((Data.Action)e.AddedEntity);
                Instance.requestDiagramUpdate();
            }
        }

        private void OnActionDeletedChecked(object sender, ChildDeletedEventArgs e)
        {
            if (Entity.IsLinkCollection(e.Collection)) return; else
                if (e.DeletedEntity is Data.Action)
                {
                    Detach((Data.Action)e.DeletedEntity);
                    Instance.requestDiagramUpdate();
                }
        }

        private void OnActionAddedUnchecked(object sender, ChildAddedEventArgs e)
        {
            if (Entity.IsLinkCollection(e.Collection)) return; else
                if (e.AddedEntity is Data.Action)
                {
                    Attach((Data.Action)e.AddedEntity);
                    Instance.requestDiagramUpdate();
                }
        }

        private void OnActionDeletedUnchecked(object sender, ChildDeletedEventArgs e)
        {
            if (Entity.IsLinkCollection(e.Collection)) return; else
                if (e.DeletedEntity is Data.Action)
                {
                    Detach((Data.Action)e.DeletedEntity);
                    Instance.requestDiagramUpdate();
                }
        }

        /// <summary>
        /// Owner is cast to BaseIncidentEdge before the ItemType test runs. Controls are reordered
        /// only when that edge is fully connected and the collection holds IncidentControl items.
        /// </summary>
        private void OnIncidentControlsReordered(object sender, CollectionReorderedEventArgs e)
        {
            if (((BaseIncidentEdge)e.Collection.Owner).IsFullyConnected && e.Collection.ItemType == typeof(IncidentControl))
            {
                ReorderIncidentControls(e.Collection);
            }
        }

        /// <summary>
        /// Non-action entities are not attached, but they still trigger RefreshActionDisplay for
        /// the collection.
        /// </summary>
        private void SyncActionsAdded(object sender, ChildAddedEventArgs e)
        {
            if (e.AddedEntity is Data.Action) Attach((Data.Action)e.AddedEntity);
            RefreshActionDisplay(sender, e.Collection);
        }

        private void SyncActionsDeleted(object sender, ChildDeletedEventArgs e)
        {
            if (e.DeletedEntity is Data.Action) Detach((Data.Action)e.DeletedEntity);
            RefreshActionDisplay(sender, e.Collection);
        }

        /// <summary>
        /// A reorder changes no membership, so it only refreshes the display.
        /// </summary>
        private void SyncActionsReordered(object sender, CollectionReorderedEventArgs e)
        {
            RefreshActionDisplay(sender, e.Collection);
        }

        /// <summary>
        /// Decides whether the sender's diagram item needs a redraw for this collection. warnFlag
        /// is always true, so causation, failure, precondition and control senders always refresh.
        /// Other senders refresh only if the collection is shown as extra info, or it holds actions
        /// and ShowActionState is not None. Example: an event sender, Action collection,
        /// ShowActionState None and IsShowingAsExtraInfo false gives no redraw.
        /// </summary>
        private void RefreshActionDisplay(object sender, IBowTieList collection)
        {
            bool warnFlag = true;
            bool showExtraInfo = false;
            // The sender must be an Entity with an owning case file; the display options come from
            // that file.
            DiagramDisplayOptions displayOptions = ((Entity)sender).OwningBowTieCaseFile.DisplayOptions;
            showExtraInfo |= displayOptions.IsShowingAsExtraInfo(sender.GetType(), collection.ItemType);
            bool showActionState = displayOptions.ShowActionState != DiagramDisplayOptions.ShowActionStateEnum.None;
            if (collection.ItemType == typeof(Data.Action))
                showExtraInfo |= showActionState;
            if (sender is BscatCausation || sender is BfaCausation)
            {
                showExtraInfo |= warnFlag;
            }
            else
                if (sender is ActiveFailure || sender is Precondition || sender is LatentFailure)
                {
                    showExtraInfo |= warnFlag;
                }
                else
                    if (sender is IncidentControl)
                    {
                        showExtraInfo |= warnFlag;
                    }
            if (showExtraInfo)
            {
                DiagramItem displayItem = Presenter.FindDisplayItem((Entity)sender);
                if (displayItem != null)
                {
                    displayItem.RefreshAll();
                    Instance.requestDiagramUpdate();
                }
            }
        }

        /// <summary>
        /// Requests a diagram update without refreshing any single display item.
        /// </summary>
        private void OnRefreshRequested2(object sender, EventArgs e)
        {
            Instance.requestDiagramUpdate();
        }

        /// <summary>
        /// Uses e.LinksOwner rather than sender, so the redraw targets the entity that owns the
        /// changed links.
        /// </summary>
        private void OnLinkedPropertiesChanged(object sender, LinkedChildPropertiesChangedEventArgs e)
        {
            DiagramItem displayItem = Presenter.FindDisplayItem(e.LinksOwner);
            if (displayItem != null)
            {
                displayItem.RefreshAll();
                Instance.requestDiagramUpdate();
            }
        }

        /// <summary>
        /// Like OnRefreshRequested2, this only requests a diagram update.
        /// </summary>
        private void OnRefreshAll(object sender, EventArgs e)
        {
            Instance.requestDiagramUpdate();
        }

        /// <summary>
        /// OnEntityChanged, OnEntityModified and OnEntityUpdated share one body: find the sender's
        /// display item, call RefreshAll on it, and request an update. If no item is found, no
        /// update is requested.
        /// </summary>
        private void OnEntityChanged(object sender, EventArgs e)
        {
            DiagramItem displayItem = Presenter.FindDisplayItem((Entity)sender);
            if (displayItem != null)
            {
                displayItem.RefreshAll();
                Instance.requestDiagramUpdate();
            }
        }

        private void OnEntityModified(object sender, EventArgs e)
        {
            DiagramItem displayItem = Presenter.FindDisplayItem((Entity)sender);
            if (displayItem != null)
            {
                displayItem.RefreshAll();
                Instance.requestDiagramUpdate();
            }
        }

        /// <summary>
        /// While Presenter.IsUpdateSuspended is true the change is dropped. This handler does not
        /// queue it for later.
        /// </summary>
        private void OnEntityChangedUnlessSuspended(object sender, EventArgs e)
        {
            if (!Presenter.IsUpdateSuspended)
            {
                DiagramItem displayItem = Presenter.FindDisplayItem((Entity)sender);
                if (displayItem != null)
                {
                    displayItem.RefreshAll();
                    Instance.requestDiagramUpdate();
                }
            }
        }

        private void OnEntityUpdated(object sender, EventArgs e)
        {
            DiagramItem displayItem = Presenter.FindDisplayItem((Entity)sender);
            if (displayItem != null)
            {
                displayItem.RefreshAll();
                Instance.requestDiagramUpdate();
            }
        }

        /// <summary>
        /// During an undo this only requests a redraw, so positions restored by the undo are not
        /// recomputed. Otherwise a suspended auto layout returns before any redraw request. With
        /// topological layout on, the event is placed on Presenter.LayoutGrid before the update is
        /// requested.
        /// </summary>
        private void AdjustEventLayout(BaseIncidentEvent incidentEvent)
        {
            if (CommandManager.Inst.IsCommandManagerUndoing)
            {
                Instance.requestDiagramUpdate();
            }
            else
            {
                if (CommandManager.Inst.SuspendAutoLayoutAdjust) return;
                // Console trace output only; it does not affect layout.
                Console.WriteLine("** dnode");

                if (this.Diagram.UseTopologicalLayout)
                {
                    Console.WriteLine("** dnode" + incidentEvent.Text + " (" + incidentEvent.TopologicalX + ", " + incidentEvent.TopologicalY + ")");

                    TopologicalLayout.PlaceEvent(Presenter.LayoutGrid, incidentEvent);
                }
                Instance.requestDiagramUpdate();
            }
        }

        /// <summary>
        /// Follows the same undo and suspension rules as AdjustEventLayout, but for edges.
        /// </summary>
        private void AdjustEdgeLayout(BaseIncidentEdge edge)
        {
            if (CommandManager.Inst.IsCommandManagerUndoing)
            {
                Instance.requestDiagramUpdate();
            }
            else
            {
                if (CommandManager.Inst.SuspendAutoLayoutAdjust) return;
               Console.WriteLine("** dlink");

                // An edge missing either endpoint is only logged. No layout and no update request
                // follow.
                if (edge.FromIncidentEvent.IsNullValue || edge.ToIncidentEvent.IsNullValue)
                {
                    Console.WriteLine("** dlink lack of a from or to");
                }
                else
                {
                    if (this.Diagram.UseTopologicalLayout)
                    {
                        // Recording the start state before LayoutEdge and the end state after it
                        // captures the edge layout as one command, named "AddLink", which is then
                        // handed to CommandManager. Changing that order would record the wrong
                        // states.
                        LayoutChangedCommand layoutChangedCommand = new LayoutChangedCommand(this.Diagram, "AddLink");
                        layoutChangedCommand.RecordStartState();
                        LayoutEdge(this.Diagram, edge);
                        layoutChangedCommand.RecordEndState();
                        CommandManager.Inst.AddCommand(layoutChangedCommand);
                    }
                    // The update is requested for connected edges whether or not topological
                    // layout is on.
                    Instance.requestDiagramUpdate();
                }
            }
        }
    }
}
