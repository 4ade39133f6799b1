using System;
using System.Collections.Generic;
using System.Linq;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;

using static Tordaza.BowTieXP.Data.Entity;

namespace Tordaza.BowTieXP.Notifications
{
    //
    // handles moving entities
    //
    internal class SelectionMover
    {
        private static SelectionMover mInstance;

        /// <summary>
        /// Exposed through SelectedEntities; entries added directly skip validation and Deleted
        /// registration.
        /// </summary>
        private List<SelectedEntity> selectedEntities = new List<SelectedEntity>();

        private SelectionMover()
        {
        }

        // singleton
        public static SelectionMover Instance => mInstance ?? (mInstance = new());

        // a list of entities that are queued to be moved
        public List<SelectedEntity> SelectedEntities => selectedEntities;

        /// <summary>
        /// returns true if the entity is in the list of moved items and its parent is the target collection
        /// </summary>
        public bool IsInSelection(Entity entity, IBowTieList targetCollection)
        {
            // A null target collection skips the membership test and relies only on the selection
            // match.
            if (targetCollection != null && targetCollection.Contains(entity) == false)
                return false;

            // && binds tighter than ||, so this matches either the same entity in the same
            // collection, or any entity whose target collection lies somewhere below a selected
            // entity.
            foreach (SelectedEntity moveItem in SelectedEntities)
                if (entity == moveItem.Entity &&
                    targetCollection == moveItem.EntityCollection ||
                    ChildrenContains(moveItem, entity, targetCollection))
                    return true;
            return false;
        }

        // returns true if the collection lies somewhere below the entity of 'moveItem'
        private bool ChildrenContains(SelectedEntity moveItem, Entity entity, IBowTieList coll)
        {
            // the entity being moved
            Entity o = moveItem.Entity;

            // Walks upward through owner collections until one has no parent collection; a hit
            // means the collection lies beneath the moved entity.
            for (IBowTieList list = coll;
                 list is not null;
                 list = list.Owner.ParentCollection)
                if (list.Owner == o)
                    return true;
            return false;
        }

        /// <summary>
        /// Marks the specified entities for move (they are kept in context). For later call to MoveTo, or ClearSelection
        /// </summary>
        internal void SetSelection(SelectedEntity[] entities)
        {
            // unregister the events on the current items
            UnregisterEventsOnMovedItems();

            // clear 
            SelectedEntities.Clear();

            // Clearing and unregistering come first, so a null or empty array, or any validation
            // exception below, leaves an empty selection with no Deleted handlers attached.
            if (entities is null ||
                entities.Length == 0)
                return;

            // validate entities
            foreach (SelectedEntity gvi in entities)
            {
                IBowTieList context = gvi.EntityCollection;
                Entity entity = gvi.Entity;

                if (context == null)
                    throw new ApplicationException(
                        "MarkForMove: no collection context given on entity to move");

                if (entity == null)
                    throw new ApplicationException(
                        "MarkForMove: entity null can not be moved");

                // Exact type equality, not assignability: an entity whose type is a subclass of
                // the collection's item type is rejected.
                if (context.ItemType != entity.GetType())
                    throw new ApplicationException(
                        "context collection itemtype does not match entity type ");

                if (context.Contains(entity) == false)
                    throw new ApplicationException(
                        "Entity to move is not part of given child collection context");

                // Entities that stand for a type's null value cannot be selected.
                if (BowTieCaseFile.HasNullValue(gvi.Entity.GetType()) &&
                    gvi.Entity.IsNullValue)
                    throw new ApplicationException(
                        "Entity to move is not part of given child collection context");
            }

            // sync queue event registration
            UnregisterEventsOnMovedItems();

            // Items are added only after every entry has passed validation, so the selection is
            // never partly filled.
            foreach (SelectedEntity gvi in entities)
                SelectedEntities.Add(gvi);

            // remove items that already are marked
            RemoveDuplicates(false);

            // register
            RegisterEventsOnMovedItems();
        }

