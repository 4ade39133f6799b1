#pragma warning disable
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    partial class DisplayOptionsForm
    {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DisplayOptionsForm));
			this.okCancelButton1 = new System.Windows.Forms.Button();
			this.profilesList = new Tordaza.Windows.Forms.ClvListView();
			this.clvColumnHeader1 = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.clvColumnHeader2 = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.okCancelButton2 = new System.Windows.Forms.Panel();
			this.panel2 = new System.Windows.Forms.Panel();
			this.showDiagramElementsOnProfileLabel = new System.Windows.Forms.Label();
			this.cancelButton = new System.Windows.Forms.Button();
			this.profileContextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.toolStripMenuItemAdd = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemDelete = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemRename = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemEdit = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripMenuItemLoadByDefault = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItemOptionsIntoProfile = new System.Windows.Forms.ToolStripMenuItem();
			this.okCancelButton2.SuspendLayout();
			this.panel2.SuspendLayout();
			this.profileContextMenuStrip.SuspendLayout();
			this.SuspendLayout();
			// 
			// okCancelButton1
			// 
			resources.ApplyResources(this.okCancelButton1, "okCancelButton1");
			this.okCancelButton1.Name = "okCancelButton1";
			this.okCancelButton1.Click += new System.EventHandler(this.okCancelButton1_Click);
			// 
			// profilesList
			// 
			this.profilesList.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
            this.clvColumnHeader1,
            this.clvColumnHeader2});
			resources.ApplyResources(this.profilesList, "profilesList");
			this.profilesList.HideSelection = false;
			this.profilesList.Name = "profilesList";
			this.profilesList.NonReorderableColumnsFromLeft = 1;
			this.profilesList.ShowPlusMinus = true;
			this.profilesList.ShowRootTreeLines = true;
			this.profilesList.ShowTreeLines = true;
			this.profilesList.VerticalScrollBarValue = 0;
			this.profilesList.SelectedItemsChanged += new System.EventHandler(this.profilesList_SelectedItemsChanged);
			this.profilesList.PopItemContextMenu += new Tordaza.Windows.Forms.ClvListViewEventHandler(this.profilesList_PopItemContextMenu);
			this.profilesList.Click += new System.EventHandler(this.profilesList_Click);
			this.profilesList.DoubleClick += new System.EventHandler(this.profilesList_DoubleClick);
			// 
			// clvColumnHeader1
			// 
			this.clvColumnHeader1.BackColor = System.Drawing.SystemColors.Control;
			this.clvColumnHeader1.Tag = null;
			resources.ApplyResources(this.clvColumnHeader1, "clvColumnHeader1");
			this.clvColumnHeader1.Width = 400;
			// 
			// clvColumnHeader2
			// 
			this.clvColumnHeader2.BackColor = System.Drawing.SystemColors.Control;
			this.clvColumnHeader2.DisplayIndex = 1;
			this.clvColumnHeader2.MinimumWidth = 19;
			this.clvColumnHeader2.Tag = null;
			resources.ApplyResources(this.clvColumnHeader2, "clvColumnHeader2");
			this.clvColumnHeader2.Width = 85;
			// 
			// okCancelButton2
			// 
			this.okCancelButton2.Controls.Add(this.okCancelButton1);
			resources.ApplyResources(this.okCancelButton2, "okCancelButton2");
			this.okCancelButton2.Name = "okCancelButton2";
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.showDiagramElementsOnProfileLabel);
			resources.ApplyResources(this.panel2, "panel2");
			this.panel2.Name = "panel2";
            // 
            // showDiagramElementsOnProfileLabel
            // 
            resources.ApplyResources(this.showDiagramElementsOnProfileLabel, "showDiagramElementsOnProfileLabel");
            this.showDiagramElementsOnProfileLabel.Name = "showDiagramElementsOnProfileLabel";
            // 
            // cancelButton
            // 
            resources.ApplyResources(this.cancelButton, "cancelButton");
			this.cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancelButton.Name = "cancelButton";
			// 
			// profileContextMenuStrip
			// 
			this.profileContextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripMenuItemAdd,
            this.toolStripMenuItemDelete,
            this.toolStripMenuItemRename,
            this.toolStripMenuItemEdit,
            this.toolStripSeparator1,
            this.toolStripMenuItemLoadByDefault,
            this.toolStripMenuItemOptionsIntoProfile});
			this.profileContextMenuStrip.Name = "profileContextMenuStrip";
			resources.ApplyResources(this.profileContextMenuStrip, "profileContextMenuStrip");
			// 
			// toolStripMenuItemAdd
			// 
			this.toolStripMenuItemAdd.Name = "toolStripMenuItemAdd";
			resources.ApplyResources(this.toolStripMenuItemAdd, "toolStripMenuItemAdd");
			this.toolStripMenuItemAdd.Click += new System.EventHandler(this.toolStripMenuItemAdd_Click);
			// 
			// toolStripMenuItemDelete
			// 
			this.toolStripMenuItemDelete.Name = "toolStripMenuItemEdit";
			resources.ApplyResources(this.toolStripMenuItemDelete, "toolStripMenuItemEdit");
			this.toolStripMenuItemDelete.Tag = "LoadOnFileLoad";
			this.toolStripMenuItemDelete.Click += new System.EventHandler(this.toolStripMenuItemDelete_Click);
			// 
			// toolStripMenuItemRename
			// 
			this.toolStripMenuItemRename.Name = "toolStripMenuItemLoadByDefault";
			resources.ApplyResources(this.toolStripMenuItemRename, "toolStripMenuItemLoadByDefault");
			this.toolStripMenuItemRename.Click += new System.EventHandler(this.toolStripMenuItemRename_Click);
			// 
			// toolStripMenuItemEdit
			// 
			this.toolStripMenuItemEdit.Name = "toolStripMenuItemCopy";
			resources.ApplyResources(this.toolStripMenuItemEdit, "toolStripMenuItemCopy");
			this.toolStripMenuItemEdit.Tag = "Copy";
			this.toolStripMenuItemEdit.Click += new System.EventHandler(this.toolStripMenuItemEdit_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			resources.ApplyResources(this.toolStripSeparator1, "toolStripSeparator1");
			// 
			// toolStripMenuItemLoadByDefault
			// 
			this.toolStripMenuItemLoadByDefault.Name = "toolStripMenuItemOptionsIntoProfile";
			resources.ApplyResources(this.toolStripMenuItemLoadByDefault, "toolStripMenuItemOptionsIntoProfile");
			this.toolStripMenuItemLoadByDefault.Click += new System.EventHandler(this.toolStripMenuItemLoadByDefault_Click);
			// 
			// toolStripMenuItemOptionsIntoProfile
			// 
			this.toolStripMenuItemOptionsIntoProfile.Name = "toolStripMenuItemProfileIntoOptions";
			resources.ApplyResources(this.toolStripMenuItemOptionsIntoProfile, "toolStripMenuItemProfileIntoOptions");
			this.toolStripMenuItemOptionsIntoProfile.Tag = "Fixed";
			this.toolStripMenuItemOptionsIntoProfile.Click += new System.EventHandler(this.toolStripMenuItemOptionsIntoProfile_Click);
			// 
			// DisplayOptionsForm
			// 
			this.AcceptButton = this.okCancelButton1;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.cancelButton;
			this.Controls.Add(this.profilesList);
			this.Controls.Add(this.panel2);
			this.Controls.Add(this.okCancelButton2);
			this.Controls.Add(this.cancelButton);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ModifyDiagramDisplayOptionsProfilesForm";
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.DisplayOptionsForm_Load);
			this.okCancelButton2.ResumeLayout(false);
			this.panel2.ResumeLayout(false);
			this.profileContextMenuStrip.ResumeLayout(false);
			this.ResumeLayout(false);

		}

        #endregion

        private System.Windows.Forms.Button okCancelButton1;
        private ClvListView profilesList;
        private ClvColumnHeader clvColumnHeader1;
        private System.Windows.Forms.Panel okCancelButton2;
        private System.Windows.Forms.Panel panel2;
        private System.Windows.Forms.Label showDiagramElementsOnProfileLabel;
        private ClvColumnHeader clvColumnHeader2;
        private System.Windows.Forms.Button cancelButton;
        private System.Windows.Forms.ContextMenuStrip profileContextMenuStrip;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemAdd;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemDelete;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemRename;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemEdit;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemLoadByDefault;
        private System.Windows.Forms.ToolStripMenuItem toolStripMenuItemOptionsIntoProfile;
    }
}
