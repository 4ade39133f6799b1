using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
   /// <summary>
   /// This class is used to control the consistent management of dragging and tooltips, for 
   /// all drag and drop controls.
   /// 
   /// Controls forward their ItemDrag, DragEnter, DragOver, DragDrop and DragLeave events to the
   /// matching handler of this class.
   /// </summary>
   sealed class DragDropHandler
   {
      /// <summary>
      /// The one and only instance of this class.
      /// </summary>
      private static DragDropHandler m_Inst = null;

      /// <summary>
      /// The drag info object is stored here during a drag operation started by this handler.
      /// </summary>
      private DragInfo m_dragInfo = null;

      /// <summary>
      /// Is this drag and drop handler responding to events (e.g., DragOver).
      /// </summary>
      private bool m_active = false;

      /// <summary>
      /// Used with DragOver to reduce processing while the mouse does not move.
      /// </summary>
      private System.Drawing.Point m_lastMousePosition = new System.Drawing.Point(-1, -1);

      /// <summary>
      /// The effect computed during the last DragOver; reused while the mouse does not move.
      /// </summary>
      private DragDropEffects m_lastEffect = DragDropEffects.None;

      /// <summary>
      /// Default constructor.
      ///
      /// Private so that this class can only be instantiated once.
      /// </summary>
      private DragDropHandler()
      {
         // The handler responds to drag events from the moment it is created.
         Enabled = true;
         return;
      }

      /// <summary>
      /// The one and only instance of this class.
      /// </summary>
      public static DragDropHandler Instance
      {
         get
         {
            // Created on first access.
            if (m_Inst == null)
               m_Inst = new DragDropHandler();
            return m_Inst;
         }
      }

      /// <summary>
      /// Is this handler live (responding to drag events).
      /// </summary>
      public bool Enabled
      {
         get { return m_active; }
         set { m_active = value; }
      }

      /// <summary>
      /// Clears the drag info of the previous drag operation.
      /// </summary>
      public void ClearDragInfo ()
      {
         // The previous drag info is cleared before the reference is dropped.
         if (m_dragInfo != null)
            m_dragInfo.Clear();
         m_dragInfo = null;
      }

      /// <summary>
      /// Is the data object a valid data object for drag and drop within the application?
      /// </summary>
      /// <param name="dragEventArgs">The drag parameters</param>
      /// <returns>True if this an application drag</returns>
      private bool IsValidBowtiexpDrag(DragEventArgs dragEventArgs)
      {
         // The data object must be exactly a DataObject, not a derived type, and must carry a
         // DragInfo. DoDragDrop wraps a plain object such as a DragInfo in a DataObject, so drags
         // started by either OnItemDrag overload pass this test.
         if (dragEventArgs.Data.GetType() == typeof(DataObject) &&
             dragEventArgs.Data.GetDataPresent(typeof(DragInfo)))
            return true;
         else
            return false;
      }

      /// <summary>
      /// Is the drag event containing a Clipboard Entity File?
      /// </summary>
      /// <param name="dragEventArgs">The drag parameters</param>
      /// <returns>True if this a clipboard entity drag</returns>
      private bool IsValidClipEntityDrag(DragEventArgs dragEventArgs)
      {
         try
         {
            // Only an InvalidCastException from reading the data is swallowed and treated as "not
            // a clip entity drag". Any other exception reaches the caller's handler.
            if (dragEventArgs.Data.GetDataPresent(typeof(ClipEntityFile)))
               return true;
         }
         catch (InvalidCastException ) { }
         return false;
      }

      #region ItemDrag : a drag is started from a control

      /// <summary>
      /// Starts a drag from the sending control.
      /// </summary>
      /// <param name="sender">The control that is dragging.</param>
      /// <param name="dragEventArgs">The drag parameters.</param>
      public void OnItemDrag(object sender, ItemDragEventArgs dragEventArgs)
      {
         // A disabled handler starts no drag.
         if (!Enabled)
            return;

         IDragDropControl dc = sender as IDragDropControl;
         try
         {
            if (dc != null)
               OnItemDrag(dc, dragEventArgs);
            else if (sender is UnplacedItemsPad)
               OnItemDrag((UnplacedItemsPad)sender, sender, dragEventArgs);
         }
         catch (Exception ex)
         {
            ErrorReporter2.Instance.ReportException(ex);
         }
      }

      /// <summary>
      /// Responds for known types of conformant controls, gets the selection and starts the drag.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="dragEventArgs">Drag parameters.</param>
      private void OnItemDrag(IDragDropControl sender, ItemDragEventArgs dragEventArgs)
      {
         EntitySelectionContext ec = sender.GetCurrentSelectionContext();
         if (ec == null)
            return;
         if (ec.SelectedEntities.Length == 0)
            return;
         // Mixed selections are dragged as generic entities
         Type type = ec.AreOfSameType ? ec.SelectedEntity.Entity.GetType() : typeof(Entity);

         // Any earlier drag's info is released before the new one is stored.
         ClearDragInfo();
         DragInfo di = m_dragInfo = new DragInfo(type, sender.Control);
         // Duplicate selections of the same entity are added once, in first-seen order.
         foreach (SelectedEntity se in ec.SelectedEntities)
            if (!di.Entities.Contains(se.Entity))
               di.Entities.Add(se.Entity);

         // DoDragDrop blocks until the drop or cancel completes. Only Copy and Link are offered,
         // so drags from conformant controls never move items.
         sender.Control.DoDragDrop(di, DragDropEffects.Copy | DragDropEffects.Link);
      }

      /// <summary>
      /// Responds for the unplaced items pad; drags its current items.
      /// </summary>
      /// <param name="pad">The pad.</param>
      /// <param name="sender">The sending control.</param>
      /// <param name="dragEventArgs">Drag parameters.</param>
      private void OnItemDrag(UnplacedItemsPad pad, object sender, ItemDragEventArgs dragEventArgs)
      {
         // No drag starts without a case file or without items.
         if (pad.CaseFile == null)
            return;
         if (pad.AllItems.Length == 0)
            return;

         bool isGroupItem = false;
         // Only the first item decides whether the whole drag is treated as a group item drag.
         if (pad.IsGroupItem(pad.AllItems[0]))
         {
            isGroupItem = true;
            // Group items must be movable and other items reorderable, otherwise no drag starts.
            if (!pad.CanMoveItems(pad.AllItems))
               return;
         }
         else
         {
            if (!pad.CanReorderItems(pad.AllItems))
               return;
         }

         ClearDragInfo();
         DragInfo di = m_dragInfo = new DragInfo(typeof(Entity), pad);
         // Control.MousePosition is in screen coordinates.
         di.DragOrigin = Control.MousePosition;
         // When the pad is dropped onto itself, OnDragDrop casts this Tag to ClvItem[].
         di.Tag = pad.AllItems;
         di.MouseButtons = dragEventArgs.Button;
         // An explicit DataObject is used so that IsValidBowtiexpDrag's exact type check and
         // DragInfo lookup succeed for pad drags as well.
         DataObject dragData = new DataObject();
         dragData.SetData(typeof(DragInfo), di);

         // Group items offer only Move, so targets that accept only Copy or Link refuse them.
         if (isGroupItem)
         {
            // Move only
            pad.DoDragDrop(dragData, DragDropEffects.Move);
         }
         else
         {
            pad.DoDragDrop(dragData, DragDropEffects.Copy | DragDropEffects.Move | DragDropEffects.Link);
         }
      }

      #endregion

      #region DragEnter / DragOver : mouse is over a drag-and-drop target

      /// <summary>
      /// Fired when the mouse enters a control during a drag; sets the default effects of the control.
      /// </summary>
      /// <param name="sender">Source of the event.</param>
      /// <param name="dragEventArgs">The drag event.</param>
      public void OnDragEnter(object sender, DragEventArgs dragEventArgs)
      {
         // A disabled handler refuses every drop.
         if (!Enabled)
         {
            dragEventArgs.Effect = DragDropEffects.None;
            return;
         }

         // Resets the remembered position so the first DragOver in this control is not matched
         // against the position recorded over the previous control.
         m_lastMousePosition = new System.Drawing.Point(-1, -1);
         IDragDropControl dc = sender as IDragDropControl;
         // For other controls the effect is left as it came in.
         if (dc== null)
            return;

         try
         {
            dragEventArgs.Effect = dc.DefaultEffects;
         }
         catch (Exception ex)
         {
            ErrorReporter2.Instance.ReportException(ex);
         }
      }

      /// <summary>
      /// Fired while the mouse is over a control during a drag; determines the effect and shows or clears the tooltip.
      /// </summary>
      /// <param name="sender">Source of the event.</param>
      /// <param name="dragEventArgs">The drag event.</param>
      public void OnDragOver(object sender, DragEventArgs dragEventArgs)
      {
         if (!Enabled)
         {
            dragEventArgs.Effect = DragDropEffects.None;
            return;
         }

         // Reuse the last effect while the mouse does not move
         if (Control.MousePosition == m_lastMousePosition)
            dragEventArgs.Effect = m_lastEffect;
         m_lastMousePosition = Control.MousePosition;

         try
         {
            IDragDropControl dc = sender as IDragDropControl;
            if (dc != null)
               OnDragOver(dc, dragEventArgs);
            else if (sender is UnplacedItemsPad)
               OnDragOver((UnplacedItemsPad)sender, sender, dragEventArgs);

            // The effect is recorded after dispatch so that it can be reused at the same mouse
            // position next time.
            m_lastEffect = dragEventArgs.Effect;

            // The dispatched handlers set ToolTipMessage before this point. The tip is shown only
            // when some effect is allowed.
            if (dragEventArgs.Effect != DragDropEffects.None)
               StatusBarHost.Instance.ShowToolTip();
            else // Clear any old tool tip
               StatusBarHost.Instance.ClearToolTip();
         }
         catch (Exception ex)
         {
            ErrorReporter2.Instance.ReportException(ex);
         }
      }

      /// <summary>
      /// Responds to DragOver for conformant controls.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="dragEventArgs">Drag parameters.</param>
      private void OnDragOver(IDragDropControl sender, DragEventArgs dragEventArgs)
      {
         // Unless we find otherwise
         dragEventArgs.Effect = DragDropEffects.None;

         // Application drags are tested before Explorer file drags. The caller has already reset
         // the effect to None, so a drag matching neither test is refused.
         if (IsValidBowtiexpDrag(dragEventArgs))
            DoDragOverEntities(sender, dragEventArgs);
         else if (ShellDragDropHelper.IsValidShellDrag(dragEventArgs))
            DoDragOverLinks(sender, dragEventArgs);
      }

      /// <summary>
      /// Determines whether the drag carries clip entities that all have a type and neither children nor links.
      /// </summary>
      /// <param name="dragInfo">The drag info to test</param>
      /// <param name="validClips">The clip entities; not set if none</param>
      /// <returns>True iff there are clip entities and all of them conform</returns>
      private bool IsValidClipDropIntoLinkCollection(DragInfo dragInfo, out IEnumerable<ClipEntity> validClips)
      {
         validClips = null;
         if (dragInfo == null)
            return false;

         // Clip drops are recognised only by a Tag holding clip entities. Pad drags and entity
         // drags fall through to false.
         var clipEntities = dragInfo.Tag as IEnumerable<ClipEntity>;
         if (clipEntities != null && clipEntities.Any())
         {
            var clips = clipEntities;
            // A single clip with no entity type, with children or with links rejects the whole
            // drag.
            if (clips.Any(clip => clip.EntityType == null || clip.Children.Any() || clip.Links.Any()))
            {
               return false;
            }

            // Copied to an array so that the later Select and ToList calls do not re-enumerate the
            // Tag's sequence.
            validClips = clips.ToArray();
            return true;
         }

         return false;
      }

      /// <summary>
      /// Determines the effect of dragging entities, pad items or clip entities over a conformant control.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="dragEventArgs">The drag parameters.</param>
      private void DoDragOverEntities(IDragDropControl sender, DragEventArgs dragEventArgs)
      {
         DragInfo di = (DragInfo)dragEventArgs.Data.GetData(typeof(DragInfo));
         if (di == null)
            return;

         UnplacedItemsPad pad = di.DragSource as UnplacedItemsPad;
         IEnumerable<ClipEntity> clips;
         bool isClipDrop = IsValidClipDropIntoLinkCollection(di, out clips);
         // Scrapbook-style drops, meaning pad items or clip entities, are refused by controls that
         // do not accept them.
         if ((pad != null || isClipDrop) && !sender.AcceptScrapBookDrop)
            return;

         Type[] types = null;
         if (pad != null)
            types = pad.GetDraggedEntityTypes(di);
         else if (isClipDrop)
            types = clips.Select(clip => clip.EntityType).Distinct().ToArray();
         else
            types = di.Entities.Select(entity => entity.GetType()).Distinct().ToArray();

         // The target is looked up using the distinct dragged types, so a mixed drag must find a
         // target that accepts all of them.
         EntitySelectionContext ec = sender.GetDropTarget(types, dragEventArgs);
         if (ec == null)
            return;
         // A drop target that resolves to several entities is refused.
         if (!ec.IsSingleSelection)
            return;

         DragDropEffects effect;
         string toolTipMessage;
         SelectedEntity target = ec.SelectedEntity;
         if (pad != null)
         {
            // On failed validation the effect stays None and the tooltip message is left
            // unchanged.
            if (pad.ValidateDrop(target.Entity, target.EntityCollection, di, out effect, out toolTipMessage))
            {
               dragEventArgs.Effect = effect;
               StatusBarHost.Instance.ToolTipMessage = toolTipMessage;
               sender.OnDraggingOver(types);
            }
         }
         else if (isClipDrop)
         {
            string errorMessage;
            // The return value is not used. The effect and tooltip always come from the out
            // parameters, and the error message is discarded.
            DragDropLogic.CanDropClips(target.Entity, target.EntityCollection, clips.ToList(), true, true, out effect, out toolTipMessage, out errorMessage);
            dragEventArgs.Effect = effect;
            StatusBarHost.Instance.ToolTipMessage = toolTipMessage;
            sender.OnDraggingOver(types);
         }
         else
         {
            List<Entity> entities = new List<Entity>();
            string errorMessage;
            foreach (Entity e in di.Entities)
               entities.Add(e);

            // If ordinary dropping is refused, only incident diagram events get a second chance:
            // linking level 1 causes as a new causation.
            if (DragDropLogic.CanDropEntities(target.Entity, target.EntityCollection, entities, out effect, out toolTipMessage, out errorMessage))
            {
               dragEventArgs.Effect = effect;
               StatusBarHost.Instance.ToolTipMessage = toolTipMessage;
            }
            else if (sender is IncidentDiagramEvents)
            {
               // These conditions must stay in step with TryCreateCausation, so that a Link effect
               // shown here produces a causation on drop.
               CheckCausationDrop((IncidentDiagramEvents)sender, target.Entity, di, dragEventArgs);
            }
         }
      }

      /// <summary>
      /// Supports dragging Explorer files onto nodes or document link collections.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="dragEventArgs">The drag parameters.</param>
      private void DoDragOverLinks(IDragDropControl sender, DragEventArgs dragEventArgs)
      {
         // Explorer files are matched against targets that accept DocumentLink.
         EntitySelectionContext ec = sender.GetDropTarget(new Type[] { typeof(DocumentLink) }, dragEventArgs);
         if (ec == null || !ec.IsSingleSelection)
         {
            return; // Nothing Selected.
         }
         else if (ec.SelectedEntity.Entity.IsReadOnly)
         {
            return;
         }
         
         // Determine a drag-drop tool tip based on the current selection context
         string toolTipMessage = null;

         Entity targetEntity = ec.SelectedEntity.Entity;
         // Nodes other than Action accept files, which become new child document links.
         if (targetEntity is GraphableEntity && !(targetEntity is Tordaza.BowTieXP.Data.Action))
         {   // Allow droping onto a node - add will create new child document links if supported on the specified node type.
            // A read-only case file leaves the effect at None.
            if (targetEntity.OwningBowTieCaseFile.IsReadOnly)
               return;
            toolTipMessage = string.Format(ReportListViewIds.DragAndDrop_ToolTip_AddCreateDocLinks, targetEntity.GetTypeDescription(), Config.Inst.CurrentFile.GetPropertyDescription(targetEntity, "DocumentLinks"));
         }
         else if (ec.SelectedEntity.EntityCollection != null && ec.SelectedEntity.EntityCollection.ItemType == typeof(DocumentLink))
         {  // Allow dropping onto a link property - add will create new child document links if supported on the specified node's parent.
            if (targetEntity.OwningBowTieCaseFile.IsReadOnly)
               return;
            toolTipMessage = string.Format(ReportListViewIds.DragAndDrop_ToolTip_AddCreateDocLinks, ec.SelectedEntity.EntityCollection.Owner.GetTypeDescription(), Config.Inst.CurrentFile.GetPropertyDescription(ec.SelectedEntity.EntityCollection));
         }

         // When neither branch matched, the effect stays None as set by the caller.
         if (toolTipMessage != null)
         {
            dragEventArgs.Effect = DragDropEffects.Link;
            StatusBarHost.Instance.ToolTipMessage = toolTipMessage;
         }
      }

      /// <summary>
      /// Allows linking when level 1 causes are dropped on an incident that has no BSCAT or BFA causation yet.
      /// </summary>
      /// <param name="diagramEvents">The control.</param>
      /// <param name="entity">The target entity.</param>
      /// <param name="di">The drag info.</param>
      /// <param name="dragEventArgs">The drag event</param>
      private void CheckCausationDrop(IncidentDiagramEvents diagramEvents, Entity entity, DragInfo di, DragEventArgs dragEventArgs)
      {
         // Linking is offered only onto an incident control, for a drag of the level 1 cause type
         // matching the diagram's methodology, and only while the incident has no causation of
         // that methodology.
         bool canLink = entity is IncidentControl &&
            ((diagramEvents.Diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Bscat && di.EntityType == typeof(BscatLevel1Cause) && ((IncidentControl)entity).BscatCausations.Count == 0) ||
             (diagramEvents.Diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Bfa && di.EntityType == typeof(BfaLevel1Cause) && ((IncidentControl)entity).BfaCausations.Count == 0));
         if (canLink)
         {
            dragEventArgs.Effect = DragDropEffects.Link;
         }
      }

      /// <summary>
      /// Responds to DragOver for the unplaced items pad.
      /// </summary>
      /// <param name="sender">The pad.</param>
      /// <param name="senderControl">The sending control.</param>
      /// <param name="dragEventArgs">Drag parameters.</param>
      private void OnDragOver(UnplacedItemsPad sender, object senderControl, DragEventArgs dragEventArgs)
      {
         // Unless we find otherwise
         dragEventArgs.Effect = DragDropEffects.None;
         // The message is cleared on every DragOver so a stale tip from another control is not
         // shown over the pad.
         StatusBarHost.Instance.ToolTipMessage = "";

         if (sender.CaseFile == null)
            return;

         if (IsValidBowtiexpDrag(dragEventArgs))
         {
            DragInfo di = (DragInfo)dragEventArgs.Data.GetData(typeof(DragInfo));
            if (di == null)
               return;

            // A drag from the pad onto itself can only move (reorder). A drag from elsewhere is
            // offered as Copy or Link.
            if (di.DragSource == sender)
            {
               if (sender.CanDropAtDndTarget(dragEventArgs, di))
                  dragEventArgs.Effect = DragDropEffects.Move;
            }
            else // Not dragged from self...
            {
               if (sender.CanDropEntities(dragEventArgs, di))
                  dragEventArgs.Effect = DragDropEffects.Copy | DragDropEffects.Link;
            }
         }
         else if (ShellDragDropHelper.IsLocalFileDrag(dragEventArgs))
         {
            // Local files dropped on the pad are offered as Copy only.
            if (sender.CanDropFiles(dragEventArgs))
            {
               dragEventArgs.Effect = DragDropEffects.Copy;
            }
         }
         else if (IsValidClipEntityDrag(dragEventArgs))
         {
            dragEventArgs.Effect = DragDropEffects.Copy;
         }
      }

      #endregion

      #region DragDrop / OnDragDrop : mouse was released after dragging over a valid drag-drop target

      /// <summary>
      /// Handles a drop on the sending control.
      /// </summary>
      /// <param name="sender">The control dropped onto.</param>
      /// <param name="dragEventArgs">The drag parameters.</param>
      public void OnDragDrop(object sender, DragEventArgs dragEventArgs)
      {
         if (!Enabled)
            return;

         try
         {
            StatusBarHost.Instance.ClearToolTip();
            // The pad is tested first here, so a pad is always handled by the pad overload on
            // drop.
            if (sender is UnplacedItemsPad)
               OnDragDrop((UnplacedItemsPad)sender, sender, dragEventArgs);
            else if (sender is IDragDropControl)
               OnDragDrop((IDragDropControl)sender, dragEventArgs);
         }
         catch (Exception ex)
         {
            ErrorReporter2.Instance.ReportException(ex);
         }
      }

      /// <summary>
      /// Handles a drop on a conformant control.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="dragEventArgs">The drag parameters.</param>
      private void OnDragDrop(IDragDropControl sender, DragEventArgs dragEventArgs)
      {
         if (IsValidBowtiexpDrag(dragEventArgs))
            DoDropEntities(sender, dragEventArgs);
         else if (ShellDragDropHelper.IsValidShellDrag(dragEventArgs))
            DoDropLinks(sender, dragEventArgs);
         // The drag-over highlight is reset after every drop, whatever the drop did.
         sender.OnDraggingOver(null);
      }

      /// <summary>
      /// Drops entities, pad items or clip entities on a conformant control.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="dragEventArgs">The drag parameters.</param>
      private void DoDropEntities(IDragDropControl sender, DragEventArgs dragEventArgs)
      {
         DragInfo di = (DragInfo)dragEventArgs.Data.GetData(typeof(DragInfo));
         if (di == null)
            return;

         UnplacedItemsPad pad = di.DragSource as UnplacedItemsPad;
         IEnumerable<ClipEntity> clips;
         bool isClipDrop = IsValidClipDropIntoLinkCollection(di, out clips);
         if ((pad != null || isClipDrop) && !sender.AcceptScrapBookDrop)
            return;

         Type[] types = null;
         if (pad != null)
            types = pad.GetDraggedEntityTypes(di);
         else if (isClipDrop)
            types = clips.Select(clip => clip.EntityType).Distinct().ToArray();
         else
            types = di.Entities.Select(entity => entity.GetType()).Distinct().ToArray();

         EntitySelectionContext ec = sender.GetDropTarget(types, dragEventArgs);
         if (ec == null)
            return;
         if (!ec.IsSingleSelection)
            return;

         // Pad items go to the timeline when possible, otherwise to the pad's general drop.
         if (pad != null)
         {
            SelectDropTarget(sender, ec.SelectedEntity.Entity);
            if (!TryDropOnTimeline(sender, ec.SelectedEntity.Entity, di))
            {
               UnplacedItemsPad.Instance.DropEntities(MainForm2.Instance, ec.SelectedEntity.Entity, ec.SelectedEntity.EntityCollection, di);
            }
         }
         else if (isClipDrop)
         {
            // Clip drops can take time, so the wait cursor is shown and then the previous cursor
            // is put back.
            Cursor previousCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            List<string> messages = new List<string>();
            DragDropLogic.ExecuteClipDrop(MainForm2.Instance, ec.SelectedEntity.Entity, null, clips.ToList(), true, true, messages);
            Cursor.Current = previousCursor;
            // Messages collected during the drop are shown together in one dialog after it
            // finishes.
            if (messages.Count > 0)
            {
               using (MessageListDialog dialog = new MessageListDialog())
               {
                  dialog.Messages = messages.ToArray();
                  dialog.ShowDialog(MainForm2.Instance);
               }
            }
         }
         else
         {
            List<Entity> entities = new List<Entity>();
            foreach (Entity e in di.Entities)
               entities.Add(e);

            SelectDropTarget(sender, ec.SelectedEntity.Entity);
            // The order matters. Causation creation is tried first, then timeline items are
            // skipped, and only then is an ordinary drop executed. Each short-circuits the next.
            if (!TryCreateCausation(sender, ec.SelectedEntity.Entity, di) && !IsTimelineItemDrop(sender, ec.SelectedEntity.Entity, entities.ToArray(), di))
            {
               DragDropLogic.ExecuteDrop(MainForm2.Instance, ec.SelectedEntity.Entity, ec.SelectedEntity.EntityCollection, entities);
            }
         }
      }

      /// <summary>
      /// Creates a new BSCAT or BFA causation when level 1 causes are dropped on an incident that has none yet.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="entity">The target entity.</param>
      /// <param name="di">The drag info.</param>
      /// <returns>True if a causation was created.</returns>
      private bool TryCreateCausation(IDragDropControl sender, Entity entity, DragInfo di)
      {
         IncidentDiagramEvents diagramEvents = sender as IncidentDiagramEvents;
         // Without an incident diagram form that has a diagram there is no methodology to check.
         if (diagramEvents == null || !diagramEvents.HasDiagram)
            return false;

         if (entity is IncidentControl && diagramEvents.Diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Bscat && di.EntityType == typeof(BscatLevel1Cause) && ((IncidentControl)entity).BscatCausations.Count == 0)
         {
            IncidentControl incident = (IncidentControl)entity;
            BscatCausation causation = new BscatCausation(incident.OwningBowTieCaseFile);
            // Every dragged entity is cast to the level 1 cause type. This holds because
            // DragInfo.EntityType equals that type only when the whole selection had it.
            foreach (Entity cause in di.Entities)
               causation.BscatLevel1Causes.Add((BscatLevel1Cause)cause);
            // Only adding the causation to the incident is recorded, as one undo step.
            CommandManager.Inst.BeginTransaction(ReportListViewIds.UndoRedo_LinksAssignment);
            incident.BscatCausations.Add(causation);
            CommandManager.Inst.EndTransaction();
            return true;
         }

         if (entity is IncidentControl && diagramEvents.Diagram.MethodologyType == IncidentDiagram.MethodologyTypes.Bfa && di.EntityType == typeof(BfaLevel1Cause) && ((IncidentControl)entity).BfaCausations.Count == 0)
         {
            IncidentControl incident = (IncidentControl)entity;
            BfaCausation causation = new BfaCausation(incident.OwningBowTieCaseFile);
            foreach (Entity cause in di.Entities)
               causation.BfaLevel1Causes.Add((BfaLevel1Cause)cause);
            CommandManager.Inst.BeginTransaction(ReportListViewIds.UndoRedo_LinksAssignment);
            incident.BfaCausations.Add(causation);
            CommandManager.Inst.EndTransaction();
            return true;
         }

         return false;
      }

      /// <summary>
      /// Timeline events, and actors or columns dropped on the diagram, are not dropped as ordinary entities on a timeline control.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="entity">The target entity.</param>
      /// <param name="entities">The dragged entities.</param>
      /// <param name="di">The drag info.</param>
      /// <returns>True if the drop is to be skipped.</returns>
      private bool IsTimelineItemDrop(IDragDropControl sender, Entity entity, Entity[] entities, DragInfo di)
      {
         TimelineDiagramControl timeline = sender as TimelineDiagramControl;
         if (timeline == null)
            return false;
         // The first dragged entity decides for the whole drag. Timeline events are never dropped
         // this way on a timeline.
         if (entities[0] is TimelineEvent)
            return true;
         if (entity is IncidentDiagram && (entities[0] is TimelineActor || entities[0] is TimelineColumn))
            return true;
         return false;
      }

      /// <summary>
      /// Drops timeline events, actors or columns from the unplaced items pad on a timeline diagram.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="entity">The target entity.</param>
      /// <param name="di">The drag info.</param>
      /// <returns>True if the items were placed on the timeline.</returns>
      private bool TryDropOnTimeline(IDragDropControl sender, Entity entity, DragInfo di)
      {
         TimelineDiagramControl timeline = sender as TimelineDiagramControl;
         if (timeline == null)
            return false;

         Type[] arrayOfTypes = UnplacedItemsPad.Instance.GetDraggedEntityTypes(di);
         int columnNumber;      // the timeline column at which the drop occurs
         int actorNumber;       // the actor row at which the drop occurs
         bool insertColumn;
         timeline.GetDragTargetPosition(out columnNumber, out actorNumber, out insertColumn);

         // Only drags of a single entity type are placed on the timeline. Other drags fall back to
         // the pad's general drop.
         if (arrayOfTypes.Length == 1)
         {
            // Timeline Events
            if (arrayOfTypes[0] == typeof(TimelineEvent))
            {
               string undoRedoDescription = ReportListViewIds.FormAddOrEditString_AddString + StringTable.GetResourceString(3451) + 
                  (arrayOfTypes.Length > 1
                  ? timeline.CaseFile.GetPluralTypeDescription(typeof(TimelineEvent))
                  : timeline.CaseFile.GetTypeDescription(typeof(TimelineEvent)));
               // The whole placement is wrapped in one transaction, giving a single undo step.
               CommandManager.Inst.BeginTransaction(undoRedoDescription);

               TimelineColumn column;
               // The case file's null actor is used when the drop row lies beyond the existing
               // actors.
               TimelineActor actor = (TimelineActor)timeline.CaseFile.GetNullValueForType(typeof(TimelineActor));
               if (actorNumber < timeline.Diagram.TimelineActors.Count)
                  actor = timeline.Diagram.TimelineActors[actorNumber];

               // Dropping between columns uses GetColumnAt for the insertion position. Otherwise
               // the existing column at that index is used.
               if (!insertColumn)
                  column = timeline.Diagram.TimelineColumns[columnNumber];
               else
                  column = timeline.GetColumnAt(columnNumber);

               UnplacedItemsPad.Instance.DropOnTimeline(MainForm2.Instance, column, actor, di);
               CommandManager.Inst.EndTransaction(); // end transaction

               return true;
            }

            // Actors
            if (arrayOfTypes[0] == typeof(TimelineActor))
            {
               string undoRedoDescription = ReportListViewIds.FormAddOrEditString_AddString + StringTable.GetResourceString(3451) + (arrayOfTypes.Length > 1
                  ? timeline.CaseFile.GetPluralTypeDescription(typeof(TimelineActor))
                  : timeline.CaseFile.GetTypeDescription(typeof(TimelineActor)));
               CommandManager.Inst.BeginTransaction(undoRedoDescription);

               // Actors are inserted at the row index under the mouse.
               UnplacedItemsPad.Instance.DropActorsIntoDiagram(MainForm2.Instance, timeline.Diagram, actorNumber, di);
               CommandManager.Inst.EndTransaction(); // end transaction

               return true;
            }

            // Columns
            if (arrayOfTypes[0] == typeof(TimelineColumn))
            {
               string undoRedoDescription = ReportListViewIds.FormAddOrEditString_AddString + StringTable.GetResourceString(3451) + (arrayOfTypes.Length > 1
                  ? timeline.CaseFile.GetPluralTypeDescription(typeof(TimelineColumn))
                  : timeline.CaseFile.GetTypeDescription(typeof(TimelineColumn)));
               CommandManager.Inst.BeginTransaction(undoRedoDescription);

               // Columns are inserted at the column index under the mouse.
               UnplacedItemsPad.Instance.DropColumnsIntoDiagram(MainForm2.Instance, timeline.Diagram, columnNumber, di);
               CommandManager.Inst.EndTransaction(); // end transaction

               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Drops Explorer files on a node (new child document links) or on a document link collection.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="dragEventArgs">Drag parameters.</param>
      private void DoDropLinks(IDragDropControl sender, DragEventArgs dragEventArgs)
      {
         EntitySelectionContext ec = sender.GetDropTarget(new Type[] { typeof(DocumentLink) }, dragEventArgs);
         if (ec == null || !ec.IsSingleSelection)
            return;

         SelectedEntity target = ec.SelectedEntity;
         // Nodes get new child document links. Otherwise the target must be a DocumentLink
         // collection.
         if (target.Entity is GraphableEntity)
         {   // Drop onto a node - creates new child document links
            SelectDropTarget(sender, ec.SelectedEntity.Entity);
            AddDocLinksToEntity(target.Entity, dragEventArgs);
         }
         else if (ec.SelectedEntity.EntityCollection.ItemType == typeof(DocumentLink))
         {   // Drop onto a link list - creates new document links in it
            SelectDropTarget(sender, ec.SelectedEntity.Entity);
            AddDocLinksToEntityLinkList(ec.SelectedEntity.EntityCollection, dragEventArgs);
         }
      }

      /// <summary>
      /// Selects the drop target in a diagram form.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="entity">The drop target.</param>
      private static void SelectDropTarget(IDragDropControl sender, Entity entity)
      {
         if (sender is BaseDiagramForm)
            SelectIfNotSelected((BaseDiagramForm)sender, entity);
      }

      /// <summary>
      /// Selects the entity unless it is already part of the selection.
      /// </summary>
      /// <param name="form">The diagram form.</param>
      /// <param name="entity">The entity to select.</param>
      private static void SelectIfNotSelected(BaseDiagramForm form, Entity entity)
      {
         if (entity == null)
            return;
         EntitySelectionContext ec = form.GetCurrentSelectionContext();
         // An entity that is already selected is left alone, so an existing multi-selection is not
         // replaced.
         if (ec != null && !ec.IsEmptySelection)
         {
            foreach (SelectedEntity se in ec.SelectedEntities)
               if (se.Entity == entity)
                  return;
         }
         form.SelectEntity(entity);
      }

      /// <summary>
      /// Handles a drop on the unplaced items pad.
      /// </summary>
      /// <param name="sender">The pad.</param>
      /// <param name="senderControl">The sending control.</param>
      /// <param name="dragEventArgs">Drag event arguments.</param>
      private void OnDragDrop(UnplacedItemsPad sender, object senderControl, DragEventArgs dragEventArgs)
      {
         if (sender.CaseFile == null)
            return;

         if (IsValidBowtiexpDrag(dragEventArgs))
         {
            // The drag was validated as carrying a DragInfo, and DragOver reads the same data
            // object.
            DragInfo di = (DragInfo)dragEventArgs.Data.GetData(typeof(DragInfo));
            if (sender == di.DragSource)
            {
               if (!sender.CanDropAtDndTarget(dragEventArgs, di))
                  return;
               // A drop of the pad onto itself reorders the dragged items.
               sender.MoveItems((ClvItem[])di.Tag);
            }
            else
            {
               if (!sender.CanDropEntities(dragEventArgs, di))
                  return;
               // Items from other controls are added to the pad.
               sender.AddDraggedEntities(dragEventArgs, di);
            }
         }
         else if (ShellDragDropHelper.IsLocalFileDrag(dragEventArgs))
         {
            sender.HandleFileDrop(dragEventArgs);
         }
      }

      /// <summary>
      /// Fires when the mouse leaves the drag window.  Clears tool tip.
      /// </summary>
      /// <param name="sender">The control.</param>
      /// <param name="dragEventArgs">Required for event signature; not used.</param>
      public void OnDragLeave(object sender, EventArgs dragEventArgs)
      {
         if (!Enabled)
            return;
         try
         {
            StatusBarHost.Instance.ClearToolTip();
         }
         catch (Exception ex)
         {
            ErrorReporter2.Instance.ReportException(ex);
         }

         // The highlight is cleared even if clearing the tooltip failed.
         IDragDropControl dc = sender as IDragDropControl;
         if (dc != null)
            dc.OnDraggingOver(null);
      }

      #endregion

      #region Helper functions

      /// <summary>
      /// Create new document links for the dropped files in the link collection of a node.
      /// </summary>
      /// <param name="entity">The node.</param>
      /// <param name="e">Drag parameters.</param>
      private void AddDocLinksToEntity(Entity entity, DragEventArgs e)
      {
         if (entity != null)
         {
            // Look for a child link collection of appropriate type
            IBowTieList collection = null;
            // If several document link collections qualify, the last one found is used.
            foreach (IBowTieList childCollection in entity.GetChildCollections())
            {
               if (childCollection.ItemType == typeof(DocumentLink) &&
                   Entity.IsLinkCollection(childCollection))
               {
                  collection = childCollection;
               }
            }

            // A null collection, meaning the node has no link collection, makes the drop do
            // nothing.
            AddDocLinksToEntityLinkList(collection, e);
         }
      }

      /// <summary>
      /// Create new document links for the dropped files in a link list.
      /// </summary>
      /// <param name="targetCollection">The link list.</param>
      /// <param name="e">Drag parameters.</param>
      private void AddDocLinksToEntityLinkList(IBowTieList targetCollection, DragEventArgs e)
      {
         if (targetCollection != null)
         {
            string[] fileNames = ShellDragDropHelper.GetFileNamesFromDrop(e);
            foreach (string file in fileNames)
            {
               // A collection that is not a link collection gets newly created links only. No
               // existing link is reused for it.
               bool justCreate = !Entity.IsLinkCollection(targetCollection);

               // For link collections, reuse an existing document link to the same location
               Entity relink = null;
               if (!justCreate)
               {
                  // Paths are compared case-insensitively. If several existing links match, the
                  // last one found is reused.
                  foreach (Entity entity in Config.Inst.CurrentFile.GetAllEntitiesForLinking(typeof(DocumentLink)))
                  {
                     DocumentLink dlx = (DocumentLink)entity;
                     if (dlx.LocationAsAbsolutePath.ToLower() == file.ToLower())
                        relink = dlx;
                  }
               }

               // A file with no reusable link gets its editor posted with BeginInvoke, so each
               // editor opens after this drop handler has returned, one per file.
               if (relink != null)
               {
                  // A link already in the collection is not added twice.
                  if (!targetCollection.Contains(relink))
                  {
                     targetCollection.Add(relink);
                     SuggestPropertyGridTweaks(targetCollection);
                  }
               }
               else
               {
                  // Otherwise a new document link is created through the editor
                  MainForm2.Instance.BeginInvoke(new AddLinkCallback(CreateDocumentLink), new object[] { targetCollection, file, justCreate });
               }
            }
         }
      }

      /// <summary>
      /// Creates a new document link for the location and shows the editor for it.
      /// </summary>
      /// <param name="targetCollection">The link list to add the link to.</param>
      /// <param name="location">The file name.</param>
      /// <param name="justCreate">Whether the link is only created, not added to the link list.</param>
      private static void CreateDocumentLink(IBowTieList targetCollection, string location, bool justCreate)
      {
         // The link belongs to the current file, not necessarily to the target collection's owner.
         DocumentLink dl = new DocumentLink(Config.Inst.CurrentFile);
         dl.Location = location;

         // Try to get the name field
         try
         {
            // The default name is the file name without extension, URL-decoded. For example
            // "Risk%20Plan.pdf" becomes "Risk Plan".
            string name = System.IO.Path.GetFileNameWithoutExtension(location);
            name = System.Web.HttpUtility.UrlDecode(name);
            dl.Name = name;
         }
         catch { } // Don't crash on a bogus file name

         // The position -1 is passed but AddDocumentLink does not use it.
         EntityEditorForm.PendingAction action = new EntityEditorForm.PendingAction(
            new EntityEditorForm.ItemActionHandler(AddDocumentLink), dl, targetCollection, -1, justCreate);
         DialogResult dr = EntityEditorForm.ShowEditorWithCallback(MainForm2.Instance, dl, null, action, false);
      }

      /// <summary>
      /// Adds the new document link to the default top level group and, unless only created, to the link list.
      /// </summary>
      /// <param name="owner">The new document link.</param>
      /// <param name="collection">The link list.</param>
      /// <param name="position">The insert position; not used.</param>
      /// <param name="justCreate">Whether the link is only created.</param>
      /// <returns>True if the link was added.</returns>
      private static bool AddDocumentLink(Entity owner, IBowTieList collection, int position, bool justCreate)
      {
         IBowTieList catchAllCollection;
         bool wasCreated;
         // Every new link goes into the default top-level DocumentLink group first. If that group
         // cannot be found or created, nothing is added and false is returned.
         if (Config.Inst.CurrentFile.TryFindOrCreateDefaultTopLevelGroup(typeof(DocumentLink), true, out catchAllCollection, out wasCreated))
         {
            // This add is outside the transaction below. Only the assignment to the link list
            // forms the undo step.
            catchAllCollection.Add(owner);

            if (!justCreate)
            {
               CommandManager.Inst.BeginTransaction(ReportListViewIds.UndoRedo_LinksAssignment);
               collection.Add(owner);
               CommandManager.Inst.EndTransaction();
               SuggestPropertyGridTweaks(collection);
            }

            return true;
         }
         else
         {
            return false;
         }
      }

      /// <summary>
      /// Suggests showing the linked child collection in the display options of its owner.
      /// </summary>
      /// <param name="targetCollection">The link list that was changed.</param>
      private static void SuggestPropertyGridTweaks(IBowTieList targetCollection)
      {
         Entity owner = targetCollection.Owner;
         // SingleOrDefault throws if more than one linked child collection info refers to the same
         // collection. None found means no suggestion is made.
         EntityChildCollectionInfo info = owner.GetLinkedChildCollectionInfos().SingleOrDefault(ci => ci.Collection == targetCollection);
         if (info != null)
         {
            SuggestionForUpdatingDisplayOptions suggestion = new SuggestionForUpdatingDisplayOptions()
            {
               Kind = StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection,
               LinkOrPropertyEntityType = targetCollection.ItemType,
               PropertyName = info.PropertyInfo.Name,
               TargetEntityType = owner.GetType()
            };
            DisplayOptionsAutoAdapter.Inst.AddSuggestion(suggestion);
         }
      }

      #endregion

      /// <summary>
      /// Callback used to create a document link on the UI thread.
      /// </summary>
      private delegate void AddLinkCallback(IBowTieList targetCollection, string location, bool justCreate);
   }
}
