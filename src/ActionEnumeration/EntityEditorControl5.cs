/*
 * A panel of captioned field editors for one or more entities, with two job-title pickers that can
 * add new job titles and reorder existing ones, and a link that opens server details for a single
 * entity. Construction builds the controls, maps each editor to a caption, and registers the
 * control with EditorRegistry. LoadEntities then stores the selection, sets up the picker buttons
 * and tooltips, and decides whether the link shows. Both job-title actions change the case file's
 * shared job-title list and then refill both pickers, so they always list the same entries. The
 * IsReadOnly setter is the only place editingFlag changes.
 */
#pragma warning disable 1591

namespace ActionEnumeration {
    using System;
    using System.Collections.Generic;
    using System.Windows.Forms;
    using Tordaza.Windows.Forms;
    using System.ComponentModel;
    using System.Drawing;
    using Northwoods.Go;
    using Tordaza.BowTieXP;
    using Result = System.Windows.Forms.DialogResult;
    using Tordaza.BowTieXP.Controls;
    using Tordaza.BowTieXP.Data;
    
    
    internal sealed class EntityEditorControl5 : UserControl, IEntityEditor {
        
        /// <summary>
        /// Supplies CaseFile and IsServerLinked. It must be assigned before LoadEntities or either
        /// job-title button is used, because those read it directly.
        /// </summary>
        private EditorHelper entityEditorHelper;
        
        private System.Windows.Forms.LinkLabel serverDetailsLink;
        
        private System.Windows.Forms.Panel linkPanel;
        
        private Tordaza.BowTieXP.Controls.TxtEdit nameEdit;
        
        private Tordaza.BowTieXP.Controls.TxtEdit titleEdit;
        
        private Tordaza.BowTieXP.Controls.TxtEdit notesEdit;
        
        private Tordaza.BowTieXP.Controls.BoolEdit flagEdit;
        
        private Tordaza.BowTieXP.Controls.DateEdit dateEdit;
        
        private Tordaza.BowTieXP.Controls.DropDownEdit listEdit;
        
        private Tordaza.BowTieXP.Controls.TxtEdit textEdit;
        
        private Tordaza.BowTieXP.Controls.DropDownEdit secondListEdit;
        
        private Tordaza.BowTieXP.Controls.DateEdit secondDateEdit;
        
        private Tordaza.BowTieXP.Controls.DropDownTreeEdit jobTitleEdit;
        
        private Tordaza.BowTieXP.Controls.DropDownTreeEdit secondJobTitleEdit;
        
        private Tordaza.BowTieXP.Controls.DropDownTreeEdit treeEdit;
        
        private Tordaza.BowTieXP.Controls.TxtEdit commentsEdit;
        
        private Tordaza.BowTieXP.Controls.TxtEdit serverInfoEdit;
        
        private Tordaza.BowTieXP.Controls.TxtEdit serverDetailEdit;
        
        /// <summary>
        /// Backs IsReadOnly. It is true only when the setter last received true while the current
        /// file was a server file.
        /// </summary>
        private bool editingFlag = false;
        
        /// <summary>
        /// Pairs each field editor with a caption string. Callers read it through BindingManager.
        /// </summary>
        private ControlCaptionMap controlTags = new ControlCaptionMap();
        
        /// <summary>
        /// The selection from the last LoadEntities call. OnServerDetailsLinkClicked reads its
        /// first element.
        /// </summary>
        private List<Entity> entities = new List<Entity>();
        
        private IContainer components = null;
        
        /// <summary>
        /// The order of these calls matters: InitializeEditor subscribes to events on controls that
        /// only exist after InitializeComponent has run.
        /// </summary>
        public EntityEditorControl5() {
            this.InitializeComponent();
            this.InitializeEditor();
            // Passing the current DPI as both old and new renders the link icon for the starting
            // DPI.
            this.UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }
        
        /// <summary>
        /// WinForms calls this override on a DPI change, so the link icon is redrawn at the new
        /// scale.
        /// </summary>
        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            this.UpdateDpiImages(deviceDpiOld, deviceDpiNew);
        }
        
        private void UpdateDpiImages(int oldDpi, int newDpi) {
            // Only newDpi affects the result. The icon is rebuilt from SVG at a size of 16.
            this.serverDetailsLink.UpdateOptionalImageFromSvg(16, newDpi);
        }
        
        private void InitializeEditor() {
            this.RegisterControlTags();
            EditorRegistry.Register(this);
        }
        
