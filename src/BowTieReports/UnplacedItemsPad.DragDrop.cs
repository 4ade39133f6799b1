/*
 * Handles drag-and-drop and input for the unplaced-items list. It checks and performs drops of pad
 * items into an incident diagram's timeline actors or columns, reorders and moves items within the
 * pad's own list, accepts entities dragged in from elsewhere, and imports files dropped from the
 * shell. Outgoing drops go through ValidateDrop, which filters the dragged ClvItem array and then
 * defers to DragDropLogic.CanDropClips; the drop methods repeat that check before instantiating
 * clip entities. A right-button drag is limited to one item and does not clone, while a
 * left-button drag clones. Keyboard, mouse, selection and expand/collapse handlers end any
 * in-progress edit and keep the selected tree node and toolstrip state in step with the list.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	public sealed partial class UnplacedItemsPad : UserControl, IBowTieDockableControl
	{
		/// <summary>
		/// Drops the dragged pad items into the timeline actors of the given diagram.
		/// </summary>
		public void DropActorsIntoDiagram(IWin32Window iw, IncidentDiagram id, int index, Tordaza.BowTieXP.Data.UI.DragInfo ii)
		{
			DragDropEffects effect;
			string helptext;
			// Only the yes/no result gates the drop, so a refused drop does nothing here. The
			// effect and help text are not used.
			if (ValidateDrop(id, id.TimelineActors, ii, out effect, out helptext))
			{
				ClvItem[] items = (ClvItem[])ii.Tag;
				// A left-button drag clones the entities, and a right-button drag uses them
				// without cloning. ValidateDrop builds its clips with the same rule.
				bool bDoClone = (ii.MouseButtons & MouseButtons.Right) != MouseButtons.Right;
				List<ClipEntity> clipList = new List<ClipEntity>();
				foreach (ClvItem item in items)
					clipList.Add(GetSelectedClipEntity(item, bDoClone));

				OrderedDictionary<ClipEntity, IBowTieList> clips =
					new OrderedDictionary<ClipEntity, IBowTieList>();
				// Every clip is paired with the diagram's actor list as its destination, so they
				// can be instantiated together.
				foreach (ClipEntity clip in clipList)
					clips.Add(clip, id.TimelineActors);

				// The list passed to InstantiateMultiple is afterwards kept as LastResolveErrors.
				// A non-empty list can trigger the resolve-error display.
				List<string> path_tmp = new List<string>();
				OrderedDictionary<Entity, IBowTieList> entaliases =
					ClipEntity.InstantiateMultiple(
					clips, AllowDuplicates, true,
					AutoFixMissingLinks, true,
					true, false,
					path_tmp);

				// Walking backwards keeps the dragged order in both branches. With A, B, C and
				// index 2, C is inserted at 2, then B at 2 pushes C down, then A, leaving A, B, C
				// at positions 2 to 4. With a negative index, the mirrored index Count-1-i appends
				// A, then B, then C.
				for (int i = entaliases.Count - 1; i >= 0; i--)
				{
					// The cast expects each instantiated entity to be a TimelineActor; any other
					// type throws InvalidCastException.
					TimelineActor actor = (TimelineActor)(object)entaliases.OrderedKeys[i];
					if (index >= 0)
						id.TimelineActors.Insert(index, actor);
					else
						id.TimelineActors.Add((TimelineActor)(object)entaliases.OrderedKeys[entaliases.Count - 1 - i]);
				}
				LastResolveErrors = path_tmp;
				// Errors are only shown when there are some and the pad is set to show them after
				// a drop out of the pad.
				if (path_tmp.Count > 0 && ShowResolveErrorsAfterExternalDropout)
				{
					ShowResolveErrors();
				}
			}
		}

		/// <summary>
		/// Drops the dragged pad items into the timeline columns of the given diagram.
		/// </summary>
		public void DropColumnsIntoDiagram(IWin32Window iw, IncidentDiagram id, int index, Tordaza.BowTieXP.Data.UI.DragInfo ii)
		{
			DragDropEffects effect;
			string helptext;
			// This follows the same flow as DropActorsIntoDiagram, aimed at the timeline column
			// list instead of the actor list.
			if (ValidateDrop(id, id.TimelineColumns, ii, out effect, out helptext))
			{
				ClvItem[] items = (ClvItem[])ii.Tag;
				bool bDoClone = (ii.MouseButtons & MouseButtons.Right) != MouseButtons.Right;
				List<ClipEntity> clipList = new List<ClipEntity>();
				foreach (ClvItem item in items)
					clipList.Add(GetSelectedClipEntity(item, bDoClone));

				OrderedDictionary<ClipEntity, IBowTieList> clips =
					new OrderedDictionary<ClipEntity, IBowTieList>();
				foreach (ClipEntity clip in clipList)
					clips.Add(clip, id.TimelineColumns);

				List<string> path_tmp = new List<string>();
				OrderedDictionary<Entity, IBowTieList> entaliases =
					ClipEntity.InstantiateMultiple(
					clips, AllowDuplicates, true,
					AutoFixMissingLinks, true,
					true, false,
					path_tmp);

				// The reverse walk preserves the dragged order; see the worked example in
				// DropActorsIntoDiagram.
				for (int i = entaliases.Count - 1; i >= 0; i--)
				{
					TimelineColumn column = (TimelineColumn)(object)entaliases.OrderedKeys[i];
					if (index >= 0)
						id.TimelineColumns.Insert(index, column);
					else
						id.TimelineColumns.Add((TimelineColumn)(object)entaliases.OrderedKeys[entaliases.Count - 1 - i]);
				}
				LastResolveErrors = path_tmp;
				if (path_tmp.Count > 0 && ShowResolveErrorsAfterExternalDropout)
				{
					ShowResolveErrors();
				}
			}
		}

		/// <summary>
		/// Adds the dragged entities to this pad at the current drop target.
		/// </summary>
		public void AddDraggedEntities(DragEventArgs e, Tordaza.BowTieXP.Data.UI.DragInfo ii)
		{
			// convert entities to an ClvItem array to feed into existing code for DnD
			List<ClvItem> items = new List<ClvItem>();
			// Entities for which BuildEntityItem returns null are skipped, so
			// PlaceItemsAtDropTarget may receive fewer items, or an empty array.
			for (int i = 0; i < ii.Entities.Count; ++i)
			{
				ClvItem item = BuildEntityItem(ii.Entities[i], true);
				if (item != null)
					items.Add(item);
			}
			PlaceItemsAtDropTarget(items.ToArray());
		}

		/// <summary>
		/// Checks whether the items are all group items at the top level of this control's list.
		/// </summary>
		/// <param name="items">The clv items to check</param>
		/// <returns>true if all the tests are passed; false if any of them fail</returns>
		public bool CanMoveItems(ClvItem[] items)
		{
			if (items == null || items.Length == 0)
				return false;

			foreach (ClvItem item in items)
			{
				if (item.ListView != itemList)
					return false;
				if (!IsGroupItem(item))
					return false;
				// Top level means the item's parent exposes the list's own item collection as its
				// children.
				if (item.ParentItem.Items != itemList.Items)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Checks whether the items selected are all from this control's list,
		/// are no group items, carry item data and share the same parent.
		/// </summary>
		/// <param name="items">The clv items to check</param>
		/// <returns>true if all the tests are passed; false if any of them fail</returns>
		public bool CanReorderItems(ClvItem[] items)
		{
			if (items == null || items.Length == 0)
				return false;

			// All items must share the first item's parent, and the first item must carry an
			// ItemTag.
			ClvItem parent = items[0].ParentItem;
			ItemTag firstTag = items[0].Tag as ItemTag;
			if (firstTag == null)
				return false;

			foreach (ClvItem item in items)
			{
				// Marking runs before the checks below, so images are refreshed for each item
				// reached even if the method then returns false. Its validity result does not
				// affect the outcome.
				ValidateAndMarkItem(item);
				if (item.ListView != itemList)
					return false;
				if (item.ParentItem != parent)
					return false;
				if (IsGroupItem(item))
					return false;
				ItemTag tag = item.Tag as ItemTag;
				if (tag == null)
					return false;
			}
			return true;
		}

		/// <summary>
		/// Checks whether the dragged items may be dropped at the current drop target of the list.
		/// </summary>
		public bool CanDropAtDndTarget(DragEventArgs e, Tordaza.BowTieXP.Data.UI.DragInfo ii)
		{
			ClvItem[] items = ii.Tag as ClvItem[];
			if (items == null || items.Length == 0)
				return false;

			ClvItem target = itemList.DndTarget;
			ClvListView.DndState state = itemList.DndTristate;

			// an item cannot be dropped onto itself
			if (target != null && Array.IndexOf<ClvItem>(items, target) >= 0)
				return false;

			// The group/non-group decision rests on the first dragged item alone.
			bool draggingGroup = IsGroupItem(items[0]);
			// Having no target counts as top level.
			bool targetAtTopLevel = target == null || target.ParentItem.Items == itemList.Items;

			switch (state)
			{
				// Non-group items are refused if any of them is the target's parent or an ancestor
				// of it, which would move an item into its own subtree. A target whose parent is
				// null is also refused, because IsSameOrAncestor treats null as a match.
				case ClvListView.DndState.InsertAbove:
					if (draggingGroup)
						return targetAtTopLevel;
					foreach (ClvItem item in items)
						if (IsSameOrAncestor(item, target.ParentItem))
							return false;
					return true;
				// Groups can never become children. Other items are refused when the target is one
				// of them or lies beneath one of them.
				case ClvListView.DndState.InsertAsChild:
					if (draggingGroup)
						return false;
					foreach (ClvItem item in items)
						if (IsSameOrAncestor(item, target))
							return false;
					return true;
				// Unlike InsertAbove, a null target (dropping past the end of the list) is
				// accepted for non-group items.
				case ClvListView.DndState.InsertBelow:
					if (draggingGroup)
						return targetAtTopLevel;
					if (target == null)
						return true;
					foreach (ClvItem item in items)
						if (IsSameOrAncestor(item, target.ParentItem))
							return false;
					return true;
				case ClvListView.DndState.None:
					return false;
			}
			return false;
		}

		/// <summary>
		/// Returns true when item is ancestor itself or lies anywhere beneath it. Null on either
		/// side also yields true, which callers read as a refusal.
		/// </summary>
		private bool IsSameOrAncestor(ClvItem ancestor, ClvItem item)
		{
			if (ancestor == null || item == null)
				return true;

			if (item == ancestor)
				return true;

			// Any of this node's ancestors (node that are parents of parents of...) must return true
			for (ClvItem p = item.ParentItem; p != null; p = p.ParentItem)
			{
				if (p == ancestor)
					return true;
			}

			return false;
		}

		/// <summary>
		/// Checks that all entities being dragged in are of a type this pad can hold.
		/// </summary>
		public bool CanDropEntities(DragEventArgs e, Tordaza.BowTieXP.Data.UI.DragInfo ii)
		{
			// A null or empty entity list is refused; otherwise every entity's runtime type must
			// pass CanClip.
			if (ii.Entities == null || ii.Entities.Count == 0)
				return false;
			foreach (Entity ent in ii.Entities)
			{
				if (!CanClip(ent.GetType()))
					return false;
			}
			return true;
		}

		/// <summary>
		/// Checks whether the items dragged from this pad may be dropped into the given target list.
		/// </summary>
		public bool ValidateDrop(Entity id, IBowTieList targetList, Tordaza.BowTieXP.Data.UI.DragInfo ii, out DragDropEffects effect, out string helptext)
		{
			// Assume no action
			effect = DragDropEffects.None;
			helptext = "";

			// True for right-button drags. These are limited to one item but may use read-only
			// items, which left drags refuse.
			bool allowed_drop_op = (ii.MouseButtons & MouseButtons.Right) == MouseButtons.Right;

			if (id == null)
				return false;

			// no items being dragged from the list control
			ClvItem[] items = ii.Tag as ClvItem[];
			if (items == null)
				return false;

			if (items.Length == 0)
				return false;

			// Only single select permitted via right-mouse drags.
			if (allowed_drop_op
					&& items.Length > 1)
				return false;

			bool hasGroup = false;
			bool siblings = true;
			// The sibling check compares each parent by reference against the first item's parent.
			ClvItem parent = items[0].ParentItem;

			// group items cannot be dropped, and all items must share the same parent
			foreach (ClvItem item in items)
			{
				if (IsGroupItem(item))
					hasGroup = true;
				if (item.ParentItem != parent)
					siblings = false;
			}

			if (hasGroup)
				return false;

			if (!siblings)
				return false;

			foreach (ClvItem item in items)
			{
				ItemTag pitem = item.Tag as ItemTag;
				if (pitem == null)
					return false;
				if (pitem.ClipEntity.EntityType == null)
					return false;

				if (!allowed_drop_op && (pitem.Status == ItemStatus.SectionReadOnly || pitem.Status == ItemStatus.ItemReadOnly))
				{
					return false;
				}

				// A true result from ValidateItemStatus marks a problem and refuses the drop.
				if (ValidateItemStatus(item, null, null))
					return false;
			}

			List<ClipEntity> clips = new List<ClipEntity>();
			foreach (ClvItem item in items)
			{
				// Clips are cloned for left drags, matching bDoClone in the drop methods, so the
				// check sees the same kind of clips the drop will instantiate.
				clips.Add(GetSelectedClipEntity(item, !allowed_drop_op));
			}

			string reason;
			// DragDropLogic decides the final effect, help text and outcome; the reason text is
			// discarded.
			return DragDropLogic.CanDropClips(id, targetList, clips, AutoFixMissingLinks, AllowDuplicates, out effect, out helptext, out reason);
		}

		private bool ValidateAndMarkItem(ClvItem item)
		{
			// Example: item C under B under A under group G, where A, B and C carry ItemTags,
			// resolves to A because G is a group. The status check and image refresh then act on A
			// and its subtree.
			if (!IsGroupItem(item))
			{
				// walk up to the outermost item that still carries item data
				ClvItem parent = item.ParentItem;
				while (parent != null && parent.Tag is ItemTag && !IsGroupItem(parent))
				{
					item = parent;
					parent = item.ParentItem;
				}
			}
			else
			{
				// For a group, every child is marked first, and then the group itself is checked.
				foreach (ClvItem child in item.Items)
					ValidateAndMarkItem(child);
			}

			// ValidateItemStatus returning false means the item is valid.
			bool valid = !ValidateItemStatus(item, null, null);
			ApplyItemImage(item, true);
			return valid;
		}

		private void ApplyItemImage(ClvItem item, bool recursive = true)
		{
			// Items without an ItemTag keep their image, but their children are still visited when
			// recursive.
			ItemTag tag = item.Tag as ItemTag;
			if (tag != null)
				item.ImageIndex = tag.ImageIndex;
			if (recursive)
			{
				foreach (ClvItem child in item.Items)
					ApplyItemImage(child, recursive);
			}
		}

		/// <summary>
		/// Collects the distinct entity types of the dragged items in first-seen order. Items
		/// lacking an ItemTag, clip entity or type are skipped, and a Tag that is not a ClvItem
		/// array yields an empty array.
		/// </summary>
		public Type[] GetDraggedEntityTypes(Tordaza.BowTieXP.Data.UI.DragInfo ii)
		{
			List<Type> entityTypes = new List<Type>();
			ClvItem[] items = ii.Tag as ClvItem[];
			if (items == null)
				return entityTypes.ToArray();
			foreach (ClvItem item in items)
			{
				ItemTag td = item.Tag as ItemTag;
				if (td == null)
					continue;
				if (td.ClipEntity == null)
					continue;
				Type collectionType = td.ClipEntity.EntityType;
				if (collectionType == null)
					continue;
				if (!entityTypes.Contains(collectionType))
					entityTypes.Add(collectionType);
			}
			return entityTypes.ToArray();
		}

		public bool CanDropFiles(DragEventArgs drgevent)
		{
			// Every dropped file must be supported, so a shell drag with no file names passes.
			if (ShellDragDropHelper.IsValidShellDrag(drgevent))
			{
				string[] files = ShellDragDropHelper.GetFileNamesFromDrop(drgevent);
				foreach (string file in files)
				{
					if (!IsSupportedFile(file))
						return false;
				}
				return true;
			}
			return false;
		}

		private bool IsSupportedFile(string file)
		{
			// A file is accepted if the import helper recognises its type, or else if its
			// lower-cased extension matches one of two resource strings.
			DataImportHelper.FileTypes ft = DataImportHelper.GetFileType(file);
			if (ft != DataImportHelper.FileTypes.NoMatch)
				return true;

			string ext = System.IO.Path.GetExtension(file).ToLower();
			string[] validExts = new string[] { StringTable.GetResourceString(2215), StringTable.GetResourceString(5171) };
			if (Array.IndexOf(validExts, ext) != -1)
				return true;

			return false;
		}

		public void HandleFileDrop(DragEventArgs drgevent)
		{
			// Validity is rechecked here, so one unsupported file stops the whole drop. Otherwise
			// files are imported one by one in drop order.
			if (CanDropFiles(drgevent))
			{
				string[] files = ShellDragDropHelper.GetFileNamesFromDrop(drgevent);

				foreach (string file in files)
				{
					string ext = System.IO.Path.GetExtension(file).ToLower();
					OpenImportFile(file, ext);
				}
			}
		}

		private void OpenImportFile(string f, string ext)
		{
			Cursor oldcurs = Cursor.Current;
			Cursor.Current = Cursors.WaitCursor;

			Exception ex;
			// The first resource extension gets a typed import. The second gets a BTS import only
			// when the file header confirms it; such files otherwise fall through to the default
			// import along with everything else.
			if (ext == StringTable.GetResourceString(2215))
				PerformTypedImport(f, out ex);
			else if (ext == StringTable.GetResourceString(5171) && ClipEntityImportHelper.FileHeaderIsBtsFileHeader(f))
				PerformBtsImport(f, out ex);
			else
				PerformDefaultImport(f, out ex);

			if (ex != null)
			{
				string error_id = ex.Message;
				// An invalid-password error is reported to the user as an unsupported file format.
				if (error_id == Resources2.UnplacedItemsPadControl_InvalidPassword)
					error_id = Resources2.UnplacedItemsPadControl_UnsupportedFileFormat;

				ShowStatusMessage(error_id);

				MessageBox.Show(string.Format(Resources2.BowTieXPCannotLoadThatFile, error_id),
					Resources2.ErrorLoadingFileCaption, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
			// The previous cursor is restored whether or not the import reported an error.
			Cursor.Current = oldcurs;
		}

		private void HandleKeyDown(object sender, KeyEventArgs e)
		{
			// Delete and Escape only act when no modifier key is held.
			bool noModifiers = !e.Control && !e.Alt && !e.Shift;
			if (noModifiers && e.KeyCode == Keys.Delete)
			{
				if (itemList.SelectedItems.Count > 0)
				{
					string text = Resources2.UnplacedItemsPadControl_RemoveSelectedItemS;
					string caption = Resources2.UnplacedItemsPadControl_Remove + StringTable.GetResourceString(9720);
					// Removal needs confirmation through a Yes/No box that defaults to Yes;
					// ButtonsForPersistance and MessageKey are handed to MessageBoxChk as given.
					MessageBoxChk box = new MessageBoxChk();
					box.Caption = caption;
					box.Text = text;
					box.Buttons = MessageBoxButtons.YesNo;
					box.DefaultButton = MessageBoxDefaultButton.Button1;
					box.Icon = MessageBoxIcon.Question;
					box.ButtonsForPersistance = MessageBoxChk.ButtonEnum.Button1;
					box.MessageKey = StringTable.GetResourceString(477495);
					if (box.Show(this) == DialogResult.Yes)
					{
						RemoveSelectedItems();
					}
				}
			}
			else if (noModifiers && e.KeyCode == Keys.Escape)
			{
				if (IsEditing)
					EndEdit(true);
			}
		}

		private void HandleMouseDown(object sender, MouseEventArgs e)
		{
			ClvSubItem subitem = itemList.GetItemUnderMouse();
			if (subitem != null)
				SelectTreeNode(subitem.Item);
			// Clicking a cell past the first column starts editing that cell; a click on the first
			// column only selects.
			if (subitem != null && subitem.Item.SubItems.IndexOf(subitem) > 0)
				BeginEditSubItem(subitem);
		}

		private void HandleSelectionChanged(object sender, EventArgs e)
		{
			if (IsEditing)
				EndEdit(true);
			ShowStatusMessage("");
			// The tree node is synchronised only when exactly one item is selected.
			if (itemList.SelectedItems.Count == 1)
				SelectTreeNode(itemList.SelectedItems[0]);
			UpdateToolStripState();
		}

		private void SubscribeItemEvents()
		{
			itemList.ItemExpanded += new ClvListViewEventHandler(HandleItemExpanded);
			itemList.ItemCollapsed += new ClvListViewEventHandler(HandleItemCollapsed);
		}

		private void UnsubscribeItemEvents()
		{
			// Removing a freshly created delegate works because delegates compare equal when they
			// share target and method.
			itemList.ItemExpanded -= new ClvListViewEventHandler(HandleItemExpanded);
			itemList.ItemCollapsed -= new ClvListViewEventHandler(HandleItemCollapsed);
		}

		/// <summary>
		/// Expanding or collapsing an item ends any in-progress edit.
		/// </summary>
		private void HandleItemExpanded(object sender, ClvEventArgs e)
		{
			EndEdit(true);
		}

		private void HandleItemCollapsed(object sender, ClvEventArgs e)
		{
			EndEdit(true);
		}
	}
}
