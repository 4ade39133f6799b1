namespace ActionEnumeration
{
	using System;
	using System.Drawing;
	using System.Windows.Forms;

	using Tordaza.Windows.Forms;
	
	/// <summary>
	/// Summary description for FormImportEntities.
	/// </summary>
	internal sealed partial class ImportEntitiesForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

        private Tordaza.Windows.Forms.ClvColumnHeader columnEntity;
        private Tordaza.Windows.Forms.ClvColumnHeader columnCheck;
        private System.Windows.Forms.ContextMenuStrip contextMenu;
        private System.Windows.Forms.ToolStripMenuItem menuToggleItem;
        private System.Windows.Forms.ToolStripMenuItem menuToggleItemAndChildren;
        private System.Windows.Forms.ToolStripMenuItem menuCheckItemAndChildren;
        private System.Windows.Forms.ToolStripMenuItem menuUncheckItemAndChildren;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonImport;
        private Label labelInstructions;
        private Panel panelButtons;
        private TextBox textBoxStatus;
        private Label labelHeader;
        private Panel panelLegend;
        private Label labelLegend2;
        private Label labelLegend3;
        private Label labelLegend1;
        private PictureBox pictureBoxLegend1;
        private PictureBox pictureBoxLegend2;
        private PictureBox pictureBoxLegend3;
        private ImageList resultImageList;
        private Tordaza.Windows.Forms.ClvListView entityListView;
        private ImageList checkImageList;

		protected override void Dispose(bool disposing)
		{
			if(disposing)
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImportEntitiesForm));
			this.buttonCancel = new Button();
			this.buttonImport = new Button();
			this.entityListView = new ClvListView();
			this.columnEntity = new ClvColumnHeader();
			this.columnCheck = new ClvColumnHeader();
			this.textBoxStatus = new TextBox();
			this.labelHeader = new Label();
			this.panelButtons = new Panel();
			this.resultImageList = new ImageList(this.components);
			this.panelLegend = new Panel();
			this.labelLegend3 = new Label();
			this.labelLegend2 = new Label();
			this.labelLegend1 = new Label();
			this.pictureBoxLegend1 = new PictureBox();
			this.pictureBoxLegend2 = new PictureBox();
			this.pictureBoxLegend3 = new PictureBox();
			this.menuToggleItem = new ToolStripMenuItem();
			this.menuToggleItemAndChildren = new ToolStripMenuItem();
			this.menuCheckItemAndChildren = new ToolStripMenuItem();
			this.menuUncheckItemAndChildren = new ToolStripMenuItem();
			this.labelInstructions = new Label();
			this.checkImageList = new ImageList(this.components);
			this.contextMenu = new ContextMenuStrip(this.components);
			this.panelButtons.SuspendLayout();
			this.panelLegend.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend3)).BeginInit();
			this.contextMenu.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonCancel
			// 
			resources.ApplyResources(this.buttonCancel, StringTable.GetResourceString(3913));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Name = StringTable.GetResourceString(3913);
			this.buttonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
			// 
			// buttonImport
			// 
			resources.ApplyResources(this.buttonImport, StringTable.GetResourceString(3945));
			this.buttonImport.Name = StringTable.GetResourceString(3945);
			this.buttonImport.Click += new System.EventHandler(this.ButtonImport_Click);
			// 
			// entityListView
			// 
			this.entityListView.Columns.AddRange(new ClvColumnHeader[] {
            this.columnEntity,
            this.columnCheck});
			resources.ApplyResources(this.entityListView, StringTable.GetResourceString(2938));
			this.entityListView.HideSelection = false;
			this.entityListView.Name = StringTable.GetResourceString(2938);
			this.entityListView.NonReorderableColumnsFromLeft = 1;
			this.entityListView.ShowPlusMinus = true;
			this.entityListView.ShowRootTreeLines = true;
			this.entityListView.ShowTreeLines = true;
			this.entityListView.VerticalScrollBarValue = 0;
			this.entityListView.SelectedItemsChanged += new System.EventHandler(this.EntityListView_SelectedItemsChanged);
			this.entityListView.PopItemContextMenu += new Tordaza.Windows.Forms.ClvListViewEventHandler(this.EntityListView_PopItemContextMenu);
			this.entityListView.Click += new System.EventHandler(this.EntityListView_Click);
			// 
			// columnEntity
			// 
			this.columnEntity.BackColor = System.Drawing.SystemColors.Control;
			this.columnEntity.Font = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.columnEntity.Tag = null;
			resources.ApplyResources(this.columnEntity, StringTable.GetResourceString(85359));
			this.columnEntity.Width = 450;
			// 
			// columnCheck
			// 
			this.columnCheck.BackColor = System.Drawing.SystemColors.Control;
			this.columnCheck.DisplayIndex = 1;
			this.columnCheck.Font = new System.Drawing.Font(StringTable.GetResourceString(7415), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.columnCheck.MinimumWidth = 19;
			this.columnCheck.Tag = null;
			this.columnCheck.Width = 19;
			// 
			// textBoxStatus
			// 
			resources.ApplyResources(this.textBoxStatus, StringTable.GetResourceString(85420));
			this.textBoxStatus.Name = StringTable.GetResourceString(85420);
			this.textBoxStatus.ReadOnly = true;
			// 
			// labelHeader
			// 
			resources.ApplyResources(this.labelHeader, StringTable.GetResourceString(1437));
			this.labelHeader.Name = StringTable.GetResourceString(1437);
			// 
			// panelButtons
			// 
			this.panelButtons.Controls.Add(this.textBoxStatus);
			this.panelButtons.Controls.Add(this.buttonCancel);
			this.panelButtons.Controls.Add(this.buttonImport);
			resources.ApplyResources(this.panelButtons, StringTable.GetResourceString(1495));
			this.panelButtons.Name = StringTable.GetResourceString(1495);
			// 
			// resultImageList
			// 
			this.resultImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.GetResourceString(85457))));
			this.resultImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.resultImageList.Images.SetKeyName(0, "");
			this.resultImageList.Images.SetKeyName(1, "");
			this.resultImageList.Images.SetKeyName(2, "");
			this.resultImageList.Images.SetKeyName(3, StringTable.GetResourceString(85502));
			this.resultImageList.Images.SetKeyName(4, StringTable.GetResourceString(85543));
			// 
			// panelLegend
			// 
			this.panelLegend.Controls.Add(this.labelLegend3);
			this.panelLegend.Controls.Add(this.labelLegend2);
			this.panelLegend.Controls.Add(this.labelLegend1);
			this.panelLegend.Controls.Add(this.pictureBoxLegend1);
			this.panelLegend.Controls.Add(this.pictureBoxLegend2);
			this.panelLegend.Controls.Add(this.pictureBoxLegend3);
			resources.ApplyResources(this.panelLegend, StringTable.GetResourceString(85588));
			this.panelLegend.Name = StringTable.GetResourceString(85588);
			// 
			// labelLegend3
			// 
			resources.ApplyResources(this.labelLegend3, StringTable.GetResourceString(83826));
			this.labelLegend3.Name = StringTable.GetResourceString(83826);
			// 
			// labelLegend2
			// 
			resources.ApplyResources(this.labelLegend2, StringTable.GetResourceString(13583));
			this.labelLegend2.Name = StringTable.GetResourceString(13583);
			// 
			// labelLegend1
			// 
			resources.ApplyResources(this.labelLegend1, StringTable.GetResourceString(5380));
			this.labelLegend1.Name = StringTable.GetResourceString(5380);
			// 
			// pictureBoxLegend1
			// 
			resources.ApplyResources(this.pictureBoxLegend1, StringTable.GetResourceString(85611));
			this.pictureBoxLegend1.Name = StringTable.GetResourceString(85611);
			this.pictureBoxLegend1.TabStop = false;
			this.pictureBoxLegend1.Tag = StringTable.GetResourceString(43893);
			// 
			// pictureBoxLegend2
			// 
			resources.ApplyResources(this.pictureBoxLegend2, StringTable.GetResourceString(85634));
			this.pictureBoxLegend2.Name = StringTable.GetResourceString(85634);
			this.pictureBoxLegend2.TabStop = false;
			this.pictureBoxLegend2.Tag = StringTable.GetResourceString(85657);
			// 
			// pictureBoxLegend3
			// 
			resources.ApplyResources(this.pictureBoxLegend3, StringTable.GetResourceString(6456));
			this.pictureBoxLegend3.Name = StringTable.GetResourceString(6456);
			this.pictureBoxLegend3.TabStop = false;
			this.pictureBoxLegend3.Tag = StringTable.GetResourceString(42335);
			// 
			// menuToggleItem
			// 
			this.menuToggleItem.Name = StringTable.GetResourceString(85682);
			resources.ApplyResources(this.menuToggleItem, StringTable.GetResourceString(85682));
			this.menuToggleItem.Click += new System.EventHandler(this.MenuToggleItem_Click);
			// 
			// menuToggleItemAndChildren
			// 
			this.menuToggleItemAndChildren.Name = StringTable.GetResourceString(85701);
			resources.ApplyResources(this.menuToggleItemAndChildren, StringTable.GetResourceString(85701));
			this.menuToggleItemAndChildren.Click += new System.EventHandler(this.MenuToggleItemAndChildren_Click);
			// 
			// menuCheckItemAndChildren
			// 
			this.menuCheckItemAndChildren.Name = StringTable.GetResourceString(85738);
			resources.ApplyResources(this.menuCheckItemAndChildren, StringTable.GetResourceString(85738));
			this.menuCheckItemAndChildren.Click += new System.EventHandler(this.MenuCheckItemAndChildren_Click);
			// 
			// menuUncheckItemAndChildren
			// 
			this.menuUncheckItemAndChildren.Name = StringTable.GetResourceString(85773);
			resources.ApplyResources(this.menuUncheckItemAndChildren, StringTable.GetResourceString(85773));
			this.menuUncheckItemAndChildren.Click += new System.EventHandler(this.MenuUncheckItemAndChildren_Click);
			// 
			// labelInstructions
			// 
			resources.ApplyResources(this.labelInstructions, StringTable.GetResourceString(85812));
			this.labelInstructions.Name = StringTable.GetResourceString(85812);
			// 
			// checkImageList
			// 
			this.checkImageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject(StringTable.GetResourceString(6667))));
			this.checkImageList.TransparentColor = System.Drawing.Color.Transparent;
			this.checkImageList.Images.SetKeyName(0, StringTable.GetResourceString(85502));
			this.checkImageList.Images.SetKeyName(1, StringTable.GetResourceString(85543));
			// 
			// contextMenu
			// 
			this.contextMenu.Items.AddRange(new ToolStripItem[] {
            this.menuToggleItem,
            this.menuToggleItemAndChildren,
            this.menuCheckItemAndChildren,
            this.menuUncheckItemAndChildren});
			this.contextMenu.Name = StringTable.GetResourceString(7456);
			resources.ApplyResources(this.contextMenu, StringTable.GetResourceString(7456));
			// 
			// FormImportEntities
			// 
			this.AcceptButton = this.buttonImport;
			resources.ApplyResources(this, StringTable.GetResourceString(1508));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.buttonCancel;
			this.Controls.Add(this.entityListView);
			this.Controls.Add(this.panelLegend);
			this.Controls.Add(this.panelButtons);
			this.Controls.Add(this.labelHeader);
			this.Controls.Add(this.labelInstructions);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = StringTable.GetResourceString(85833);
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.ImportEntitiesForm_Load);
			this.panelButtons.ResumeLayout(false);
			this.panelButtons.PerformLayout();
			this.panelLegend.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBoxLegend3)).EndInit();
			this.contextMenu.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
