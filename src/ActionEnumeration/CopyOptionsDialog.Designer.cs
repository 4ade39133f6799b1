namespace ActionEnumeration
{
	partial class CopyOptionsDialog
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private Tordaza.Windows.Forms.ClvListView clvSelectList;
		private System.Windows.Forms.Label lblPrompt;
		private Tordaza.Windows.Forms.ClvColumnHeader colName;
		private Tordaza.Windows.Forms.ClvColumnHeader colChecked;
		private System.Windows.Forms.CheckBox cvlSelect;

		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CopyOptionsDialog));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.clvSelectList = new Tordaza.Windows.Forms.ClvListView();
			this.colName = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.colChecked = new Tordaza.Windows.Forms.ClvColumnHeader();
			this.lblPrompt = new System.Windows.Forms.Label();
			this.cvlSelect = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			resources.ApplyResources(this.btnOK, "btnOK");
			this.btnOK.Name = "btnOK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// clvSelectList
			// 
			this.clvSelectList.AllowColumnReorder = true;
			this.clvSelectList.Columns.AddRange(new Tordaza.Windows.Forms.ClvColumnHeader[] {
			this.colName,
			this.colChecked});
			this.clvSelectList.ColumnSortColor = System.Drawing.Color.Transparent;
			resources.ApplyResources(this.clvSelectList, "clvSelectList");
			this.clvSelectList.HideSelection = false;
			this.clvSelectList.Name = "clvSelectList";
			this.clvSelectList.NonReorderableColumnsFromLeft = 1;
			this.clvSelectList.VerticalScrollBarValue = 0;
			this.clvSelectList.Click += new System.EventHandler(this.clvSelectList_Click);
			// 
			// colName
			// 
			this.colName.BackColor = System.Drawing.SystemColors.Control;
			this.colName.Tag = null;
			this.colName.Width = 230;
			// 
			// colChecked
			// 
			this.colChecked.BackColor = System.Drawing.SystemColors.Control;
			this.colChecked.DisplayIndex = 1;
			this.colChecked.Tag = null;
			this.colChecked.Width = 30;
			// 
			// lblPrompt
			// 
			resources.ApplyResources(this.lblPrompt, "lblPrompt");
			this.lblPrompt.Name = "lblPrompt";
			// 
			// cvlSelect
			// 
			resources.ApplyResources(this.cvlSelect, "cvlSelect");
			this.cvlSelect.Name = "cvlSelect";
			this.cvlSelect.CheckedChanged += new System.EventHandler(this.cvlSelect_CheckedChanged);
			// 
			// CopyOptionsDialog
			// 
			this.AcceptButton = this.btnOK;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnCancel;
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.cvlSelect);
			this.Controls.Add(this.clvSelectList);
			this.Controls.Add(this.lblPrompt);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CopyOptionsDialog";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.CopyOverGlobalDataDialog_FormClosing);
			this.ResumeLayout(false);
		}
	}
}