        // removes the items that already exist in the move list... just for safety
        // works on the move items
        private void RemoveDuplicates(bool unregisterRemovedItems)
        {
            if (SelectedEntities == null)
                return;

            List<SelectedEntity> removeAll = new List<SelectedEntity>();

            // Of equal entries (same entity and same collection), the later ones keep the earlier
            // ones out. With three equal entries A, B and C, A and B are removed and C stays.
            foreach (SelectedEntity newItem in SelectedEntities)
            {
                foreach (SelectedEntity queue in SelectedEntities)
                {
                    if (queue == newItem)
                        continue;

                    if (removeAll.Contains(queue))
                        continue;

                    if (newItem.Entity == queue.Entity &&
                        newItem.EntityCollection == queue.EntityCollection)
                        removeAll.Add(newItem);
                }
            }

            // sync queue event registration
            foreach (SelectedEntity remove in removeAll)
            {
                // on request sync event (un)registration
                if (unregisterRemovedItems)
                    UnregisterItemEvents(remove);

                SelectedEntities.Remove(remove);
            }
        }

        /// <summary>
        ///  registers the deleted events on all moved items
        /// </summary>
        private void RegisterEventsOnMovedItems()
        {
            foreach (SelectedEntity gvi in SelectedEntities)
                RegisterItemEvents(gvi);
        }

        // signs up for removal events
        private void RegisterItemEvents(SelectedEntity gvi)
        {
            if (gvi.Entity is not null)
                gvi.Entity.Deleted += Entity_Deleted;
        }

        /// <summary>
        ///  unregisters the deleted events on all moved items
        /// </summary>
        private void UnregisterEventsOnMovedItems()
        {
            foreach (SelectedEntity gvi in SelectedEntities)
                UnregisterItemEvents(gvi);

        }

        // removes signing on removal events
        private void UnregisterItemEvents(SelectedEntity gvi)
        {
            if (gvi.Entity is not null)
                gvi.Entity.Deleted -= Entity_Deleted;
        }

        // entity that we may move is being deleted
        private void Entity_Deleted(object sender, EntityDeletedEventArgs e)
        {
            // ignore deletes caused by the move operation itself
            if (InMoveOperation)
                return;

            //
            // change deep in bow tie might change the property value independent of the method calls done here... better to listen to the events
            //
            if (IsLinkCollection(e.Collection))
                return;

            // Matches are collected first, because removing from SelectedEntities inside its own
            // foreach would throw.
            List<SelectedEntity> removes = new List<SelectedEntity>();

            foreach (SelectedEntity gvi in SelectedEntities)
            {
                if (gvi.Entity == e.DeletedEntity)
                    removes.Add(gvi);
            }

            foreach (SelectedEntity remove in removes)
            {
                UnregisterItemEvents(remove);

                SelectedEntities.Remove(remove);
            }
        }

        // call this to cancel the move
        public void ClearSelection()
        {
            
            // Passing null unregisters all handlers and empties the selection.
            SetSelection(null);
        }

        /// <summary>
        /// True while MoveTo runs its loop, so the Deleted events raised by the moves do not shrink
        /// the selection.
        /// </summary>
        internal bool InMoveOperation { get; private set; } = false;

        public List<EntityClipboard.PasteResult> MoveTo(Entity newParent, IBowTieList childCollection)
        {
            // pre-conditions
            if (CanMoveTo(newParent, childCollection) == false)
            {
                string newParentName = newParent != null ? newParent.GetType().Name : "";
                string owner = childCollection != null && childCollection.Owner != null ? childCollection.Owner.GetType().Name : "";
                throw new ApplicationException("Not expected: CanMoveTo returning false moving an entity while already calling MoveTo. Validation logic? Entity: " + newParentName + ", Collection owner " + owner);
            }

            string text = LocalizedStrings.EntityMover_MoveItem;
            if (selectedEntities.Count > 1)
                text = LocalizedStrings.EntityMover_MoveItems;

            // The outer transaction makes all item moves one undoable step; link moves open a
            // nested transaction inside it.
            CommandManager.Inst.BeginTransaction(text);

            List<EntityClipboard.PasteResult> data = new List<EntityClipboard.PasteResult>();

            InMoveOperation = true;
            foreach (SelectedEntity item in selectedEntities)
            {
                EntityClipboard.PasteResult result = MoveItems(newParent, childCollection, item);

                // A link move yields no result when the target collection already holds the
                // entity.
                if (result is not null)
                    data.Add(result);
            }
            InMoveOperation = false;

            CommandManager.Inst.EndTransaction();

            // After the move the stored source collections no longer hold the entities, so the
            // selection is dropped.
            ClearSelection();

            return data;
        }

