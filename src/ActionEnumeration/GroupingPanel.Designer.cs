namespace ActionEnumeration
{
    partial class GroupingPanel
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
            if (disposing && (components != null))
            {
                components.Dispose();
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
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GroupingPanel));
			this.panel3 = new System.Windows.Forms.Panel();
			this.m_clvFeatures = new Tordaza.Windows.Forms.ClvListView();
			this.m_cmsFeatures = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_miAddGroups = new System.Windows.Forms.ToolStripMenuItem();
			this.m_btnFeaturesAddSelected = new System.Windows.Forms.Button();
			this.m_btnFeaturesRemoveSelected = new System.Windows.Forms.Button();
			this.m_btnFeaturesToTop = new System.Windows.Forms.Button();
			this.m_pnFeaturesSelected = new System.Windows.Forms.Panel();
			this.m_clvFeaturesSelected = new Tordaza.Windows.Forms.ClvListView();
			this.m_cmsFeaturesSelected = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.m_miRemoveGroups = new System.Windows.Forms.ToolStripMenuItem();
			this.m_splitFeatures = new System.Windows.Forms.Splitter();
			this.panel3.SuspendLayout();
			this.m_cmsFeatures.SuspendLayout();
			this.m_pnFeaturesSelected.SuspendLayout();
			this.m_cmsFeaturesSelected.SuspendLayout();
			this.m_splitFeatures.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.m_clvFeatures);
			resources.ApplyResources(this.panel3, "panel3");
			this.panel3.Name = "panel3";
			// 
			// m_clvFeatures
			// 
			this.m_clvFeatures.AllowDrop = true;
			this.m_clvFeatures.AutoSizeLastColumn = true;
			resources.ApplyResources(this.m_clvFeatures, "m_clvFeatures");
			this.m_clvFeatures.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_clvFeatures.ItemContextMenuStrip = this.m_cmsFeatures;
			this.m_clvFeatures.Name = "m_clvFeatures";
			this.m_clvFeatures.NonReorderableColumnsFromLeft = 1;
			this.m_clvFeatures.VerticalScrollBarValue = 0;
			this.m_clvFeatures.SelectedItemsChanged += new System.EventHandler(this.OnFeaturesAvailableSelectedItemsChanged);
			this.m_clvFeatures.DoubleClick += new System.EventHandler(this.OnFeaturesAvailableDoubleClick);
			// 
			// m_cmsFeatures
			// 
			this.m_cmsFeatures.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_miAddGroups});
			this.m_cmsFeatures.Name = "contextMenuStrip3";
			resources.ApplyResources(this.m_cmsFeatures, "m_cmsFeatures");
			this.m_cmsFeatures.Opening += new System.ComponentModel.CancelEventHandler(this.OnFeaturesAvailableContextMenuStripOpening);
			// 
			// m_miAddGroups
			// 
			this.m_miAddGroups.Name = "m_miAddGroups";
			resources.ApplyResources(this.m_miAddGroups, "m_miAddGroups");
			this.m_miAddGroups.Click += new System.EventHandler(this.OnContextAddGroups);
			// 
			// m_btnFeaturesAddSelected
			// 
			this.m_btnFeaturesAddSelected.Cursor = System.Windows.Forms.Cursors.Arrow;
			resources.ApplyResources(this.m_btnFeaturesAddSelected, "m_btnFeaturesAddSelected");
			this.m_btnFeaturesAddSelected.Name = "m_btnFeaturesAddSelected";
			this.m_btnFeaturesAddSelected.Tag = "";
			this.m_btnFeaturesAddSelected.UseVisualStyleBackColor = true;
			this.m_btnFeaturesAddSelected.Click += new System.EventHandler(this.OnFeaturesAddSelected);
			// 
			// m_btnFeaturesRemoveSelected
			// 
			this.m_btnFeaturesRemoveSelected.Cursor = System.Windows.Forms.Cursors.Arrow;
			resources.ApplyResources(this.m_btnFeaturesRemoveSelected, "m_btnFeaturesRemoveSelected");
			this.m_btnFeaturesRemoveSelected.Name = "m_btnFeaturesRemoveSelected";
			this.m_btnFeaturesRemoveSelected.Tag = "";
			this.m_btnFeaturesRemoveSelected.UseVisualStyleBackColor = true;
			this.m_btnFeaturesRemoveSelected.Click += new System.EventHandler(this.OnFeaturesRemoveSelected);
			// 
			// m_btnFeaturesToTop
			// 
			this.m_btnFeaturesToTop.Cursor = System.Windows.Forms.Cursors.Arrow;
			resources.ApplyResources(this.m_btnFeaturesToTop, "m_btnFeaturesToTop");
			this.m_btnFeaturesToTop.Name = "m_btnFeaturesToTop";
			this.m_btnFeaturesToTop.Tag = "";
			this.m_btnFeaturesToTop.UseVisualStyleBackColor = true;
			this.m_btnFeaturesToTop.Click += new System.EventHandler(this.OnFeaturesSelectedToTop);
			// 
			// m_pnFeaturesSelected
			// 
			this.m_pnFeaturesSelected.Controls.Add(this.m_clvFeaturesSelected);
			resources.ApplyResources(this.m_pnFeaturesSelected, "m_pnFeaturesSelected");
			this.m_pnFeaturesSelected.Name = "m_pnFeaturesSelected";
			// 
			// m_clvFeaturesSelected
			// 
			this.m_clvFeaturesSelected.AllowDrop = true;
			this.m_clvFeaturesSelected.AutoSizeLastColumn = true;
			resources.ApplyResources(this.m_clvFeaturesSelected, "m_clvFeaturesSelected");
			this.m_clvFeaturesSelected.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
			this.m_clvFeaturesSelected.ItemContextMenuStrip = this.m_cmsFeaturesSelected;
			this.m_clvFeaturesSelected.Name = "m_clvFeaturesSelected";
			this.m_clvFeaturesSelected.NonReorderableColumnsFromLeft = 1;
			this.m_clvFeaturesSelected.ShowTreeLines = true;
			this.m_clvFeaturesSelected.VerticalScrollBarValue = 0;
			this.m_clvFeaturesSelected.SelectedItemsChanged += new System.EventHandler(this.OnFeaturesSelectedSelectedItemsChanged);
			this.m_clvFeaturesSelected.ItemCollapsing += new Tordaza.Windows.Forms.ClvListViewCancelEventHandler(this.OnFeaturesSelectedItemCollapsing);
			this.m_clvFeaturesSelected.DoubleClick += new System.EventHandler(this.OnFeaturesSelectedDoubleClick);
			// 
			// m_cmsFeaturesSelected
			// 
			this.m_cmsFeaturesSelected.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_miRemoveGroups});
			this.m_cmsFeaturesSelected.Name = "m_cmsFeaturesSelected";
			resources.ApplyResources(this.m_cmsFeaturesSelected, "m_cmsFeaturesSelected");
			this.m_cmsFeaturesSelected.Opening += new System.ComponentModel.CancelEventHandler(this.OnFeaturesSelectedContextMenuStripOpening);
			// 
			// m_miRemoveGroups
			// 
			this.m_miRemoveGroups.Name = "m_miRemoveGroups";
			resources.ApplyResources(this.m_miRemoveGroups, "m_miRemoveGroups");
			this.m_miRemoveGroups.Click += new System.EventHandler(this.OnContextRemoveGroups);
			// 
			// m_splitFeatures
			// 
			this.m_splitFeatures.Controls.Add(this.m_btnFeaturesToTop);
			this.m_splitFeatures.Controls.Add(this.m_btnFeaturesAddSelected);
			this.m_splitFeatures.Controls.Add(this.m_btnFeaturesRemoveSelected);
			resources.ApplyResources(this.m_splitFeatures, "m_splitFeatures");
			this.m_splitFeatures.Name = "m_splitFeatures";
			this.m_splitFeatures.TabStop = false;
			// 
			// GroupingPanel
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			this.Controls.Add(this.m_pnFeaturesSelected);
			this.Controls.Add(this.m_splitFeatures);
			this.Controls.Add(this.panel3);
			this.Name = "BowTieFeaturesTreeControl";
			resources.ApplyResources(this, "$this");
			this.panel3.ResumeLayout(false);
			this.m_cmsFeatures.ResumeLayout(false);
			this.m_pnFeaturesSelected.ResumeLayout(false);
			this.m_cmsFeaturesSelected.ResumeLayout(false);
			this.m_splitFeatures.ResumeLayout(false);
			this.ResumeLayout(false);

        }
        #endregion

        private System.Windows.Forms.Panel panel3;
        private Tordaza.Windows.Forms.ClvListView m_clvFeatures;
        private Tordaza.Windows.Forms.ClvListView m_clvFeaturesSelected;
        private System.Windows.Forms.ContextMenuStrip m_cmsFeatures;
        private System.Windows.Forms.ToolStripMenuItem m_miAddGroups;
        private System.Windows.Forms.ContextMenuStrip m_cmsFeaturesSelected;
        private System.Windows.Forms.ToolStripMenuItem m_miRemoveGroups;
        private System.Windows.Forms.Button m_btnFeaturesAddSelected;
        private System.Windows.Forms.Button m_btnFeaturesRemoveSelected;
        private System.Windows.Forms.Button m_btnFeaturesToTop;
        private System.Windows.Forms.Panel m_pnFeaturesSelected;
        private System.Windows.Forms.Splitter m_splitFeatures;
    }
}
