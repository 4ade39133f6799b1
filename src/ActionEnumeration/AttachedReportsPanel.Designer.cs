namespace ActionEnumeration
{
    partial class AttachedReportsPanel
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
            if (settingsColumnIcon != null) { settingsColumnIcon.Dispose(); settingsColumnIcon = null; }
            if (updateColumnIcon != null) { updateColumnIcon.Dispose(); updateColumnIcon = null; }
            DisposePlotPlanImage();
            DisposeGeoLocationImage();
            if (plotPlanPanel != null) { plotPlanPanel.Dispose(); plotPlanPanel = null; }
            if (mapPanel != null) { mapPanel.Dispose(); mapPanel = null; }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AttachedReportsPanel));
            this.addExistingButton = new System.Windows.Forms.Button();
            this.newReportButton = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.reportList = new Tordaza.Windows.Forms.ClvListView();
            this.imageList = new System.Windows.Forms.ImageList(this.components);
            this.removeButton = new System.Windows.Forms.Button();
            this.settingsButton = new System.Windows.Forms.Button();
            this.updateAllButton = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button1
            // 
            this.addExistingButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.addExistingButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.addExistingButton, "button1");
            this.addExistingButton.Name = "button1";
            this.addExistingButton.Tag = "images/FolderOpen-24.svg";
            this.addExistingButton.UseVisualStyleBackColor = true;
            // 
            // button2
            // 
            this.newReportButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.newReportButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.newReportButton, "button2");
            this.newReportButton.Name = "button2";
            this.newReportButton.Tag = "images/Add-24.svg";
            this.newReportButton.UseVisualStyleBackColor = true;
            // 
            // reportList
            // 
            this.reportList.AllowColumnReorder = true;
            this.reportList.AllowDrop = true;
            this.reportList.AllowMultiColumnSort = true;
            this.reportList.AllowMultiSelect = true;
            this.reportList.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.reportList.ColumnSortColor = System.Drawing.Color.Transparent;
            this.reportList.Cursor = System.Windows.Forms.Cursors.Default;
            this.reportList.ExpandAndCollapseOnDoubleClick = false;
            this.reportList.GridLines = Tordaza.Windows.Forms.GridLines.Both;
            resources.ApplyResources(this.reportList, "CLV");
            this.reportList.Name = "CLV";
            this.reportList.NonReorderableColumnsFromLeft = 1;
            this.reportList.ShowPlusMinus = true;
            this.reportList.ShowRootTreeLines = true;
            this.reportList.VerticalScrollBarValue = 0;
            this.reportList.SelectedItemsChanged += new System.EventHandler(this.HandleSelectedItemsChanged);
            this.reportList.ItemIconClick += new Tordaza.Windows.Forms.ClvListViewEventHandler(this.HandleItemIconClick);
            this.reportList.Click += new System.EventHandler(this.HandleListClick);
            this.reportList.DoubleClick += new System.EventHandler(this.HandleListDoubleClick);
            this.reportList.MouseMove += new System.Windows.Forms.MouseEventHandler(this.HandleListMouseMove);
            // 
            // imageList1
            // 
            this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "images/reportmissing16.svg");
            this.imageList.Images.SetKeyName(1, "images/reportsettings16.svg");
            this.imageList.Images.SetKeyName(2, "images/reportedit16.svg");
            this.imageList.Images.SetKeyName(3, "images/report16.svg");
            this.imageList.Images.SetKeyName(4, "images/reportattachementmissing.svg");
            this.imageList.Images.SetKeyName(5, "images/reportattachement.svg");
            // 
            // button3
            // 
            this.removeButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.removeButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.removeButton, "button3");
            this.removeButton.Name = "button3";
            this.removeButton.Tag = "images/Delete-24.svg";
            this.removeButton.UseVisualStyleBackColor = true;
            // 
            // button4
            // 
            this.settingsButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.settingsButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.settingsButton, "button4");
            this.settingsButton.Name = "button4";
            this.settingsButton.Tag = "images/settings-24.svg";
            this.settingsButton.UseVisualStyleBackColor = true;
            this.settingsButton.Click += new System.EventHandler(this.HandleSettingsClick);
            // 
            // button5
            // 
            this.updateAllButton.Cursor = System.Windows.Forms.Cursors.Hand;
            this.updateAllButton.FlatAppearance.BorderSize = 0;
            resources.ApplyResources(this.updateAllButton, "button5");
            this.updateAllButton.Name = "button5";
            this.updateAllButton.Tag = "images/update-24.svg";
            this.updateAllButton.UseVisualStyleBackColor = true;
            // 
            // POSTPanelReport
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.updateAllButton);
            this.Controls.Add(this.settingsButton);
            this.Controls.Add(this.removeButton);
            this.Controls.Add(this.reportList);
            this.Controls.Add(this.addExistingButton);
            this.Controls.Add(this.newReportButton);
            this.Name = "POSTPanelReport";
            resources.ApplyResources(this, "$this");
            this.Resize += new System.EventHandler(this.HandleResize);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button addExistingButton;
        private System.Windows.Forms.Button newReportButton;
        private System.Windows.Forms.ToolTip toolTip;
        protected Tordaza.Windows.Forms.ClvListView reportList;
        private System.Windows.Forms.ImageList imageList;
        private System.Windows.Forms.Button removeButton;
        private System.Windows.Forms.Button settingsButton;
        private System.Windows.Forms.Button updateAllButton;
    }//class
}//ns
