/*
 * Shows the attachments of one incident in a sortable three-column list with add and delete
 * buttons, and attaches local files dropped onto the list. Setting Incident, or enabling the
 * control again, calls RefreshView, which refills the list from the incident's Attachments while
 * keeping the user's selection, sets which buttons show and fits the list to the panel. Adding,
 * editing and deleting are not done here: the panel raises requests through
 * DiagramSelectionPanel.Instance, and this class rebuilds its rows only inside RefreshView. DPI
 * changes rebuild the row icons and button images. A read-only incident hides the add button and
 * refuses drops.
 */
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Standard panel for full page editing of attachments.
    /// </summary>
    public sealed class AttachmentsPanel : System.Windows.Forms.UserControl
    {
        // ----------------------------------------------------------------------------------------
        // Public constructors
        // ----------------------------------------------------------------------------------------
        #region Public constructors
        /// <summary>
        /// Construct a default panel.
        /// </summary>
        public AttachmentsPanel()
        {
            // InitializeComponent must run first, because it creates the buttons, list view and
            // image list that the lines below subscribe to and configure.
            this.InitializeComponent();
            this.AutoScaleDimensions = new System.Drawing.SizeF(96f, 96f);

            this.EnabledChanged += new System.EventHandler(this.HandleEnabledChanged);
            this.SizeChanged += new System.EventHandler(this.HandleSizeChanged);

            this.btnAdd.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightYellow;
            this.btnDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.LightYellow;

            // Drops are taken on the list view itself, which InitializeComponent sets to
            // AllowDrop.
            this.attachmentList.DragEnter += new System.Windows.Forms.DragEventHandler(this.HandleDragEnter);
            this.attachmentList.DragDrop += new System.Windows.Forms.DragEventHandler(this.HandleDragDrop);

            // InitializeList first binds the designer image list. Outside design mode,
            // UpdateImagesForDpi then replaces it with one built at the device DPI.
            this.InitializeList();
            // Old and new DPI are the same here. Only the new value is used, to scale the button
            // images.
            this.UpdateImagesForDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <inheritdoc/>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            // Runs after the base rescale, so icons and button images are rebuilt for the new DPI.
            this.UpdateImagesForDpi(deviceDpiOld, deviceDpiNew);
        }

        private void UpdateImagesForDpi(int oldDpi, int newDpi)
        {
            // In design mode the SVG icons are not rebuilt and the designer image list stays
            // bound, but the button images are still updated.
            if (!this.isDesignMode)
            {
                // A fresh image list is built on every call. Order matters: every row uses index
                // 0, so the file icon must be added first.
                ImageList imageList = new ImageList();
                imageList.ImageSize = this.From96Dpi(new Size(16, 16));
                imageList.ColorDepth = ColorDepth.Depth32Bit;
                imageList.Images.Add(DpiTools.ImageFromSvg(UiText.icons8_file_manager, this.From96Dpi(16)));
                imageList.Images.Add(DpiTools.ImageFromSvg(UiText.icons8_aircraft_16, this.From96Dpi(16)));
                this.attachmentList.SelectedImageList = imageList;
                this.attachmentList.SmallImageList = imageList;

                // The old list is disposed only after the list view points at the new one, so the
                // view is not left holding a disposed image list.
                this.ilTypeImages?.Dispose();
                this.ilTypeImages = imageList;
            }

            this.btnAdd.UpdateOptionalImageFromSvg(24, newDpi);
            this.btnDelete.UpdateOptionalImageFromSvg(24, newDpi);
        }

        private void HandleSizeChanged(object sender, EventArgs e)
        {
            this.ResizeList();
        }

        private void InitializeList()
        {
            // At this point ilTypeImages is still the list loaded from resources in
            // InitializeComponent.
            this.attachmentList.SelectedImageList = ilTypeImages;
            this.attachmentList.SmallImageList = ilTypeImages;

            // Clearing first makes the three columns added below the only ones. Their header text
            // is filled in later by FillList from the case file's terms.
            this.attachmentList.Items.Clear();
            this.attachmentList.Columns.Clear();
            this.attachmentList.UseRecursiveSortForColumnClicks = true;
            this.attachmentList.ShowTreeLines = false;
            this.attachmentList.ShowRootTreeLines = false;
            this.attachmentList.GridLines = Tordaza.Windows.Forms.GridLines.None;
            this.attachmentList.HeaderStyle = ColumnHeaderStyle.Clickable;

            // Column 0 shows the description but sorts through AttachmentNameComparer. Column 1
            // holds the file name and column 2 the extension. Widths here are placeholders that
            // SizeColumns adjusts.
            ClvColumnHeader column = this.attachmentList.Columns.Add("", this.From96Dpi(275));
            column.SortDataType = SortDataType.Custom;
            column.CustomSortComparer = new AttachmentNameComparer();

            column = this.attachmentList.Columns.Add("", this.From96Dpi(10), ContentAlignment.MiddleLeft);
            column.SortDataType = SortDataType.String;

            column = this.attachmentList.Columns.Add("", this.From96Dpi(10), ContentAlignment.MiddleLeft);
            column.SortDataType = SortDataType.Date;

            // Scales the designer header height once. InitializeList runs only from the
            // constructor, so this is not applied again.
            this.attachmentList.HeaderHeight = this.From96Dpi(this.attachmentList.HeaderHeight);

            this.SizeColumns();
        }

        private void SizeColumns()
        {
            // Size the columns to be the correct width.
            this.attachmentList.AutoSizeColumnWidths(true);
            // After auto-sizing, each width is clamped to a range given at 96 DPI. Column 0 is
            // kept between 70 and 350, the others between 70 and 250. For example, an auto width
            // of 400 for column 0 becomes 350, and 40 for column 2 becomes 70.
            for (int index = 0; index < this.attachmentList.Columns.Count; index++)
            {
                ClvColumnHeader column = this.attachmentList.Columns[index];
                int maxWidth = this.From96Dpi(250);
                if (index == 0) maxWidth = this.From96Dpi(350);
                int minWidth = this.From96Dpi(70);
                if (column.Width > maxWidth) column.Width = maxWidth;
                else if (column.Width < minWidth) column.Width = minWidth;
            }
        }

        private void HandleEnabledChanged(object sender, EventArgs e)
        {
            // RefreshView does nothing while the control is disabled, so this handler catches the
            // view up once it is enabled again.
            this.RefreshView();
        }
        #endregion

        // ----------------------------------------------------------------------------------------
        // Public methods and properties
        // ----------------------------------------------------------------------------------------
        #region Public methods and properties
        /// <summary>
        /// Gets and sets the incident whose attachments are displayed.
        /// </summary>
        public Tordaza.BowTieXP.Data.Incidents.Incident Incident
        {
            get { return this.incident; }
            set
            {
                // Only a different instance triggers a refresh. After changing the same incident's
                // attachments, call RefreshView directly.
                if (!ReferenceEquals(this.incident, value))
                {
                    this.incident = value;
                    this.RefreshView();
                }
            }
        }

        /// <summary>
        /// Refresh the control.
        /// </summary>
        public void RefreshView()
        {
            // While disabled, the list, tooltips and buttons keep their last state.
            if (!this.Enabled) return;
            this.UpdateAddToolTip();
            // The list is filled before UpdateDeleteButton, because that method reads the
            // selection that FillList restores.
            this.FillList();
            
            // Add is shown only when an incident is set and it is not read-only.
            this.btnAdd.Visible = this.incident != null && !this.incident.IsReadOnly;
            this.UpdateDeleteButton();

            this.ResizeList();
        }

        private void FillList()
        {
            if (this.incident == null)
            {
                // With no incident, the rows are removed, but the headers keep whatever text they
                // last had.
                this.attachmentList.BeginUpdate();
                this.attachmentList.Items.Clear();
                this.attachmentList.EndUpdate();
            }
            else
            {
                this.attachmentList.BeginUpdate();
                // The selected entities are captured before the rows are cleared and reapplied
                // after EndUpdate, so rows the user had selected stay selected when their
                // attachments are still present.
                List<Entity> selectedEntities = this.GetSelectedEntities();
                this.attachmentList.Items.Clear();


                BowTieCaseFile caseFile = this.incident.OwningBowTieCaseFile;
                this.attachmentList.Columns[0].Text = caseFile.ToTerm("Attachment");
                this.attachmentList.Columns[1].Text = caseFile.ToTerm("File name");
                // The extension column has no header text.
                this.attachmentList.Columns[2].Text = "";

                foreach (Attachment attachment in this.incident.Attachments) this.AddAttachmentItem(attachment);

                // Columns are sized after the rows are added, because auto-sizing depends on their
                // content.
                this.SizeColumns();
                this.attachmentList.EndUpdate();

                this.SelectEntities(this.attachmentList.Items, selectedEntities);
            }
        }

        private void AddAttachmentItem(Attachment attachment)
        {
            ClvItem item = new ClvItem();
            // Sub-items are ensured before the SubItems[1] and SubItems[2] writes below.
            this.EnsureSubItems(item);
            item.Height = this.From96Dpi(item.Height);
            item.Text = attachment.Description;
            // Tag carries the Attachment. Every handler and the sort comparer read it back from
            // Tag to know which attachment a row stands for.
            item.Tag = attachment;
            this.attachmentList.Items.Add(item);

            item.ImageIndex = 0;
            item.SelectedImageIndex = 0;
            item.SetItemRowColors(Color.Black, Color.White);

            // The file name is drawn like a link. HandleListClick acts on this cell, and
            // HandleListMouseMove shows a hand cursor over it when it is not empty.
            item.SubItems[1].Text = attachment.FileName;
            item.SubItems[1].ForeColor = System.Drawing.SystemColors.Highlight;
            item.SubItems[1].Font = new Font(item.Font.FontFamily, this.From96Dpi(8.25f), FontStyle.Underline);

            item.SubItems[2].Text = attachment.Extension;
        }

        private void SetItemHeight(ClvItem item)
        {
            item.Height = (int)Math.Ceiling(DpiTools.To96Dpi(this, 35f));
            item.Font = this.attachmentList.Font;
        }

        private void UpdateAddToolTip()
        {
            if (this.incident == null) return;
            BowTieCaseFile caseFile = this.incident.OwningBowTieCaseFile;
            string term = caseFile.ToTerm("Attachment");
            // The tooltip text uses the case file's own term for an attachment.
            this.toolTip.SetToolTip(this.btnAdd, string.Format(UiText.PanelRecommendations_AddNew0, term));
        }

        private void UpdateDeleteButton()
        {
            if (this.incident == null)
            {
                this.btnDelete.Visible = false;
                return;
            }

            BowTieCaseFile caseFile = this.incident.OwningBowTieCaseFile;
            // The count is the number of entities found in the selected rows.
            int selectedCount = this.GetSelectedEntities().Count;
            bool canDelete = (this.incident != null) && !this.incident.IsReadOnly && (selectedCount > 0);
            this.btnDelete.Visible = canDelete;
            if (canDelete)
            {
                string term = caseFile.ToTerm("Attachment");
                // The plural term is used when more than one entity is selected. For example,
                // three selected rows give the "Attachments" term.
                if (selectedCount > 1) term = caseFile.ToTerm("Attachments");
                this.toolTip.SetToolTip(this.btnDelete, string.Format(UiText.PanelAttachments_DeleteSelected0, term));
            }
        }

        private int CountSelectedAttachments()
        {
            if (this.incident == null) return 0;
            int count = 0;

            foreach (ClvItem item in this.attachmentList.SelectedItems)
            {
                if (item.Tag is Attachment)
                {
                    count++;
                }
            }

            return count;
        }

        private void SelectEntities(ClvItemCollection items, List<Entity> entities)
        {
            DiagramSelectionPanel.SelectMatchingItems<Entity>(items, entities);
        }

        private List<Entity> GetSelectedEntities()
        {
            return DiagramSelectionPanel.GetSelectedItems<Entity>(this.attachmentList);
        }

        private void EnsureSubItems(ClvItem item)
        {
            DiagramSelectionPanel.EnsureSubItemCount(this.attachmentList, item);
        }
        #endregion

        // ----------------------------------------------------------------------------------------
        // Private methods and properties
        // ----------------------------------------------------------------------------------------
        #region Private methods and properties
        private void ResizeList()
        {
            // Keeps 75 px at 96 DPI free to the right of the list. A non-positive result leaves
            // the width unchanged, so a very small panel keeps the last size; the height is
            // handled the same way.
            int width = this.Width - this.attachmentList.Left - this.From96Dpi(75);
            if (width > 0) this.attachmentList.Width = width;

            int height = this.Height - this.attachmentList.Top;
            if (height > 0)
            {
                this.attachmentList.Height = height;
            }
        }

        private void HandleListClick(object sender, EventArgs e)
        {
            // A click acts only on column 1 of a row whose Tag is an Attachment that is part of
            // the case file tree and has a file name.
            ClvSubItem subItem = this.attachmentList.GetItemUnderMouse();
            if (subItem != null && subItem.Item != null)
            {
                Attachment attachment = subItem.Item.Tag as Attachment;
                if (attachment == null) return;
                if (!attachment.IsPartOfCaseFileTree) return;

                if (subItem.Item.SubItems.IndexOf(subItem) == 1)
                {
                    if (!string.IsNullOrEmpty(attachment.FileName)) attachment.OnRequestContent();
                }
            }
        }

        private void HandleListDoubleClick(object sender, EventArgs e)
        {
            ClvSubItem subItem = this.attachmentList.GetItemUnderMouse();
            if (subItem != null && subItem.Item != null)
            {
                // A double-click anywhere on a row edits its entity. A Tag that is not an Entity
                // gives null, which EditEntity ignores.
                Entity entity = subItem.Item.Tag as Entity;
                this.EditEntity(entity);
            }
        }

        private void HandleItemIconClick(object sender, ClvEventArgs e)
        {
            Entity entity = e.Item.Tag as Entity;
            this.EditEntity(entity);
        }

        private void HandleListMouseMove(object sender, MouseEventArgs e)
        {
            Cursor cursor = Cursors.Default;
            ClvSubItem subItem = this.attachmentList.GetItemUnderMouse();
            if (subItem != null && subItem.Item != null)
            {
                // The hand cursor marks the two clickable spots: the icon, which edits through
                // ItemIconClick, and a non-empty file-name cell, which Click acts on.
                if (subItem.Item.IsMouseOnIcon) cursor = Cursors.Hand;
                else if (subItem.Item.SubItems.IndexOf(subItem) == 1 && subItem.Text != "") cursor = Cursors.Hand;
            }
            this.attachmentList.Cursor = cursor;
        }

        private void HandleSelectedItemsChanged(object sender, EventArgs e)
        {
            this.UpdateDeleteButton();
        }

        private void EditEntity(Entity entity)
        {
            if (entity != null)
            {
                // After raising the request, the selection is reset to just the edited entity.
                RequestEditEntitiesEventArgs args = new RequestEditEntitiesEventArgs(new List<Entity>() { entity });
                DiagramSelectionPanel.Instance.RaiseEditEntitiesRequest(args);

                this.attachmentList.SelectedItems.Clear();
                this.SelectEntities(this.attachmentList.Items, new List<Entity>() { entity });
            }
        }

        private void HandleAddClick(object sender, EventArgs e)
        {
            // The incident's attachment collection is the target. Whoever handles the request sets
            // args.Added, and null means nothing was added, so the selection is left as it is.
            RequestAddNewEntityEventArgs args = new RequestAddNewEntityEventArgs(this.incident.Attachments);
            DiagramSelectionPanel.Instance.RaiseAddNewEntityRequest(args);

            if (args.Added != null)
            {
                this.attachmentList.SelectedItems.Clear();
                this.SelectEntities(this.attachmentList.Items, new List<Entity>() { args.Added });
            }
        }

        private void HandleDeleteClick(object sender, EventArgs e)
        {
            // Deleting is not done here. The entities of the selected rows are passed through
            // RaiseEditEntitiesAltRequest, and its handler acts on them.
            List<Entity> entities = new List<Entity>();
            foreach (ClvItem item in this.attachmentList.SelectedItems)
            {
                Entity entity = item.Tag as Entity;
                if (entity != null) entities.Add(entity);
            }

            var args = new RequestEditEntitiesEventArgs(entities);
            DiagramSelectionPanel.Instance.RaiseEditEntitiesAltRequest(args);
        }

        private void HandleDragDrop(object sender, DragEventArgs e)
        {
            // These guards match HandleDragEnter, so a drop does nothing when no incident is set,
            // the incident is read-only or the control is disabled.
            if (!this.Enabled) return;
            if (this.incident == null) return;
            if (this.incident.IsReadOnly) return;

            string[] fileNames = ShellDragDropHelper.GetFileNamesFromDrop(e);
            // A single file reports its own error text. Several files are added between
            // BeginTransaction and EndTransaction, and only a general message is shown if any of
            // them failed.
            if (fileNames.Length == 1)
            {
                string error;
                if (!Attachment.AddAttachmentFromFilePath(this.incident.Attachments, fileNames[0], out error))
                {
                    MessageBox.Show(this, string.Format(UiText.AttCollectionEditorControl_CouldNotAdd0, fileNames[0]) + "\r\n" + error, UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
            else if (fileNames.Length > 1)
            {
                bool failed = false;
                Tordaza.BowTieXP.CommandManager.Inst.BeginTransaction(this.incident.OwningBowTieCaseFile.ToTerm(UiText.AttCollectionEditorControl_AddAttachmentM));
                // Every file is tried, even after an earlier one fails. The failed flag only
                // records that at least one did not add.
                foreach (string fileName in fileNames) if (!Attachment.AddAttachmentFromFilePath(this.Incident.Attachments, fileName)) failed = true;
                Tordaza.BowTieXP.CommandManager.Inst.EndTransaction();

                if (failed)
                {
                    MessageBox.Show(this, string.Format(UiText.AttachmentCollectionEditorControl_SomeFilesHaveNotBeenAdded, fileNames[0]), UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
            }
        }

        private void HandleDragEnter(object sender, DragEventArgs e)
        {
            // Effect starts as None. It becomes Link only when the control is enabled, an incident
            // is set, the incident is not read-only and the drag carries local files.
            e.Effect = DragDropEffects.None;
            if (!this.Enabled) return;

            if (this.incident == null)
            {

            }
            else
            {
                if (this.incident.IsReadOnly) return;
                if (ShellDragDropHelper.IsLocalFileDrag(e)) e.Effect = DragDropEffects.Link;
            }
        }
        #endregion

        // ----------------------------------------------------------------------------------------
        // Private data
        // ----------------------------------------------------------------------------------------
        #region Private data
        // Component designer variables
        private System.Windows.Forms.Button btnAdd;
        private System.Windows.Forms.Button btnDelete;
        protected Tordaza.Windows.Forms.ClvListView attachmentList;
        /// <summary>
        /// Replaced on each DPI update. UpdateImagesForDpi disposes the previous instance.
        /// </summary>
        private System.Windows.Forms.ImageList ilTypeImages;
        private System.Windows.Forms.ToolTip toolTip;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;
        
        // Private variables
        private bool isDesignMode = LicenseManager.UsageMode == LicenseUsageMode.Designtime;

        /// <summary>
        /// The incident whose attachments are displayed.
        /// </summary>
        private Tordaza.BowTieXP.Data.Incidents.Incident incident;
        #endregion

        // ----------------------------------------------------------------------------------------
        // Nested types
        // ----------------------------------------------------------------------------------------
        #region Nested types
        /// <summary>
        /// Sorts list rows by the text of their attachments.
        /// </summary>
        private sealed class AttachmentNameComparer : IComparer<ClvSubItem>
        {
            /// <summary>
            /// Nulls sort after non-null sub-items. Rows whose Tag is not an Attachment compare as
            /// an empty string. Sorting uses the attachment's Text, not the cell text, and
            /// string.CompareTo compares using the current culture.
            /// </summary>
            public int Compare(ClvSubItem x, ClvSubItem y)
            {
                if (x == null && y == null) return 0;
                if (x == null) return 1;
                if (y == null) return -1;

                string xText = "";
                string yText = "";
                if (x.Item != null && x.Item.Tag is Attachment) xText = ((Attachment)x.Item.Tag).Text;
                if (y.Item != null && y.Item.Tag is Attachment) yText = ((Attachment)y.Item.Tag).Text;
                return xText.CompareTo(yText);
            }
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose( bool disposing )
        {
            // components owns the image list and tooltip that InitializeComponent created with it.
            if( disposing && (components != null) ){
                components.Dispose();
            }
            base.Dispose( disposing );
        }

        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
	    private void InitializeComponent()
	    {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentsPanel));
            this.btnAdd = new System.Windows.Forms.Button();
            this.btnDelete = new System.Windows.Forms.Button();
            this.attachmentList = new Tordaza.Windows.Forms.ClvListView();
            this.ilTypeImages = new System.Windows.Forms.ImageList(this.components);
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            // 
            // btnAdd
            // 
            this.btnAdd.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnAdd.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnAdd, "btnAdd");
            this.btnAdd.Name = "btnAdd";
            this.btnAdd.Tag = "button";
            this.btnAdd.UseVisualStyleBackColor = true;
            this.btnAdd.Click += new System.EventHandler(this.HandleAddClick);
            // 
            // btnDelete
            // 
            this.btnDelete.Cursor = System.Windows.Forms.Cursors.Hand;
            this.btnDelete.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.btnDelete, "btnDelete");
            this.btnDelete.Name = "btnDelete";
            this.btnDelete.Tag = "item";
            this.btnDelete.UseVisualStyleBackColor = true;
            this.btnDelete.Click += new System.EventHandler(this.HandleDeleteClick);
            // 
            // attachmentList
            // 
            this.attachmentList.AllowColumnReorder = true;
            this.attachmentList.AllowDrop = true;
            this.attachmentList.AllowMultiColumnSort = true;
            this.attachmentList.AllowMultiSelect = true;
            this.attachmentList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.attachmentList.ColumnSortColor = System.Drawing.Color.Transparent;
            this.attachmentList.Cursor = System.Windows.Forms.Cursors.Default;
            this.attachmentList.ExpandAndCollapseOnDoubleClick = false;
            this.attachmentList.GridLines = Tordaza.Windows.Forms.GridLines.Both;
            resources.ApplyResources(this.attachmentList, "lvAttachments");
            this.attachmentList.Name = "lvAttachments";
            this.attachmentList.NonReorderableColumnsFromLeft = 1;
            this.attachmentList.ShowPlusMinus = true;
            this.attachmentList.ShowRootTreeLines = true;
            this.attachmentList.VerticalScrollBarValue = 0;
            this.attachmentList.SelectedItemsChanged += new System.EventHandler(this.HandleSelectedItemsChanged);
            this.attachmentList.ItemIconClick += new Tordaza.Windows.Forms.ClvListViewEventHandler(this.HandleItemIconClick);
            this.attachmentList.Click += new System.EventHandler(this.HandleListClick);
            this.attachmentList.DoubleClick += new System.EventHandler(this.HandleListDoubleClick);
            this.attachmentList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HandleListMouseMove);
            // 
            // ilTypeImages
            // 
            this.ilTypeImages.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("ilTypeImages.ImageStream")));
            this.ilTypeImages.TransparentColor = System.Drawing.Color.Transparent;
            this.ilTypeImages.Images.SetKeyName(0, "Attachment");
            this.ilTypeImages.Images.SetKeyName(1, "icons8-aircraft-16");
            // 
            // AttachmentsPanel
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.btnAdd);
            this.Controls.Add(this.btnDelete);
            this.Controls.Add(this.attachmentList);
            this.Name = "BowTieAttachmentCollectionEditorControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);

        }
        #endregion
    }
}
