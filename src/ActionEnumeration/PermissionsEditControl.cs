/*
 * A WinForms control that lists every user or every group as a row, with Read and Write checkbox
 * columns for one item, and lets the user toggle those flags by clicking. LoadPermissions must run
 * first: it stores the item key, builds one PermissionRow per user or group from the server
 * exchange, seeds each row from the matching stored permission, and then rebuilds the list view. A
 * click on a checkbox cell flips the flag on that row's DbPermission, repaints, and raises
 * PermissionsChanged. GetChangedPermissions then returns the permissions whose flags differ from
 * the loaded values. The checkbox cells are painted from two cached images, which SetFormSize
 * re-creates whenever the DPI changes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed class PermissionsEditControl : UserControl
    {
        private ClvListView lvwPermissions;
        private ClvColumnHeader clmTarget;
        private ClvColumnHeader clmRead;
        private ClvColumnHeader clmWrite;
        private Panel pnlPermissions;
        /// <summary>
        /// Cached checkbox bitmaps drawn by both paint handlers; SetFormSize disposes and replaces
        /// them, so they exist once the constructor has finished.
        /// </summary>
        private Image _CheckBoxCheckedImage = null;
        private Image _CheckBoxUnCheckedImage = null;
        private BowTieDb.DbPermission.OwnerTypes _OwnerTypes = BowTieDb.DbPermission.OwnerTypes.Group;
        private BowTieDb.DbPermission.ItemTypes _ItemType = BowTieDb.DbPermission.ItemTypes.BowTieGroup;
        private Guid _ItemId = Guid.Empty;
        /// <summary>
        /// Holds one row per user or group in the order the server returned them; list view items
        /// point back at these through Tag, and GetChangedPermissions reads them.
        /// </summary>
        private readonly List<PermissionRow> _PermissionContainers = new List<PermissionRow>();
        /// <summary>
        /// While false, lvwPermissions_Click ignores clicks; the flag is cleared only around list
        /// view rebuilds and clears.
        /// </summary>
        private bool _InShowPermissions = true;
        private IContainer components = null;


        /// <summary>
        /// Creates the child controls first, because SetFormSize writes to lvwPermissions columns;
        /// the current device DPI is passed as both old and new.
        /// </summary>
        public PermissionsEditControl()
        {
            this.InitializeComponent();

            this.SetFormSize(this.GetDeviceDpi(), this.GetDeviceDpi());
        }


        /// <summary>
        /// WinForms calls this when the DPI changes, so the checkbox images and column widths are
        /// rebuilt for the new scale.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            this.SetFormSize(deviceDpiOld, deviceDpiNew);
        }


        /// <summary>
        /// Reading this.Handle creates the control's window handle if it does not exist yet; the
        /// images are always 16 pixels, and the column widths are converted from 96-DPI design
        /// values by DpiTools.
        /// </summary>
        private void SetFormSize(int oldDpi, int newDpi)
        {
            _CheckBoxCheckedImage?.Dispose();
            _CheckBoxCheckedImage = CheckBoxRendererExtensions.CreateImage(CheckBoxState.CheckedNormal, 16, this.Handle);

            _CheckBoxUnCheckedImage?.Dispose();
            _CheckBoxUnCheckedImage = CheckBoxRendererExtensions.CreateImage(CheckBoxState.UncheckedNormal, 16, this.Handle);

            // Columns are addressed by position: 0 is the user or group, 1 is Read and 2 is Write,
            // matching the subitem index the click handler switches on.
            this.lvwPermissions.Columns[0].Width = DpiTools.From96Dpi(this, 225);
            this.lvwPermissions.Columns[1].Width = DpiTools.From96Dpi(this, 75);
            this.lvwPermissions.Columns[2].Width = DpiTools.From96Dpi(this, 75);
        }




        /// <summary>
        /// Replaces any earlier content: the item key is stored, the rows are rebuilt from the
        /// server's full user or group list, and stored values are matched by owner name.
        /// </summary>
        public void LoadPermissions(
            List<BowTieDb.DbPermission> Permissions, BowTieDb.DbPermission.OwnerTypes OwnerTypes,
            BowTieDb.DbPermission.ItemTypes itemType, Guid itemId)
        {
            this._OwnerTypes = OwnerTypes;
            this._ItemType = itemType;
            this._ItemId = itemId;

            // Keeps only stored entries for this exact item, item type and owner type, so the
            // caller may pass a wider list.
            List<BowTieDb.DbPermission> Permissions2 = Permissions.Where(x =>
                    x.OwnerType == OwnerTypes &&
                    x.ItemId == itemId &&
                    x.ItemType == itemType).ToList();

            if (this._OwnerTypes == BowTieDb.DbPermission.OwnerTypes.Group)
                this.lvwPermissions.Columns[0].Text = StringResources3.EditPermissionsControl_Group;
            else
                this.lvwPermissions.Columns[0].Text = StringResources3.EditPermissionsControl_User;

            this.lvwPermissions.Columns[1].Text = StringResources3.EditPermissionsControl_Read;
            this.lvwPermissions.Columns[2].Text = StringResources3.EditPermissionsControl_Write;


            // Rows from a previous load are dropped here, so unreported toggles are lost.
            this._PermissionContainers.Clear();

            if (OwnerTypes == BowTieDb.DbPermission.OwnerTypes.User)
            {
                // Every user gets a row even without a stored permission; such a row starts with
                // Read, Write and both originals false, so it counts as changed only after a
                // toggle.
                BowTieDb.UserInfo[] users = BowTieServerCaseFileExchange.Inst.GetAllUsers(this, true);
                for (int user_index = 0; user_index < users.Length; user_index++)
                {
                    BowTieDb.UserInfo user = users[user_index];

                    PermissionRow permissionContainer = new PermissionRow();

                    this._PermissionContainers.Add(permissionContainer);
                    permissionContainer.UserInfo = user;


                    permissionContainer.Permission = new BowTieDb.DbPermission
                    {
                        ItemId = itemId,
                        ItemType = itemType,
                        OwnerType = OwnerTypes,
                        Owner = user.Name,
                        Read = false,
                        Write = false
                    };


                    // If several stored entries share an owner name, only the first is used;
                    // originals and current flags get the same values, so HasChanges starts false.
                    BowTieDb.DbPermission ispermission = Permissions2.FirstOrDefault(x => x.Owner == user.Name);
                    if (ispermission != null)
                    {
                        permissionContainer.ReadOrginalValue = ispermission.Read;
                        permissionContainer.WriteOrginalValue = ispermission.Write;
                        permissionContainer.Permission.Read = ispermission.Read;
                        permissionContainer.Permission.Write = ispermission.Write;
                    }
                }
            }
            else if (OwnerTypes == BowTieDb.DbPermission.OwnerTypes.Group)
            {
                // Mirrors the user branch for groups, using the group Name as the owner key.
                BowTieDb.GroupInfo[] groups = BowTieServerCaseFileExchange.Inst.GetAllGroups(this, true);
                for (int group_index = 0; group_index < groups.Length; group_index++)
                {
                    BowTieDb.GroupInfo group = groups[group_index];
                    PermissionRow permissionContainer = new PermissionRow();

                    this._PermissionContainers.Add(permissionContainer);
                    permissionContainer.GroupInfo = group;


                    permissionContainer.Permission = new BowTieDb.DbPermission
                    {
                        ItemId = itemId,
                        ItemType = itemType,
                        OwnerType = OwnerTypes,
                        Owner = group.Name,
                        Read = false,
                        Write = false
                    };


                    BowTieDb.DbPermission ispermission = Permissions2.FirstOrDefault(x => x.Owner == group.Name);
                    if (ispermission != null)
                    {
                        permissionContainer.ReadOrginalValue = ispermission.Read;
                        permissionContainer.WriteOrginalValue = ispermission.Write;
                        permissionContainer.Permission.Read = ispermission.Read;
                        permissionContainer.Permission.Write = ispermission.Write;
                    }
                }
            }



            // Clicks are ignored while the list is rebuilt; with no rows the list is only emptied.
            if (this._PermissionContainers.Count > 0)
            {
                this._InShowPermissions = false;
                this.ResetPermissionsListView();
                this._InShowPermissions = true;
            }
            else
            {
                // Have no permissions POSSIBLE on this item.
                // Clear the list view.
                this.ClearPermissionListView();
            }
        }


        /// <summary>
        /// Returns the live DbPermission objects held by the rows, so later clicks still change
        /// them; a flag toggled twice matches its original again and is not returned, and before
        /// any load the list is empty.
        /// </summary>
        public List<BowTieDb.DbPermission> GetChangedPermissions()
        {
            List<BowTieDb.DbPermission> permissions = new List<BowTieDb.DbPermission>();

            foreach (PermissionRow pc in this._PermissionContainers)
            {
                if (pc.HasChanges)
                {
                    permissions.Add(pc.Permission);
                }
            }

            return permissions;
        }





        /// <summary>
        /// Empties the list without touching _PermissionContainers, with clicks suppressed during
        /// the clear.
        /// </summary>
        private void ClearPermissionListView()
        {
            this._InShowPermissions = false;

            this.lvwPermissions.BeginUpdate();

            this.lvwPermissions.Items.Clear();

            this.lvwPermissions.EndUpdate();

            this._InShowPermissions = true;
        }


        /// <summary>
        /// The order of steps is: detach paint handlers from the old items, remember the selection,
        /// clear, add one item per row, sort, restore the selection, then attach handlers to the
        /// new items, all inside one BeginUpdate/EndUpdate pair.
        /// </summary>
        private void ResetPermissionsListView()
        {
            this.lvwPermissions.BeginUpdate();


            // remove the event handler for the images
            this.RemovePaintLocationEventFromSubItems(this.lvwPermissions.Items, 1, 0, CheckboxlvwSubItem_PaintLocation);
            this.RemovePaintLocationEventFromSubItems(this.lvwPermissions.Items, 2, 0, CheckboxWritelvwSubItem_PaintLocation);




            // remember the selected permission
            PermissionRow permissionContainerOrg = this.GetSelectedPermissionContainer();





            // clear the list view
            this.lvwPermissions.Items.Clear();



            // add the permissions
            foreach (PermissionRow permissionContainer in this._PermissionContainers)
            {
                // DisplayName gives a user's FullName or a group's Name, and this text is also the
                // sort key.
                ClvItem item = new ClvItem(permissionContainer.DisplayName);

                // Pads the item to the column count so that SubItems[1] and SubItems[2] exist for
                // the paint handlers and the click index.
                this.InitializeClvSubItemCollection(item, this.lvwPermissions.Columns.Count);


                item.Tag = permissionContainer;

                this.lvwPermissions.Items.Add(item);
            }

            // Sorts alphabetically by display text; two rows with the same text are ordered by
            // their hash codes.
            this.lvwPermissions.Items.Sort(new ClvItemTextComparer(), false);




            // Restore the selected permission.
            this.SetSelectedPermissionContainer(permissionContainerOrg);




            this.AddPaintLocationEventToSubItems(this.lvwPermissions.Items, 1, 0, CheckboxlvwSubItem_PaintLocation);
            this.AddPaintLocationEventToSubItems(this.lvwPermissions.Items, 2, 0, CheckboxWritelvwSubItem_PaintLocation);


            this.lvwPermissions.EndUpdate();
        }



        /// <summary>
        /// Returns the first selected item whose Tag is a PermissionRow, or null if none is
        /// selected.
        /// </summary>
        private PermissionRow GetSelectedPermissionContainer()
        {
            // Return the permission container, that are selected.
            if (this.lvwPermissions.SelectedItems.Count > 0)
            {
                foreach (ClvItem item in this.lvwPermissions.SelectedItems)
                {
                    PermissionRow permissionContainer = item.Tag as PermissionRow;

                    if (permissionContainer != null) return permissionContainer;
                }
            }

            return null;
        }


        /// <summary>
        /// The selection is cleared before the search, so passing null, or a row that is no longer
        /// listed, leaves nothing selected.
        /// </summary>
        private void SetSelectedPermissionContainer(PermissionRow findPermissionContainer)
        {
            this.lvwPermissions.SelectedItems.Clear();


            if (findPermissionContainer == null) return;


            foreach (ClvItem item in this.lvwPermissions.Items)
            {
                PermissionRow permissionContainer = item.Tag as PermissionRow;

                if (ReferenceEquals(findPermissionContainer, permissionContainer))
                {
                    item.Selected = true;

                    return;
                }
            }
        }





        /// <summary>
        /// Walks the item tree recursively into child items; with depth 0, every item whose Depth
        /// is at least 0 has the handler removed from the subitem at the given column index.
        /// </summary>
        private void RemovePaintLocationEventFromSubItems(ClvItemCollection items, int index, int depth, ClvSubItem.PaintLocationEventHandler checkboxlvwSubItemPaintLocation)
        {
            foreach (ClvItem item in items)
            {
                if (item.Depth >= depth)
                {
                    item.SubItems[index].PaintLocation -= checkboxlvwSubItemPaintLocation.Invoke;
                }

                this.RemovePaintLocationEventFromSubItems(item.Items, index, depth, checkboxlvwSubItemPaintLocation);
            }
        }

        /// <summary>
        /// Counterpart of RemovePaintLocationEventFromSubItems, with the same recursion and depth
        /// test, but it subscribes the handler.
        /// </summary>
        private void AddPaintLocationEventToSubItems(ClvItemCollection items, int index, int depth, ClvSubItem.PaintLocationEventHandler checkboxlvwSubItemPaintLocation)
        {
            foreach (ClvItem item in items)
            {
                if (item.Depth >= depth)
                {
                    item.SubItems[index].PaintLocation += checkboxlvwSubItemPaintLocation.Invoke;
                }

                this.AddPaintLocationEventToSubItems(item.Items, index, depth, checkboxlvwSubItemPaintLocation);
            }
        }




        // --------------------------------------------------
        // A custom comparer for the list view items
        private sealed class ClvItemTextComparer : System.Collections.Generic.IComparer<ClvItem>
        {
            // Sorts by text, equal texts by hash code.
            public int Compare(ClvItem itemX, ClvItem itemY)
            {
                // A null item makes the sort throw instead of placing nulls at one end.
                if (itemX == null || itemY == null)
                {
                    throw new ApplicationException("ClvItem != null");
                }

                // Uses string.CompareTo, which compares culture-sensitively; a null Text on itemX
                // would throw.
                int result = itemX.Text.CompareTo(itemY.Text);


                if (result == 0)
                    return itemX.GetHashCode().CompareTo(itemY.GetHashCode());
                else
                    return result;
            }
        }




        /// <summary>
        /// Does nothing for a null item or a count of zero or less; existing subitems are kept, and
        /// empty ones are appended until the count is reached.
        /// </summary>
        private void InitializeClvSubItemCollection(ClvItem item, int count)
        {
            if (item == null) return;
            if (count <= 0) return;


            // Add dummy subitems to this node
            while (item.SubItems.Count < count)
            {
                item.SubItems.Add(new ClvSubItem(""));
            }
        }



        // --------------------------------------------------



        private void lvwPermissions_Click(object sender, EventArgs e)
        {
            // Drops clicks that arrive while a rebuild or clear has the flag cleared.
            if (this._InShowPermissions == false) return;


            ClvSubItem clvSubItem = this.lvwPermissions.GetItemUnderMouse();

            if (clvSubItem != null)
            {
                ClvItem item = clvSubItem.Item;

                PermissionRow permissionContainer = item.Tag as PermissionRow;
                if (permissionContainer == null) return;


                // The position in SubItems is the logical column: 0 is the name, 1 is Read and 2
                // is Write.
                int index = item.SubItems.IndexOf(clvSubItem);
                switch (index)
                {
                    case 0: // Target (User or Group)
                        break;

                    case 1: // Read (Checkbox)
                        // Toggles the flag directly on the row's DbPermission; Invalidate repaints
                        // the list so the paint handler draws the new state. For example, if Read
                        // was loaded true, one click makes it false and HasChanges true, and a
                        // second click restores true and HasChanges false, yet the event is raised
                        // both times.
                        permissionContainer.Permission.Read = !permissionContainer.Permission.Read;
                        this.lvwPermissions.Invalidate();

                        this.AnnouncePermissionChanged();
                        break;

                    case 2: // Write (Checkbox)
                        permissionContainer.Permission.Write = !permissionContainer.Permission.Write;
                        this.lvwPermissions.Invalidate();

                        this.AnnouncePermissionChanged();
                        break;
                }
            }
        }



        #region PermissionsChanged

        /// <summary>
        /// Raised after each checkbox toggle with empty EventArgs; subscribers call
        /// GetChangedPermissions to see what differs.
        /// </summary>
        public event EventHandler PermissionsChanged;


        // The actual handler that will raise the event.
        private void AnnouncePermissionChanged()
        {
            PermissionsChanged?.Invoke(this, new EventArgs());
        }

        #endregion PermissionsChanged

        #region lvwPermissions Images

        // Paint the checkboxes, using only the Checked and Unchecked Images
        private void CheckboxlvwSubItem_PaintLocation(object sender, ClvSubItem.PaintLocationEventArgs e)
        {
            ClvSubItem clvSubItem = (ClvSubItem)sender;

            PermissionRow permissionContainer = clvSubItem.Item.Tag as PermissionRow;
            if (permissionContainer != null)
            {
                if (permissionContainer.Permission.Read)
                    e.Graphics.DrawImageUnscaled(_CheckBoxCheckedImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
                else
                    e.Graphics.DrawImageUnscaled(_CheckBoxUnCheckedImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
            }
        }

        /// <summary>
        /// Same drawing as the Read handler, but it reflects the Write flag of the row.
        /// </summary>
        private void CheckboxWritelvwSubItem_PaintLocation(object sender, ClvSubItem.PaintLocationEventArgs e)
        {
            ClvSubItem clvSubItem = (ClvSubItem)sender;

            PermissionRow permissionContainer = clvSubItem.Item.Tag as PermissionRow;
            if (permissionContainer != null)
            {
                if (permissionContainer.Permission.Write)
                    e.Graphics.DrawImageUnscaled(_CheckBoxCheckedImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
                else
                    e.Graphics.DrawImageUnscaled(_CheckBoxUnCheckedImage, e.PaintRectangle.X, e.PaintRectangle.Y + 2);
            }
        }

        #endregion lvwPermissions Images




        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Only the designer components container is disposed here, before the base class
            // disposes the control.
            if (disposing)
            {
                if (this.components != null)
                {
                    this.components.Dispose();
                }
            }

            base.Dispose(disposing);
        }


        /// <summary>
        /// Designer layout; the widths set here are 96-DPI values that SetFormSize overwrites, and
        /// the resource file supplies further properties through ApplyResources.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(PermissionsEditControl));
            this.lvwPermissions = new ClvListView();
            this.clmTarget = new ClvColumnHeader();
            this.clmRead = new ClvColumnHeader();
            this.clmWrite = new ClvColumnHeader();
            this.pnlPermissions = new Panel();
            this.pnlPermissions.SuspendLayout();
            this.SuspendLayout();
            // 
            // lvwPermissions
            // 
            this.lvwPermissions.AllowColumnReorder = true;
            this.lvwPermissions.Columns.AddRange(new ClvColumnHeader[] { this.clmTarget, this.clmRead, this.clmWrite });
            resources.ApplyResources(this.lvwPermissions, "lvwPermissions");
            this.lvwPermissions.HideSelection = false;
            this.lvwPermissions.Name = "lvwPermissions";
            this.lvwPermissions.NonReorderableColumnsFromLeft = 1;
            this.lvwPermissions.VerticalScrollBarValue = 0;
            this.lvwPermissions.Click += new EventHandler(this.lvwPermissions_Click);
            // 
            // clmTarget
            // 
            this.clmTarget.BackColor = SystemColors.Control;
            this.clmTarget.MinimumWidth = 100;
            this.clmTarget.Tag = null;
            resources.ApplyResources(this.clmTarget, "clmTarget");
            this.clmTarget.Width = 225;
            // 
            // clmRead
            // 
            this.clmRead.BackColor = SystemColors.Control;
            this.clmRead.DisplayIndex = 1;
            this.clmRead.MinimumWidth = 75;
            this.clmRead.Tag = null;
            resources.ApplyResources(this.clmRead, "clmRead");
            this.clmRead.Width = 75;
            // 
            // clmWrite
            // 
            this.clmWrite.BackColor = SystemColors.Control;
            this.clmWrite.DisplayIndex = 2;
            this.clmWrite.MinimumWidth = 75;
            this.clmWrite.Tag = null;
            resources.ApplyResources(this.clmWrite, "clmWrite");
            this.clmWrite.Width = 75;
            // 
            // pnlPermissions
            // 
            this.pnlPermissions.Controls.Add(this.lvwPermissions);
            resources.ApplyResources(this.pnlPermissions, "pnlPermissions");
            this.pnlPermissions.Name = "pnlPermissions";
            // 
            // PermissionsEditControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.Controls.Add(this.pnlPermissions);
            this.Name = "PermissionsEditControl";
            resources.ApplyResources(this, "$this");
            this.pnlPermissions.ResumeLayout(false);
            this.ResumeLayout(false);
        }


        /// <summary>
        /// Pairs one DbPermission with the user or group it belongs to and the Read and Write
        /// values it was loaded with.
        /// </summary>
        private sealed class PermissionRow
        {
            public PermissionRow()
            {
                this.Permission = new BowTieDb.DbPermission();
                this.UserInfo = null;
                this.GroupInfo = null;
            }

            public BowTieDb.DbPermission Permission { get; set; }

            public BowTieDb.UserInfo UserInfo { get; set; }

            public BowTieDb.GroupInfo GroupInfo { get; set; }

            public bool ReadOrginalValue { get; set; }

            public bool WriteOrginalValue { get; set; }

            /// <summary>
            /// True when either current flag differs from its loaded value; a row never matched to
            /// a stored entry compares against false.
            /// </summary>
            public bool HasChanges
            {
                get
                {
                    if (this.ReadOrginalValue != this.Permission.Read) return true;
                    if (this.WriteOrginalValue != this.Permission.Write) return true;
                    return false;
                }
            }

            /// <summary>
            /// Returns an empty string when the matching info object is missing or when the owner
            /// type does not match the info that is set.
            /// </summary>
            public string DisplayName
            {
                get
                {
                    if (this.Permission == null) return "";

                    if (this.UserInfo != null && this.Permission.OwnerType == BowTieDb.DbPermission.OwnerTypes.User)
                        return this.UserInfo.FullName;

                    if (this.GroupInfo != null && this.Permission.OwnerType == BowTieDb.DbPermission.OwnerTypes.Group)
                        return this.GroupInfo.Name;

                    return "";
                }
            }
        }
    }
}
