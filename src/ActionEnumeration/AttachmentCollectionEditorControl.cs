/*
 * Shows the attachments of one bound entity in a list view and lets the user add files by browsing
 * or dropping them, and edit, open, copy, paste, copy a markdown link to, or delete attachments
 * through a context menu. BindEntities hooks the control to the entity's attachment collection, to
 * each attachment's PropertiesChanged event and to its case file. Collection and attachment events
 * rebuild the list through populateListView, while the case file event only refreshes the button
 * texts. While the control sees a CommandManager transaction running, populateListView only
 * records that a refresh is pending, and the TransactionEnded handler performs it. The context
 * menu's Opening handler captures the clicked attachment and the selection into fields that the
 * menu's Click handlers read, so those handlers rely on Opening having run first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using System.Linq;
using System.ComponentModel;
using Tordaza.BowTieXP;
using System.Drawing;

namespace ActionEnumeration
{
	/// <summary>
	/// Lists the attachments of an entity and lets the user add, open, copy, paste and delete them.
	/// </summary>
	public sealed class AttachmentCollectionEditorControl : System.Windows.Forms.UserControl
	{
        private Tordaza.Windows.Forms.ClvListView ListViewAttachments;
        private Tordaza.Windows.Forms.ClvColumnHeader NameCV;
        private Tordaza.Windows.Forms.ClvColumnHeader TypeCV;
        private System.Windows.Forms.ContextMenuStrip ContextMenuAttachments;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuItemViewDetails;
        private System.Windows.Forms.ToolStripMenuItem ContextMenuItemProperties;
        private System.Windows.Forms.ToolStripMenuItem DeleteAttachmentMI;
        private System.Windows.Forms.Panel panelAddFile;
        private System.Windows.Forms.ToolTip ToolTip;
        private System.Windows.Forms.Button ButtonBrowse;
        private System.Windows.Forms.ToolStripMenuItem copyExportedLinkToClipboardTSMI;
        private System.Windows.Forms.ToolStripMenuItem copyAttachmentMenuItem;
        private System.Windows.Forms.ToolStripMenuItem pasteAttachmentMenuItem;
        private System.Windows.Forms.ToolStripSeparator separatorToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator separatorToolStripMenuItem5;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Supplies per-extension file icons: CreateListItem asks it for an image index, and
        /// UpdateDpiImages asks it for the image list that matches the current DPI.
        /// </summary>
        private FileSystemImageList fileSystemImageList = new FileSystemImageList();
        /// <summary>
        /// Backing field for CaseFile; assign through the property so that case file event
        /// subscriptions stay paired.
        /// </summary>
        private BowTieCaseFile caseFile;
        /// <summary>
        /// The bound collection, or null when nothing is bound. A null value disables the add panel
        /// and cancels the context menu.
        /// </summary>
        private EntityList<Attachment> attachments = null;
        private bool hasPendingChanges = false;
        /// <summary>
        /// Set by TransactionBegun and cleared by TransactionEnded; while it is true,
        /// populateListView postpones the rebuild.
        /// </summary>
        private bool inTransaction = false;
        /// <summary>
        /// Records that a rebuild was requested during a transaction, so TransactionEnded knows to
        /// run it.
        /// </summary>
        private bool refreshPending = false;
        /// <summary>
        /// The attachment under the mouse when the context menu opened; the Properties, View
        /// details and copy-link handlers read it.
        /// </summary>
        private Attachment contextAttachment = null;
        /// <summary>
        /// The selection captured by the menu's Opening handler when copying is allowed;
        /// copyTSMI_Click consumes it and clears it.
        /// </summary>
        private List<Entity> entitiesToCopy = null;
        /// <summary>
        /// All attachments that were selected when the menu opened; deleteTSMI_Click removes these.
        /// </summary>
        private List<Entity> selectedEntities = null;

        public AttachmentCollectionEditorControl()
        {
            InitializeComponent();
            // These subscriptions let populateListView tell when a transaction is running, so that
            // it can defer the rebuild.
            CommandManager.Inst.TransactionBegun += CommandManager_TransactionBegun;
            CommandManager.Inst.TransactionEnded += CommandManager_TransactionEnded;
            // Renders the images once for the current DPI; later DPI changes arrive through
            // RescaleConstantsForDpi.
            UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            UpdateDpiImages(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>
        /// Refreshes the browse button icon, the list's small image list and the context menu icons
        /// for the given DPI. The list icons use a 16-pixel base size converted by From96Dpi.
        /// </summary>
        private void UpdateDpiImages(int oldDpi, int newDpi)
        {
            DpiControlExtensions.UpdateOptionalImageFromSvg(ButtonBrowse, 16, newDpi);
            ListViewAttachments.SmallImageList = fileSystemImageList.GetImageListForSize(DpiControlExtensions.From96Dpi(this, 16));
            DpiTools.RenderContextMenuStripIcons(ContextMenuAttachments, this, oldDpi, newDpi);
        }

        /// <summary>
        /// Gets/sets a bool indicating whether the control is read only.
        /// </summary>
        public bool ReadOnly { get; set; }

        public bool HasPendingChanges()
        {
            return hasPendingChanges;
        }

        /// <summary>Clean up any resources being used.</summary>
        protected override void Dispose(bool disposing)
		{
            // Handlers are removed so that the CommandManager singleton, the attachment
            // collection, its attachments and the case file no longer hold references to this
            // control.
            if (disposing)
            {
                CommandManager.Inst.TransactionBegun -= CommandManager_TransactionBegun;
                CommandManager.Inst.TransactionEnded -= CommandManager_TransactionEnded;

                UnsubscribeAttachments();
                DetachListEvents();
                DetachCaseFileEvents();

                if (components != null)
                {
                    components.Dispose();
                }

                if (fileSystemImageList != null)
                {
                    fileSystemImageList.Dispose();
                }
            }

			base.Dispose( disposing );
		}

        /// <summary>
        /// Switching case file moves the TypeOrPropertyDescriptionChanged subscription from the old
        /// file to the new one and refreshes the texts. Assigning the same instance does nothing,
        /// which avoids a double subscription.
        /// </summary>
        private BowTieCaseFile CaseFile
        {
            get
            {
                return caseFile;
            }
            set
            {
                if (object.ReferenceEquals(caseFile, value)) return;

                DetachCaseFileEvents();
                caseFile = value;
                AttachCaseFileEvents();
                UpdateTexts();
            }
        }
		
		#region Designer

		/// <summary>
		/// Designer-generated setup: builds the list with its two sortable columns, the add panel
		/// and the context menu. It wires the drag, double-click, Opening and Click handlers and
		/// loads texts and layout from resources.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachmentCollectionEditorControl));
            this.panelAddFile = new System.Windows.Forms.Panel();
            this.ButtonBrowse = new System.Windows.Forms.Button();
            this.ToolTip = new System.Windows.Forms.ToolTip(this.components);
            this.separatorToolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
            this.pasteAttachmentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.copyAttachmentMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuAttachments = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.ContextMenuItemProperties = new System.Windows.Forms.ToolStripMenuItem();
            this.DeleteAttachmentMI = new System.Windows.Forms.ToolStripMenuItem();
            this.separatorToolStripMenuItem = new System.Windows.Forms.ToolStripSeparator();
            this.copyExportedLinkToClipboardTSMI = new System.Windows.Forms.ToolStripMenuItem();
            this.ContextMenuItemViewDetails = new System.Windows.Forms.ToolStripMenuItem();
            this.ListViewAttachments = new Tordaza.Windows.Forms.ClvListView();
            this.NameCV = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.TypeCV = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.panelAddFile.SuspendLayout();
            this.ContextMenuAttachments.SuspendLayout();
            this.SuspendLayout();
            // 
            // ListViewAttachments
            // 
            ListViewAttachments.AllowDrop = true;
            ListViewAttachments.AllowMultiColumnSort = true;
            ListViewAttachments.AllowMultiSelect = true;
            ListViewAttachments.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
            NameCV,
            TypeCV});
            ListViewAttachments.ColumnSortColor = System.Drawing.SystemColors.Window;
            ListViewAttachments.ContextMenuStrip = this.ContextMenuAttachments;
            resources.ApplyResources(ListViewAttachments, "ListViewAttachments");
            ListViewAttachments.HideSelection = false;
            ListViewAttachments.ItemContextMenuStrip = this.ContextMenuAttachments;
            ListViewAttachments.Name = "ListViewAttachments";
            ListViewAttachments.NonReorderableColumnsFromLeft = 1;
            ListViewAttachments.ShowPlusMinus = true;
            ListViewAttachments.VerticalScrollBarValue = 0;
            ListViewAttachments.DragDrop += new System.Windows.Forms.DragEventHandler(this.ListViewAttachments_DragDrop);
            ListViewAttachments.DragEnter += new System.Windows.Forms.DragEventHandler(this.ListViewAttachments_DragEnter);
            ListViewAttachments.DoubleClick += new System.EventHandler(this.ListViewAttachments_DoubleClick);
            // 
            // NameCV
            // 
            NameCV.BackColor = System.Drawing.SystemColors.Control;
            NameCV.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
            NameCV.MinimumWidth = 100;
            NameCV.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            NameCV.Tag = null;
            resources.ApplyResources(NameCV, "NameCV");
            NameCV.Width = 300;
            // 
            // TypeCV
            // 
            TypeCV.BackColor = System.Drawing.SystemColors.Control;
            TypeCV.DefaultSortOrder = System.Windows.Forms.SortOrder.None;
            TypeCV.DisplayIndex = 1;
            TypeCV.MinimumWidth = 25;
            TypeCV.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            TypeCV.Tag = null;
            resources.ApplyResources(TypeCV, "TypeCV");
            TypeCV.Width = 75;
            // 
            // panelAddFile
            // 
            this.panelAddFile.Controls.Add(this.ButtonBrowse);
            resources.ApplyResources(this.panelAddFile, "panelAddFile");
            this.panelAddFile.Name = "panelAddFile";
            // 
            // ButtonBrowse
            // 
            resources.ApplyResources(this.ButtonBrowse, "ButtonBrowse");
            this.ButtonBrowse.Name = "ButtonBrowse";
            this.ButtonBrowse.Tag = "B-LP-S";
            this.ButtonBrowse.UseVisualStyleBackColor = true;
            this.ButtonBrowse.Click += new System.EventHandler(this.buttonBrowse_Click);
            // 
            // separatorToolStripMenuItem
            // 
            this.separatorToolStripMenuItem.Name = "separatorToolStripMenuItem";
            resources.ApplyResources(this.separatorToolStripMenuItem, "separatorToolStripMenuItem");
            // 
            // separatorToolStripMenuItem5
            // 
            this.separatorToolStripMenuItem5.Name = "separatorToolStripMenuItem5";
            resources.ApplyResources(this.separatorToolStripMenuItem5, "separatorToolStripMenuItem5");
            // 
            // pasteAttachmentMenuItem
            // 
            resources.ApplyResources(this.pasteAttachmentMenuItem, "pasteAttachmentMenuItem");
            this.pasteAttachmentMenuItem.Name = "pasteAttachmentMenuItem";
            this.pasteAttachmentMenuItem.Tag = "B-4-S";
            this.pasteAttachmentMenuItem.Click += new System.EventHandler(this.pasteTSMI_Click);
            // 
            // copyAttachmentMenuItem
            // 
            resources.ApplyResources(this.copyAttachmentMenuItem, "copyAttachmentMenuItem");
            this.copyAttachmentMenuItem.Name = "copyAttachmentMenuItem";
            this.copyAttachmentMenuItem.Tag = "B-3-S";
            this.copyAttachmentMenuItem.Click += new System.EventHandler(this.copyTSMI_Click);
            // 
            // ContextMenuAttachments
            // 
            this.ContextMenuAttachments.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.ContextMenuItemProperties,
            this.copyAttachmentMenuItem,
            this.pasteAttachmentMenuItem,
            this.separatorToolStripMenuItem,
            this.ContextMenuItemViewDetails,
            this.copyExportedLinkToClipboardTSMI,
            this.separatorToolStripMenuItem5,
            this.DeleteAttachmentMI});
            this.ContextMenuAttachments.Name = "ContextMenuAttachments";
            resources.ApplyResources(this.ContextMenuAttachments, "ContextMenuAttachments");
            this.ContextMenuAttachments.Opening += new System.ComponentModel.CancelEventHandler(this.ContextMenuAttachments_Opening);
            // 
            // ContextMenuItemProperties
            // 
            resources.ApplyResources(this.ContextMenuItemProperties, "ContextMenuItemProperties");
            this.ContextMenuItemProperties.Name = "ContextMenuItemProperties";
            this.ContextMenuItemProperties.Tag = "B-1-S";
            this.ContextMenuItemProperties.Click += new System.EventHandler(this.editTSMI_Click);
            // 
            // DeleteAttachmentMI
            // 
            resources.ApplyResources(this.DeleteAttachmentMI, "DeleteAttachmentMI");
            this.DeleteAttachmentMI.Name = "DeleteAttachmentMI";
            this.DeleteAttachmentMI.Tag = "B-7-S";
            this.DeleteAttachmentMI.Click += new System.EventHandler(this.deleteTSMI_Click);
            // 
            // copyExportedLinkToClipboardTSMI
            // 
            resources.ApplyResources(this.copyExportedLinkToClipboardTSMI, "copyExportedLinkToClipboardTSMI");
            this.copyExportedLinkToClipboardTSMI.Name = "copyExportedLinkToClipboardTSMI";
            this.copyExportedLinkToClipboardTSMI.Tag = "";
            this.copyExportedLinkToClipboardTSMI.Click += new System.EventHandler(this.copyExportedAttachmentLinkToClipboardTSMI_Click);
            // 
            // ContextMenuItemViewDetails
            // 
            resources.ApplyResources(this.ContextMenuItemViewDetails, "ContextMenuItemViewDetails");
            this.ContextMenuItemViewDetails.Name = "ContextMenuItemViewDetails";
            this.ContextMenuItemViewDetails.Tag = "B-2-S";
            this.ContextMenuItemViewDetails.Click += new System.EventHandler(this.viewTSMI_Click);
            // 
            // DocumentLinkEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(ListViewAttachments);
            this.Controls.Add(this.panelAddFile);
            this.Name = "DocumentLinkEditor";
            resources.ApplyResources(this, "$this");
            this.panelAddFile.ResumeLayout(false);
            this.ContextMenuAttachments.ResumeLayout(false);
            this.ResumeLayout(false);

        }

		#endregion

        /// <summary>
        /// Stored in each list item's Tag so that handlers can map a row back to its attachment;
        /// rows are matched by reference to this Attachment.
        /// </summary>
        private sealed class AttachmentItemTag
        {
            public AttachmentItemTag() { }
            public Attachment Attachment { get; set; }
        }

        /// <summary>
        /// Sets the browse tooltip, and, when a case file is bound, the button caption passed
        /// through ToTerm. With no case file, the caption keeps its previous text.
        /// </summary>
        private void UpdateTexts()
        {
            this.ToolTip.SetToolTip(this.ButtonBrowse, UiText.Attachmentcollectioneditorcontrol_BrowseForALocalFile);
            if (CaseFile != null)
            {
                this.ButtonBrowse.Text = CaseFile.ToTerm(UiText.Attachmentcollectioneditorcontrol_AddANewAttachmentS);
            }
        }

        /// <summary>
        /// Subscribes to the case file and resets the transaction flag; does nothing when no case
        /// file is set.
        /// </summary>
        private void AttachCaseFileEvents()
        {
            if (caseFile == null) return;
            caseFile.TypeOrPropertyDescriptionChanged += CaseFile_TypeOrPropertyDescriptionChanged;
            inTransaction = false;
        }

        private void DetachCaseFileEvents()
        {
            if (caseFile == null) return;
            inTransaction = false;
            caseFile.TypeOrPropertyDescriptionChanged -= CaseFile_TypeOrPropertyDescriptionChanged;
            CommandManager.Inst.TransactionBegun -= CommandManager_TransactionBegun;
            CommandManager.Inst.TransactionEnded -= CommandManager_TransactionEnded;
        }

        /// <summary>
        /// Keeps the terms in the button caption in step with the case file's descriptions.
        /// </summary>
        private void CaseFile_TypeOrPropertyDescriptionChanged(object sender, EventArgs e)
        {
            UpdateTexts();
        }

        /// <summary>
        /// Binds the control to the attachments of exactly one entity, which must implement
        /// IHasAttachments. The old binding is cleared first, a null or empty list leaves the
        /// control empty, and more than one entity throws. Subscriptions are made before the first
        /// populateListView so that later changes reach the list.
        /// </summary>
        public void BindEntities(List<Entity> entities, IBowTieList list)
        {
            ClearEditor();

            if (entities == null) return;
            if (entities.Count == 0) return;

            IHasAttachments wOwner = (IHasAttachments)entities[0];

            if (entities.Count > 1) throw new ApplicationException(StringTable.GetResourceString(315918));

            EntityList<Attachment> wAttachments = wOwner.Attachments;

            // Setting CaseFile also subscribes to the case file and updates the button texts.
            CaseFile = entities[0].OwningBowTieCaseFile;
            attachments = wAttachments;

            SubscribeAttachments();
            AttachListEvents();
            populateListView();
            UpdateEnabledState();
        }

        private void AttachListEvents()
        {
            if (attachments == null) return;
            attachments.ItemAdded += OnAttachmentAdded;
            attachments.ItemRemoved += OnAttachmentRemoved;
        }

        private void DetachListEvents()
        {
            if (attachments == null) return;
            attachments.ItemAdded -= OnAttachmentAdded;
            attachments.ItemRemoved -= OnAttachmentRemoved;
        }

        /// <summary>
        /// A newly added attachment is subscribed to, the list is rebuilt, and the new row is
        /// selected and scrolled into view. If a transaction defers the rebuild, the row is not
        /// there yet and SelectAttachment finds nothing.
        /// </summary>
        private void OnAttachmentAdded(object sender, CollectionModifiedEventArgs e)
        {
            SubscribeAttachment((Attachment)e.Item);
            populateListView();
            SelectAttachment(e.Item);
        }

        /// <summary>
        /// Unsubscribing here stops a removed attachment from triggering refreshes of this list.
        /// </summary>
        private void OnAttachmentRemoved(object sender, CollectionModifiedEventArgs e)
        {
            UnsubscribeAttachment((Attachment)e.Item);
            populateListView();
        }

        /// <summary>
        /// Each call adds another PropertiesChanged handler per attachment, so it must be paired
        /// with UnsubscribeAttachments before rebinding, as ClearEditor does.
        /// </summary>
        private void SubscribeAttachments()
        {
            if (attachments == null) return;

            foreach (Attachment wAttachment in attachments)
            {
                SubscribeAttachment(wAttachment);
            }
        }

        private void UnsubscribeAttachments()
        {
            if (attachments == null) return;

            foreach (Attachment wAttachment in attachments)
            {
                UnsubscribeAttachment(wAttachment);
            }
        }

        private void SubscribeAttachment(Attachment attachment)
        {
            attachment.PropertiesChanged += Attachment_PropertiesChanged;
        }

        private void UnsubscribeAttachment(Attachment attachment)
        {
            attachment.PropertiesChanged -= Attachment_PropertiesChanged;
        }

        private void Attachment_PropertiesChanged(object sender, EventArgs e)
        {
            populateListView();
        }

        /// <summary>
        /// Runs a rebuild that was postponed during the transaction, so a batch of changes produces
        /// one rebuild.
        /// </summary>
        private void CommandManager_TransactionEnded(object sender, EventArgs e)
        {
            inTransaction = false;

            if (refreshPending)
            {
                populateListView();
            }
        }

        private void CommandManager_TransactionBegun(object sender, EventArgs e)
        {
            inTransaction = true;
        }

        /// <summary>
        /// Order matters here. Handlers are removed while attachments still refers to the
        /// collection, because both detach methods do nothing once it is null. Setting CaseFile
        /// last also detaches the case file events.
        /// </summary>
        public void ClearEditor()
        {
            UnsubscribeAttachments();
            DetachListEvents();
            attachments = null;
            entitiesToCopy = null;
            contextAttachment = null;
            selectedEntities = null;
            ClearList();
            CaseFile = null;
        }

        private void ClearList()
        {
            ListViewAttachments.Items.Clear();
        }

        /// <summary>
        /// Selects every row whose tag holds this exact instance and scrolls that row into view.
        /// </summary>
        private void SelectAttachment(object item)
        {
            if (item == null) return;

            foreach (ClvItem wItem in ListViewAttachments.Items)
            {
                AttachmentItemTag wti = wItem.Tag as AttachmentItemTag;

                if (wti != null && (object)wti.Attachment == item)
                {
                    wItem.Selected = true;

                    ListViewAttachments.EnsureVisible(wItem);
                }
            }
        }

        /// <summary>
        /// Pads the item with empty sub-items until there is one per column. With the two designer
        /// columns, this makes SubItems[1] exist for the type text.
        /// </summary>
        private void EnsureSubItems(ClvItem item)
        {
            while (item.SubItems.Count < ListViewAttachments.Columns.Count)
            {
                item.SubItems.Add("");
            }
        }

        /// <summary>
        /// Builds one row: the name goes in the first column, the extension in the second, and an
        /// icon is looked up by extension and reused for the selected state.
        /// </summary>
        private ClvItem CreateListItem(Attachment attachment)
        {
            ClvItem listItem = new ClvItem();
            EnsureSubItems(listItem);

            listItem.Expanded = true;

            listItem.Tag = new AttachmentItemTag
            {
                Attachment = attachment,
            };

            listItem.Text = attachment.Text;

            listItem.SubItems[1].Text = attachment.Extension;

            int wImageIndex = fileSystemImageList.GetIndexForExtension(attachment.Extension);

            listItem.ImageIndex = wImageIndex;
            listItem.SelectedImageIndex = listItem.ImageIndex;

            return listItem;
        }

        /// <summary>
        /// The add panel is enabled and shown only when the control is not ReadOnly and a bound
        /// collection is not read-only. For example, a bound read-only collection hides the panel
        /// even when ReadOnly is false.
        /// </summary>
        private void UpdateEnabledState()
        {
            Panel wPanel = panelAddFile;

            if (ReadOnly == false)
            {
                if (attachments != null)
                {
                    wPanel.Enabled = attachments.IsReadOnly == false;
                }
                else
                {
                    wPanel.Enabled = false;
                }
            }
            else
            {
                wPanel.Enabled = false;
            }

            wPanel.Visible = wPanel.Enabled;
            this.ButtonBrowse.Enabled = !ReadOnly; //If the control is read only, disable the Browse for Attachments button, so they can't even try to use it.
        }

        /// <summary>
        /// Rebuilds every row from the bound collection, keeping the first selected attachment
        /// selected if it is still present. Inside a transaction, it only sets refreshPending and
        /// returns, leaving the rows as they were.
        /// </summary>
        private void populateListView()
        {
            // Assigned before the early return so that a request made during a transaction is
            // remembered.
            refreshPending = inTransaction;

            if (inTransaction) return;

            refreshPending = false;

            ListViewAttachments.BeginUpdate();

            if (attachments == null)
            {
                ClearList();

                ListViewAttachments.EndUpdate();

                return;
            }

            //attempt to preserve selection if it already exists.
            AttachmentItemTag z = null;

            // Only the first selected row is restored. With three rows selected, only the first
            // one is selected again after the rebuild.
            if (ListViewAttachments.SelectedItems.Count > 0)
            {
                z = ListViewAttachments.SelectedItems[0].Tag as AttachmentItemTag;
            }

            ClearList();

            foreach (Attachment wAttachment in attachments)
            {
                ClvItem listItem = CreateListItem(wAttachment);

                ListViewAttachments.Items.Add(listItem);
            }

            if (z != null)
            {
                foreach (ClvItem wItem in ListViewAttachments.Items)
                {
                    AttachmentItemTag wti = wItem.Tag as AttachmentItemTag;

                    if (wti != null)
                    {
                        // Compared by reference because the rows are recreated while the
                        // Attachment objects stay the same.
                        if (object.ReferenceEquals(wti.Attachment, z.Attachment))
                        {
                            wItem.Selected = true;
                            break;
                        }
                    }
                }
            }

            ListViewAttachments.EndUpdate();
        }

        /// <summary>
        /// Adds one file chosen in a dialog whose filter comes from the case file's extension white
        /// list. On failure, the reason from AddAttachmentFromFilePath is shown below the file
        /// name. The handler reads attachments.Owner, so it needs a bound collection;
        /// UpdateEnabledState disables the button's panel when none is bound.
        /// </summary>
        private void buttonBrowse_Click(object sender, System.EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                openFileDialog.CheckFileExists = true;
                openFileDialog.CheckPathExists = true;
                openFileDialog.Multiselect = false;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Title = UiText.DocumentLinkEditor_SelectAFileToAssign;
                openFileDialog.ValidateNames = true;
                BowTieCaseFile wCaseFile = attachments.Owner.OwningBowTieCaseFile;
                openFileDialog.Filter = AttachmentEditor.BuildFileFilter(wCaseFile.FileExtensionWhiteList);

                DialogResult dr = openFileDialog.ShowDialog(this);

                if (dr == DialogResult.OK)
                {
                    string wFilePath = openFileDialog.FileName;

                    string r;
                    bool result = Attachment.AddAttachmentFromFilePath(attachments, openFileDialog.FileName, out r);

                    if (result == false)
                    {
                        DialogResult wDialogResult = MessageBox.Show(this,
                            string.Format(UiText.Attachmentcollectioneditorcontrol_CouldNotAdd0, openFileDialog.FileName) +
                                "\r\n\r\n" +
                                    r,
                                        UiText.EntityEditorl_Error,
                                            MessageBoxButtons.OK,
                                                MessageBoxIcon.Information);
                    }
                }
            }
        }

        /// <summary>
        /// Offers a link effect only for local file drags onto an editable control. Anything else
        /// gets None, so the drop is refused.
        /// </summary>
        private void ListViewAttachments_DragEnter(object sender, DragEventArgs e)
        {
            e.Effect = DragDropEffects.None;

            if (ReadOnly)
            {
                return;
            }

            if (ShellDragDropHelper.IsLocalFileDrag(e))
            {
                e.Effect = DragDropEffects.Link;
            }
        }

        /// <summary>
        /// Opens the entity editor on the attachment captured by the menu's Opening handler; this
        /// item is enabled only when such an attachment exists.
        /// </summary>
        private void editTSMI_Click(object sender, EventArgs e)
        {
            DialogResult wDialogResult = EntityEditorForm.ShowEditor(this.ParentForm, contextAttachment, contextAttachment.ParentCollection);
        }

        /// <summary>
        /// Deletes the attachments captured when the menu opened, after a Yes/No prompt whose
        /// default button is No. One entity gets a message built from its GetShortenedText(100,
        /// true); several get a general message. All removals run inside one CommandManager
        /// transaction under the chosen description.
        /// </summary>
        private void deleteTSMI_Click(object sender, System.EventArgs e)
        {
            if (selectedEntities == null || !selectedEntities.Any()) return;

            if (selectedEntities.Any(element => element.IsReadOnly)) return;

            Entity wFirst = selectedEntities[0];

            string wMessage = caseFile.ToTerm(string.Format(UiText.AttachmentCollectionEditorControl_AreYouSureYouWantToDeleteAttachment, wFirst.GetShortenedText(100, true)));

            string caption = caseFile.ToTerm(UiText.AttachmentCollectionEditorControl_DeleteAttachmentSl);
            // The single-item transaction description is the caption without trailing dots, so a
            // caption ending in "..." loses them.
            string description = caption.TrimEnd('.');
            if (selectedEntities.Count > 1)
            {
                wMessage = caseFile.ToTerm(UiText.AttachmentCollectionEditorControl_AreYouSureYouWantToDeleteThe);
                description = caseFile.ToTerm(UiText.AttachmentCollectionEditorControl_DeleteAttachmentMl);
            }

            DialogResult wDialogResult = MessageBox.Show(wMessage, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2);

            if (wDialogResult == DialogResult.Yes)
            {
                CommandManager.Inst.BeginTransaction(description);

                foreach (Entity wEntity in selectedEntities)
                {
                    wEntity.ParentCollection.Remove(wEntity);
                }

                CommandManager.Inst.EndTransaction();
            }
        }

        /// <summary>
        /// Asks the attachment to supply its content, but only when it has a stored hash.
        /// </summary>
        private void viewTSMI_Click(object sender, EventArgs e)
        {
            if (contextAttachment.Hash.Length > 0)
            {
                contextAttachment.OnRequestContent();
            }
        }

        /// <summary>
        /// Puts the attachment's markdown link on the clipboard; the item is enabled only when the
        /// attachment has a file name.
        /// </summary>
        private void copyExportedAttachmentLinkToClipboardTSMI_Click(object sender, EventArgs e)
        {
            Clipboard.SetText(contextAttachment.GetMarkdownLink(true));
        }

        /// <summary>
        /// Copies the selection captured when the menu opened and then clears it, so another copy
        /// needs the menu to be opened again.
        /// </summary>
        private void copyTSMI_Click(object sender, System.EventArgs e)
        {
            if (entitiesToCopy?.Any() == true)
            {
                EntityClipboard.Inst.Copy(entitiesToCopy);
                entitiesToCopy = null;
            }
        }

        /// <summary>
        /// Checks the clipboard again at click time, because its content may have changed since the
        /// menu item was enabled.
        /// </summary>
        private void pasteTSMI_Click(object sender, System.EventArgs e)
        {
            IBowTieList wCollection = attachments;
            if (wCollection == null) return;
            if (wCollection.IsReadOnly) return;

            var wOwner = wCollection.Owner;

            bool vOutAreSafe;
            bool wEntitiesToPasteCanBePasted = EntityClipboard.Inst.CanPaste(wOwner, wCollection, out vOutAreSafe);

            if (wEntitiesToPasteCanBePasted)
            {
                var pasteResults = EntityClipboard.Inst.Paste(wOwner, wCollection, 0, 0);
            }
        }

        /// <summary>
        /// Rebuilds the menu state each time the menu opens. Every item starts disabled, the
        /// attachment under the mouse and the selection are captured into fields for the Click
        /// handlers, and the menu is cancelled when nothing is bound.
        /// </summary>
        private void ContextMenuAttachments_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // Disable everything for a start...
            foreach (ToolStripItem wMenuItem in ContextMenuAttachments.Items)
            {
                wMenuItem.Enabled = false;
            }

            contextAttachment = null;
            selectedEntities = null;

            if (CaseFile == null || attachments == null)
            {
                e.Cancel = true;
            }
            else
            {
                ClvItem wItem = ListViewAttachments.GetItemUnderMouse()?.Item;
                AttachmentItemTag wti = wItem?.Tag as AttachmentItemTag;

                contextAttachment = wti?.Attachment;

                if (contextAttachment != null)
                {
                    ContextMenuItemProperties.Enabled = true;
                    // Read-only attachments get a view caption instead of an edit caption; the
                    // editor opens in either case.
                    if (contextAttachment?.IsReadOnly == true)
                    {
                        ContextMenuItemProperties.Text = CaseFile.ToTerm(
                          UiText.AttachmentCollectionEditorControl_ViewDetails);
                    }
                    else
                    {
                        ContextMenuItemProperties.Text = CaseFile.ToTerm(
                           UiText.AttachmentCollectionEditorControl_EditDetails);
                    }

                    if (!string.IsNullOrEmpty(wti.Attachment.Hash))
                    {
                        ContextMenuItemViewDetails.Enabled = true;
                    }
                    else
                    {
                        ContextMenuItemViewDetails.Enabled = false;
                    }

                    if (!string.IsNullOrEmpty(contextAttachment.FileName))
                    {
                        copyExportedLinkToClipboardTSMI.Enabled = true;
                    }
                    else
                    {
                        copyExportedLinkToClipboardTSMI.Enabled = false;
                    }
                }

                IBowTieList wCollection = attachments;
                if (wCollection != null)
                {
                    var canPaste = false;
                    var wOwner = wCollection.Owner;
                    if (wOwner != null && !wCollection.IsReadOnly)
                    {
                        bool vOutAreSafe;
                        canPaste = EntityClipboard.Inst.CanPaste(wOwner, wCollection, out vOutAreSafe);
                    }
                    pasteAttachmentMenuItem.Enabled = canPaste;

                    var canCopy = false;
                    // Copy and delete act on the whole selection, which may differ from the row
                    // under the mouse.
                    var selCount = ListViewAttachments.SelectedItems?.Any() == true;
                    if (selCount)
                    {
                        var wSelected = ListViewAttachments.SelectedItems
                            .Select(i => (i.Tag as AttachmentItemTag)?.Attachment)
                            .Where(a => a != null);

                        selectedEntities = wSelected.Cast<Entity>().ToList();

                        canCopy = EntityClipboard.Inst.CanCopy(selectedEntities);
                        if (canCopy)
                        {
                            entitiesToCopy = selectedEntities;
                        }
                    }
                    copyAttachmentMenuItem.Enabled = canCopy;

                    var selItems = selectedEntities;

                    // Delete is enabled only when something is selected and none of it is
                    // read-only; deleteTSMI_Click checks the same rule again.
                    if (selItems?.Any() == true && !selItems.Any(x => x.IsReadOnly))
                    {
                        DeleteAttachmentMI.Enabled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Double-clicking forces a rebuild and a repaint of the list; it does not open the
        /// attachment.
        /// </summary>
        private void ListViewAttachments_DoubleClick(object sender, EventArgs e)
        {
            populateListView();
            ListViewAttachments.Invalidate();
        }

        /// <summary>
        /// Adds dropped files. A single file reports its specific error, while several files are
        /// added inside one transaction, and any failure produces one general message.
        /// </summary>
        private void ListViewAttachments_DragDrop(object sender, DragEventArgs e)
        {
            if (ReadOnly)
            {
                return;
            }

            string[] wFilesArray = ShellDragDropHelper.GetFileNamesFromDrop(e);

            IBowTieList collection = attachments;
            if (collection == null) return;

            if (wFilesArray.Length == 1)
            {
                string wError;
                if (Attachment.AddAttachmentFromFilePath(collection, wFilesArray[0], out wError) == false)
                {
                    MessageBox.Show(this, string.Format(UiText.AttCollectionEditorControl_CouldNotAdd0, wFilesArray[0]) + "\r\n\r\n" +
                        wError, UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
            else if (wFilesArray.Length > 1)
            {
                bool somethingDidntWork = false;

                CommandManager.Inst.BeginTransaction(CaseFile.ToTerm(UiText.AttCollectionEditorControl_AddAttachmentM));

                foreach (string wFile in wFilesArray)
                {
                    if (Attachment.AddAttachmentFromFilePath(collection, wFile) == false)
                    {
                        somethingDidntWork = true;
                    }
                }

                CommandManager.Inst.EndTransaction();

                if (somethingDidntWork)
                {
                    // The message is formatted with the first file name, whichever file actually
                    // failed.
                    MessageBox.Show(this, string.Format(
                      UiText.AttachmentCollectionEditorControl_SomeFilesHaveNotBeenAdded, wFilesArray[0]),
                          UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Information);
                }
            }
        }
    }
}
