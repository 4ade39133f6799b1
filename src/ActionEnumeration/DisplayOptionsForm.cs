using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    internal sealed partial class DisplayOptionsForm : Form
    {
        BowTieCaseFile bowtieCaseFile = null;

        /// <summary>
        /// This field shadows Component.DesignMode. The LicenseManager check already gives the
        /// right answer in the constructor, before the component is sited.
        /// </summary>
        private bool DesignMode = LicenseManager.UsageMode == LicenseUsageMode.Designtime;

		public DisplayOptionsForm(BowTieCaseFile bowtieCaseFile)
		{
			DpiTools.PatchDpi(this);
			InitializeComponent();
			this.bowtieCaseFile = bowtieCaseFile;

			// The handler is attached to both the form and the list, so menu shortcuts work while
			// the list has focus.
			this.KeyDown += new KeyEventHandler(DisplayOptionsForm_KeyDown);
			this.profilesList.KeyDown += new KeyEventHandler(DisplayOptionsForm_KeyDown);

			UpdateDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);
			UpdateDpi(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif

		/// <summary>
		/// Menu icons are rendered again for each DPI change. The entity image list is skipped in
		/// the designer.
		/// </summary>
		private void UpdateDpi(int oldDpi, int newDpi)
		{
			DpiTools.RenderContextMenuStripIcons(profileContextMenuStrip, this, oldDpi, newDpi);
			if (!DesignMode)
				profilesList.SmallImageList = Icons.Inst.GetEntityTreeSmallImageList(this);
		}

		protected override CreateParams CreateParams
		{
			get
			{
				CreateParams cp = base.CreateParams;
				// These styles add a sizing border and dialog frame to a form whose border style
				// is FixedDialog.
				cp.Style |= 0x40000;	// WS_THICKFRAME
				cp.ExStyle |= 0x1;		// WS_EX_DLGMODALFRAME
				return cp;
			}
		}

        private void DisplayOptionsForm_Load(object sender, EventArgs e)
        {
            // The dialog can't work without a case file, because every row is built from it.
            if (bowtieCaseFile == null)
                throw new ApplicationException();

            // Redraw is suspended while the whole tree is filled.
            this.profilesList.BeginUpdate();
            this.profilesList.AllowMultiSelect = true;
            ReloadProfileList();
            this.profilesList.EndUpdate();

		    this.profilesList.AllowDrop = true;
		    this.profilesList.ItemDrag += new ItemDragEventHandler(profilesList_ItemDrag);
		    this.profilesList.DragOver += new DragEventHandler(profilesList_DragOver);
		    this.profilesList.DragDrop += new DragEventHandler(profilesList_DragDrop);
		    // Drag handlers are attached only after the list has been populated.
		    this.profilesList.UseDndTristate = true;
		}

		#region Initialization
		void ReloadProfileList()
		{
			ClvItem fileProfileListItem = AddProfileListSeparator();

			foreach (DiagramDisplayOptionsProfile profile in bowtieCaseFile.DisplayOptionsProfiles)
				AddProfileItem(fileProfileListItem, NodeKind.CaseProfile, profile, 
					bowtieCaseFile.LookupTableContainer.IsReadOnly);

			ClvItem bowtieGroupListItem = AddProfileListSeparatorBowTieGroups();

			foreach (BowTieGroup bowtieGroup in bowtieCaseFile.BowTieGroupContainer.BowTieGroups)
			{
				ClvItem bowtieItem = AddProfileListGroupName(bowtieGroupListItem, bowtieGroup);
				foreach (DiagramDisplayOptionsProfile profile in bowtieGroup.DisplayOptionsProfiles)
					AddProfileItem(bowtieItem, NodeKind.GroupProfile, profile, bowtieGroup.IsReadOnly);
			}
		}

		ClvItem AddProfileListSeparator()
		{
			ClvItem profileItem = new ClvItem(BowTieResources.FilesUsingThis);
			profileItem.Tag = new NodeTag(
				profileItem, bowtieCaseFile, NodeKind.CaseFile, bowtieCaseFile.LookupTableContainer.IsReadOnly);
			profileItem.Expand();

			int offsetLock = bowtieCaseFile.LookupTableContainer.IsReadOnly
				? Icons.Inst.OffsetLock : 0;
			profileItem.ImageIndex = 14 + offsetLock;
			profilesList.Items.Add(profileItem);

			return profileItem;
		}

		ClvItem AddProfileListSeparatorBowTieGroups()
		{
			ClvItem bowTieGroupItemSep = new ClvItem(bowtieCaseFile.BowTieGroupContainer.Text);
			bowTieGroupItemSep.Tag = new NodeTag(
				bowTieGroupItemSep, NodeKind.GroupContainer, true);
			bowTieGroupItemSep.Expand();

			int offsetLock = bowtieCaseFile.IsReadOnly
				? Icons.Inst.OffsetLock : 0;
			bowTieGroupItemSep.ImageIndex = (int)bowtieCaseFile.BowTieGroupContainer.TreeViewImageIndex + offsetLock;
			profilesList.Items.Add(bowTieGroupItemSep);

			return bowTieGroupItemSep;
		}

		static ClvItem AddProfileListGroupName(ClvItem bowTieGroupItemSep, BowTieGroup group)
		{
			ClvItem groupItem = new ClvItem(group.Name);
			groupItem.Tag = new NodeTag(
				groupItem, group, NodeKind.Group, group.IsReadOnly);
			groupItem.Expand();

			int offsetLock = group.IsReadOnly
				? Icons.Inst.OffsetLock : 0;
			groupItem.ImageIndex = (int)group.TreeViewImageIndex + offsetLock;
			bowTieGroupItemSep.Items.Add(groupItem);

			return groupItem;
		}

		void AddProfileItem(ClvItem parentOrSeparator, NodeKind type, 
			DiagramDisplayOptionsProfile profile, bool readOnly)
		{
			ClvItem item = CreateProfileListItem(type, profile, readOnly);
			parentOrSeparator.Items.Add(item);
		}

		/// <summary>
		/// The row is placed at the same index the profile was given in its data collection.
		/// </summary>
		void AddProfileItemInSortedOrder(ClvItem separator, int insert, NodeKind type, 
			DiagramDisplayOptionsProfile profile, bool readOnly)
		{
			ClvItem item = CreateProfileListItem(type, profile, readOnly);
			separator.Items.Insert(insert, item);
		}

		static ClvItem CreateProfileListItem(NodeKind type, DiagramDisplayOptionsProfile profile, 
			bool readOnly)
		{
			ClvItem item = new ClvItem(profile.Name);
            ClvSubItemCollection subItems = item.SubItems;
		    string defaultMark = "";
		    if (profile.LoadAsFileDefault)
		        defaultMark = BowTieResources.Checked;
            subItems.Add(defaultMark);
			item.Tag = new NodeTag(item, profile, type, readOnly);
			item.Expand();

			int offsetLock = readOnly
				? Icons.Inst.OffsetLock : 0;
			item.ImageIndex = 11 + offsetLock;
			return item;
		}

		#endregion

		#region Drag and drop

		private void profilesList_ItemDrag(object sender, ItemDragEventArgs e)
		{
			if (profilesList.SelectedItems.Count == 0)
				return;

			bool enableMove = CanMoveProfiles();
			bool enableCopy = CanCopyProfiles();

			if (enableMove || enableCopy)
			{
				DragDropEffects supportedDragDropEffects = DragDropEffects.None;
				if (enableMove) supportedDragDropEffects |= DragDropEffects.Move;
				if (enableCopy) supportedDragDropEffects |= DragDropEffects.Copy;
				// The form itself is the drag payload. DragOver and DragDrop read the current
				// selection rather than the data object.
				DoDragDrop(this, supportedDragDropEffects);
			}
		}

		private void profilesList_DragOver(object sender, DragEventArgs e)
		{
			// With no selection there is nothing to drop, and the effect is left as it was.
			if (profilesList.SelectedItems.Count == 0)
				return;

			bool enableMove = CanDropProfilesForMove();
			bool enableCopy = CanDropProfilesForCopy();
			DragMode action = GetDropAction();
			if (enableMove && action == DragMode.Move)
			{
				e.Effect = DragDropEffects.Move;
			}
			else if (enableCopy && action == DragMode.Copy)
			{
				e.Effect = DragDropEffects.Copy;
			}
			else
			{
				e.Effect = DragDropEffects.None;
			}
		}

		private void profilesList_DragDrop(object sender, DragEventArgs e)
		{
			bool enableMove = CanDropProfilesForMove();
			bool enableCopy = CanDropProfilesForCopy();
			DragMode action = GetDropAction();
			if (enableMove && action == DragMode.Move)
			{
				MoveProfiles();
			}
			else if (enableCopy && action == DragMode.Copy)
			{
				CopyProfiles();
			}
		}

		DragMode GetDropAction()
		{
			// Modifier keys must match exactly. No modifier means move and Control alone means
			// copy. Shift or any other combination refuses the drop.
			if (ModifierKeys == Keys.None)
				return DragMode.Move;
			else if (ModifierKeys == Keys.Control)
				return DragMode.Copy;
			else
				return DragMode.None;
		}

		/// <summary>
		/// Moving needs every selected item to be a writable profile, so a mixed selection with a
		/// container or a read-only profile can't be dragged.
		/// </summary>
		bool CanMoveProfiles()
		{
			bool retVal = true;

			foreach (ClvItem item in profilesList.SelectedItems)
				retVal &= IsItemAProfileListItemAndNotASeparator(item);

			return retVal;
		}

		/// <summary>
		/// Copying accepts read-only profiles as sources. Only the destination must be writable.
		/// </summary>
		bool CanCopyProfiles()
		{
			bool retVal = true;
				
			foreach (ClvItem item in profilesList.SelectedItems)
				retVal &= IsItemAProfileListItem(item);

			return retVal;
		}

		bool CanDropProfilesForMove()
		{
			if (!CanMoveProfiles())
				return false;

			ClvItem dragDestination = profilesList.DndTarget;
			if (dragDestination == null)
				return false;

			// Every selected source must be valid for this one target and drop state, or the whole
			// drop is refused.
			NodeTag destinationItemData = (NodeTag)dragDestination.Tag;
			ClvListView.DndState state = profilesList.DndTristate;

			foreach (ClvItem dragSource in profilesList.SelectedItems)
				if (!CanDropTreeItemInto((NodeTag)dragSource.Tag, destinationItemData, state))
					return false;

			return true;
		}

        bool CanDropProfilesForCopy()
        {
            if (!CanCopyProfiles())
                return false;

            ClvItem dragDestination = profilesList.DndTarget;
            if (dragDestination == null)
                return false;

            NodeTag destinationItemData = (NodeTag)dragDestination.Tag;
			ClvListView.DndState state = profilesList.DndTristate;

			foreach (ClvItem sourceItem in profilesList.SelectedItems)
            {
				NodeTag sourceData =
					(NodeTag)sourceItem.Tag;
                if (!CanCopyTreeItemInto(sourceData, destinationItemData, state))
                {
                    return false;
                }
            }

            return true;
        }

		void MoveProfiles()
		{
			NodeTag destinationItemData = (NodeTag)profilesList.DndTarget.Tag;
			ClvListView.DndState state = profilesList.DndTristate;

			List<DropMove> moveActions
				= new List<DropMove>();
			foreach (ClvItem sourceItem in profilesList.SelectedItems)
			{
				DropMove pma = CreateMoveActionInto(
					(NodeTag)sourceItem.Tag, 
					destinationItemData, state);
				moveActions.Add(pma);
			}

			ApplyMoveActions(moveActions);
		}

		void CopyProfiles()
		{
			NodeTag destinationItemData = (NodeTag)profilesList.DndTarget.Tag;
			ClvListView.DndState state = profilesList.DndTristate;

			List<DropCopy> copyActions
				= new List<DropCopy>();

			foreach (ClvItem sourceItem in profilesList.SelectedItems)
			{
				DropCopy pma = CreateCopyActionInto(
					(NodeTag)sourceItem.Tag,
					destinationItemData, state);
				// Inserting at the front reverses the selection order. All copies share one fixed
				// TargetIndex, and each insert at that index pushes the previous one down, so the
				// result keeps the selection order. Example: A and B at index 2 are applied as B,
				// then A, giving A, B.
				copyActions.Insert(0, pma);
			}

			ApplyCopyActions(copyActions);
		}

		bool IsItemAProfileListItemAndNotASeparator(ClvItem item)
		{
			NodeTag data = (NodeTag)item.Tag;
			if (data.IsReadOnly)
				return false;

			if (data.Kind != NodeKind.GroupProfile
				&& data.Kind != NodeKind.CaseProfile)
				return false;

			return true;
		}

		bool IsItemAProfileListItem(ClvItem item)
		{
			NodeTag data = (NodeTag)item.Tag;
			if (data.Kind != NodeKind.GroupProfile
				&& data.Kind != NodeKind.CaseProfile)
				return false;

			return true;
		}

		bool CanDropTreeItemInto(NodeTag source, NodeTag destination,
			ClvListView.DndState state)
		{
			DropMove action = CreateMoveActionInto(source,
				destination, state);
			if (action == null)
				return false;

			return true;
		}

		bool CanCopyTreeItemInto(NodeTag source, NodeTag destination,
			ClvListView.DndState state)
		{
			DropCopy action = CreateCopyActionInto(source,
				destination, state);
			if (action == null)
				return false;

			return true;
		}

		DropMove CreateMoveActionInto(NodeTag source, NodeTag destination,
			ClvListView.DndState state)
		{
			DropMove pma = new DropMove();

			// Profile rows always have a parent row, either the case file or a group, so
			// ParentItem is not null here.
			pma.OriginalIndex = source.Item.ParentItem.Items.IndexOf(source.Item);
			pma.TargetIndex = -1;
			pma.SameParent = false;
			pma.SourceNode = source;
			pma.TargetNode = destination;

			return CreateMoveActionInto(ref pma, state);
		}

		DropCopy CreateCopyActionInto(NodeTag source,
			NodeTag destination, ClvListView.DndState state)
		{
			DropCopy pca = new DropCopy();

			pca.OriginalIndex = source.Item.ParentItem.Items.IndexOf(source.Item);
			pca.TargetIndex = -1;
			pca.SourceNode = source;
			pca.TargetNode = destination;

			return CreateCopyActionInto(pca, state);
		}

        static DropMove CreateMoveActionInto(ref DropMove action,
            ClvListView.DndState state)
        {
		    bool ok = false;
            if (action.TargetNode.Kind == NodeKind.CaseFile &&
		        state == ClvListView.DndState.InsertAsChild)
		    {
                ok = true;
		    }
            else if (action.TargetNode.Kind == NodeKind.CaseProfile &&
                state == ClvListView.DndState.InsertAbove)
		    {
                ok = true;
                action.SameParent =
                    action.SourceNode.Item.ParentItem == action.TargetNode.Item.ParentItem;
                action.TargetIndex = action.TargetNode.Item.ParentItem.Items.IndexOf(action.TargetNode.Item);
                action.TargetNode = (NodeTag)action.TargetNode.Item.ParentItem.Tag;
			}
            else if (action.TargetNode.Kind == NodeKind.CaseProfile &&
                state == ClvListView.DndState.InsertBelow)
			{
                ok = true;
                action.SameParent =
                    action.SourceNode.Item.ParentItem == action.TargetNode.Item.ParentItem;
                action.TargetIndex = action.TargetNode.Item.ParentItem.Items.IndexOf(action.TargetNode.Item) + 1;
                action.TargetNode = (NodeTag)action.TargetNode.Item.ParentItem.Tag;
            }
            else if (action.TargetNode.Kind == NodeKind.Group &&
                state == ClvListView.DndState.InsertAsChild)
            {
                ok = true;
            }
            else if (action.TargetNode.Kind == NodeKind.GroupProfile &&
		        state == ClvListView.DndState.InsertAbove)
			{
                ok = true;
                action.SameParent =
                    action.SourceNode.Item.ParentItem == action.TargetNode.Item.ParentItem;
                action.TargetIndex = action.TargetNode.Item.ParentItem.Items.IndexOf(action.TargetNode.Item);
                action.TargetNode = (NodeTag)action.TargetNode.Item.ParentItem.Tag;
            }
            else if (action.TargetNode.Kind == NodeKind.GroupProfile &&
                state == ClvListView.DndState.InsertBelow)
            {
                ok = true;
                action.SameParent =
                    action.SourceNode.Item.ParentItem == action.TargetNode.Item.ParentItem;
                action.TargetIndex = action.TargetNode.Item.ParentItem.Items.IndexOf(action.TargetNode.Item) + 1;
                action.TargetNode = (NodeTag)action.TargetNode.Item.ParentItem.Tag;
            }

            // These two checks reject drops that would leave the order unchanged: dropping above
            // itself or above the next item (TargetIndex == OriginalIndex), and dropping below
            // itself (TargetIndex == OriginalIndex + 1). Example: a profile at 2 dropped above
            // slot 2 or below slot 2 (TargetIndex 3) is refused.
            if (action.SameParent && action.OriginalIndex == action.TargetIndex)
                ok = false;
            if (action.SameParent && action.OriginalIndex == action.TargetIndex - 1)
                ok = false;

            // This runs after an above or below drop has replaced TargetNode with the parent, so
            // the read-only test applies to the container that will own the profile, not to the
            // sibling under the cursor.
            if (action.TargetNode.IsReadOnly)
				ok = false;

            if (!ok)
                return null;

            return action;
        }

        static DropCopy CreateCopyActionInto(DropCopy action,
            ClvListView.DndState state)
        {
            bool ok = false;
            if (action.TargetNode.Kind == NodeKind.CaseFile &&
		        state == ClvListView.DndState.InsertAsChild)
		    {
                ok = true;
		    }
            else if (action.TargetNode.Kind == NodeKind.CaseProfile &&
                state == ClvListView.DndState.InsertAbove)
			{
                ok = true;
                action.TargetIndex = action.TargetNode.Item.ParentItem.Items.IndexOf(action.TargetNode.Item);
                action.TargetNode = (NodeTag)action.TargetNode.Item.ParentItem.Tag;
			}
            else if (action.TargetNode.Kind == NodeKind.CaseProfile &&
				state == ClvListView.DndState.InsertBelow)
            {
                ok = true;
                action.TargetIndex = action.TargetNode.Item.ParentItem.Items.IndexOf(action.TargetNode.Item) + 1;
                action.TargetNode = (NodeTag)action.TargetNode.Item.ParentItem.Tag;
			}
            else if (action.TargetNode.Kind == NodeKind.Group &&
                state == ClvListView.DndState.InsertAsChild)
			{
                ok = true;
            }
            else if (action.TargetNode.Kind == NodeKind.GroupProfile &&
                state == ClvListView.DndState.InsertAbove)
            {
                ok = true;
                action.TargetIndex = action.TargetNode.Item.ParentItem.Items.IndexOf(action.TargetNode.Item);
                action.TargetNode = (NodeTag)action.TargetNode.Item.ParentItem.Tag;
			}
            else if (action.TargetNode.Kind == NodeKind.GroupProfile &&
                state == ClvListView.DndState.InsertBelow)
            {
                ok = true;
                action.TargetIndex = action.TargetNode.Item.ParentItem.Items.IndexOf(action.TargetNode.Item) + 1;
                action.TargetNode = (NodeTag)action.TargetNode.Item.ParentItem.Tag;
            }
            if (action.TargetNode.IsReadOnly)
				ok = false;

            if (!ok)
                return null;

            return action;
        }

		void ApplyMoveActions(List<DropMove> moveActions)
		{
			foreach (DropMove action in moveActions)
				ApplyMoveAction(action);
		}

		void ApplyMoveAction(DropMove action)
		{
			int insertIndex = action.TargetIndex;
			// Earlier moves in the same batch can shift this item, so its index is read again here
			// instead of using the one captured while dragging.
			action.OriginalIndex = action.SourceNode.Item.ParentItem.Items.IndexOf(action.SourceNode.Item);
			// TargetNode is already the parent container at this point. When the item moves within
			// its own parent and lands after its old slot, taking it out first shifts later slots
			// down by one. Example: original 1, target 4 gives an insert at 3.
			if (action.SourceNode.Item.ParentItem == action.TargetNode.Item)
			{
				if (action.TargetIndex > action.OriginalIndex)
					insertIndex--;
			}

			if (action.SourceNode.Kind == NodeKind.CaseProfile)
			{
				DiagramDisplayOptionsProfile profile = action.SourceNode.Profile;
				BowTieCaseFile sourceCaseFile = ((NodeTag)action.SourceNode.Item.ParentItem.Tag).CaseFile;

				if (action.TargetNode.Kind == NodeKind.CaseFile)
				{
					BowTieCaseFile targetCaseFile = action.TargetNode.CaseFile;
					sourceCaseFile.DisplayOptionsProfiles.Remove(profile);
					if (insertIndex >= 0)
						targetCaseFile.DisplayOptionsProfiles.Insert(insertIndex, profile);
					else
						targetCaseFile.DisplayOptionsProfiles.Add(profile);

					// Command
					DeleteDisplayOptionsProfileCommand deleteCommand =
						new DeleteDisplayOptionsProfileCommand(sourceCaseFile, profile, action.OriginalIndex);
					AddDisplayOptionsProfileCommand addCommand =
						new AddDisplayOptionsProfileCommand(targetCaseFile, profile, insertIndex);
					CommandManager.Inst.AddCommand(deleteCommand);
					CommandManager.Inst.AddCommand(addCommand);
				}
				else if (action.TargetNode.Kind == NodeKind.Group)
				{
					BowTieGroup targetGroup = action.TargetNode.Group;
					sourceCaseFile.DisplayOptionsProfiles.Remove(profile);
					if (insertIndex >= 0)
						targetGroup.DisplayOptionsProfiles.Insert(insertIndex, profile);
					else
						targetGroup.DisplayOptionsProfiles.Add(profile);

					// Command
					DeleteDisplayOptionsProfileCommand deleteCommand =
						new DeleteDisplayOptionsProfileCommand(sourceCaseFile, profile, action.OriginalIndex);
					AddDisplayOptionsProfileCommand addCommand =
						new AddDisplayOptionsProfileCommand(targetGroup, profile, insertIndex);
					CommandManager.Inst.AddCommand(deleteCommand);
					CommandManager.Inst.AddCommand(addCommand);
				}
				else
				{
					throw new ApplicationException(BowTieResources.UnknownCase);
				}
			}
			else if (action.SourceNode.Kind == NodeKind.GroupProfile)
			{
				DiagramDisplayOptionsProfile profile = action.SourceNode.Profile;
				BowTieGroup sourceGroup = ((NodeTag)action.SourceNode.Item.ParentItem.Tag).Group;

				if (action.TargetNode.Kind == NodeKind.CaseFile)
				{
					BowTieCaseFile targetCaseFile = action.TargetNode.CaseFile;
					sourceGroup.DisplayOptionsProfiles.Remove(profile);
					if (insertIndex >= 0)
						targetCaseFile.DisplayOptionsProfiles.Insert(insertIndex, profile);
					else
						targetCaseFile.DisplayOptionsProfiles.Add(profile);

					// Command
					DeleteDisplayOptionsProfileCommand deleteCommand =
						new DeleteDisplayOptionsProfileCommand(sourceGroup, profile, action.OriginalIndex);
					AddDisplayOptionsProfileCommand addCommand =
						new AddDisplayOptionsProfileCommand(targetCaseFile, profile, insertIndex);
					CommandManager.Inst.AddCommand(deleteCommand);
					CommandManager.Inst.AddCommand(addCommand);
				}
				else if (action.TargetNode.Kind == NodeKind.Group)
				{
					BowTieGroup targetGroup = action.TargetNode.Group;
					sourceGroup.DisplayOptionsProfiles.Remove(profile);
					if (insertIndex >= 0)
						targetGroup.DisplayOptionsProfiles.Insert(insertIndex, profile);
					else
						targetGroup.DisplayOptionsProfiles.Add(profile);

					// Command
					DeleteDisplayOptionsProfileCommand deleteCommand =
						new DeleteDisplayOptionsProfileCommand(sourceGroup, profile, action.OriginalIndex);
					AddDisplayOptionsProfileCommand addCommand =
						new AddDisplayOptionsProfileCommand(targetGroup, profile, insertIndex);
					CommandManager.Inst.AddCommand(deleteCommand);
					CommandManager.Inst.AddCommand(addCommand);
				}
				else
				{
					throw new ApplicationException(BowTieResources.UnknownCase);
				}
			}

			// The list tree is kept in step with the data collections. The insert uses the
			// adjusted insertIndex, so the row lands at the same position as the profile.
			action.SourceNode.Item.ParentItem.Items.Remove(action.SourceNode.Item);
			if (action.TargetIndex >= 0)
				action.TargetNode.Item.Items.Insert(insertIndex, action.SourceNode.Item);
			else
				action.TargetNode.Item.Items.Add(action.SourceNode.Item);

			// The node kind has to follow the new owner, because the Can* checks and later moves
			// branch on CaseProfile or GroupProfile.
			if (action.TargetNode.Kind == NodeKind.Group)
				action.SourceNode.Kind = NodeKind.GroupProfile;
			else if (action.TargetNode.Kind == NodeKind.CaseFile)
				action.SourceNode.Kind = NodeKind.CaseProfile;
			else
				throw new ApplicationException(BowTieResources.UnknownCase);
		}

		void ApplyCopyActions(List<DropCopy> copyActions)
		{
			foreach (DropCopy action in copyActions)
				ApplyCopyAction(action);
		}

		void ApplyCopyAction(DropCopy action)
		{
			DiagramDisplayOptionsProfile existingProfile = ((NodeTag)action.SourceNode.Item.Tag).Profile;
			// The copy is a clone, so later edits to either profile don't affect the other. The
			// new row is never marked read-only because the drop target was checked to be
			// writable.
			DiagramDisplayOptionsProfile newProfile = (DiagramDisplayOptionsProfile)existingProfile.Clone();

			NodeKind newKind;
			if (action.TargetNode.Kind == NodeKind.Group)
			{
				newKind = NodeKind.GroupProfile;
				BowTieGroup targetGroup = action.TargetNode.Group;
				if (action.TargetIndex >= 0)
					targetGroup.DisplayOptionsProfiles.Insert(action.TargetIndex, newProfile);
				else
					targetGroup.DisplayOptionsProfiles.Add(newProfile);

				AddDisplayOptionsProfileCommand command =
					new AddDisplayOptionsProfileCommand(targetGroup, newProfile, action.TargetIndex);
				CommandManager.Inst.AddCommand(command);
			}
			else if (action.TargetNode.Kind == NodeKind.CaseFile)
			{
				newKind = NodeKind.CaseProfile;
				BowTieCaseFile targetCaseFile = action.TargetNode.CaseFile;
				if (action.TargetIndex >= 0)
					targetCaseFile.DisplayOptionsProfiles.Insert(action.TargetIndex, newProfile);
				else
					targetCaseFile.DisplayOptionsProfiles.Add(newProfile);

				AddDisplayOptionsProfileCommand command =
					new AddDisplayOptionsProfileCommand(targetCaseFile, newProfile, action.TargetIndex);
				CommandManager.Inst.AddCommand(command);
			}
			else
			{
				throw new ApplicationException(BowTieResources.UnknownCase);
			}

			if (action.TargetIndex >= 0)
				AddProfileItemInSortedOrder(action.TargetNode.Item, action.TargetIndex, newKind, newProfile, false);
			else
				AddProfileItem(action.TargetNode.Item, newKind, newProfile, false);
		}
		#endregion

		#region Menu
		private void profilesList_SelectedItemsChanged(object sender, EventArgs e)
		{
			// Menu availability is recomputed on every selection change.
			toolStripMenuItemAdd.Enabled = CanAddProfile();
			toolStripMenuItemDelete.Enabled = CanDeleteProfiles();
			toolStripMenuItemRename.Enabled = CanEditProfile();
			toolStripMenuItemEdit.Enabled = CanEditProfile();
			toolStripMenuItemLoadByDefault.Enabled = CanToggleLoadByDefault();
			toolStripMenuItemOptionsIntoProfile.Enabled = CanEditProfile();
		}

		private void profilesList_PopItemContextMenu(object sender, ClvEventArgs e)
		{
			profileContextMenuStrip.Show(this, PointToClient(MousePosition));
		}

		bool CanAddProfile()
		{
			if (profilesList.SelectedItems.Count != 1)
				return false;

			NodeTag info = (NodeTag)selectedProfileListItem.Tag;
			if (info.IsReadOnly)
				return false;

			if (info.Kind != NodeKind.CaseFile
				&& info.Kind != NodeKind.Group)
				return false;

			return true;
		}

		bool CanDeleteProfiles()
		{
			if (profilesList.SelectedItems.Count == 0)
				return false;

			foreach (ClvItem item in profilesList.SelectedItems)
			{
				NodeTag data = (NodeTag)item.Tag;
				if (data.IsReadOnly)
					return false;

				if (data.Kind != NodeKind.CaseProfile
					&& data.Kind != NodeKind.GroupProfile)
					return false;
			}

			return true;
		}

		bool CanEditProfile()
		{
			if (profilesList.SelectedItems.Count != 1)
				return false;

			NodeTag info = (NodeTag)selectedProfileListItem.Tag;
			if (info.IsReadOnly)
				return false;

			if (info.Kind != NodeKind.CaseProfile
				&& info.Kind != NodeKind.GroupProfile)
				return false;

			return true;
		}

		bool CanToggleLoadByDefault()
		{
			if (profilesList.SelectedItems.Count != 1)
				return false;

			NodeTag info = (NodeTag)selectedProfileListItem.Tag;
			if (info.Kind != NodeKind.CaseProfile
				&& info.Kind != NodeKind.GroupProfile)
				return false;
			if (info.IsReadOnly)
				return false;

			return true;
		}

		private void toolStripMenuItemAdd_Click(object sender, EventArgs e)
		{
			// The menu's Enabled state is checked again here because shortcut keys reach these
			// handlers through PerformClick as well.
			if (!CanAddProfile()) return;
			AddProfileAction();
		}

		private void toolStripMenuItemDelete_Click(object sender, EventArgs e)
		{
			if (!CanDeleteProfiles()) return;
			DeleteProfileAction();
		}

		private void toolStripMenuItemRename_Click(object sender, EventArgs e)
		{
			if (!CanEditProfile()) return;
			RenameProfileAction();
		}

		private void toolStripMenuItemEdit_Click(object sender, EventArgs e)
		{
			if (!CanEditProfile()) return;
			EditProfileAction();
		}

		private void toolStripMenuItemLoadByDefault_Click(object sender, EventArgs e)
		{
			if (!CanToggleLoadByDefault()) return;
			LoadByDefaultAction();
		}

		private void toolStripMenuItemOptionsIntoProfile_Click(object sender, EventArgs e)
		{
			if (!CanEditProfile()) return;
			OptionsIntoProfileAction();
		}

		private void DisplayOptionsForm_KeyDown(object sender, KeyEventArgs e)
		{
			foreach (object item in profileContextMenuStrip.Items)
			{
				ToolStripMenuItem menuItem = item as ToolStripMenuItem;
				if (menuItem != null)
					ProcessShortcut(menuItem, e);
			}
		}

		/// <summary>
		/// The full KeyData, including modifiers, must equal ShortcutKeys. Sub-menus are searched
		/// recursively.
		/// </summary>
		private void ProcessShortcut(ToolStripMenuItem menuItem, KeyEventArgs e)
		{
			if (menuItem.ShortcutKeys == e.KeyData)
				menuItem.PerformClick();

			foreach (ToolStripMenuItem subItem in menuItem.DropDownItems)
				ProcessShortcut(subItem, e);
		}
		#endregion

		#region Menu actions
		void AddProfileAction()
        {
            using (TextInputDialog dialog = new TextInputDialog(BowTieResources.NewProfileName, true))
            {
                DialogResult result = dialog.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    DiagramDisplayOptionsProfile newProfile = new DiagramDisplayOptionsProfile(bowtieCaseFile);

					newProfile.Name = dialog.InputText;

					// selectedCaseFile and selectedGroup are null unless the selected node's tag
					// was built with that object. CanAddProfile allows only case file and group
					// nodes, so one branch always applies.
					if (this.selectedCaseFile != null)
					{
                        AddDisplayOptionsProfileCommand command = 
                            new AddDisplayOptionsProfileCommand(selectedCaseFile, newProfile, -1);
						this.selectedCaseFile.DisplayOptionsProfiles.Add(newProfile);
						// The new profile is appended both to the data collection and as the last
						// child row, so the two stay aligned.
						AddProfileItem(profilesList.SelectedItems[0], NodeKind.CaseProfile, 
							newProfile, false);
						CommandManager.Inst.AddCommand(command);
					}
					else if (this.selectedGroup != null)
					{
                        AddDisplayOptionsProfileCommand command = 
                            new AddDisplayOptionsProfileCommand(selectedGroup, newProfile, -1);
						this.selectedGroup.DisplayOptionsProfiles.Add(newProfile);
						AddProfileItem(profilesList.SelectedItems[0], NodeKind.GroupProfile, 
							newProfile, false);
						CommandManager.Inst.AddCommand(command);
					}
					else
					{
						throw new ApplicationException(BowTieResources.UnknownCase);
					}
				}
			}
		}

		void EditProfileAction()
		{
			DiagramDisplayOptionsProfile existingProfile = selectedProfile;

			DisplayOptionsDialog form = new DisplayOptionsDialog(bowtieCaseFile, existingProfile);
			try
			{
				form.ShowDialog();
			}
			finally
			{
				// The dialog is disposed even if ShowDialog throws.
				if (form != null) ((IDisposable)form).Dispose();
			}
		}

		void RenameProfileAction()
		{
			DiagramDisplayOptionsProfile existingProfile = selectedProfile;
			// The name is edited on a clone so that a cancel or an unchanged name leaves the
			// profile untouched and records nothing.
			DiagramDisplayOptionsProfile newProfile = (DiagramDisplayOptionsProfile)existingProfile.Clone();

			using (TextInputDialog dialog = new TextInputDialog(newProfile.Name, true))
			{
				DialogResult result = dialog.ShowDialog(this);
				if (result == DialogResult.OK)
				{
					newProfile.Name = dialog.InputText;
					if (existingProfile.IsEquivalent(newProfile))
						return;

					// The backup is taken before CopyValuesFrom overwrites the profile, and the
					// command keeps the before and after states.
					DiagramDisplayOptionsProfile profileBackup
						= (DiagramDisplayOptionsProfile)existingProfile.Clone();
					existingProfile.CopyValuesFrom(newProfile);
					selectedProfileListItem.Text = existingProfile.Name;

					// Command
					CommandManager.Inst.AddCommand(
						new DisplayOptionsProfileChangedCommand(profileBackup, existingProfile));
				}
			}
		}

		void LoadByDefaultAction()
		{
			DiagramDisplayOptionsProfile existingProfile = selectedProfile;

            DiagramDisplayOptionsProfile profileBackup
                = (DiagramDisplayOptionsProfile)existingProfile.Clone();

            // Only this profile's flag is toggled. This method leaves the flag on every other
            // profile as it is.
            existingProfile.LoadAsFileDefault = !existingProfile.LoadAsFileDefault;

		    string defaultMark = "";
		    if (existingProfile.LoadAsFileDefault)
				defaultMark = BowTieResources.Checked;
            // Sub-item 1 is the second column, the default mark set up in CreateProfileListItem.
            profilesList.SelectedItems[0].SubItems[1].Text = defaultMark;

            // Command
            CommandManager.Inst.AddCommand(
                new DisplayOptionsProfileChangedCommand(profileBackup, existingProfile));
		}

		void OptionsIntoProfileAction()
		{
			DiagramDisplayOptionsProfile existingProfile = selectedProfile;

            DiagramDisplayOptionsProfile profileBackup
			    = (DiagramDisplayOptionsProfile)existingProfile.Clone();

			existingProfile.DisplayOptions.CopyValuesFrom(
				this.bowtieCaseFile.DisplayOptions);

            // Clearing first means that when no advanced filter is active, the profile ends with
            // no advanced settings rather than keeping its old ones.
            existingProfile.AdvFilterSettings.Clear();
            if (FilterRegistry.Instance.CurrentFilter.Has<AdvancedDiagramFilter>())
            existingProfile.AdvFilterSettings.CopyValuesFrom(
                FilterRegistry.Instance.AdvancedFilter.GetSettingsCopy());

            // Command
            if (!profileBackup.IsEquivalent(existingProfile))
            CommandManager.Inst.AddCommand(
                new DisplayOptionsProfileChangedCommand(profileBackup, existingProfile));
		}

        void DeleteProfileAction()
		{
            // Each pass deletes SelectedItems[0] through the selection properties. The loop only
            // ends because removing the list item also takes it out of the selection.
            while (profilesList.SelectedItems.Count > 0)
            {
            DiagramDisplayOptionsProfile profile = selectedProfile;
                if (this.selectedParentCaseFile != null)
                {
                    // Delete regular profile from document
                    DeleteDisplayOptionsProfileCommand command
                        = new DeleteDisplayOptionsProfileCommand(
                            this.selectedParentCaseFile, profile,
                            this.selectedParentCaseFile.DisplayOptionsProfiles.IndexOf
						 (profile));
				    this.selectedParentCaseFile.DisplayOptionsProfiles.Remove(profile);
				    selectedProfileListItemParent.Items.Remove(selectedProfileListItem);
                    CommandManager.Inst.AddCommand(command);
                }
                else if (this.selectedParentGroup != null)
                {
                    // Delete regular profile from BowTie group
                    DeleteDisplayOptionsProfileCommand command
                        = new DeleteDisplayOptionsProfileCommand(
                            this.selectedParentGroup, profile,
                            this.selectedParentGroup.DisplayOptionsProfiles.IndexOf
						 (profile));
				    this.selectedParentGroup.DisplayOptionsProfiles.Remove(profile);
				    selectedProfileListItemParent.Items.Remove(selectedProfileListItem);
                    CommandManager.Inst.AddCommand(command);
                }
				else
				{
					throw new ApplicationException(BowTieResources.UnknownCase);
				}
			}
		}
		#endregion

		#region Form events
		private void profilesList_DoubleClick(object sender, EventArgs e)
		{
		    if (!CanEditProfile()) return;
		    EditProfileAction();
		}

		private void profilesList_Click(object sender, EventArgs e)
		{
		}

		private void okCancelButton1_Click(object sender, EventArgs e)
		{
			this.DialogResult = DialogResult.OK;
			this.Close();
		}

		protected override void OnLoad(EventArgs e)
		{
			// base.OnLoad raises Load, so the list is built before the saved window settings are
			// applied.
			base.OnLoad(e);

			// The settings key matches the form Name set in the designer, and loading and saving
			// must use the same key.
			Config.Inst.LoadSettings(this, "ModifyDiagramDisplayOptionsProfilesForm");
		}

		protected override void OnClosed(EventArgs e)
		{
			base.OnClosed(e);

			Config.Inst.SaveSettings(this, "ModifyDiagramDisplayOptionsProfilesForm");
		}
		#endregion

		#region Selection

		/// <summary>
		/// These selection properties index SelectedItems[0] and throw when nothing is selected.
		/// Callers first check SelectedItems.Count through the Can* methods.
		/// </summary>
		private BowTieCaseFile selectedCaseFile
		{
			get
			{
				BowTieCaseFile btcf = ((NodeTag)this.selectedProfileListItem.Tag).CaseFile;
				return btcf;
			}
		}

		private BowTieGroup selectedGroup
		{
			get
			{
				BowTieGroup bg = ((NodeTag)this.selectedProfileListItem.Tag).Group;
				return bg;
			}
		}

		private DiagramDisplayOptionsProfile selectedProfile
		{
			get
			{
				DiagramDisplayOptionsProfile profile = ((NodeTag)this.selectedProfileListItem.Tag).Profile;
				return profile;
			}
		}

		private BowTieCaseFile selectedParentCaseFile
		{
			get
			{
				BowTieCaseFile btcf = ((NodeTag)this.selectedProfileListItemParent.Tag).CaseFile;
				return btcf;
			}
		}

		private BowTieGroup selectedParentGroup
		{
			get
			{
				BowTieGroup bg = ((NodeTag)this.selectedProfileListItemParent.Tag).Group;
				return bg;
			}
		}

		/// <summary>
		/// With multi-select on, this is only the first selected item. Single-item actions are
		/// limited to a selection of exactly one.
		/// </summary>
		private ClvItem selectedProfileListItem
		{
			get
			{
				return this.profilesList.SelectedItems[0];
			}
		}

		private ClvItem selectedProfileListItemParent
		{
			get
			{
				return this.profilesList.SelectedItems[0].ParentItem;
			}
		}

		#endregion

		/// <summary>
		/// Per-row data. Depending on the constructor, only one of CaseFile, Group or Profile is
		/// set. A group container row carries none of them.
		/// </summary>
		private sealed class NodeTag
		{
			public bool IsReadOnly;
			public NodeKind Kind;
			public ClvItem Item;
			public BowTieCaseFile CaseFile = null;
			public BowTieGroup Group = null;
			public DiagramDisplayOptionsProfile Profile = null;

			public NodeTag(ClvItem item, NodeKind kind, bool readOnly)
			{
				this.Item = item;
				this.Kind = kind;
				this.IsReadOnly = readOnly;
			}

			public NodeTag(ClvItem item, BowTieCaseFile bowtieCaseFile, NodeKind kind, bool readOnly)
			{
				this.Item = item;
				this.Kind = kind;
				this.CaseFile = bowtieCaseFile;
				this.IsReadOnly = readOnly;
			}

			public NodeTag(ClvItem item, BowTieGroup bowTieGroup, NodeKind kind, bool readOnly)
			{
				this.Item = item;
				this.Kind = kind;
				this.Group = bowTieGroup;
				this.IsReadOnly = readOnly;
			}

			public NodeTag(ClvItem item, DiagramDisplayOptionsProfile profile, NodeKind kind, bool readOnly)
			{
				this.Item = item;
				this.Kind = kind;
				this.Profile = profile;
				this.IsReadOnly = readOnly;
			}
		}

		/// <summary>
		/// SameParent is set only for drops above or below a sibling, and it stays false for drops
		/// onto a container.
		/// </summary>
		private sealed class DropMove
		{
			public NodeTag SourceNode;
			public NodeTag TargetNode;

		    public int OriginalIndex;
			public int TargetIndex;
			public bool SameParent;
		}

		private sealed class DropCopy
		{
			public NodeTag SourceNode;
			public NodeTag TargetNode;

		    public int OriginalIndex;
			public int TargetIndex;
		}

		private enum NodeKind
		{
			CaseFile = 0,
			CaseProfile = 1,
			GroupContainer = 2,
			Group = 3,
			GroupProfile = 4,
		}

		private enum DragMode
		{
			None = 0,
			Move = 1,
			Copy = 2
		}
	}
}
