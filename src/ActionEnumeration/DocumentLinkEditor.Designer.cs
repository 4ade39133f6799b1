using Tordaza.BowTieXP.Data;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza;
using Tordaza.BowTieXP.Properties;
using System.Web;

namespace ActionEnumeration
{
    sealed class DocumentLinkEditor : UserControl, IEntityEditor
    {
        protected override void RescaleConstantsForDpi(int _deviceDpiOld, int _deviceDpiNew)
        {
            base.RescaleConstantsForDpi(_deviceDpiOld, _deviceDpiNew);
            MethodForTestPurposes(_deviceDpiOld, _deviceDpiNew);
        }

        void MethodForTestPurposes(int _deviceDpiOld, int _deviceDpiNew)
        {
            fileBrowseButton.UpdateOptionalImageFromSvg(16);
            fileOpenButton.UpdateOptionalImageFromSvg(16);
        }

        private EditorHelper entityEditorHelper;
        private bool editingFlag = false;
        private ControlCaptionMap controlTags = new ControlCaptionMap();

        public DocumentLinkEditor()
        {
            InitializeComponent();
            this.InitializeShortcuts();
            txtPath_FilePath.ValueChanged
                     += new EventHandler(txtPath_FilePath_ValueChanged);
            this.MethodForTestPurposes(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        private void InitializeShortcuts()
        {
            InitializeLocalizedStrings();
            fileBrowseButton.Text = UiText.DocumentLinkEditor_BtnBrowseText;
            fileOpenButton.Text = UiText.DocumentLinkEditor_BtnOpenText;
            EditorRegistry.Register(this);
        }

        // Indicates whether this control is in ReadOnly mode
        public bool IsReadOnly
        {
            get { return editingFlag; }
            set
            {
                if (value)
                {
                    editingFlag = true;
                    ControlStateHelper.SetReadOnly(this, EntityEditorHelper);
                }
                else
                {
                    editingFlag = false;
                    ControlStateHelper.ClearReadOnly(this, EntityEditorHelper);
                }
                fileBrowseButton.Enabled = !editingFlag;
                fileBrowseButton.Visible = !editingFlag;
                AllowDrop = !editingFlag;
            }
        }

        public void Reset()
        {
            // NOP, since the only action when IsReadOnly changes is to enable or disable the controls
        }

        // Reference to the tab control where this editor control lives
        public TabControl Tabs
        {
            get
            {
                return null;
            }
        }

        // Reference to the entity editor helper
        public EditorHelper EntityEditorHelper
        {
            get { return entityEditorHelper; }
            set { entityEditorHelper = value; }
        }

        public ControlCaptionMap BindingManager
        {
            get { return controlTags; }
        }

        private void InitializeLocalizedStrings()
        {
            controlTags.Add(txtPath_AlternateText, "Alt. Text");
            controlTags.Add(nameTextBox, "Name");
            controlTags.Add(comment, "Comment");
            controlTags.Add(txtPath_FilePath, "File Path");
        }

        public void LoadEntities(List<Entity> selectedEntities, IBowTieList _mainList)
        {
        }


        // Handle the DragDrop event on this DocumentLink
        private void HandleDocumentLinkDragDrop(Object sender, DragEventArgs dragEvent)
        {
            string[] draggedFiles = ShellDragDropHelper.GetFileNamesFromDrop(dragEvent);
            if (draggedFiles.Length == 1)
            {
                txtPath_FilePath.Value = DocumentLink.DeduceRelativePath(EntityEditorHelper.CaseFile.LastKnownPath, draggedFiles[0]);
                txtPath_FilePath.Touched = true;
            }
            else if (draggedFiles.Length > 1)
            {
                string prompt = EntityEditorHelper.CaseFile.ToTerm(UiText.DocumentLinkEditor_YouCanOnlyAssignOneDocumentPerDocumentLink);
                DialogResult result = MessageBox.Show(prompt, UiText.DocumentLinkEditor_Assigment, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
            }
        }

        private void HandleDocumentLinkDragEnter(Object sender, DragEventArgs dragEvent)
        {
            dragEvent.Effect = DragDropEffects.None;
            if (ShellDragDropHelper.IsValidSingleLocationShellDrag(dragEvent))
                dragEvent.Effect = DragDropEffects.Link;
        }

        //Enable open button if document link path is not null
        private void txtPath_FilePath_ValueChanged(object sender, EventArgs e)
        {
            string fileName = txtPath_FilePath.Value as string;
            fileOpenButton.Enabled = !String.IsNullOrEmpty(fileName);
        }

        private void BrowseForFile(object sender, EventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.CheckFileExists = true;
                dlg.CheckPathExists = true;
                dlg.Multiselect = false;
                dlg.RestoreDirectory = true;
                dlg.Title = UiText.DocumentLinkEditor_SelectAFileToAssign;
                dlg.ValidateNames = true;
                DialogResult result = dlg.ShowDialog(this);
                if (result == DialogResult.OK)
                {
                    if ((ModifierKeys & Keys.Shift) == Keys.Shift)
                        txtPath_FilePath.Value = DocumentLink.DeduceRelativePath(EntityEditorHelper.CaseFile.LastKnownPath, dlg.FileName);
                    else
                        txtPath_FilePath.Value = DocumentLink.DeduceRelativePath(EntityEditorHelper.CaseFile.LastKnownPath, ShellDragDropHelper.GetUniversalName(dlg.FileName));
                    txtPath_FilePath.Touched = true;
                }
            }
        }

        private void HandleDocumentLinkOpen(object sender, EventArgs e)
        {
            string path = txtPath_FilePath.Value as string;
            if (String.IsNullOrEmpty(path))
                return;

            DocumentLink temp = null;
            if (EntityEditorHelper.CurrentSelectedEntities != null && EntityEditorHelper.CurrentSelectedEntities.Count > 0)
                temp = (EntityEditorHelper.CurrentSelectedEntities[0] as DocumentLink);
            if (temp != null)
                temp.Open(path);
        }

        // Clean up any resources being used
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DocumentLinkEditor));
            this.fileBrowseButton = new System.Windows.Forms.Button();
            this.tooltips = new System.Windows.Forms.ToolTip(this.components);
            this.fileOpenButton = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.txtPath_AlternateText = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.nameTextBox = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.comment = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.txtPath_FilePath = new Tordaza.BowTieXP.Controls.TxtEdit();
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // fileBrowseButton
            // 
            this.fileBrowseButton.AllowDrop = true;
            this.fileBrowseButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.fileBrowseButton.Image = ((System.Drawing.Image)(resources.GetObject("fileBrowseButton.Image")));
            this.fileBrowseButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fileBrowseButton.Location = new System.Drawing.Point(347, 3);
            this.fileBrowseButton.Name = "fileBrowseButton";
            this.fileBrowseButton.Size = new System.Drawing.Size(140, 24);
            this.fileBrowseButton.TabIndex = 1;
            this.fileBrowseButton.Tag = "<indexentry content=\"document link editor, assign element button\" subject=\"Doc" +
    "ument Link Editor — Assign Element Button\"/>";
            this.fileBrowseButton.Text = "Bla";
            this.tooltips.SetToolTip(this.fileBrowseButton, "Browse for a document to assign or drag and drop a document");
            this.fileBrowseButton.Click += new System.EventHandler(this.BrowseForFile);
            // 
            // fileOpenButton
            // 
            this.fileOpenButton.AllowDrop = true;
            this.fileOpenButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.fileOpenButton.Enabled = false;
            this.fileOpenButton.Image = ((System.Drawing.Image)(resources.GetObject("fileOpenButton.Image")));
            this.fileOpenButton.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.fileOpenButton.Location = new System.Drawing.Point(3, 50);
            this.fileOpenButton.Name = "fileOpenButton";
            this.fileOpenButton.Size = new System.Drawing.Size(484, 31);
            this.fileOpenButton.TabIndex = 2;
            this.fileOpenButton.Tag = "<indexentry content=\"document link editor, open document button\" subject=\"Docum" +
    "ent Link Editor — Open Document Button\"/>";
            this.fileOpenButton.Text = "Bla";
            this.fileOpenButton.Click += new System.EventHandler(this.HandleDocumentLinkOpen);
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this.fileOpenButton);
            this.panel1.Controls.Add(this.fileBrowseButton);
            this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel1.Location = new System.Drawing.Point(3, 222);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(490, 84);
            this.panel1.TabIndex = 4;
            // 
            // txtPath_AlternateText
            // 
            this.txtPath_AlternateText.Caption = "Alt. Text";
            this.txtPath_AlternateText.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtPath_AlternateText.CaptionClickEnabled = false;
            this.txtPath_AlternateText.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtPath_AlternateText.CaptionFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPath_AlternateText.CaptionVisible = true;
            this.txtPath_AlternateText.CaptionWidth = 175;
            this.txtPath_AlternateText.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtPath_AlternateText.DisplayOnly = false;
            this.txtPath_AlternateText.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtPath_AlternateText.Location = new System.Drawing.Point(3, 3);
            this.txtPath_AlternateText.MultiLine = false;
            this.txtPath_AlternateText.Name = "txtPath_AlternateText";
            this.txtPath_AlternateText.Padding = new System.Windows.Forms.Padding(2);
            this.txtPath_AlternateText.ReadOnly = false;
            this.txtPath_AlternateText.Size = new System.Drawing.Size(490, 24);
            this.txtPath_AlternateText.TabIndex = 0;
            this.txtPath_AlternateText.Touched = false;
            this.txtPath_AlternateText.Value = null;
            // 
            // nameTextBox
            // 
            this.nameTextBox.Caption = "Name";
            this.nameTextBox.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.nameTextBox.CaptionClickEnabled = false;
            this.nameTextBox.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.nameTextBox.CaptionFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.nameTextBox.CaptionVisible = true;
            this.nameTextBox.CaptionWidth = 175;
            this.nameTextBox.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.nameTextBox.DisplayOnly = false;
            this.nameTextBox.Dock = System.Windows.Forms.DockStyle.Top;
            this.nameTextBox.Location = new System.Drawing.Point(3, 27);
            this.nameTextBox.MultiLine = false;
            this.nameTextBox.Name = "nameTextBox";
            this.nameTextBox.Padding = new System.Windows.Forms.Padding(2);
            this.nameTextBox.ReadOnly = false;
            this.nameTextBox.Size = new System.Drawing.Size(490, 24);
            this.nameTextBox.TabIndex = 1;
            this.nameTextBox.Touched = false;
            this.nameTextBox.Value = null;
            // 
            // comment
            // 
            this.comment.Caption = "Comment";
            this.comment.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.comment.CaptionClickEnabled = false;
            this.comment.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.comment.CaptionFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.comment.CaptionVisible = true;
            this.comment.CaptionWidth = 175;
            this.comment.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.comment.DisplayOnly = false;
            this.comment.Dock = System.Windows.Forms.DockStyle.Fill;
            this.comment.Location = new System.Drawing.Point(3, 75);
            this.comment.MultiLine = true;
            this.comment.Name = "comment";
            this.comment.Padding = new System.Windows.Forms.Padding(2);
            this.comment.ReadOnly = false;
            this.comment.Size = new System.Drawing.Size(490, 147);
            this.comment.TabIndex = 3;
            this.comment.Touched = false;
            this.comment.Value = null;
            // 
            // txtPath_FilePath
            // 
            this.txtPath_FilePath.Caption = "File Path";
            this.txtPath_FilePath.CaptionAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.txtPath_FilePath.CaptionClickEnabled = false;
            this.txtPath_FilePath.CaptionColor = System.Drawing.SystemColors.ControlText;
            this.txtPath_FilePath.CaptionFont = new System.Drawing.Font("Arial", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.txtPath_FilePath.CaptionVisible = true;
            this.txtPath_FilePath.CaptionWidth = 175;
            this.txtPath_FilePath.CaptionWidthMode = Tordaza.BowTieXP.Controls.EditControlBase.CaptionWidthModes.Absolute;
            this.txtPath_FilePath.DisplayOnly = false;
            this.txtPath_FilePath.Dock = System.Windows.Forms.DockStyle.Top;
            this.txtPath_FilePath.Location = new System.Drawing.Point(3, 51);
            this.txtPath_FilePath.MultiLine = false;
            this.txtPath_FilePath.Name = "txtPath_FilePath";
            this.txtPath_FilePath.Padding = new System.Windows.Forms.Padding(2);
            this.txtPath_FilePath.ReadOnly = false;
            this.txtPath_FilePath.Size = new System.Drawing.Size(490, 24);
            this.txtPath_FilePath.TabIndex = 2;
            this.txtPath_FilePath.Touched = false;
            this.txtPath_FilePath.Value = null;
            // 
            // DocumentLinkEditor
            // 
            this.AllowDrop = true;
            this.AutoScroll = true;
            this.AutoScrollMinSize = new System.Drawing.Size(465, 220);
            this.Controls.Add(this.comment);
            this.Controls.Add(this.txtPath_FilePath);
            this.Controls.Add(this.nameTextBox);
            this.Controls.Add(this.txtPath_AlternateText);
            this.Controls.Add(this.panel1);
            this.Name = "DocumentLinkEditor";
            this.Padding = new System.Windows.Forms.Padding(3);
            this.Size = new System.Drawing.Size(496, 309);
            this.tooltips.SetToolTip(this, "Document Link Properties Editor");
            this.DragDrop += new System.Windows.Forms.DragEventHandler(this.HandleDocumentLinkDragDrop);
            this.DragEnter += new System.Windows.Forms.DragEventHandler(this.HandleDocumentLinkDragEnter);
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        #endregion

        //
        // Required member for the component designer - do not modify or
        // move the code in this region with the code editor.
        //
        private System.ComponentModel.IContainer components = null;

        private TxtEdit txtPath_AlternateText;
        private System.Windows.Forms.ToolTip tooltips;
        private System.Windows.Forms.Button fileBrowseButton;
        private System.Windows.Forms.Button fileOpenButton;
        private Panel panel1;
        private TxtEdit nameTextBox;
        private TxtEdit comment;
        private TxtEdit txtPath_FilePath;
    }
}
