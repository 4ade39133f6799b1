using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    /// <summary>
    /// The commands that create and delete entities from the diagrams and the main window. A new
    /// entity is added to its list at once when it is then edited in place; else the entity
    /// editor opens on it and OK adds it. Either way the addition is one undoable transaction.
    /// </summary>
    internal sealed partial class EntityEditor2
    {
        public class EntitySelectionEventArgs : EventArgs
        {
            public EntitySelectionEventArgs(List<Entity> selection)
            {
                Selection = selection;
            }

            public List<Entity> Selection { get; private set; }
        }

        private static EntityEditor2 instance;

        public static EntityEditor2 Instance
        {
            get { return instance ?? (instance = new EntityEditor2()); }
        }

        private EntityEditor2()
        {
        }

        /// <summary>
        /// The window the entity editor opens over.
        /// </summary>
        public Form OwnerForm { get; set; }

        public event Action<Entity> EntityRemoved;
        public event Action<Entity> EntityChanged;
        public event EventHandler<EntitySelectionEventArgs> SelectionChanged;

        public void RaiseEntityRemoved(Entity entity)
        {
            EntityRemoved?.Invoke(entity);
        }

        public void RaiseSelectionChanged(List<Entity> selection)
        {
            SelectionChanged?.Invoke(this, new EntitySelectionEventArgs(selection));
        }

        #region Creating

        private static Entity CreateEntity(IBowTieList list)
        {
            var entity = (Entity)Activator.CreateInstance(list.ItemType, new object[] { list.Owner.OwningBowTieCaseFile });
            EntityUtility.Inst.SetAutoNumberingAndOtherDefaults(entity, list);
            return entity;
        }

        private static bool InsertIntoList(Entity entity, IBowTieList list, int index, bool flag)
        {
            CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Add + " " + entity.GetTypeDescription());
            try
            {
                if (index < 0 || index >= list.Count) list.Add(entity);
                else list.Insert(index, entity);
            }
            finally
            {
                CommandManager.Inst.EndTransaction();
            }
            return true;
        }

        /// <summary>
        /// A new entity in the list at index (-1: at the end): added at once for in-place
        /// editing, else added when the user confirms it in the editor. Null when not added.
        /// </summary>
        private Entity AddEntity(IBowTieList list, int index, bool inPlaceEditing, Action<Entity> initialize = null)
        {
            if (list == null || list.Owner == null || list.Owner.IsReadOnly) return null;
            Entity entity = CreateEntity(list);
            initialize?.Invoke(entity);
            if (inPlaceEditing)
            {
                InsertIntoList(entity, list, index, false);
                return entity;
            }
            var action = new EntityEditorForm.PendingAction(new EntityEditorForm.ItemActionHandler(InsertIntoList), entity, list, index, false);
            EntityEditorForm.ShowEditorWithCallback(OwnerForm, entity, list, action, false);
            return action.IsItemAdded ? entity : null;
        }

        /// <summary>
        /// Adds a new entity to the collection, with the given property values: at once for
        /// in-place editing, else when the user confirms it in the editor.
        /// </summary>
        public Entity AddNewEntity(IBowTieList collection, Dictionary<string, object> defaults, bool inPlaceEditing = false)
        {
            return AddEntity(collection, -1, inPlaceEditing, entity =>
            {
                if (defaults != null)
                    foreach (KeyValuePair<string, object> d in defaults)
                        entity.SetPropertyWithoutUndo(d.Key, d.Value);
            });
        }

        /// <summary>A new entity in the parent's children (a threat's barriers, a barrier's escalation factors ...).</summary>
        public Entity AddChild(GraphableEntity parent, bool inPlaceEditing)
        {
            return AddEntity(parent.Children, -1, inPlaceEditing);
        }

        public Entity AddThreat(Hazard hazard, bool inPlaceEditing)
        {
            return AddEntity(hazard.Threats, -1, inPlaceEditing);
        }

        public Entity AddConsequence(Hazard hazard, bool inPlaceEditing)
        {
            return AddEntity(hazard.Consequences, -1, inPlaceEditing);
        }

        public Entity AddHazard(BowTieGroup group, bool inPlaceEditing)
        {
            return AddEntity(group.Hazards, -1, inPlaceEditing);
        }

        public Entity AddBowTieControl(Threat threat, bool inPlaceEditing)
        {
            return AddEntity(threat.BowTieControls, -1, inPlaceEditing);
        }

        public Entity AddBowTieControl(Consequence consequence, bool inPlaceEditing)
        {
            return AddEntity(consequence.BowTieControls, -1, inPlaceEditing);
        }

        public Entity AddBowTieControl(EscalationFactor factor, bool inPlaceEditing)
        {
            return AddEntity(factor.BowTieControls, -1, inPlaceEditing);
        }

        /// <summary>
        /// A new control right after the given one, in the same list.
        /// </summary>
        public Entity InsertBowTieControlAfter(BowTieControl control, bool inPlaceEditing)
        {
            IBowTieList list = control.ParentCollection;
            return AddEntity(list, list.IndexOf(control) + 1, inPlaceEditing);
        }

        public Entity InsertBowTieControlBefore(BowTieControl control, bool inPlaceEditing)
        {
            IBowTieList list = control.ParentCollection;
            return AddEntity(list, list.IndexOf(control), inPlaceEditing);
        }

        /// <summary>
        /// A new event of the actor in the timeline column.
        /// </summary>
        public Entity AddTimelineEvent(TimelineColumn column, TimelineActor actor, bool inPlaceEditing)
        {
            return AddEntity(column.TimelineEvents, -1, inPlaceEditing, e => ((TimelineEvent)e).TimelineActor = actor);
        }

        public Entity AddTimelineActor(IncidentDiagram diagram, int index, bool inPlaceEditing)
        {
            return AddEntity(diagram.TimelineActors, index, inPlaceEditing);
        }

        public Entity AddPrecedingEvent(Entity target, bool inPlaceEditing)
        {
            return AddLinkedEvent(target as BaseIncidentEvent, true, inPlaceEditing);
        }

        public Entity AddFollowingEvent(Entity target, bool inPlaceEditing)
        {
            return AddLinkedEvent(target as BaseIncidentEvent, false, inPlaceEditing);
        }

        /// <summary>
        /// A new event beside the target in its diagram, joined to it by a new edge: from the new
        /// event to the target (preceding) or from the target to the new event (following).
        /// </summary>
        private Entity AddLinkedEvent(BaseIncidentEvent target, bool preceding, bool inPlaceEditing)
        {
            if (target == null || target.ParentCollection == null || target.IsReadOnly) return null;
            IncidentDiagram diagram = target.Incident;
            IBowTieList edges = target is RcaEvent ? (IBowTieList)diagram.RcaEdges : diagram.BbmEdges;
            IBowTieList events = target.ParentCollection;
            var newEvent = (BaseIncidentEvent)CreateEntity(events);

            EntityEditorForm.ItemActionHandler add = (entity, list, index, flag) =>
            {
                CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Add + " " + entity.GetTypeDescription());
                try
                {
                    list.Add(entity);
                    var edge = (BaseIncidentEdge)CreateEntity(edges);
                    edge.FromIncidentEvent = preceding ? newEvent : target;
                    edge.ToIncidentEvent = preceding ? target : newEvent;
                    edges.Add(edge);
                }
                finally
                {
                    CommandManager.Inst.EndTransaction();
                }
                return true;
            };
            if (inPlaceEditing)
            {
                add(newEvent, events, -1, false);
                return newEvent;
            }
            var action = new EntityEditorForm.PendingAction(add, newEvent, events, -1, false);
            EntityEditorForm.ShowEditorWithCallback(OwnerForm, newEvent, events, action, false);
            return action.IsItemAdded ? newEvent : null;
        }

        #endregion

        #region Deleting

        /// <summary>
        /// Removes the selected entities from their lists in one undoable transaction; false (and
        /// nothing removed) when one of them is read-only.
        /// </summary>
        public bool DeleteSelectedEntities(EntitySelectionContext selection)
        {
            SelectedEntity[] selected = selection.SelectedEntities;
            if (selected.Any(s => s.Entity.IsReadOnly || s.EntityCollection == null)) return false;
            CommandManager.Inst.BeginTransaction(LocalizedStrings.Commands_Delete);
            try
            {
                foreach (SelectedEntity s in selected)
                {
                    int index = s.EntityCollection.IndexOf(s.Entity);
                    if (index < 0) continue;
                    s.EntityCollection.RemoveAt(index);
                    CommandManager.Inst.AddCommand(new DeleteEntityCommand(s.EntityCollection, index, s.Entity));
                    RaiseEntityRemoved(s.Entity);
                }
            }
            finally
            {
                CommandManager.Inst.EndTransaction();
            }
            return true;
        }

        #endregion
    }
}