        private EntityClipboard.PasteResult MoveItems(Entity newParent, IBowTieList childCollection, SelectedEntity itemToMove)
        {
            if (newParent == null &&
                childCollection == null)
                throw new ApplicationException(
                    "Cannot move to a null entity and null child collection");

            // With only a collection given, its owner becomes the parent; with only a parent
            // given, the first fitting child collection is looked up.
            if (newParent == null &&
                childCollection != null)
                newParent = childCollection.Owner;

            if (newParent != null &&
                childCollection == null)
                childCollection = FindEntityCollectionForItem(newParent, itemToMove);

            if (childCollection.Owner == itemToMove.Entity)
                throw new ApplicationException(
                    "Cannot move an entity onto itself");

            EntityClipboard.PasteResult returnPasteResult = null;

            // A link is only a reference. It is removed from the old collection and added to the
            // new one, and the linked entity itself stays where it is.
            if (itemToMove.IsLink)
            {
                string name = LocalizedStrings.EntityMover_Move0Link;
                CommandManager.Inst.BeginTransaction(string.Format(name, itemToMove.Entity.GetTypeDescription()));

                // remove reference
                itemToMove.EntityCollection.Remove(itemToMove.Entity);

                // add reference
                if (childCollection.Contains(itemToMove.Entity) == false)
                {
                    // add, can have forced a failure, must have thrown exception then... so no check on result necessary?
                    childCollection.Add(itemToMove.Entity);
                    returnPasteResult = new EntityClipboard.PasteResult(itemToMove.Entity, childCollection, EntityClipboard.PasteResultType.Linked);
                }

                CommandManager.Inst.EndTransaction();
            }
            else
            {
                Entity.Move(itemToMove.EntityCollection, childCollection, itemToMove.Entity, -1);
                returnPasteResult = new EntityClipboard.PasteResult(itemToMove.Entity, childCollection, EntityClipboard.PasteResultType.Moved);
            }

            return returnPasteResult;
        }


        public bool CanMoveItem(Entity newParent, IBowTieList childCollection)
        {
            if (newParent == null)
                return false;

            if (CanMoveTo(newParent.GetType()) == false)
                return false;

            if (newParent.IsNullValue)
                return false;

            // For a link, the read-only state of the owner of the link collection decides, not
            // that of the linked entity. A missing owner counts as writable.
            if (IsLinkCollection(childCollection))
            {
                if (childCollection.Owner?.IsReadOnly ?? false)
                    return false;
            }
            else
            {
                if (newParent.IsReadOnly)
                    return false;
            }

            // Any read-only child blocks the whole move.
            if (newParent.HasReadOnlyChildren())
                return false;

            return true;
        }

        // raw type check
        private bool CanMoveTo(Type newParentType)
        {
            // these are not 'user' types
            Type[] nonUiTypes = new Type[]
            {
                typeof(ContainerEntity),
                typeof(BowTieGroup),
                typeof(SoobMatrix),
                typeof(IncidentDiagram),
                typeof(BbmEvent),
                typeof(RcaEvent),
                typeof(BbmEdge),
                typeof(RcaEdge),
                typeof(TimelineLocation),
                typeof(TimelineActor),
                typeof(TimelineColumn),
                typeof(Questionnaire),
                typeof(QuestionAnswer),
                typeof(SirQuestionAnswer),
                typeof(FillOut),
                typeof(Part),
                typeof(Performance),
                typeof(MaturityLevel),
                typeof(Audit),
                typeof(WikiGroup),
                typeof(ComplianceFramework),
                typeof(ManagementSystem),
                typeof(DocumentLinkGroup),
                typeof(BowTieSystemGroup)
            };
            // IsAssignableFrom also rejects subclasses of the listed types.
            foreach (Type noGo in nonUiTypes)
                if (noGo.IsAssignableFrom(newParentType))
                    return false;
            // Entity itself is not a subclass of Entity, so it fails this check.
            return newParentType.IsSubclassOf(typeof(Entity));
        }

        // called when the 'new parent' is given, but you have not picked the 'child collection'
        private IBowTieList FindEntityCollectionForItem(Entity parent, SelectedEntity itemToMove)
        {
            // Returns the first collection, in GetChildCollectionInfos order, whose item type
            // equals the item's type exactly and whose link kind matches; null when none fits.
            foreach (EntityChildCollectionInfo cci in parent.GetChildCollectionInfos())
            {
                if (CanMoveTo(cci.CollectionItemType) == false)
                    continue;
                if (cci.CollectionItemType == itemToMove.Entity.GetType())
                {
                    bool link = IsLinkCollection(cci.Collection);

                    if (link == itemToMove.IsLink)
                        return cci.Collection;
                }
            }
            return null;
        }

