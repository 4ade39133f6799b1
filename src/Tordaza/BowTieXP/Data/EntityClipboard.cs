using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Tripod;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Through object models provide a single point of editing and change notifications (e.g. <see cref="System.ComponentModel.INotifyPropertyChanged"/>)
    /// for entities and collections. Copy and Paste and one of many cases when this feature is imporant. All editing operations must
    /// ultimately be directed to the object model level. This class collaborates with the CommandManager to support the undo of Paste operations.
    /// </summary>
    public class EntityClipboard
    {
        #region Singleton

        private static EntityClipboard Instance = null;
        /// <summary>
        /// The singleton through which the entity clipboard is accessed.
        /// </summary>
        public static EntityClipboard Inst
        {
            get
            {
                // Created on first access.
                if (Instance == null)
                    Instance = new EntityClipboard();

                return Instance;
            }
        }

        #endregion // Singleton

        #region Constructor

        private EntityClipboard() { }


        #endregion // Constructor

        #region Properties

        #region IsMultiSelectionContent

        /// <summary>
        /// Gets whether the clipboard content represents a multi-selection, i.e. one or more objects.
        /// </summary>
        public bool IsMultiSelectionContent
        {
            get
            {
                // Cut content lives in the SelectionMover, so it never counts as a multi-selection
                // here.
                if (mode == ClipboardContent.Ipc)
                    return clipEntitiesFromIpc.Count > 1;
                else
                    return clipboardEntities.Count > 1;
            }
        }

        #endregion // IsMultiSelectionContent

        #region ContentType

        /// <summary>
        /// Returns the type of the clipboard content, but only when the content has exactly one type.
        /// If the clipboard is empty, or the content consists of objects of different types,
        /// this getter returnes null.
        /// </summary>
        public Type ContentType
        {
            get
            {
                switch (mode)
                {
                    case ClipboardContent.Copied2:
                        // A single entity short-circuits the same-type check. Cut content returns
                        // null.
                        if (clipboardEntities.Count == 1 || Entity.AreOfSameEntityType(clipboardEntities))
                            return clipboardEntities[0].GetType();
                        break;

                    case ClipboardContent.Ipc:
                        // IPC content uses the declared type of each clip entity.
                        IEnumerable<Type> clipEntityTypes = clipEntitiesFromIpc.Select(clipEntity => clipEntity.EntityType);
                        if (clipEntityTypes.Distinct().Count() == 1)
                            return clipEntityTypes.First();

                        break;
                }

                return null;
            }
        }

        #endregion // ContentType

        #region PasteErrors

        private List<string> pasteErrors = new List<string>();
        /// <summary>
        /// Gets the errors that have happened during the last paste operations
        /// This is required downstream by the visualizations to notify users about reasons of failure
        /// </summary>
        public IEnumerable<String> PasteErrors
        {
            get { return pasteErrors; }
        }

        #endregion  // PasteErrors

        #endregion // Properties

        #region Public events and related

        /// <summary>
        /// Triggers whenever the clipboard content changes in any possible way.
        /// </summary>
        public event EventHandler ClipboardChanged;

        private void FireClipboardChanged()
        {
            if (ClipboardChanged != null)
                ClipboardChanged(this, new EventArgs());
        }

        #endregion // Public events

        #region Public methods

        /// <summary>
        /// Clear the content of the clipboard.
        /// </summary>
        public void Clear()
        {
            // No event fires when the clipboard is already empty.
            if (mode != ClipboardContent.None)
            {
                InternalClear();
                FireClipboardChanged();
            }
        }

        /// <summary>
        /// Internal version of Clear() that doesn't fire the ClipboardChanged event.
        /// </summary>
        private void InternalClear()
        {
            // Drop any pending move selection
            SelectionMover.Instance.ClearSelection();
            // Dropping the saved paste-special arguments makes CanPasteSpecialRepeat false until a
            // new paste special runs on the new content.
            requestpastespecialEvt = null;

            // Stop tracking the originals of the copied entities
            foreach (Entity original in CopyCloneEntityMap.Keys)
                EndTrackEntityClipboardBufferEntity(original);

            CopyCloneEntityMap.Clear();

            // Remove entities from the collection, and clear entity clipboard
            if (clipboardEntities.Count > 0)
            {
                // Clearing graph information on the buffer clones is kept out of the undo history.
                // The clones are not part of the model.
                CommandManager.Inst.DisableUndoTracking();
                foreach (Entity entity in clipboardEntities)
                {
                    // clear graphinformation (and tracking)
                    entity.ClearGraphInformation();
                    entity.ClearGraphTracking();
                }
                // Re-enabled only after every clone is reset.
                clipboardEntities.Clear();
                CommandManager.Inst.EnableUndoTracking();
            }

            // Clear entities from clipboard
            clipEntitiesFromIpc.Clear();

            mode = ClipboardContent.None;
        }

        #region ResetEntity

        /// <summary>
        /// Clears the graph information and tracking of an entity without recording undo information.
        /// </summary>
        /// <param name="buffer"></param>
        internal void ResetEntity(Entity buffer)
        {
            // Reset without entering the undo history.
            CommandManager.Inst.DisableUndoTracking();
            buffer.ClearGraphInformation();
            buffer.ClearGraphTracking();
            CommandManager.Inst.EnableUndoTracking();
        }

        #endregion // ResetEntity


        #region Copy

        #region CanCopy

        /// <summary>
        /// Indicates whether entity can be copied
        /// </summary>
        public bool CanCopy(List<Entity> entities)
        {
            foreach (Entity entity in entities)
            {
                if (!Internal_CanCopy(entity))
                    return false;
            }

            return true;
        }

        private bool Internal_CanCopy(Entity targetEntity)
        {
            // Null, container, question answer and performance entities are never copied.
            if (targetEntity == null)
                return false;

            // can not copy containerentities,  can not copy QuestionAnswer entities
            if (targetEntity is ContainerEntity)
                return false;

            if (targetEntity is QuestionAnswer)
                return false;

            if (targetEntity is SirQuestionAnswer)
                return false;

            // Performances can not be copied
            if (targetEntity is Performance)
                return false;

            return true;
        }

        #endregion // CanCopy

        /// <summary>
        /// Copy a collection of entities to the clipboard.
        /// </summary>
        /// <param name="entities"></param>
        public void Copy(List<Entity> entities)
        {
            List<Entity> filteredEntities = Internal_CopyHack(entities);
            // Validation runs on the filtered list; a refused copy throws before the previous
            // content is cleared.
            if (!CanCopy(filteredEntities))
                throw new ApplicationException("Entity can not be copied");

            InternalClear();

            // Passing true keeps cloning out of the undo history.
            Entity[] clonedEntities = CloneEntities(filteredEntities, null, true);


            // Back links that point at a clone are flagged as belonging to the clipboard.
            TurnOnBackBindings(clonedEntities);

            // Add clones to clipboard
            clipboardEntities.AddRange(clonedEntities);

            // Originals and clones are paired by index, so this depends on the clone array
            // following the order of filteredEntities. The map built here is what every later
            // "copy source" lookup reads.
            for (int i = 0; i < filteredEntities.Count; i++)
            {
                Entity original = filteredEntities[i];
                Entity clone = clonedEntities[i];
                CopyCloneEntityMap[original] = clone;

                // Start tracking entity clipboard buffer, so we can dispose it if the
                // entity is removed
                BeginTrackEntityClipboardBufferEntity(original);
            }

            // Add to IPC clipboard
            if (shouldCopyToIpcClipboard)
            {
                // only send off entities of supported types
                Entity[] entitiesToSendCrossAppAndCaseFile = entities.Where(e => ClipEntity.IsValidClipEntityType(e.GetType())).ToArray();
                // Only entities of types ClipEntity supports are sent to other instances.
                if (entitiesToSendCrossAppAndCaseFile.Length > 0)
                {
                    ClipEntityFile cef = new ClipEntityFile();

                    foreach (Entity entity in entitiesToSendCrossAppAndCaseFile)
                    {
                        bool wasAdded = cef.AddClipEntityItem(new ClipEntity(entity, true));
                    }

                    byte[] serializedBytes;
                    if (cef.TryToSerializedBytes(out serializedBytes))
                    {
                        IpcClipboard.Instance.SetData(serializedBytes);

                        if (TestDeserialization)
                            DeserializeDataFromIpc(serializedBytes);
                    }
                }
            }

            // Entity ids go to the system clipboard only when CopyEntityIdsToWindowsClipBoard is
            // set.
            CopyEntityIdsIntoWindowsClipBoard(entities);

            mode = ClipboardContent.Copied2;

            FireClipboardChanged();
        }

        private void CopyEntityIdsIntoWindowsClipBoard(List<Entity> entities)
        {
            if (!CopyEntityIdsToWindowsClipBoard)
                return;

            if (entities == null)
                return;

            if (entities.Count > 0)
            {
                // Only lists of 1 to 99 entities are written, joined with semicolons, e.g.
                // "guidA;guidB".
                if (entities.Count < 100)
                {
                    string text = string.Join(";", entities.Select(e => e.Guid.ToString()).ToArray());
                    // Any exception from SetText is swallowed, so a busy system clipboard does not
                    // abort the copy.
                    try
                    {
                        System.Windows.Forms.Clipboard.SetText(text);
                    }
                    catch
                    {
                    }
                }
            }
        }

        private List<Entity> Internal_CopyHack(List<Entity> entities)
        {
            List<Entity> filteredEntityList = new List<Entity>();

            foreach (Entity entity in entities)
            {
                // Nulls, entities outside the case file tree and duplicates are dropped.
                if (entity != null)
                    if (entity.IsPartOfCaseFileTree)
                        if (!filteredEntityList.Contains(entity))
                            filteredEntityList.Add(entity);
            }

            List<Entity> entitiesToRemove = new List<Entity>();

            // Drops any selected entity that has a selected ancestor, because cloning the ancestor
            // already carries it along. For example, with a hazard and one of its threats both
            // selected, only the hazard is copied.
            foreach (Entity entity2 in filteredEntityList)
            {
                // The path runs from a top-level collection down to the entity itself. The entity
                // is skipped in the inner loop so it cannot remove itself.
                Entity[] supportedCollections = GetParentCollectionPath(entity2);
                foreach (Entity supportedCollection in supportedCollections)
                {
                    if (supportedCollection == entity2)
                        continue;

                    if (entitiesToRemove.Contains(supportedCollection))
                        entitiesToRemove.Add(entity2);
                    else if (filteredEntityList.Contains(supportedCollection))
                        entitiesToRemove.Add(entity2);
                }
            }

            foreach (Entity entityToRemove in entitiesToRemove)
                filteredEntityList.Remove(entityToRemove);

            // The sorted order is the order clones are made, added to the clipboard and later
            // pasted.
            filteredEntityList.Sort(SortTopLevelEntities);
            return filteredEntityList;
        }

        /// <summary>
        /// Sort entities by "reverse-occuring" g.g. 
        /// - events must be ordered last (as columns/fixed row height)
        /// - then edges (need placeholders from events)
        /// - then edge children
        /// </summary>
        /// <param name="entity1"></param>
        /// <param name="entity2"></param>
        /// <returns></returns>
        private int SortTopLevelEntities(Entity entity1, Entity entity2)
        {
            // Lower order numbers sort first. Events come first, then edges, incident controls,
            // active failures, preconditions, latent failures, and everything else last.
            int entityOrder1_DeeperLevelsFirst = GetEntityOrderNumber(entity1);
            int entityOrder2_DeeperLevelsFirst = GetEntityOrderNumber(entity2);

            // Sort by type first
            int ret = entityOrder1_DeeperLevelsFirst.CompareTo(entityOrder2_DeeperLevelsFirst);
            // Within one order number, entities sharing a parent collection keep their current
            // index order, so a cut and paste within that parent preserves their sequence.
            // Otherwise Entity.CompareTo decides.
            if (ret == 0)
            {
                // When all else is equal, prefer ordering by existing parent, then by existing index.
                // This makes the cut and paste in the same parent have the desired behaviour.
                if (entity1.ParentCollection != null && entity2.ParentCollection != null && entity1.ParentCollection == entity2.ParentCollection)
                {
                    IBowTieList parentCollection = entity1.ParentCollection;
                    int idx1 = parentCollection.IndexOf(entity1);
                    int idx2 = parentCollection.IndexOf(entity2);

                    ret = idx1.CompareTo(idx2);
                }
                else
                {
                    // Compare by guids
                    ret = entity1.CompareTo(entity2);
                }
            }

            return ret;
        }

        private int GetEntityOrderNumber(Entity entity1)
        {
            if (entity1 is BaseIncidentEvent)
                return 0;

            else if (entity1 is BaseIncidentEdge)
                return 1;
         
            // IncidentControl can be child of BaseIncidentEvent or BaseIncidentEdge
            else if (entity1 is IncidentControl)
                return 2;


            // Tripod sorting
            else if (entity1 is ActiveFailure)
                return 3;
            else if (entity1 is Precondition)
                return 4;
            else if (entity1 is LatentFailure)
                return 5;


            else return 6;
        }

        private Entity[] GetParentCollectionPath(Entity entity)
        {
            Entity[] supportedCollections = entity.OwningBowTieCaseFile.GetTopLevelCollections().ToArray();

            Entity parent = entity;
            List<Entity> parentCollections = new List<Entity>();
            parentCollections.Add(parent);
            // Climbs Parent until one of the case file's top-level collections is reached.
            // Entities here have already passed IsPartOfCaseFileTree. An entity that is itself top
            // level yields a one-element path; a threat under a hazard under collection C yields
            // [C, hazard, threat].
            while (Array.IndexOf(supportedCollections, parent) < 0)
            {
                parent = parent.Parent;
                parentCollections.Insert(0, parent);
            }

            return parentCollections.ToArray();
        }

        private void TurnOnBackBindings(IEnumerable<Entity> entities)
        {
            foreach (Entity entity in entities)
                TurnOnBackBindings(entity);
        }

        void TurnOnBackBindings(Entity entity)
        {
            // Back links from entities referenced by this entity's properties are flagged.
            EntityPropertyInfo[] entityLinks = entity.GetEditableEntityPropertyInfos();
            foreach (EntityPropertyInfo info in entityLinks)
            {
                if (info.PropertyValue is Entity)
                {
                    Entity refEntity = (Entity)info.PropertyValue;
                    foreach (PropertyBackLink pbl in refEntity.PropertyBackLinks)
                        if (pbl.PropertyOwner == entity)
                            pbl.IsOnClipboard = true;
                }
            }

            // Linked children are not owned, so only their back link to this entity is flagged.
            IBowTieList[] linkedCollections = entity.GetLinkedChildCollections();
            for (int i = 0; i < linkedCollections.Length; i++)
            {
                for (int j = 0; j < linkedCollections[i].Count; j++)
                {
                    Entity collectionMember = (Entity)linkedCollections[i][j];
                    foreach (BackLink link in collectionMember.BackLinks)
                        if (link.Parent == entity)
                            link.IsOnClipboard = true;
                }
            }

            // Owned children are clones too and are walked recursively.
            IBowTieList[] nonLinkedCollections = entity.GetNonLinkedChildCollections();
            for (int i = 0; i < nonLinkedCollections.Length; i++)
            {
                for (int j = 0; j < nonLinkedCollections[i].Count; j++)
                    TurnOnBackBindings((Entity)nonLinkedCollections[i][j]);
            }
        }

        /// <summary>
        /// Clone entities without propertybacklinks, children, etc ...
        /// </summary>
        /// <param name="entities"></param>
        /// <param name="coercionTarget"></param>
        /// <param name="dontUseDisplayOptions">for undo recording</param>
        /// <returns></returns>
        private Entity[] CloneEntities(List<Entity> entities, Entity coercionTarget, bool dontUseDisplayOptions, float x = 0, float y = 0)
        {
            // When undo tracking is disabled here, it is re-enabled after cloning and positioning.
            bool undoTrackingNeedsToBeEnabled = false;
            if (dontUseDisplayOptions == true)
            {
                CommandManager.Inst.DisableUndoTracking();
                undoTrackingNeedsToBeEnabled = true;
            }
            Entity[] clones = Entity.CloneEntities(entities, coercionTarget);
            SetGraphInformationOfClones(x, y, clones);
            if (undoTrackingNeedsToBeEnabled == true)
                CommandManager.Inst.EnableUndoTracking();

            return clones;
        }

        private static void SetGraphInformationOfClones(float x, float y, Entity[] clones)
        {
            // (0, 0) means "no position given", so a paste aimed exactly at the origin leaves the
            // clones where cloning put them.
            if (x == 0 && y == 0)
                return;
            
            GraphableEntity graphableEntity = null;
            foreach (Entity entity in clones)
            {
                graphableEntity = entity as GraphableEntity;
                if (graphableEntity != null)
                    break;
            }

            if (graphableEntity != null)
            {
                // The first graphable clone is the anchor, and all clones shift by the same delta
                // so their relative layout is kept. For example, an anchor at (100, 50) pasted at
                // (300, 80) gives a delta of (200, 30), and another clone at (120, 90) lands at
                // (320, 120).
                float deltaX = x - graphableEntity.PositionX;
                float deltaY = y - graphableEntity.PositionY;
                foreach (Entity entity in clones)
                    MoveGraphableEntity(deltaX, deltaY, entity);
            }
        }

        /// <summary>
        /// Note that IncidentControls do not change their vertical position.
        /// </summary>
        /// <param name="deltaX"></param>
        /// <param name="deltaY"></param>
        /// <param name="entity"></param>
        private static void MoveGraphableEntity(float deltaX, float deltaY, Entity entity)
        {
            GraphableEntity graphableEntity = entity as GraphableEntity;
            if (graphableEntity != null)
            {
                // Normal behaviour
                graphableEntity.BeginEdit();
                graphableEntity.PositionX += deltaX;

                // Incident controls keep their vertical position and move only along X.
                if (!(graphableEntity is IncidentControl))
                    graphableEntity.PositionY += deltaY;

                graphableEntity.EndEdit();
            }

            BaseIncidentEdge missingNode = entity as BaseIncidentEdge;
            if (missingNode != null)
            {
                // Normal behaviour
                missingNode.BeginEdit();
                // Edges are shifted vertically only.
                missingNode.PositionY += deltaY;
                missingNode.EndEdit();
            }


            // Only owned (non-linked) children move with their parent; linked children belong
            // elsewhere.
            foreach (IBowTieList childCollection in entity.GetNonLinkedChildCollections())
            {
                foreach (Entity child in childCollection)
                    MoveGraphableEntity(deltaX, deltaY, child);
            }
        }

        /// <summary>
        /// Create a clone of a clipboard entity for the target collection, coerced into the
        /// type of the original it was copied from.
        /// </summary>
        /// <param name="targetEntity"></param>
        /// <param name="targetCollection"></param>
        /// <returns></returns>
        private Entity CloneEntityForCopyPaste(Entity targetEntity, IBowTieList targetCollection)
        {
            // Without a known original, the clipboard entity's own type is used.
            Entity cloneTarget = targetEntity;

            Entity coercionTarget = null;
            if (IsRcaWhyEntity(targetEntity, out coercionTarget))
            {
                // We will coerce the clone into the coercionTarget type
                cloneTarget = coercionTarget;
            }
       

            // Create the clone
            Entity clone = targetEntity.CreateCoercedClone(cloneTarget, targetCollection);
            return clone;
        }

        private Entity GetCopySourceOfEntity(Entity targetEntity)
        {
            Entity coercionTarget;
            IsRcaWhyEntity(targetEntity, out coercionTarget);
            return coercionTarget;
        }

        private bool IsRcaWhyEntity(Entity targetLocationEntity, out Entity coercionTarget)
        {
            // Reverse lookup from clone to original, found by scanning the map. It returns false
            // once the original has been deleted.
            Entity entity = (from copyCloneEntity
                    in this.CopyCloneEntityMap
                             where copyCloneEntity.Value == targetLocationEntity
                             select copyCloneEntity.Key).FirstOrDefault();
            coercionTarget = entity;
            if (entity == null)
                return false;

            return true;

        }

        private bool IsRcaWhyEntity(Entity targetLocationEntity)
        {
            Entity coercionTarget = null;
            return IsRcaWhyEntity(targetLocationEntity, out coercionTarget);
        }

        #endregion // Copy




        #region Paste



        #region CanPaste

        /// <summary>
        /// Indicates whether the content of the clipboard can be pasted to
        /// the specified target.
        /// For 'normal Paste' operation we need to take if the same object can be both linked and cloned into the model.
        /// If so then normally we will clone the object, but check if the user has explicitly requested it to be linked.
        /// </summary>
        public bool CanPaste(Entity targetEntity, IBowTieList collection)
        {
            bool outIgnoreThisEntity;
            return CanPaste(targetEntity, collection, out outIgnoreThisEntity);
        }

        /// <summary>
        /// Indicates whether the content of the clipboard can be pasted to
        /// the specified target.
        /// For 'normal Paste' operation we need to take if the same object can be both linked and cloned into the model.
        /// If so then normally we will clone the object, but check if the user has explicitly requested it to be linked.
        /// </summary>
        /// <param name="pasteLink">Whether the paste will link the copied originals into the target.</param>
        public bool CanPaste(Entity targetEntity, IBowTieList collection, out bool pasteLink)
        {
            pasteLink = false;

            switch (mode)
            {
                case ClipboardContent.Copied2:
                    return Internal_CanPasteCopy(targetEntity, collection, out pasteLink);

                case ClipboardContent.Cut2:
                    return SelectionMover.Instance.CanMoveTo(targetEntity, collection);

                case ClipboardContent.Ipc:
                    return Internal_CanPasteIpc(targetEntity, collection, out pasteLink);
            }

            return false;
        }

        /// <summary>
        /// Returns whether the copied entities can be pasted at the target.
        /// <paramref name="pasteLink"/> tells whether the originals will be linked instead of cloned.
        /// </summary>
        private bool Internal_CanPasteCopy(Entity targetEntity, IBowTieList targetCollection, out bool pasteLink)
        {
            pasteLink = false;

            if (targetEntity == null)
                return false;

            if (targetCollection != null)
                if (targetCollection.Owner != targetEntity)
                    return false;

            if (clipboardEntities.Count == 0)
                return false;

            PasteLocation pasteLocation = GetPasteLinkState(targetEntity, targetCollection);

            if (pasteLocation == PasteLocation.None)
                return false;

            // Only the Move location links originals; both clone locations leave pasteLink false.
            pasteLink = pasteLocation == PasteLocation.Move;

            // Linking needs a writable target and a live original for every clone.
            if (pasteLink)
            {
                // Forbidden to link to fixed objects under some circumstances
                if (targetEntity.IsReadOnly)
                    return false;

                foreach (Entity clonedEntity in clipboardEntities)
                {
                    if (!IsRcaWhyEntity(clonedEntity))
                        return false;
                }
            }
            else
            {
                // A read-only target still takes clones when it allows adding children.
                if (targetEntity.IsReadOnly && targetEntity.AllowAddChildren == false)
                    return false;

                // Hazards nested anywhere in the clipboard, plus top-level ones, must all accept a
                // global hazard.
                IEnumerable<Hazard> hazards = clipboardEntities.SelectMany(e => e.GetAllContainedOfType<Hazard>())
                    .Union(clipboardEntities.Where(e => e is Hazard).Cast<Hazard>())
                    .Distinct();
                if (hazards.Any(h => !h.CanSetGlobalHazard()))
                {
                    return false;
                }
            }


            return true;
        }

        /// <summary>
        /// Whether all entities on the clipboard can be pasted as clones at the target.
        /// </summary>
        private bool CanPasteClone(Entity targetEntity, IBowTieList targetCollection)
        {
            // Every clipboard entity must pass all placement rules.
            bool canPaste = clipboardEntities.All(e => Internal_CanPasteCopy(targetEntity, e, targetCollection));
            return canPaste;
        }

        /// <summary>
        /// This stuff attempts to clone a wide range of different entities.
        /// </summary>
        /// <param name="toEntity"></param>
        /// <param name="fromEntity"></param>
        /// <param name="toCollection"></param>
        /// <returns></returns>
        private bool Internal_CanPasteCopy(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            // After this, toCollection is non-null for the checks below.
            toCollection = FindPasteCopyCollection(toEntity, fromEntity, toCollection);

            if (toCollection == null)
                return false;

            if (!OkToPasteIntoCell(toEntity, fromEntity, toCollection))
                return false;

            if (!OkToHaveThreatOrConsequence(toEntity, fromEntity, toCollection))
                return false;

            if (!OkToHaveIncidentControlActionItem(toEntity, fromEntity, toCollection))
                return false;

            if (!OkToPasteIncidentControls(toEntity, fromEntity, toCollection))
                return false;

            if (!OkToPasteTimelineItem(toEntity, fromEntity, toCollection))
                return false;

            if (!OkToPasteCausation(toEntity, fromEntity, toCollection))
                return false;

            if (!OkToPastePerformanceIntoPerformanceGroup(toEntity, fromEntity, toCollection))
                return false;

            if (!OkToPasteSystemIntoGroup(toEntity, fromEntity, toCollection))
                return false;

            return true;
        }

        /// <summary>
        /// Find the non-linked collection that holds items of exactly the type of the entity.
        /// </summary>
        private IBowTieList FindPasteCopyCollection(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            if (toCollection != null)
            {
                // An explicit collection must be a non-link collection whose item type matches
                // exactly; subclasses do not match.
                if (!Entity.IsLinkCollection(toCollection) && toCollection.ItemType == fromEntity.GetType())
                    return toCollection;
                else
                    return null;
            }

            // Pasting a control onto a control of an edge puts it beside that control in the
            // edge's list.
            if (toEntity is IncidentControl && toEntity.Parent is BbmEdge && fromEntity is IncidentControl)
                return ((BbmEdge)toEntity.Parent).IncidentControls;

            foreach (EntityChildCollectionInfo info in toEntity.GetNonLinkedChildCollectionInfos())
            {
                if (info.CollectionItemType == fromEntity.GetType())
                    return info.Collection;
            }

            return null;
        }

        private IBowTieList FindBestPasteCollection(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            // These special cases are tested before the given collection and take precedence over
            // it.
            if (toEntity is IncidentControl && toEntity.Parent is BbmEdge && fromEntity is BowTieControl)
                return ((BbmEdge)toEntity.Parent).IncidentControls;

            if (toEntity is Hazard && fromEntity is BbmEvent)
            {
                BbmEvent bbmEvent = (BbmEvent)fromEntity;

                // Threat, object and hazard appearances go to Threats; any other appearance goes
                // to Consequences.
                if (bbmEvent.Appearance == BbmEvent.Appearances.Threat || bbmEvent.Appearance == BbmEvent.Appearances.Object || bbmEvent.Appearance == BbmEvent.Appearances.Hazard)
                    return ((Hazard)toEntity).Threats;
                else
                    return ((Hazard)toEntity).Consequences;
            }

            // Unlike FindPasteCopyCollection, any collection that accepts the entity qualifies,
            // not only an exact type match.
            if (toCollection != null)
            {
                if (Entity.IsLinkCollection(toCollection) == false && fromEntity.CanBeAddedToBowTieCollection(toCollection))
                    return toCollection;
                else
                    return null;
            }

            foreach (EntityChildCollectionInfo info in toEntity.GetNonLinkedChildCollectionInfos())
            {
                if (fromEntity.CanBeAddedToBowTieCollection(info.Collection))
                    return info.Collection;
            }

            return null;
        }

        /// <summary>
        /// Questionnaires can only be pasted into the audit they were copied from.
        /// </summary>
        private bool OkToPasteIntoCell(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            if (toEntity is Audit && fromEntity is Questionnaire)
            {
                Entity parent = GetCopySourceOfEntity(fromEntity);
                // Questionnaires go only into the audit that holds their original; without an
                // original they are refused.
                if (parent == null || parent.Parent != toEntity)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Systems can only be pasted into a system group when the copied system allows it.
        /// </summary>
        private bool OkToPasteSystemIntoGroup(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            if (fromEntity is BowTieSystem)
            {
                // The target group is the target itself, or the group of a target system.
                BowTieSystemGroup tsg = toEntity as BowTieSystemGroup;
                if (tsg == null)
                    tsg = (toEntity as BowTieSystem)?.SystemGroup;

                if (tsg != null)
                {
                    BowTieSystem copy = GetCopySourceOfEntity(fromEntity) as BowTieSystem;
                    if (copy != null)
                    {
                        // Pasting within the same group is always allowed
                        if (tsg == copy.SystemGroup)
                            return true;

                        // When this system contains linked 
                        // parts, you cannot paste it to another
                        // group
                        if (copy.GetAllContainedLinksOfType<Part>().Any())
                            return false;

                        return true;
                    }
                }

                return false;
            }

            return true;
        }

        /// <summary>
        /// Return whether pasting another entity is okay for the type of source diagram
        /// </summary>
        private bool OkToHaveThreatOrConsequence(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            if (toEntity is IncidentDiagram)
            {
                IncidentDiagram diagram = (IncidentDiagram)toEntity;
                // The collection's item type must be allowed by the diagram's methodology.
                if (!IncidentDiagram.IsChildTypeSupportedForCurrentMethodology(diagram.MethodologyType, toCollection.ItemType))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Return whether pasting another entity is okay into the incidentControl
        /// </summary>
        private bool OkToHaveIncidentControlActionItem(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            // The control's own IncidentControl collection is exempt; other child collections must
            // fit methodology and appearance.
            if (toEntity is IncidentControl && toCollection.ItemType != typeof(IncidentControl))
            {
                IncidentControl incidentControl = (IncidentControl)toEntity;
                if (!IncidentControl.IsChildTypeSupportedForCurrentMethodolgyAndAppearance(incidentControl.Incident.MethodologyType, incidentControl.Appearance, toCollection.ItemType))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Incident controls, either pasted onto an edge or as part of an edge, must fit the methodology of the diagram.
        /// </summary>
        private bool OkToPasteIncidentControls(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            if (fromEntity is IncidentControl)
            {
                // The edge's parent is taken as the diagram.
                if (toCollection.Owner is BbmEdge && toCollection.Owner.Parent != null)
                    if (!IsPastingActionItemToAllIncidentControlsPossible((IncidentControl)fromEntity, (IncidentDiagram)toCollection.Owner.Parent))
                        return false;
            }

            // A pasted edge is checked control by control.
            if (fromEntity is BbmEdge)
            {
                IncidentDiagram diagram = (IncidentDiagram)toEntity;
                foreach (IncidentControl ic in ((BbmEdge)fromEntity).IncidentControls)
                    if (!IsPastingActionItemToAllIncidentControlsPossible(ic, diagram))
                        return false;
            }
            return true;
        }

        /// <summary>
        /// Timeline columns and events can only be pasted within the diagram they were copied from.
        /// </summary>
        private bool OkToPasteTimelineItem(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            if (fromEntity is TimelineColumn || fromEntity is TimelineEvent)
            {
                Entity fromSource = GetCopySourceOfEntity(fromEntity);
                if (fromSource == null)
                    return false;

                IncidentDiagram sourceDiagram = null;
                Entity destinationDiagram = null;
                // A column is compared with the collection owner, an event with the owner's
                // parent. The item must land in the diagram its original came from.
                if (fromSource is TimelineColumn)
                {
                    sourceDiagram = ((TimelineColumn)fromSource).Incident;
                    destinationDiagram = toCollection.Owner;
                }
                else if (fromSource is TimelineEvent)
                {
                    sourceDiagram = ((TimelineEvent)fromSource).Incident;
                    if (toCollection.Owner != null)
                        destinationDiagram = toCollection.Owner.Parent;
                }

                if (sourceDiagram == null)
                    return false;

                if (sourceDiagram != destinationDiagram)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Causation items can only be pasted onto incident controls in diagrams of their own methodology.
        /// </summary>
        private bool OkToPasteCausation(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            // The target control's Parent.Parent is taken as its diagram. Tripod failures, BSCAT
            // and BFA causations each go only into diagrams of their own methodology.
            if ((fromEntity is ActiveFailure || fromEntity is LatentFailure) && toEntity is IncidentControl &&
                ((IncidentDiagram)((IncidentControl)toEntity).Parent.Parent).MethodologyType != IncidentDiagram.MethodologyTypes.Tripod)
                return false;

            if (fromEntity is BscatCausation && toEntity is IncidentControl &&
                ((IncidentDiagram)((IncidentControl)toEntity).Parent.Parent).MethodologyType != IncidentDiagram.MethodologyTypes.Bscat)
                return false;

            if (fromEntity is BfaCausation && toEntity is IncidentControl &&
                ((IncidentDiagram)((IncidentControl)toEntity).Parent.Parent).MethodologyType != IncidentDiagram.MethodologyTypes.Bfa)
                return false;

            return true;
        }

        /// <summary>
        /// Objectives bound to a framework can only be pasted within that same framework
        /// </summary>
        private bool OkToPastePerformanceIntoPerformanceGroup(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            // Only objectives are checked here; all other entities pass.
            Objective objective = fromEntity as Objective;
            if (objective == null)
                return true;

            Entity fromSource = null;

            foreach (Entity entity in CopyCloneEntityMap.Keys)
            {
                if (CopyCloneEntityMap[entity] == fromEntity)
                {
                    fromSource = entity;
                    break;
                }
            }

            if (fromSource == null)
                return false;

            Objective objectiveFrom = (Objective)fromSource;

            // Unbound objectives may go anywhere. A bound one needs its original and the same
            // framework at the target, taken from the owning framework or the owning objective's
            // framework.
            if (!objectiveFrom.IsBoundToFramework)
                return true;


            ComplianceFramework from = objectiveFrom.Framework;
            if (from == null)
                return false;

            ComplianceFramework to = null;
            if (toCollection.Owner is ComplianceFramework)
            {
                to = (ComplianceFramework)toCollection.Owner;
            }
            else if (toCollection.Owner is Objective)
            {
                to = ((Objective)toCollection.Owner).Framework;
            }

            if (to == null)
                return false;

            if (from != to)
                return false;


            return true;
        }

        #region CanPasteLink

        private enum PasteLocation
        {
            /// <summary>
            /// The content cannot be pasted to the target.
            /// </summary>
            None = 0,

            /// <summary>
            /// Clones are pasted into collections of their own type.
            /// </summary>
            Copy2 = 1,

            /// <summary>
            /// Coerced clones are pasted into a suitable collection.
            /// </summary>
            Link = 2,

            /// <summary>
            /// The copied originals are linked into the target.
            /// </summary>
            Move = 3
        }

        /// <summary>
        /// Determine how the clipboard content can be pasted at the target.
        /// </summary>
        private PasteLocation GetPasteLinkState(Entity targetEntity, IBowTieList targetCollection)
        {
            // The checks run in priority order. Plain clones into collections of the exact type
            // come first, then coerced clones into any accepting collection. Linking the copied
            // originals is chosen only when neither clone path fits every clipboard entity.
            if (CanPasteClone(targetEntity, targetCollection))
                return PasteLocation.Copy2;
            else if (CanPasteLinkNormal(targetEntity, targetCollection))
                return PasteLocation.Link;
            else if (CanPasteLinkRCA(targetEntity, targetCollection))
                return PasteLocation.Move;
            else
                return PasteLocation.None;
        }

        /// <summary>
        /// Whether every entity on the clipboard has a collection to be pasted into.
        /// </summary>
        private bool CanPasteLinkNormal(Entity targetEntity, IBowTieList targetCollection)
        {
            bool canPaste = clipboardEntities.All(e => FindBestPasteCollection(targetEntity, e, targetCollection) != null);
            return canPaste;
        }

        /// <summary>
        /// Whether every entity on the clipboard can be linked into the target.
        /// </summary>
        private bool CanPasteLinkRCA(Entity targetEntity, IBowTieList targetCollection)
        {
            bool canPaste = clipboardEntities.All(e => Internal_CanPasteLinkRCA(targetEntity, e, targetCollection));
            return canPaste;
        }

        private bool Internal_CanPasteLinkRCA(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            toCollection = FindBestPasteLinkRcaCollection(toEntity, fromEntity, toCollection);

            if (toCollection == null)
                return false;

            // For questions, every original on the clipboard must share the audit that holds the
            // target questionnaire.
            if (toCollection.ItemType == typeof(Question) && toCollection.Owner is Questionnaire)
            {
                Audit audit = (Audit)toCollection.Owner.Parent;

                foreach (Entity entity in CopyCloneEntityMap.Keys)
                {
                    Audit otherAudit = entity.GetNearestParent<Audit>();
                    if (audit != otherAudit)
                        return false;
                }
            }

            // Linked causation chains must stay within the diagram of the original.
            if (toCollection.ItemType == typeof(IncidentControl) && (toCollection.Owner is LatentFailure || toCollection.Owner is ActiveFailure) ||
                toCollection.ItemType == typeof(Precondition) && toCollection.Owner is LatentFailure ||
                toCollection.ItemType == typeof(ActiveFailure) && toCollection.Owner is Precondition)
            {
                IncidentDiagram destinationDiagram = toCollection.Owner.GetNearestParent<IncidentDiagram>();
                Entity copyClone = null;
                if (!IsRcaWhyEntity(fromEntity, out copyClone))
                    return false;

                IncidentDiagram sourceDiagram = copyClone.GetNearestParent<IncidentDiagram>();
                if (destinationDiagram != sourceDiagram)
                    return false;
            }

            if (toCollection.ItemType == typeof(Part) && (toCollection.Owner is BowTieSystem))
            {
                BowTieSystemGroup systemGroup = ((BowTieSystem)toCollection.Owner).SystemGroup;

                // Every original on the clipboard must be a part of the target system's group; a
                // mixed clipboard refuses.
                foreach (Entity entity in CopyCloneEntityMap.Keys)
                {
                    Part part = entity as Part;
                    if (part == null)
                        return false;

                    if (part.SystemGroup != systemGroup)
                        return false;
                }
            }

            return true;
        }

        private IBowTieList FindBestPasteLinkRcaCollection(Entity toEntity, Entity fromEntity, IBowTieList toCollection)
        {
            if (toCollection != null)
            {
                // Only link collections with an exact item type match qualify.
                if (!Entity.IsLinkCollection(toCollection))
                    return null;

                if (toCollection.ItemType == fromEntity.GetType())
                    return toCollection;
                else
                    return null;
            }

            foreach (EntityChildCollectionInfo info in toEntity.GetLinkedChildCollectionInfos())
            {
                if (info.CollectionItemType == fromEntity.GetType())
                    return info.Collection;
            }

            return null;
        }

        #endregion // CanPasteLink


        /// <summary>
        /// Determine whether the incident control can be pasted into a diagram of the given methodology,
        /// based on the causations it holds.
        /// </summary>
        private bool IsPastingActionItemToAllIncidentControlsPossible(IncidentControl fromEntity, IncidentDiagram toEntity)
        {
            bool retVal = true;
            // BSCAT refuses BFA causations and BFA refuses BSCAT causations; Tripod refuses both.
            // Timeline and RCA variants refuse every control, and unknown methodologies throw.
            switch (toEntity.MethodologyType)
            {
                case IncidentDiagram.MethodologyTypes.Bscat:
                    if (fromEntity.BfaCausations.Count > 0)
                        retVal = false;
                    break;

                case IncidentDiagram.MethodologyTypes.Bfa:
                    if (fromEntity.BscatCausations.Count > 0)
                        retVal = false;
                    break;

                case IncidentDiagram.MethodologyTypes.Tripod:
                    if (fromEntity.BscatCausations.Count > 0)
                        retVal = false;
                    if (fromEntity.BfaCausations.Count > 0)
                        retVal = false;
                    break;

                case IncidentDiagram.MethodologyTypes.Timeline:
                case IncidentDiagram.MethodologyTypes.Rca:
                case IncidentDiagram.MethodologyTypes.TopSetRca:
                    retVal = false;
                    break;

                default:
                    throw new ApplicationException();
            }
            return retVal;
        }

        #endregion // CanPaste


        public bool FilterOutChildActionsWhilePasting { get; set; } = false;


        #region Paste
        /// <summary>
        /// Paste the contents of the clipboard at the specified target.
        /// </summary>
        /// <param name="targetEntity"></param>
        public List<PasteResult> Paste(Entity targetEntity, IBowTieList collection, float x = 0f, float y = 0f)
        {
            // Errors from the previous paste are discarded. Only the IPC path adds new ones.
            pasteErrors.Clear();
            List<PasteResult> result = null;
            switch (mode)
            {
                case ClipboardContent.Copied2:
                    result = PasteCopy(targetEntity, collection, x, y);
                    break;

                case ClipboardContent.Cut2:
                    // A cut moves the items in the model only now.
                    result = SelectionMover.Instance.MoveTo(targetEntity, collection);

                    // After the move the clipboard is empty
                    mode = ClipboardContent.None;
                    // The clipboard becomes empty, so a cut can be pasted only once.
                    FireClipboardChanged();
                    break;

                case ClipboardContent.Ipc:
                    result = PasteFromIpcClipboard(targetEntity, collection);
                    break;

                default:
                    // Returns null when the clipboard is empty.
                    return null;
            }

            return result;
        }



        #region PasteCopy_Implementation

        private List<PasteResult> PasteCopy(Entity targetEntity, IBowTieList collection, float x = 0f, float y = 0f)
        {
            // Should never happen
            if (targetEntity == null)
                throw new ApplicationException("Paste attempt in null target entity");

            // PasteCopy throws instead of returning false, so callers are expected to have called
            // CanPaste with the same arguments.
            if (collection != null)
                if (collection.Owner != targetEntity)
                    throw new ApplicationException("Paste attempt with target collection which is not on the target entity");

            if (clipboardEntities.Count == 0)
                throw new ApplicationException("EntityClipboard is empty, nothing to paste.");


            PasteLocation pasteLocation = GetPasteLinkState(targetEntity, collection);
            if (pasteLocation == PasteLocation.None)
                throw new ApplicationException("Paste attempt in incompatible location");


            Type[] types = clipboardEntities.Select(e => e.GetType()).ToArray();
            // The transaction is named after the clipboard types, with the link wording when
            // originals will be linked.
            string transactionName = GetPasteString(targetEntity.OwningBowTieCaseFile, types, pasteLocation == PasteLocation.Move);

            CommandManager.Inst.BeginTransaction(transactionName);


            List<Type> hasChangedCollections = new List<Type>();
            List<PasteResult> retVal = new List<PasteResult>();

            switch (pasteLocation)
            {
                // Clones made here keep undo tracking on, so their creation belongs to the paste
                // transaction. They are then positioned at (x, y).
                case PasteLocation.Copy2:
                    // Normal behavior
                    Entity[] clones = CloneEntities(clipboardEntities, targetEntity, false, x, y);
                    foreach (Entity clone in clones)
                    {
                        // The collection is looked up again per clone by exact item type, as
                        // during the CanPaste check.
                        IBowTieList usedCollection = FindPasteCopyCollection(targetEntity, clone, collection);
                        usedCollection.Add(clone);
                        retVal.Add(new PasteResult(clone, usedCollection, PasteResultType.Copied));
                    }
                    break;

                case PasteLocation.Link:
                    foreach (Entity fromEntity in clipboardEntities)
                    {
                        IBowTieList toCollection = FindBestPasteCollection(targetEntity, fromEntity, collection);

                        // Each entity is cloned into the type of the original it was copied from,
                        // if that original still exists.
                        Entity newLink = CloneEntityForCopyPaste(fromEntity, toCollection);
                        toCollection.Add(newLink);

                        retVal.Add(new PasteResult(newLink, toCollection, PasteResultType.Copied));
                    }
                    break;

                case PasteLocation.Move:
                    // Link behaviour
                    foreach (Entity fromEntity in clipboardEntities)
                    {
                        IBowTieList toCollection = FindBestPasteLinkRcaCollection(targetEntity, fromEntity, collection);
                        Entity original = GetCopySourceOfEntity(fromEntity);
                        if (original != null)
                        {
                            // The original is linked only once per collection.
                            if (!toCollection.Contains(original))
                                toCollection.Add(original);

                            retVal.Add(new PasteResult(original, toCollection, PasteResultType.Copied));

                            // Changed item types are gathered only for linked originals.
                            if (!hasChangedCollections.Contains(toCollection.ItemType))
                                hasChangedCollections.Add(toCollection.ItemType);
                        }
                    }
                    break;

                default:
                    throw new ApplicationException("Unimplemented paste type");
            }

            // Suggestion updates below run after the transaction has closed.
            CommandManager.Inst.EndTransaction();



            // Make sure the SuggestionsListBox auto-completeList has the new strings/elements
            DisplayOptionsAutoAdapter_AddSuggestions(targetEntity.GetType(), hasChangedCollections, new List<string>(), new List<string>());

            // The clipboard keeps its copied content, so it can be pasted again.
            return retVal;
        }

        #endregion // PasteCopy_Implementation

        #endregion // Paste

        #endregion



        #region Cut


        /// <summary>
        /// Cut the selected entities to the clipboard.
        /// </summary>
        /// <param name="selection"></param>
        public void Cut(EntitySelectionContext selection)
        {
            Cut(selection.SelectedEntities);
        }


        #region CanCut

        /// <summary>
        /// Indicates whether entity can be cut
        /// </summary>
        public bool CanCut(List<SelectedEntity> selectedEntitis)
        {
            return CanCut(selectedEntitis.ToArray());
        }

        /// <summary>
        /// Indicates whether entity can be cut
        /// </summary>
        public bool CanCut(SelectedEntity[] selectedEntitis)
        {
            foreach (SelectedEntity selectedEntity in selectedEntitis)
                if (!SelectionMover.Instance.CanMoveItem(selectedEntity.Entity, selectedEntity.EntityCollection))
                    return false;

            return true;
        }


        /// <summary>
        /// Indicates whether entity can be cut.
        /// </summary>
        /// <param name="context"></param>
        public bool CanCut(EntitySelectionContext context)
        {
            return CanCut(context.SelectedEntities);
        }

        #endregion // CanCut

        /// <summary>
        /// Cut a collection of entities to the clipboard.
        /// </summary>
        /// <param name="selection"></param>
        public void Cut(SelectedEntity[] selection)
        {
            // All items are validated before anything is cleared, so a refused cut keeps the
            // previous content.
            foreach (SelectedEntity selectedEntity in selection)
                if (!SelectionMover.Instance.CanMoveItem(selectedEntity.Entity, selectedEntity.EntityCollection))
                    throw new ApplicationException("Entity can not be cut/moved");

            // A cut removes nothing from the model. It only records the selection for the later
            // move.
            InternalClear();
            SelectionMover.Instance.SetSelection(selection);

            mode = ClipboardContent.Cut2;

            FireClipboardChanged();
        }


        /// <summary>
        /// Cut entities, inluding their containing collection info, it is up to the client to
        /// paste these entities.
        /// </summary>
        public List<SelectedEntity> CutEntities
        {
            get { return SelectionMover.Instance.SelectedEntities; }
        }


        /// <summary>
        /// Determine whether the entity is cut as part of the last cut operation.
        /// </summary>
        public bool IsCut(Entity entity, IBowTieList collection)
        {
            return SelectionMover.Instance.IsInSelection(entity, collection);
        }

        #endregion // Cut




        #region CanPasteSpecial

        /// <returns>Whether at least one of the targets can be pasted to.</returns>
        public bool CanPasteSpecial(List<Entity> targets)
        {
            // Paste special needs copied content of exactly one entity. All targets must be
            // writable and share that entity's exact runtime type; several types are refused
            // outright.
            if (mode != ClipboardContent.Copied2)
                return false;

            // Currently we only support one element for paste special
            if (clipboardEntities.Count != 1)
                return false;

            if (targets == null)
                return false;

            // Make certain that none of the targets are read-only
            foreach (Entity e in targets)
                if (e.IsReadOnly == true)
                    return false;

            if (!Entity.AreOfSameEntityType(targets))
                return false;

            if (targets[0].GetType() != clipboardEntities[0].GetType())
                return false;

            // Not supported for these types
            if (targets[0] is IncidentDiagram)
                return false;

            if (targets[0] is BaseIncidentEdge)
                return false;

            if (targets[0] is QuestionAnswer)
                return false;

            if (targets[0] is FillOut)
                return false;

            if (targets[0] is Questionnaire)
                return false;


            if (targets[0] is Objective)
                return false;

            if (targets[0] is BowTieSystem)
                return false;
            return true;
        }

        /// <summary>
        /// Return whether the specified link collection is skipped by the paste special functionality.
        /// </summary>
        public bool CanPasteSpecial_CheckCollection(IBowTieList collection)
        {
            // Only link collections are valid input. DoPasteSpecial calls this only under
            // info.IsLinkCollection, so that call never throws.
            if (!Entity.IsLinkCollection(collection))
                throw new ApplicationException("collection is not a link collection");

            // Returning false means the collection is not skipped. These three item types are the
            // only link collections DoPasteSpecial links into targets; every other link collection
            // returns true and is passed over.
            if (collection.ItemType == typeof(IncidentControl))
                return false;
            else if (collection.ItemType == typeof(ActiveFailure))
                return false;
            else if (collection.ItemType == typeof(Precondition))
                return false;

            return true;
        }

        public bool CanPasteSpecialRepeat(List<Entity> targets)
        {
            // Repeat needs the arguments of an earlier paste special on the current content;
            // InternalClear drops them.
            return CanPasteSpecial(targets) && requestpastespecialEvt != null;
        }

        #endregion // CanPasteSpecial

        #region PasteSpecial

        /// <summary>
        /// Event triggered when paste special is called. The target list is the suggested
        /// targets based on the current selected objects. The event handler can add/remove
        /// targetlist entries based on a selection dialog.
        /// </summary>
        public event RequestPasteSpecialEventHandler RequestPasteSpecial;



        /// <summary>
        /// The paste special functionality. Do not call this unless CanPasteSpecial return true.
        /// </summary>
        public void PasteSpecial(List<Entity> targetlist)
        {
            pasteErrors.Clear();

            if (!CanPasteSpecial(targetlist))
                throw new ApplicationException("Can not paste special, CanPasteSpecial returns false.");

            // Only include unique targets
            List<Entity> unique_targetList = new List<Entity>();
            // Duplicates are removed while the first-seen order is kept.
            foreach (Entity entity in targetlist)
                if (!unique_targetList.Contains(entity))
                    unique_targetList.Add(entity);

            // A handler may change the targets and pick what is pasted. With no subscriber, the
            // arguments go through unchanged.
            RequestPasteSpecialEvtArgs evt = new RequestPasteSpecialEvtArgs(unique_targetList.ToArray());

            // Let the event handler filter the targetlist,
            // user can select properties/collections to be pasted
            if (RequestPasteSpecial != null)
                RequestPasteSpecial(this, evt);

            // User cancelled special paste
            if (evt.Cancel)
                return;

            DoPasteSpecial(evt);
        }



        /// <summary>
        /// Repeat the previous paste special action on the given targets, using the same selection as before.
        /// </summary>
        public void PasteSpecialRepeat(List<Entity> targetlist)
        {
            if (!CanPasteSpecial(targetlist))
                throw new ApplicationException("Can not paste special repeat, CanPasteSpecial returns false.");

            // Only include unique targets
            List<Entity> unique_targetList = new List<Entity>();
            foreach (Entity entity in targetlist)
                if (!unique_targetList.Contains(entity))
                    unique_targetList.Add(entity);

            // DoPasteSpecial opens its own transaction inside this one, so a repeat is undone as
            // one step.
            CommandManager.Inst.BeginTransaction(string.Format(LocalizedStrings.Clipboard_PasteSpecial, clipboardEntities[0].GetTypeDescription()));

            // The saved arguments keep their property, collection and user data choices; only the
            // targets are replaced.
            requestpastespecialEvt.Targets = unique_targetList.ToArray();
            DoPasteSpecial(requestpastespecialEvt);

            CommandManager.Inst.EndTransaction();
        }

        private void DoPasteSpecial(RequestPasteSpecialEvtArgs evt)
        {
            if (evt == null)
                return;

            Entity[] targetList = evt.Targets;

            // Save the state, so we can repeat the paste special action
            requestpastespecialEvt = evt;



            Entity source = clipboardEntities[0];

            if (!evt.Cancel)
            {


                // Nothing is done, and no transaction is opened, unless at least one property or
                // collection is selected, or user data is requested and the source has used keys.
                if (evt.CollectionsToBePasted.Count > 0 || evt.PropertiesToBePasted.Count > 0 || 
                    (evt.PasteUserDataValues && source.UserData.UsedKeys.Length > 0))
                {
                    CommandManager.Inst.BeginTransaction(string.Format(LocalizedStrings.Clipboard_PasteSpecial, clipboardEntities[0].GetTypeDescription()));

                    List<string> hasChangedProperties = new List<string>();
                    List<string> hasChangedUserDataKeys = new List<string>();

                    List<Type> hasChangedCollections = new List<Type>();

                    foreach (Entity entity in targetList)
                    {
                        // Every target must belong to the source's case file.
                        if (entity.OwningBowTieCaseFile != source.OwningBowTieCaseFile)
                            throw new ApplicationException("Paste special can not work accross different bowtie case files");

                        if (evt.PropertiesToBePasted.Count > 0)
                        {
                            bool hasChanged = false;
                            entity.BeginEdit();

                            EntityPropertyInfo[] dynamicProperties = entity.GetEditableEntityPropertyInfos();
                            EntityPropertyInfo[] sourceInfo = source.GetEditableEntityPropertyInfos();

                            foreach (EntityPropertyInfo info in evt.PropertiesToBePasted)
                            {
                                // Properties are matched by both name and type on target and
                                // source.
                                EntityPropertyInfo info_dest = GetEntityPropertyInfoThatMatches(info.PropertyName, info.PropertyType, dynamicProperties);

                                EntityPropertyInfo info_source = GetEntityPropertyInfoThatMatches(info.PropertyName, info.PropertyType, sourceInfo);

                                // These property types refer to objects that exist only within the
                                // source diagram. They are pasted only onto targets that share the
                                // source's parent.
                                if ((info_source.PropertyType == typeof(TimelineActor) || info_source.PropertyType == typeof(TimelineLocation) ||
                                    info_source.PropertyType == typeof(BbmEvent) || info_source.PropertyType == typeof(RcaEvent))
                                    && entity.Parent != source.Parent)
                                {
                                    // the referenced object only exists within the source diagram
                                    continue;
                                }

                                // Hazards never receive GlobalHazard. Risk and residual risk
                                // assessments are also skipped when the target derives them from
                                // consequences, or when SetRAFromConsequences is itself among the
                                // pasted properties and may switch that on.
                                Hazard hazard = entity as Hazard;
                                if (hazard != null)
                                {
                                    if (info_source.PropertyName == "GlobalHazard")
                                        continue;

                                    // Don't override risk assessments that are derived from the consequences
                                    if ((hazard.SetRAFromConsequences || evt.PropertiesToBePasted.Exists(i => i.PropertyName == "SetRAFromConsequences")) &&
                                        rcaEntitiesMayPasteWithSetRaFromConsequencesIsFalse.Contains(info_dest.PropertyName))
                                        continue;
                                }

                                // The GlobalBowTieControl property is never copied onto a control.
                                if (entity is BowTieControl && info_source.PropertyName == "GlobalBowTieControl")
                                {
                                    continue;
                                }
                                else if (info_dest.PropertyValue != info_source.PropertyValue)
                                {
                                    hasChanged = true;
                                    // The value is set on the target entity, so the value itself
                                    // is shared rather than cloned.
                                    info_dest.ReflectedProperty.SetValue(entity, info_source.PropertyValue, null);
                                    if (!hasChangedProperties.Contains(info_dest.PropertyName))
                                        hasChangedProperties.Add(info_dest.PropertyName);
                                }
                            }

                            // Risk assessments are recomputed inside the same edit, before
                            // EndEdit.
                            if (hasChanged && (entity as Hazard) != null)
                                ((Hazard)entity).UpdateRiskAssessmentsFromConsequences();

                            // EndEdit only when something changed. An untouched target is
                            // cancelled and leaves no edit behind.
                            if (hasChanged)
                                entity.EndEdit();
                            else
                                entity.CancelEdit();
                        }

                        if (evt.PasteUserDataValues)
                        {
                            // Key names are registered in the target's case file before values are
                            // written, so every source key exists there.
                            source.EnsureUserDataKeynamesAreRegistered(entity.OwningBowTieCaseFile, false);
                            Dictionary<string, string> keyValuePairs = source.UserData.GetKeyValueDictionary(true);

                            if (keyValuePairs.Count > 0)
                            {
                                bool hasChanged = false;
                                entity.BeginEdit();
                                foreach (string key in keyValuePairs.Keys)
                                {
                                    // A target value is written when it is empty or differs from
                                    // the source; an empty target value is always overwritten.
                                    if (entity.UserData[key] == "" || (entity.UserData[key] != "" && keyValuePairs[key] != entity.UserData[key]))
                                    {
                                        entity.UserData[key] = keyValuePairs[key];
                                        hasChanged = true;
                                        if (!hasChangedUserDataKeys.Contains(key))
                                            hasChangedUserDataKeys.Add(key);
                                    }
                                }
                                
                                if (hasChanged)
                                    entity.EndEdit();
                                else
                                    entity.CancelEdit();
                            }
                        }

                        if (evt.CollectionsToBePasted.Count > 0)
                        {
                            EntityChildCollectionInfo[] destInfos = entity.GetChildCollectionInfos();
                            EntityChildCollectionInfo[] sourceInfo = source.GetChildCollectionInfos();

                            foreach (EntityChildCollectionInfo info in evt.CollectionsToBePasted)
                            {
                                EntityChildCollectionInfo info_destInfo = GetEntityChildCollectionInfosThatMatches(info.PropertyInfo.Name, info.CollectionItemType, destInfos);
                                EntityChildCollectionInfo info_sourceInfo = GetEntityChildCollectionInfosThatMatches(info.PropertyInfo.Name, info.CollectionItemType, sourceInfo);

                                if (info.IsLinkCollection)
                                {
                                    // Skip semantics are inverted from the method name.
                                    // CanPasteSpecial_CheckCollection returns true for the link
                                    // collections that are skipped. So only link collections
                                    // holding IncidentControl, ActiveFailure or Precondition items
                                    // reach the linking loop below.
                                    if (CanPasteSpecial_CheckCollection(info.Collection))
                                        continue;

                                    // Link the items of the source collection into the target collection
                                    foreach (Entity clonedEntity in info_sourceInfo.Collection)
                                    {
                                        // The source's own linked items are added, not clones, so
                                        // the target shares them. Fixed items and items already
                                        // present are skipped, so repeated pastes add no
                                        // duplicates.
                                        if (!clonedEntity.IsFixed && !info_destInfo.Collection.Contains(clonedEntity))
                                        {
                                            info_destInfo.Collection.Add(clonedEntity);
                                            if (!hasChangedCollections.Contains(clonedEntity.GetType()))
                                                hasChangedCollections.Add(clonedEntity.GetType());
                                        }
                                    }
                                }
                            }
                        }
                    }

                    CommandManager.Inst.EndTransaction();

                    // Make sure the SuggestionsListBox auto-completeList has the new strings/elements
                    DisplayOptionsAutoAdapter_AddSuggestions(targetList[0].GetType(), hasChangedCollections, hasChangedProperties, hasChangedUserDataKeys);
                }
            }
        }

        EntityPropertyInfo GetEntityPropertyInfoThatMatches(string serializedName, Type propType, EntityPropertyInfo[] infos)
        {
            foreach (EntityPropertyInfo info in infos)
            {
                if (info.PropertyType == propType && info.PropertyName == serializedName)
                    return info;
            }

            return null;
        }

        EntityChildCollectionInfo GetEntityChildCollectionInfosThatMatches(string serializedName, Type propType, EntityChildCollectionInfo[] infos)
        {
            foreach (EntityChildCollectionInfo info in infos)
            {
                if (info.CollectionItemType == propType && info.PropertyInfo.Name == serializedName)
                    return info;
            }

            return null;
        }

        #endregion // PasteSpecial




        /// <summary>
        /// When set, Copy feeds its serialized bytes straight back through DeserializeDataFromIpc.
        /// </summary>
        public bool TestDeserialization { get; set; } = false;

        #region Entity IPC Functions

        public void UseIpcClipboard(Control controlForInvoking)
        {
            // IPC export stays on from here; nothing shown turns it off.
            ControlForInvoking = controlForInvoking;
            shouldCopyToIpcClipboard = true;
            IpcClipboard.Instance.WindowsClipboardChanged();
        }

        internal void ReceiveIpcBytes(byte[] serializedData)
        {
            if (ControlForInvoking != null && ControlForInvoking.InvokeRequired)
            {
                // ReceiveIpcBytes may arrive on a non-UI thread, so it re-enters itself on the
                // control's thread. BeginInvoke is asynchronous, so this returns before the data
                // is applied. Without a control the bytes are applied on the calling thread.
                IAsyncResult result = ControlForInvoking.BeginInvoke(new PasteBytesHandler(ReceiveIpcBytes), serializedData);
            }
            else
            {
                DeserializeDataFromIpc(serializedData);
            }
        }

        private void DeserializeDataFromIpc(byte[] serializedData)
        {
            // Existing content is cleared before parsing. When the bytes cannot be parsed, the
            // clipboard stays empty in mode None.
            InternalClear();

            ClipEntityFile inflated;
            if (!ClipEntityFile.TryCreateFromBytes(serializedData, out inflated))
                return;

            clipEntitiesFromIpc.Clear();
            // OfType keeps only ClipEntity items and skips nulls.
            clipEntitiesFromIpc.AddRange(inflated.Items.OfType<ClipEntity>());
            mode = ClipboardContent.Ipc;

            FireClipboardChanged();
        }

        private bool Internal_CanPasteIpc(Entity targetEntity, IBowTieList targetCollection, out bool pasteLink)
        {
            pasteLink = false;

            // Link pasting never applies to IPC content.
            if (clipEntitiesFromIpc.Count == 0)
                return false;
            else
                return DropHelper.CanDrop(targetEntity, targetCollection, this.clipEntitiesFromIpc, false, false);
        }

        /// <summary>
        /// Version of paste that uses IPC; something is on the clipboard that was normally copied in another
        /// application instance.
        /// </summary>
        /// <param name="targetEntity"></param>
        /// <param name="targetCollection"></param>
        /// <returns></returns>
        private List<PasteResult> PasteFromIpcClipboard(Entity targetEntity, IBowTieList targetCollection)
        {
            if (clipEntitiesFromIpc.Count == 0)
                throw new ApplicationException("No IPC clipboard entities to paste.");

            Type[] clipTypes = clipEntitiesFromIpc.Select(e => e.EntityType).ToArray();
            string transactionName = GetPasteString(targetEntity.OwningBowTieCaseFile, clipTypes, false);
            List<string> errorList = new List<string>();
            List<Entity> result = DropHelper.Drop(targetEntity, targetCollection, clipEntitiesFromIpc, false, false, true, errorList, transactionName);

            // Drop errors become visible through PasteErrors.
            pasteErrors.AddRange(errorList);

            List<PasteResult> retVal = new List<PasteResult>(clipEntitiesFromIpc.Count);
            // One result per IPC item, each naming the target rather than a created entity.
            for (int i = 0; i < clipEntitiesFromIpc.Count; i++)
                retVal.Add(new PasteResult(targetEntity, targetCollection, PasteResultType.Copied));

            return retVal;
        }

        #endregion // Entity IPC Functions



        #region Other private functions

        private void BeginTrackEntityClipboardBufferEntity(Entity entity)
        {
            entity.Deleted += new EntityDeletedEventHandler(EntityClipboard_ClipboardEntities_Deleted_Handler);
        }
        private void EndTrackEntityClipboardBufferEntity(Entity entity)
        {
            // Removing a freshly created delegate works because delegates compare equal by target
            // and method.
            entity.Deleted -= new EntityDeletedEventHandler(EntityClipboard_ClipboardEntities_Deleted_Handler);
        }

        private void EntityClipboard_ClipboardEntities_Deleted_Handler(object sender, EntityDeletedEventArgs args)
        {
            if (!Entity.IsLinkCollection(args.Collection))
            {
                // Removal from a link collection only unlinks the original, so the clipboard keeps
                // tracking it. Every tracked original must be a map key; a deleted entity without
                // an entry is treated as an inconsistency and throws.
                if (this.CopyCloneEntityMap.ContainsKey(args.DeletedEntity) == false)
                    throw new ApplicationException("Deleted entity was expected in EntityClipBoard originals collection.");

                EndTrackEntityClipboardBufferEntity(args.DeletedEntity);
                // From here the clone stays on the clipboard without an original. Link pasting,
                // coercion, and the audit, timeline, system and objective checks then find no
                // source.
                this.CopyCloneEntityMap.Remove(args.DeletedEntity);
            }
        }

        private static void DisplayOptionsAutoAdapter_AddSuggestions(Type targetEntityType, List<Type> hasChangedCollections, List<string> hasChangedProperties, List<string> hasChangedUserDataKeys)
        {
            DisplayOptionsAutoAdapter.Inst.AddSuggestions(targetEntityType, hasChangedCollections, hasChangedProperties, hasChangedUserDataKeys);
        }

        #region PasteString

        /// <summary>
        /// Return the localized paste string.
        /// </summary>
        private static string GetPasteString(BowTieCaseFile caseFile, Type[] entityTypes, bool pasteLink)
        {
            string itemsState = GetItemsState(caseFile, entityTypes, pasteLink);
            return LocalizedStrings.Clipboard_Paste + " " + itemsState;
        }

        private static string GetItemsState(BowTieCaseFile caseFile, Type[] entityTypes, bool pasteLink)
        {
            string ret = "";

            // Examples: one type once gives its description; three of one type give "3" plus the
            // plural description; three mixed types give "3" plus the items word. Link pastes use
            // the link wording.
            bool equal = entityTypes.Distinct().Count() == 1;

            if (!pasteLink)
            {
                if (equal)
                {
                    if (entityTypes.Length == 1)
                        ret = caseFile.GetTypeDescription(entityTypes[0]);
                    else
                        ret = entityTypes.Length + " " + caseFile.GetPluralTypeDescription(entityTypes[0]);
                }
                else
                {
                    ret = entityTypes.Length + " " + LocalizedStrings.EntityClipBoard_Items;
                }
            }
            else
            {
                if (equal)
                {
                    if (entityTypes.Length == 1)
                        ret = caseFile.GetTypeDescription(entityTypes[0]) + " " + LocalizedStrings.EntityClipBoard_Link;
                    else
                        ret = entityTypes.Length + " " + caseFile.GetPluralTypeDescription(entityTypes[0]) + " " + LocalizedStrings.EntityClipBoard_Links;
                }
                else
                {
                    ret = entityTypes.Length + " " + LocalizedStrings.EntityClipBoard_Links;
                }
            }

            return ret;
        }

        #endregion // PasteString

        #endregion // Other private functions

        #endregion // Public methods

        #region Public fields

        /// <summary>
        /// Off unless set; read by CopyEntityIdsIntoWindowsClipBoard.
        /// </summary>
        public static bool CopyEntityIdsToWindowsClipBoard = false;

        #endregion //Public fields

        #region Fields

        // Maps each copied original to its clone on the clipboard.
        readonly Dictionary<Entity, Entity> CopyCloneEntityMap = new Dictionary<Entity, Entity>(); // Clipboard/paste

        // Entity clipboard
        readonly List<Entity> clipboardEntities = new List<Entity>(); // Clipboard/paste

        // IPC Clipboard entities
        readonly List<ClipEntity> clipEntitiesFromIpc = new List<ClipEntity>();

        // Type of the cillpboard content
        ClipboardContent mode = ClipboardContent.None;

        // The requestpastespecialevt argument. We need to save that in case paste special
        // repeat is called.
        private RequestPasteSpecialEvtArgs requestpastespecialEvt = null;

        /// <summary>
        /// Eight risk and eight residual risk assessment property names, left untouched on hazards
        /// that derive them from consequences.
        /// </summary>
        private readonly List<string> rcaEntitiesMayPasteWithSetRaFromConsequencesIsFalse = new List<string>
        {
            "RiskAssessment1", "RiskAssessment2", "RiskAssessment3", "RiskAssessment4", "RiskAssessment5", "RiskAssessment6", "RiskAssessment7", "RiskAssessment8",
            "ResidualRiskAssessment1", "ResidualRiskAssessment2", "ResidualRiskAssessment3", "ResidualRiskAssessment4", "ResidualRiskAssessment5", "ResidualRiskAssessment6",
            "ResidualRiskAssessment7", "ResidualRiskAssessment8"
        };

        #endregion // Fields

        #region queue stuff

        bool shouldCopyToIpcClipboard = false;

        /// <summary>
        /// Control needed to invoke the methods.
        /// </summary>
        Control ControlForInvoking = null;

        #endregion

        #region Nested types

        /// <summary>
        /// Result of pasting one entity.
        /// </summary>
        public class PasteResult
        {
            public Entity Entity;
            public IBowTieList Collection;
            public PasteResultType PasteResultType;

            public PasteResult(Entity entity, IBowTieList collection, PasteResultType pasteResultType)
            {
                this.Entity = entity;
                Collection = collection;
                this.PasteResultType = pasteResultType;
            }
        }

        public enum PasteResultType
        {
            Copied = 0,
            Linked = 1,
            Moved = 2
        }

        /// <summary>
        /// Used to marshal ReceiveIpcBytes onto the UI thread.
        /// </summary>
        private delegate void PasteBytesHandler(byte[] data);

        /// <summary>
        /// Current state of the clipboard content.
        /// </summary>
        private enum ClipboardContent
        {
            /// <summary>
            /// Nothing on clipboard.
            /// </summary>
            None = 0,
            /// <summary>
            /// Items were copied to the clipboard.
            /// </summary>
            Copied2 = 1,
            /// <summary>
            /// Items were selected to be moved by the cut command.
            /// </summary>
            Cut2 = 2,
            /// <summary>
            /// Entities on the IPC clipboard.
            /// </summary>
            Ipc = 3
        }

        #endregion // Nested types
    }
}