        public bool IsReadOnly {
            get {
                return this.editingFlag;
            }
            set {
                // With no current file, the null-conditional yields false. For example, setting
                // true on a non-server file leaves editingFlag false and clears read-only.
                if ((Config.Inst.CurrentFile?.IsBowTieServerFile ?? false)) {
                    if (value) {
                        this.editingFlag = true;
                        ControlStateHelper.SetReadOnly(this, this.EntityEditorHelper);
                    }
                    else {
                        this.editingFlag = false;
                        ControlStateHelper.ClearReadOnly(this, this.EntityEditorHelper);
                    }
                }
                else {
                    this.editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, this.EntityEditorHelper);
                }
            }
        }
        
        public void Reset() {
            // Assigning a new list leaves the list the caller passed to LoadEntities untouched.
            // Hiding the link keeps a click from reaching an empty list.
            this.entities = new List<Entity>();
            this.serverDetailsLink.Visible = false;
        }
        
        public TabControl Tabs {
            get {
                // This editor has no tab pages to expose.
                return null;
            }
        }
        
        public EditorHelper EntityEditorHelper {
            get {
                return this.entityEditorHelper;
            }
            set {
                this.entityEditorHelper = value;
            }
        }
        
        public ControlCaptionMap BindingManager {
            get {
                return this.controlTags;
            }
        }
        
        private void RegisterControlTags() {
            this.controlTags.Add(this.nameEdit, StringTable.GetResourceString(93651));
            this.controlTags.Add(this.titleEdit, StringTable.GetResourceString(5162));
            this.controlTags.Add(this.notesEdit, StringTable.GetResourceString(14444));
            this.controlTags.Add(this.flagEdit, StringTable.GetResourceString(183732));
            this.controlTags.Add(this.dateEdit, StringTable.GetResourceString(328058));
            this.controlTags.Add(this.listEdit, StringTable.GetResourceString(21996));
            this.controlTags.Add(this.textEdit, StringTable.GetResourceString(328079));
            this.controlTags.Add(this.secondListEdit, StringTable.GetResourceString(328114));
            this.controlTags.Add(this.secondDateEdit, StringTable.GetResourceString(93726));
            this.controlTags.Add(this.jobTitleEdit, StringTable.GetResourceString(188067));
            this.controlTags.Add(this.secondJobTitleEdit, StringTable.GetResourceString(93894));
            this.controlTags.Add(this.treeEdit, StringTable.GetResourceString(154971));
            this.controlTags.Add(this.commentsEdit, StringTable.GetResourceString(93749));
            this.controlTags.Add(this.serverInfoEdit, StringTable.GetResourceString(328131));
            this.controlTags.Add(this.serverDetailEdit, StringTable.GetResourceString(185694));
            // Both pickers share the same two handlers. Each handler checks the sender to tell
            // them apart.
            this.jobTitleEdit.Button1Click += new System.EventHandler(this.OnAddJobTitleClick);
            this.jobTitleEdit.Button2Click += new System.EventHandler(this.OnReorderJobTitlesClick);
            this.secondJobTitleEdit.Button1Click += new System.EventHandler(this.OnAddJobTitleClick);
            this.secondJobTitleEdit.Button2Click += new System.EventHandler(this.OnReorderJobTitlesClick);
        }
        
        public void LoadEntities(List<Entity> entities, IBowTieList list) {
            // Tooltips come from the case file's terms, so they are refreshed on every load rather
            // than set once.
            this.SetJobTitleButtonToolTips(this.EntityEditorHelper.CaseFile);
            this.serverDetailsLink.Visible = false;
            // The caller's list is stored by reference, and Reset later swaps in a new
            // list instead of clearing this one.
            this.entities = entities;
            // When the selection is non-empty, the add and reorder buttons are enabled only if the
            // case file's job-title collection is writable.
            if ((entities.Count > 0)) {
                bool canEdit = !this.EntityEditorHelper.CaseFile.JobTitles.IsReadOnly;
                this.jobTitleEdit.Button1Enabled = canEdit;
                this.jobTitleEdit.Button2Enabled = canEdit;
                this.secondJobTitleEdit.Button1Enabled = canEdit;
                this.secondJobTitleEdit.Button2Enabled = canEdit;
                bool serverLinked = this.EntityEditorHelper.IsServerLinked;
                this.serverDetailsLink.Text = UiText.EditorLnkBowTieServer_ViewBowTieServerDetails;
                // All three conditions must hold. For example, two selected server-linked entities
                // leave the link hidden, which lets the click handler rely on exactly one entity
                // being loaded.
                this.serverDetailsLink.Visible = (serverLinked && (entities.Count == 1) && entities[0].IsPartOfCaseFileTree);
                // The two server fields become display-only while server-linked and editable
                // otherwise. The empty-selection branch leaves them as they were.
                this.serverInfoEdit.DisplayOnly = serverLinked;
                this.serverDetailEdit.DisplayOnly = serverLinked;
            }
            else {
                // With nothing selected, the buttons are disabled regardless of the job-title
                // permissions.
                this.jobTitleEdit.Button1Enabled = false;
                this.jobTitleEdit.Button2Enabled = false;
                this.secondJobTitleEdit.Button1Enabled = false;
                this.secondJobTitleEdit.Button2Enabled = false;
            }
        }
        
        private void SetJobTitleButtonToolTips(BowTieCaseFile caseFile) {
            string addToolTip = caseFile.ToTerm(UiText.EntityEditor_AddNewCaseFileJobTitleS);
            string reorderToolTip = caseFile.ToTerm(UiText.EntityEditor_ChangeOrderOfCaseFileJobTitleM);
            this.jobTitleEdit.Button1ToolTip = addToolTip;
            this.jobTitleEdit.Button2ToolTip = reorderToolTip;
            this.secondJobTitleEdit.Button1ToolTip = addToolTip;
            this.secondJobTitleEdit.Button2ToolTip = reorderToolTip;
        }
        
        private void OnAddJobTitleClick(object sender, EventArgs e) {
            BowTieCaseFile caseFile = this.EntityEditorHelper.CaseFile;
            IBowTieList jobTitles = caseFile.JobTitles.JobTitles;
            DropDownTreeEdit target = null;
            // Any sender other than the two pickers leaves target null, and nothing happens.
            if ((sender == this.jobTitleEdit)) {
                target = this.jobTitleEdit;
            }
            else {
                if ((sender == this.secondJobTitleEdit)) {
                    target = this.secondJobTitleEdit;
                }
            }
            if ((target != null)) {
                JobTitle jobTitle = new JobTitle(caseFile);
                // AddNewItem is the callback that commits the new job title. Success is judged by
                // action.IsItemAdded, not by the returned dialog result.
                EntityEditorForm.PendingAction action = new EntityEditorForm.PendingAction(new EntityEditorForm.ItemActionHandler(this.AddNewItem), jobTitle, jobTitles, -1, false);
                System.Windows.Forms.DialogResult result = EntityEditorForm.ShowEditorWithCallback(this.ParentForm, jobTitle, jobTitles, action, false);
                if (action.IsItemAdded) {
                    // Both pickers are refilled so the new title is listed in each. Only the
                    // picker that was clicked receives the new value and is marked Touched.
                    this.jobTitleEdit.Fill(caseFile.GetTopLevelCollectionForType(typeof(JobTitle)), true);
                    this.secondJobTitleEdit.Fill(caseFile.GetTopLevelCollectionForType(typeof(JobTitle)), true);
                    target.Value = jobTitle;
                    target.Touched = true;
                }
            }
        }
        
        /// <summary>
        /// Appends to the end of the list whatever index and flag are, and always reports success.
        /// </summary>
        private bool AddNewItem(Entity entity, IBowTieList list, int index, bool flag) {
            list.Add(entity);
            return true;
        }
        
        private void OnReorderJobTitlesClick(object sender, EventArgs e) {
            BowTieCaseFile caseFile = this.EntityEditorHelper.CaseFile;
            IBowTieList jobTitles = caseFile.JobTitles.JobTitles;
            // With no job titles, no reorder dialog opens.
            if ((jobTitles.Count > 0)) {
                using (ReorderDialog dialog = new ReorderDialog(jobTitles)) {
                    Result result = dialog.ShowDialog(this);
                    if ((result == Result.OK)) {
                        // The new order is applied only when the dialog returns OK. Both pickers
                        // are then refilled to show it.
                        Entity.Reorder(jobTitles, dialog.NewEntitySequence);
                        this.jobTitleEdit.Fill(caseFile.GetTopLevelCollectionForType(typeof(JobTitle)), true);
                        this.secondJobTitleEdit.Fill(caseFile.GetTopLevelCollectionForType(typeof(JobTitle)), true);
                    }
                }
            }
        }
        
        private void OnServerDetailsLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
            // Reads the first entity. The link is visible only when LoadEntities received exactly
            // one entity.
            CurrentSession.ShowServerDetails(this.entities[0]);
        }
        
        protected override void Dispose(bool disposing) {
            if (disposing) {
                // components stays null unless something assigns it, so this guard skips disposal
                // in that case.
                if ((this.components != null)) {
                    this.components.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        
        /// <summary>
        /// Every editor docks to the top, and WinForms docks in reverse order of addition.
        /// linkPanel, added first, therefore sits at the bottom and nameEdit, added last, at the
        /// top. The two server fields start display-only, and both date pickers are limited to 1753
        /// through 9998.
        /// </summary>
        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(EntityEditorControl5));
            this.serverDetailsLink = new System.Windows.Forms.LinkLabel();
            this.linkPanel = new System.Windows.Forms.Panel();
            this.secondJobTitleEdit = new Tordaza.BowTieXP.Controls.DropDownTreeEdit();
            this.jobTitleEdit = new Tordaza.BowTieXP.Controls.DropDownTreeEdit();
            this.secondDateEdit = new Tordaza.BowTieXP.Controls.DateEdit();
            this.secondListEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.listEdit = new Tordaza.BowTieXP.Controls.DropDownEdit();
            this.dateEdit = new Tordaza.BowTieXP.Controls.DateEdit();
            this.flagEdit = new Tordaza.BowTieXP.Controls.BoolEdit();
            this.textEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.notesEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.nameEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.titleEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.treeEdit = new Tordaza.BowTieXP.Controls.DropDownTreeEdit();
            this.commentsEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.serverInfoEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.serverDetailEdit = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.linkPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // serverDetailsLink
            // 
            this.serverDetailsLink.Image = ((System.Drawing.Image)(resources.GetObject(StringTable.GetResourceString(328152))));
            this.serverDetailsLink.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.serverDetailsLink.Location = new System.Drawing.Point(208, 5);
            this.serverDetailsLink.Name = StringTable.GetResourceString(328209);
            this.serverDetailsLink.Size = new System.Drawing.Size(202, 21);
            this.serverDetailsLink.TabIndex = 0;
            this.serverDetailsLink.TabStop = true;
            this.serverDetailsLink.Tag = StringTable.GetResourceString(38602);
            this.serverDetailsLink.Text = StringTable.GetResourceString(246072);
            this.serverDetailsLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.serverDetailsLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnServerDetailsLinkClicked);
            // 
            // linkPanel
            // 
            this.linkPanel.Controls.Add(this.serverDetailsLink);
            this.linkPanel.Dock = System.Windows.Forms.DockStyle.Top;
            this.linkPanel.Location = new System.Drawing.Point(3, 497);
            this.linkPanel.Name = StringTable.GetResourceString(4068);
            this.linkPanel.Size = new System.Drawing.Size(504, 33);
            this.linkPanel.TabIndex = 15;
            // 
            // secondJobTitleEdit
            // 
            this.secondJobTitleEdit.Button1Enabled = true;
            this.secondJobTitleEdit.Button1Image = null;
            this.secondJobTitleEdit.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.secondJobTitleEdit.Button1ImageTag = StringTable.GetResourceString(156606);
            this.secondJobTitleEdit.Button1ToolTip = "";
            this.secondJobTitleEdit.Button1Visible = true;
            this.secondJobTitleEdit.Button2Enabled = true;
            this.secondJobTitleEdit.Button2Image = null;
            this.secondJobTitleEdit.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.secondJobTitleEdit.Button2ImageTag = StringTable.GetResourceString(44000);
            this.secondJobTitleEdit.Button2ToolTip = "";
            this.secondJobTitleEdit.Button2Visible = true;
            this.secondJobTitleEdit.Caption = StringTable.GetResourceString(328254);
            this.secondJobTitleEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.secondJobTitleEdit.CaptionClickEnabled = false;
            this.secondJobTitleEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.secondJobTitleEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.secondJobTitleEdit.CaptionVisible = true;
            this.secondJobTitleEdit.CaptionWidth = 175;
            this.secondJobTitleEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.secondJobTitleEdit.DisplayOnly = false;
            this.secondJobTitleEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.secondJobTitleEdit.DropDownWidth = 150;
            this.secondJobTitleEdit.Location = new System.Drawing.Point(3, 323);
            this.secondJobTitleEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.secondJobTitleEdit.Name = StringTable.GetResourceString(328299);
            this.secondJobTitleEdit.Padding = new System.Windows.Forms.Padding(2);
            this.secondJobTitleEdit.ReadOnly = false;
            this.secondJobTitleEdit.Size = new System.Drawing.Size(504, 25);
            this.secondJobTitleEdit.TabIndex = 11;
            this.secondJobTitleEdit.Touched = false;
            this.secondJobTitleEdit.Value = null;
            // 
            // jobTitleEdit
            // 
            this.jobTitleEdit.Button1Enabled = true;
            this.jobTitleEdit.Button1Image = null;
            this.jobTitleEdit.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.jobTitleEdit.Button1ImageTag = StringTable.GetResourceString(156606);
            this.jobTitleEdit.Button1ToolTip = "";
            this.jobTitleEdit.Button1Visible = true;
            this.jobTitleEdit.Button2Enabled = true;
            this.jobTitleEdit.Button2Image = null;
            this.jobTitleEdit.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.jobTitleEdit.Button2ImageTag = StringTable.GetResourceString(44000);
            this.jobTitleEdit.Button2ToolTip = "";
            this.jobTitleEdit.Button2Visible = true;
            this.jobTitleEdit.Caption = StringTable.GetResourceString(328344);
            this.jobTitleEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.jobTitleEdit.CaptionClickEnabled = false;
            this.jobTitleEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.jobTitleEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.jobTitleEdit.CaptionVisible = true;
            this.jobTitleEdit.CaptionWidth = 175;
            this.jobTitleEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.jobTitleEdit.DisplayOnly = false;
            this.jobTitleEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.jobTitleEdit.DropDownWidth = 150;
            this.jobTitleEdit.Location = new System.Drawing.Point(3, 132);
            this.jobTitleEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.jobTitleEdit.Name = StringTable.GetResourceString(328369);
            this.jobTitleEdit.Padding = new System.Windows.Forms.Padding(2);
            this.jobTitleEdit.ReadOnly = false;
            this.jobTitleEdit.Size = new System.Drawing.Size(504, 25);
            this.jobTitleEdit.TabIndex = 3;
            this.jobTitleEdit.Touched = false;
            this.jobTitleEdit.Value = null;
            // 
            // secondDateEdit
            // 
            this.secondDateEdit.Caption = StringTable.GetResourceString(328412);
            this.secondDateEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.secondDateEdit.CaptionClickEnabled = false;
            this.secondDateEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.secondDateEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.secondDateEdit.CaptionVisible = true;
            this.secondDateEdit.CaptionWidth = 175;
            this.secondDateEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.secondDateEdit.DisplayOnly = false;
            this.secondDateEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.secondDateEdit.DptMaxDate = new System.DateTime(9998, 12, 31, 0, 0, 0, 0);
            this.secondDateEdit.DptMinDate = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.secondDateEdit.DtpCustomFormat = null;
            this.secondDateEdit.DtpFormat = System.Windows.Forms.DateTimePickerFormat.Short;
            this.secondDateEdit.DtpMaxWidth = 192;
            this.secondDateEdit.Location = new System.Drawing.Point(3, 299);
            this.secondDateEdit.MinimumSize = new System.Drawing.Size(0, 24);
            this.secondDateEdit.Name = StringTable.GetResourceString(328433);
            this.secondDateEdit.Padding = new System.Windows.Forms.Padding(2);
            this.secondDateEdit.ReadOnly = false;
            this.secondDateEdit.Size = new System.Drawing.Size(504, 24);
            this.secondDateEdit.TabIndex = 10;
            this.secondDateEdit.Touched = false;
            this.secondDateEdit.Value = null;
            // 
            // secondListEdit
            // 
            this.secondListEdit.Button1Enabled = true;
            this.secondListEdit.Button1Image = null;
            this.secondListEdit.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.secondListEdit.Button1ImageTag = "";
            this.secondListEdit.Button1ToolTip = "";
            this.secondListEdit.Button1Visible = false;
            this.secondListEdit.Button2Enabled = true;
            this.secondListEdit.Button2Image = null;
            this.secondListEdit.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.secondListEdit.Button2ImageTag = "";
            this.secondListEdit.Button2ToolTip = "";
            this.secondListEdit.Button2Visible = false;
            this.secondListEdit.Caption = StringTable.GetResourceString(328114);
            this.secondListEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.secondListEdit.CaptionClickEnabled = false;
            this.secondListEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.secondListEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.secondListEdit.CaptionVisible = true;
            this.secondListEdit.CaptionWidth = 175;
            this.secondListEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.secondListEdit.DisplayOnly = false;
            this.secondListEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.secondListEdit.DrawItemHandler = null;
            this.secondListEdit.DropDownWidth = 323;
            this.secondListEdit.Location = new System.Drawing.Point(3, 274);
            this.secondListEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.secondListEdit.Name = StringTable.GetResourceString(328472);
            this.secondListEdit.Padding = new System.Windows.Forms.Padding(2);
            this.secondListEdit.ReadOnly = false;
            this.secondListEdit.Size = new System.Drawing.Size(504, 25);
            this.secondListEdit.TabIndex = 9;
            this.secondListEdit.Touched = false;
            this.secondListEdit.Value = null;
            // 
            // listEdit
            // 
            this.listEdit.Button1Enabled = true;
            this.listEdit.Button1Image = null;
            this.listEdit.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.listEdit.Button1ImageTag = "";
            this.listEdit.Button1ToolTip = "";
            this.listEdit.Button1Visible = false;
            this.listEdit.Button2Enabled = true;
            this.listEdit.Button2Image = null;
            this.listEdit.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.listEdit.Button2ImageTag = "";
            this.listEdit.Button2ToolTip = "";
            this.listEdit.Button2Visible = false;
            this.listEdit.Caption = StringTable.GetResourceString(21996);
            this.listEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.listEdit.CaptionClickEnabled = false;
            this.listEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.listEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listEdit.CaptionVisible = true;
            this.listEdit.CaptionWidth = 175;
            this.listEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.listEdit.DisplayOnly = false;
            this.listEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.listEdit.DrawItemHandler = null;
            this.listEdit.DropDownWidth = 323;
            this.listEdit.Location = new System.Drawing.Point(3, 249);
            this.listEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.listEdit.Name = StringTable.GetResourceString(328495);
            this.listEdit.Padding = new System.Windows.Forms.Padding(2);
            this.listEdit.ReadOnly = false;
            this.listEdit.Size = new System.Drawing.Size(504, 25);
            this.listEdit.TabIndex = 8;
            this.listEdit.Touched = false;
            this.listEdit.Value = null;
            // 
            // dateEdit
            // 
            this.dateEdit.Caption = StringTable.GetResourceString(328536);
            this.dateEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.dateEdit.CaptionClickEnabled = false;
            this.dateEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.dateEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dateEdit.CaptionVisible = true;
            this.dateEdit.CaptionWidth = 175;
            this.dateEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.dateEdit.DisplayOnly = false;
            this.dateEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.dateEdit.DptMaxDate = new System.DateTime(9998, 12, 31, 0, 0, 0, 0);
            this.dateEdit.DptMinDate = new System.DateTime(1753, 1, 1, 0, 0, 0, 0);
            this.dateEdit.DtpCustomFormat = null;
            this.dateEdit.DtpFormat = System.Windows.Forms.DateTimePickerFormat.Short;
            this.dateEdit.DtpMaxWidth = 192;
            this.dateEdit.Location = new System.Drawing.Point(3, 181);
            this.dateEdit.MinimumSize = new System.Drawing.Size(0, 24);
            this.dateEdit.Name = StringTable.GetResourceString(328549);
            this.dateEdit.Padding = new System.Windows.Forms.Padding(2);
            this.dateEdit.ReadOnly = false;
            this.dateEdit.Size = new System.Drawing.Size(504, 24);
            this.dateEdit.TabIndex = 5;
            this.dateEdit.Touched = false;
            this.dateEdit.Value = null;
            // 
            // flagEdit
            // 
            this.flagEdit.Caption = StringTable.GetResourceString(183732);
            this.flagEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.flagEdit.CaptionClickEnabled = false;
            this.flagEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.flagEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.flagEdit.CaptionVisible = false;
            this.flagEdit.CaptionWidth = 175;
            this.flagEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.flagEdit.DisplayOnly = false;
            this.flagEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.flagEdit.Location = new System.Drawing.Point(3, 205);
            this.flagEdit.Name = StringTable.GetResourceString(328578);
            this.flagEdit.Padding = new System.Windows.Forms.Padding(2);
            this.flagEdit.ReadOnly = false;
            this.flagEdit.Size = new System.Drawing.Size(504, 19);
            this.flagEdit.TabIndex = 6;
            this.flagEdit.Touched = false;
            this.flagEdit.Value = null;
            // 
            // textEdit
            // 
            this.textEdit.Caption = StringTable.GetResourceString(328613);
            this.textEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.textEdit.CaptionClickEnabled = false;
            this.textEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.textEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textEdit.CaptionVisible = true;
            this.textEdit.CaptionWidth = 175;
            this.textEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.textEdit.DisplayOnly = false;
            this.textEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.textEdit.Location = new System.Drawing.Point(3, 157);
            this.textEdit.MinimumSize = new System.Drawing.Size(0, 24);
            this.textEdit.MultiLine = false;
            this.textEdit.Name = StringTable.GetResourceString(328650);
            this.textEdit.Padding = new System.Windows.Forms.Padding(2);
            this.textEdit.ReadOnly = false;
            this.textEdit.Size = new System.Drawing.Size(504, 24);
            this.textEdit.TabIndex = 4;
            this.textEdit.Touched = false;
            this.textEdit.Value = null;
            // 
            // notesEdit
            // 
            this.notesEdit.Caption = StringTable.GetResourceString(14444);
            this.notesEdit.CaptionAlign = System.Drawing.ContentAlignment.TopLeft;
            this.notesEdit.CaptionClickEnabled = false;
            this.notesEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.notesEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.notesEdit.CaptionVisible = true;
            this.notesEdit.CaptionWidth = 175;
            this.notesEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.notesEdit.DisplayOnly = false;
            this.notesEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.notesEdit.Location = new System.Drawing.Point(3, 51);
            this.notesEdit.MultiLine = true;
            this.notesEdit.Name = StringTable.GetResourceString(321711);
            this.notesEdit.Padding = new System.Windows.Forms.Padding(2);
            this.notesEdit.ReadOnly = false;
            this.notesEdit.Size = new System.Drawing.Size(504, 81);
            this.notesEdit.TabIndex = 2;
            this.notesEdit.Touched = false;
            this.notesEdit.Value = null;
            // 
            // nameEdit
            // 
            this.nameEdit.Caption = StringTable.GetResourceString(93651);
            this.nameEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.nameEdit.CaptionClickEnabled = false;
            this.nameEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.nameEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nameEdit.CaptionVisible = true;
            this.nameEdit.CaptionWidth = 175;
            this.nameEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.nameEdit.DisplayOnly = false;
            this.nameEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.nameEdit.Location = new System.Drawing.Point(3, 3);
            this.nameEdit.MinimumSize = new System.Drawing.Size(0, 24);
            this.nameEdit.MultiLine = false;
            this.nameEdit.Name = StringTable.GetResourceString(321748);
            this.nameEdit.Padding = new System.Windows.Forms.Padding(2);
            this.nameEdit.ReadOnly = false;
            this.nameEdit.Size = new System.Drawing.Size(504, 24);
            this.nameEdit.TabIndex = 0;
            this.nameEdit.Touched = false;
            this.nameEdit.Value = null;
            // 
            // titleEdit
            // 
            this.titleEdit.Caption = StringTable.GetResourceString(5162);
            this.titleEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.titleEdit.CaptionClickEnabled = false;
            this.titleEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.titleEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.titleEdit.CaptionVisible = true;
            this.titleEdit.CaptionWidth = 175;
            this.titleEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.titleEdit.DisplayOnly = false;
            this.titleEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.titleEdit.Location = new System.Drawing.Point(3, 27);
            this.titleEdit.MinimumSize = new System.Drawing.Size(0, 24);
            this.titleEdit.MultiLine = false;
            this.titleEdit.Name = StringTable.GetResourceString(328687);
            this.titleEdit.Padding = new System.Windows.Forms.Padding(2);
            this.titleEdit.ReadOnly = false;
            this.titleEdit.Size = new System.Drawing.Size(504, 24);
            this.titleEdit.TabIndex = 1;
            this.titleEdit.Touched = false;
            this.titleEdit.Value = null;
            // 
            // treeEdit
            // 
            this.treeEdit.Button1Enabled = true;
            this.treeEdit.Button1Image = null;
            this.treeEdit.Button1ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.treeEdit.Button1ImageTag = "";
            this.treeEdit.Button1ToolTip = "";
            this.treeEdit.Button1Visible = false;
            this.treeEdit.Button2Enabled = true;
            this.treeEdit.Button2Image = null;
            this.treeEdit.Button2ImageAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.treeEdit.Button2ImageTag = "";
            this.treeEdit.Button2ToolTip = "";
            this.treeEdit.Button2Visible = false;
            this.treeEdit.Caption = StringTable.GetResourceString(154971);
            this.treeEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.treeEdit.CaptionClickEnabled = false;
            this.treeEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.treeEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.treeEdit.CaptionVisible = true;
            this.treeEdit.CaptionWidth = 175;
            this.treeEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.treeEdit.DisplayOnly = false;
            this.treeEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.treeEdit.DropDownWidth = 150;
            this.treeEdit.Location = new System.Drawing.Point(3, 224);
            this.treeEdit.MinimumSize = new System.Drawing.Size(0, 25);
            this.treeEdit.Name = StringTable.GetResourceString(328710);
            this.treeEdit.Padding = new System.Windows.Forms.Padding(2);
            this.treeEdit.ReadOnly = false;
            this.treeEdit.Size = new System.Drawing.Size(504, 25);
            this.treeEdit.TabIndex = 7;
            this.treeEdit.Touched = false;
            this.treeEdit.Value = null;
            // 
            // commentsEdit
            // 
            this.commentsEdit.Caption = StringTable.GetResourceString(328739);
            this.commentsEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.commentsEdit.CaptionClickEnabled = false;
            this.commentsEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.commentsEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.commentsEdit.CaptionVisible = true;
            this.commentsEdit.CaptionWidth = 175;
            this.commentsEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.commentsEdit.DisplayOnly = false;
            this.commentsEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.commentsEdit.Location = new System.Drawing.Point(3, 348);
            this.commentsEdit.MinimumSize = new System.Drawing.Size(0, 22);
            this.commentsEdit.MultiLine = true;
            this.commentsEdit.Name = StringTable.GetResourceString(328772);
            this.commentsEdit.Padding = new System.Windows.Forms.Padding(2);
            this.commentsEdit.ReadOnly = false;
            this.commentsEdit.Size = new System.Drawing.Size(504, 101);
            this.commentsEdit.TabIndex = 12;
            this.commentsEdit.Touched = false;
            this.commentsEdit.Value = null;
            // 
            // serverInfoEdit
            // 
            this.serverInfoEdit.Caption = StringTable.GetResourceString(328131);
            this.serverInfoEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.serverInfoEdit.CaptionClickEnabled = false;
            this.serverInfoEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.serverInfoEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serverInfoEdit.CaptionVisible = true;
            this.serverInfoEdit.CaptionWidth = 175;
            this.serverInfoEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.serverInfoEdit.DisplayOnly = true;
            this.serverInfoEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.serverInfoEdit.Location = new System.Drawing.Point(3, 473);
            this.serverInfoEdit.MinimumSize = new System.Drawing.Size(0, 24);
            this.serverInfoEdit.MultiLine = false;
            this.serverInfoEdit.Name = StringTable.GetResourceString(328815);
            this.serverInfoEdit.Padding = new System.Windows.Forms.Padding(2);
            this.serverInfoEdit.ReadOnly = false;
            this.serverInfoEdit.Size = new System.Drawing.Size(504, 24);
            this.serverInfoEdit.TabIndex = 14;
            this.serverInfoEdit.Touched = false;
            this.serverInfoEdit.Value = null;
            // 
            // serverDetailEdit
            // 
            this.serverDetailEdit.Caption = StringTable.GetResourceString(185694);
            this.serverDetailEdit.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.serverDetailEdit.CaptionClickEnabled = false;
            this.serverDetailEdit.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.serverDetailEdit.CaptionFont = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.serverDetailEdit.CaptionVisible = true;
            this.serverDetailEdit.CaptionWidth = 175;
            this.serverDetailEdit.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.serverDetailEdit.DisplayOnly = true;
            this.serverDetailEdit.Dock = System.Windows.Forms.DockStyle.Top;
            this.serverDetailEdit.Location = new System.Drawing.Point(3, 449);
            this.serverDetailEdit.MinimumSize = new System.Drawing.Size(0, 24);
            this.serverDetailEdit.MultiLine = false;
            this.serverDetailEdit.Name = StringTable.GetResourceString(328850);
            this.serverDetailEdit.Padding = new System.Windows.Forms.Padding(2);
            this.serverDetailEdit.ReadOnly = false;
            this.serverDetailEdit.Size = new System.Drawing.Size(504, 24);
            this.serverDetailEdit.TabIndex = 13;
            this.serverDetailEdit.Touched = false;
            this.serverDetailEdit.Value = null;
            // 
            // EntityEditorControl5
            // 
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(484, 482);
            this.Controls.Add(this.linkPanel);
            this.Controls.Add(this.serverInfoEdit);
            this.Controls.Add(this.serverDetailEdit);
            this.Controls.Add(this.commentsEdit);
            this.Controls.Add(this.secondJobTitleEdit);
            this.Controls.Add(this.secondDateEdit);
            this.Controls.Add(this.secondListEdit);
            this.Controls.Add(this.listEdit);
            this.Controls.Add(this.treeEdit);
            this.Controls.Add(this.flagEdit);
            this.Controls.Add(this.dateEdit);
            this.Controls.Add(this.textEdit);
            this.Controls.Add(this.jobTitleEdit);
            this.Controls.Add(this.notesEdit);
            this.Controls.Add(this.titleEdit);
            this.Controls.Add(this.nameEdit);
            this.Name = StringTable.GetResourceString(328875);
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(510, 549);
            this.linkPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