        /// <summary>
        ///  call me to see if the source and destination supports the move, this will call into the one below
        ///  </summary>
        public bool CanMoveTo(Entity newParent, IBowTieList childCollection)
        {
            // A read-only parent is still a valid target if it allows adding children.
            if ((newParent ?? childCollection?.Owner) is Entity p && p.IsReadOnly && p.AllowAddChildren == false)
                return false;

            if (SelectedEntities == null)
                return false;

            // An empty selection never permits a move; otherwise every selected item must pass.
            if (SelectedEntities.Count == 0)
                return false;

            foreach (SelectedEntity itemToMove in SelectedEntities)
            {
                if (CanMoveTo(newParent, childCollection, itemToMove) == false)
                    return false;
            }

            return true;
        }

        private bool CanMoveTo(Entity newParent, IBowTieList childCollection, SelectedEntity itemToMove)
        {
            // The item itself must be movable from where it is now, checked with the same rules as
            // a target parent.
            if (CanMoveItem(itemToMove.Entity, itemToMove.EntityCollection) == false)
                return false;

            if (newParent == null &&
                childCollection == null)
                return false;
            if (childCollection != null &&
                newParent == null)
                newParent = childCollection.Owner;

            if (childCollection == null)
                childCollection = FindEntityCollectionForItem(newParent, itemToMove);

            if (childCollection == null)
                return false;

            if (!CanMoveTo(childCollection.ItemType))
                return false;

            // Exact type equality again, so base-type collections do not accept subtypes.
            if (childCollection.ItemType != itemToMove.Entity.GetType())
                return false;

            // cant be the same collection (ref link only ref moving happens between collection so this always passes)
            if (childCollection == itemToMove.EntityCollection)
                return false;

            // link and non link collections must match
            if (itemToMove.IsLink != IsLinkCollection(childCollection))
                return false;

            // cant be the same link
            if (IsLinkCollection(childCollection))
            {
                if (childCollection.Contains(itemToMove.Entity))
                    // this might need a notification... that the link already exists somewhere else
                    return false;
            }

            // Moving an entity into one of its own collections is rejected here; deeper ancestors
            // are checked at the end.
            if (childCollection.Owner == itemToMove.Entity)
                return false;

            Entity parent = childCollection.Owner;

            if (childCollection.ItemType == typeof(Objective))
            {
                // we are moving an objective
                // this object is bound to a framework so it can only be moved into managent system or a framework itself
                // this is a set membership question of which we have to unravel the reverse hierarchy collection from objective to framework, until we find a complanceframework (which must be this one!)
                Objective o = (Objective)itemToMove.Entity;

                // The objective may not be moved below itself.
                for (Entity a = parent; a != null; a = a.Parent)
                    if (a == itemToMove.Entity)
                        return false;

                // An objective not bound to a framework is accepted at once, so objectives never
                // reach the ancestor walk at the end.
                if (!o.IsBoundToFramework)
                    return true;

                // The target framework is either the parent itself or the framework of a parent
                // objective; any other parent rejects a bound objective.
                ComplianceFramework f = parent as ComplianceFramework ??
                                         (parent is Objective pi ? pi.Framework : null);

                if (f == null)
                    return false;

                return o.Framework == f;
            }
            else
            {
                // to rule out some lineartype flows in an incidentdiagram
                if (childCollection.Owner is IncidentDiagram)
                {
                    IncidentDiagram d = (IncidentDiagram)childCollection.Owner;

                    if (!IncidentDiagram.IsChildTypeSupportedForCurrentMethodology(d.MethodologyType, childCollection.ItemType))
                    {
                        return false;
                    }
                }

                // to prevent that an user from trying to move a (BBM/RCA)diagram inside another buildingblock of a diferent methodology.
                // A RCA diagram can not be moved into a BBM diagram. Other way around it is also not allowed.
                if (childCollection.ItemType == typeof(BbmEvent) ||
                    childCollection.ItemType == typeof(RcaEvent) ||
                    childCollection.ItemType == typeof(BbmEdge) ||
                    childCollection.ItemType == typeof(RcaEdge))
                {                    
                    return false;
                }

                // Tripod methode is a root lavel object, we should not allow that to be moved in
                if (itemToMove.Entity is Data.Incidents.Tripod.ActiveFailure ||
                    itemToMove.Entity is Data.Incidents.Tripod.Precondition ||
                    itemToMove.Entity is Data.Incidents.Tripod.LatentFailure)
                {
                    return false;
                }

                // BSCAT items 
                if (itemToMove.Entity is IncidentControl ||
                    itemToMove.Entity is Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation ||
                    itemToMove.Entity is Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation)
                {
                    // Only move items inside the same diagram
                    IncidentDiagram parentDiagram = itemToMove.Entity.GetNearestParent<IncidentDiagram>();
                    if (parentDiagram == null)
                        return false;
                    if (childCollection.Owner == null)
                        return false;
                    if (childCollection.Owner.GetNearestParent<IncidentDiagram>() != parentDiagram)
                        return false;
                }

                // if we are moving an incident timelineevent, only allow moving inside locations of its parent diagram...
                if (itemToMove.Entity is TimelineEvent)
                {

                    // the timeline event we are mocing
                    IncidentDiagram sourceDiagram = ((TimelineEvent)itemToMove.Entity).Incident;

                    if (sourceDiagram == null)
                        return false;

                    // the destination must be a 'incident diagram timeline column
                    TimelineColumn targetColumn = childCollection.Owner as TimelineColumn;

                    // The target must be a timeline column of the same incident as the event.
                    if (targetColumn == null)
                        return false;

                    IncidentDiagram targetDiagram = targetColumn.Incident;

                    if (targetDiagram == null)
                        return false;

                    if (targetDiagram != sourceDiagram)
                        return false;
                }

                // if we are moving a question, then the question must belong to the same questionnaire... audit-corrective action-question functionality
                if (itemToMove.Entity is Question)
                {
                    Question q = (Question)itemToMove.Entity;

                    // A question without an audit cannot be moved.
                    if (q.Audit == null)
                        return false;

                    // Stays null when the new owner is neither an Audit nor a Question, which
                    // counts as a change of audit.
                    Audit newOwnerAudit = null;
                    if (childCollection.Owner is Audit)
                        newOwnerAudit = (Audit)childCollection.Owner;
                    else if (childCollection.Owner is Question)
                        newOwnerAudit = ((Question)childCollection.Owner).Audit;

                    // change in owner
                    if (q.Audit != newOwnerAudit)
                    {
                        // test if new parent is allowed to store the item
                        if (HasAnswers(q))
                        {
                            return false;
                        }
                    }
                }

                // check on system group
                if (itemToMove.Entity is BowTieSystem)
                {
                    BowTieSystem system = (BowTieSystem)itemToMove.Entity;

                    // A system without a group cannot be moved; under a group or another system,
                    // the group must be the same.
                    if (system.SystemGroup == null)
                        return false;

                    // if the owner is a group we need to match that group with the system's group
                    if (childCollection.Owner is BowTieSystemGroup)
                    {
                        BowTieSystemGroup sysGroup = (BowTieSystemGroup)childCollection.Owner;

                        if (sysGroup != system.SystemGroup)
                            return false;
                    }

                    // if the owner is a system we need to match that system's group with the system's group
                    if (childCollection.Owner is BowTieSystem)
                    {
                        BowTieSystem otherSystem = (BowTieSystem)childCollection.Owner;

                        if (otherSystem.SystemGroup != system.SystemGroup)
                            return false;
                    }
                }

                // Walks up from the target owner's parent; if the moved entity is an ancestor of
                // the target, the move would make it its own descendant.
                while (parent != null)
                {
                    parent = parent.Parent;

                    if (parent == itemToMove.Entity)
                        return false;
                }

                return true;
            }
        }

        //
        // returns true if the question, or one of its sub questions, has been answered
        //
        private bool HasAnswers(Question q)
        {
            // A question counts as answered when a Questionnaire links to it or a QuestionAnswer
            // refers to it through a property.
            if (q.BackLinks.Any(link => link.Parent is Questionnaire))
                return true;

            if (q.PropertyBackLinks.Any(link => link.PropertyOwner is QuestionAnswer))
                return true;

            // Checks sub-questions recursively, so one answered question anywhere below blocks the
            // parent.
            foreach (Question child in q.Questions)
                if (HasAnswers(child))
                    return true;

            return false;
        }

    }
}
