namespace ActionEnumeration
{
    partial class TimelineDiagramControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TimelineDiagramControl));
            this.cFlowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.cToolStrip1 = new System.Windows.Forms.ToolStrip();
            this.cbtnEditDetails = new System.Windows.Forms.ToolStripButton();
            this.cbtnZoomIn = new System.Windows.Forms.ToolStripButton();
            this.cbtnZoomOut = new System.Windows.Forms.ToolStripButton();
            this.cbtnZoomTo50 = new System.Windows.Forms.ToolStripButton();
            this.cbtnZoomTo75 = new System.Windows.Forms.ToolStripButton();
            this.cbtnZoomTo100 = new System.Windows.Forms.ToolStripButton();
            this.cbtnZoomTo125 = new System.Windows.Forms.ToolStripButton();
            this.cbtnZoomTo150 = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.cbtnShowAnimations = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.cbtnTooltips = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.cbtnTimelineActorSShowAllOrJustInUse = new System.Windows.Forms.ToolStripButton();
            this.cbtnFreezeHeaders = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.ccboDisplayProfiles = new System.Windows.Forms.ToolStripComboBox();
            this.cbtnManageProfiles = new System.Windows.Forms.ToolStripButton();
            this.cbtnChangeDisplaySettings = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator6 = new System.Windows.Forms.ToolStripSeparator();
            this.cbtnRefresh = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator7 = new System.Windows.Forms.ToolStripSeparator();
            this.cbtnCopy = new System.Windows.Forms.ToolStripButton();
            this.cbtnSave = new System.Windows.Forms.ToolStripButton();
            this.cbtnClose = new System.Windows.Forms.ToolStripButton();
            this.cbtnImportTimelineEventsFromExcel = new System.Windows.Forms.ToolStripButton();
            this.toolStripSeparator8 = new System.Windows.Forms.ToolStripSeparator();
            this.toolStripSeparator9 = new System.Windows.Forms.ToolStripSeparator();
            this.cbtnAddAction = new System.Windows.Forms.ToolStripButton();
            this.cFlowLayoutPanel1.SuspendLayout();
            this.cToolStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // cFlowLayoutPanel1
            // 
            resources.ApplyResources(this.cFlowLayoutPanel1, StringTable.GetResourceString(249305));
            this.cFlowLayoutPanel1.Controls.Add(this.cToolStrip1);
            this.cFlowLayoutPanel1.Name = StringTable.GetResourceString(249305);
            // 
            // cToolStrip1
            // 
            this.cToolStrip1.ImageScalingSize = new System.Drawing.Size(24, 24);
            this.cToolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.cbtnEditDetails,
            this.cbtnZoomIn,
            this.cbtnZoomOut,
            this.cbtnZoomTo50,
            this.cbtnZoomTo75,
            this.cbtnZoomTo100,
            this.cbtnZoomTo125,
            this.cbtnZoomTo150,
            this.toolStripSeparator1,
            this.cbtnShowAnimations,
            this.toolStripSeparator2,
            this.cbtnTooltips,
            this.toolStripSeparator3,
            this.cbtnTimelineActorSShowAllOrJustInUse,
            this.cbtnFreezeHeaders,
            this.toolStripSeparator4,
            this.toolStripSeparator5,
            this.ccboDisplayProfiles,
            this.cbtnManageProfiles,
            this.cbtnChangeDisplaySettings,
            this.toolStripSeparator6,
            this.cbtnRefresh,
            this.toolStripSeparator7,
            this.cbtnCopy,
            this.cbtnSave,
            this.cbtnClose,
            this.cbtnImportTimelineEventsFromExcel,
            this.toolStripSeparator8,
            this.toolStripSeparator9,
            this.cbtnAddAction});
            resources.ApplyResources(this.cToolStrip1, StringTable.GetResourceString(278500));
            this.cToolStrip1.Name = StringTable.GetResourceString(278500);
            // 
            // cbtnEditDetails
            // 
            this.cbtnEditDetails.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.cbtnEditDetails, StringTable.GetResourceString(249371));
            this.cbtnEditDetails.Name = StringTable.GetResourceString(249371);
            this.cbtnEditDetails.Tag = StringTable.GetResourceString(16870);
            this.cbtnEditDetails.Click += new System.EventHandler(this.cbtnEditDetails_Click);
            // 
            // cbtnZoomIn
            // 
            resources.ApplyResources(this.cbtnZoomIn, StringTable.GetResourceString(249406));
            this.cbtnZoomIn.Name = StringTable.GetResourceString(249406);
            this.cbtnZoomIn.Tag = StringTable.GetResourceString(249431);
            this.cbtnZoomIn.Click += new System.EventHandler(this.cbtnZoomIn_Click);
            // 
            // cbtnZoomOut
            // 
            resources.ApplyResources(this.cbtnZoomOut, StringTable.GetResourceString(249458));
            this.cbtnZoomOut.Name = StringTable.GetResourceString(249458);
            this.cbtnZoomOut.Tag = StringTable.GetResourceString(249485);
            this.cbtnZoomOut.Click += new System.EventHandler(this.cbtnZoomOut_Click);
            // 
            // cbtnZoomTo50
            // 
            resources.ApplyResources(this.cbtnZoomTo50, StringTable.GetResourceString(249510));
            this.cbtnZoomTo50.Name = StringTable.GetResourceString(249510);
            this.cbtnZoomTo50.Tag = StringTable.GetResourceString(249535);
            this.cbtnZoomTo50.Click += new System.EventHandler(this.cbtnZoomTo50_Click);
            // 
            // cbtnZoomTo75
            // 
            resources.ApplyResources(this.cbtnZoomTo75, StringTable.GetResourceString(249558));
            this.cbtnZoomTo75.Name = StringTable.GetResourceString(249558);
            this.cbtnZoomTo75.Tag = StringTable.GetResourceString(249583);
            this.cbtnZoomTo75.Click += new System.EventHandler(this.cbtnZoomTo75_Click);
            // 
            // cbtnZoomTo100
            // 
            resources.ApplyResources(this.cbtnZoomTo100, StringTable.GetResourceString(249606));
            this.cbtnZoomTo100.Name = StringTable.GetResourceString(249606);
            this.cbtnZoomTo100.Tag = StringTable.GetResourceString(249639);
            this.cbtnZoomTo100.Click += new System.EventHandler(this.cbtnZoomTo100_Click);
            // 
            // cbtnZoomTo125
            // 
            resources.ApplyResources(this.cbtnZoomTo125, StringTable.GetResourceString(249664));
            this.cbtnZoomTo125.Name = StringTable.GetResourceString(249664);
            this.cbtnZoomTo125.Tag = StringTable.GetResourceString(249691);
            this.cbtnZoomTo125.Click += new System.EventHandler(this.cbtnZoomTo125_Click);
            // 
            // cbtnZoomTo150
            // 
            resources.ApplyResources(this.cbtnZoomTo150, StringTable.GetResourceString(249716));
            this.cbtnZoomTo150.Name = StringTable.GetResourceString(249716);
            this.cbtnZoomTo150.Tag = StringTable.GetResourceString(249743);
            this.cbtnZoomTo150.Click += new System.EventHandler(this.cbtnZoomTo150_Click);
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = StringTable.GetResourceString(3171);
            resources.ApplyResources(this.toolStripSeparator1, StringTable.GetResourceString(3171));
            // 
            // cbtnShowAnimations
            // 
            this.cbtnShowAnimations.Checked = true;
            this.cbtnShowAnimations.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbtnShowAnimations, StringTable.GetResourceString(249768));
            this.cbtnShowAnimations.Name = StringTable.GetResourceString(249768);
            this.cbtnShowAnimations.Tag = StringTable.GetResourceString(249795);
            this.cbtnShowAnimations.Click += new System.EventHandler(this.cbtnShowAnimations_Click);
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = StringTable.GetResourceString(52339);
            resources.ApplyResources(this.toolStripSeparator2, StringTable.GetResourceString(52339));
            // 
            // cbtnTooltips
            // 
            this.cbtnTooltips.Checked = true;
            this.cbtnTooltips.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbtnTooltips, StringTable.GetResourceString(249826));
            this.cbtnTooltips.Name = StringTable.GetResourceString(249826);
            this.cbtnTooltips.Tag = StringTable.GetResourceString(249863);
            this.cbtnTooltips.Click += new System.EventHandler(this.cbtnTooltips_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = StringTable.GetResourceString(155775);
            resources.ApplyResources(this.toolStripSeparator3, StringTable.GetResourceString(155775));
            // 
            // cbtnTimelineActorSShowAllOrJustInUse
            // 
            this.cbtnTimelineActorSShowAllOrJustInUse.Checked = true;
            this.cbtnTimelineActorSShowAllOrJustInUse.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbtnTimelineActorSShowAllOrJustInUse, StringTable.GetResourceString(279404));
            this.cbtnTimelineActorSShowAllOrJustInUse.Name = StringTable.GetResourceString(279404);
            this.cbtnTimelineActorSShowAllOrJustInUse.Tag = StringTable.GetResourceString(157023);
            this.cbtnTimelineActorSShowAllOrJustInUse.Click += new System.EventHandler(this.cbtnTimelineActorSShowAllOrJustInUse_Click);
            // 
            // cbtnFreezeHeaders
            // 
            this.cbtnFreezeHeaders.Checked = true;
            this.cbtnFreezeHeaders.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbtnFreezeHeaders.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.cbtnFreezeHeaders, StringTable.GetResourceString(279443));
            this.cbtnFreezeHeaders.Name = StringTable.GetResourceString(279443);
            this.cbtnFreezeHeaders.Tag = StringTable.GetResourceString(279490);
            this.cbtnFreezeHeaders.Click += new System.EventHandler(this.cbtnFreezeHeaders_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = StringTable.GetResourceString(248868);
            resources.ApplyResources(this.toolStripSeparator4, StringTable.GetResourceString(248868));
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = StringTable.GetResourceString(155934);
            resources.ApplyResources(this.toolStripSeparator5, StringTable.GetResourceString(155934));
            // 
            // ccboDisplayProfiles
            // 
            resources.ApplyResources(this.ccboDisplayProfiles, StringTable.GetResourceString(250241));
            this.ccboDisplayProfiles.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ccboDisplayProfiles.Name = StringTable.GetResourceString(250241);
            // 
            // cbtnManageProfiles
            // 
            resources.ApplyResources(this.cbtnManageProfiles, StringTable.GetResourceString(250294));
            this.cbtnManageProfiles.Name = StringTable.GetResourceString(250294);
            this.cbtnManageProfiles.Tag = StringTable.GetResourceString(250335);
            this.cbtnManageProfiles.Click += new System.EventHandler(this.cbtnManageProfiles_Click);
            // 
            // cbtnChangeDisplaySettings
            // 
            resources.ApplyResources(this.cbtnChangeDisplaySettings, StringTable.GetResourceString(250356));
            this.cbtnChangeDisplaySettings.Name = StringTable.GetResourceString(250356);
            this.cbtnChangeDisplaySettings.Tag = StringTable.GetResourceString(250413);
            this.cbtnChangeDisplaySettings.Click += new System.EventHandler(this.cbtnChangeDisplaySettings_Click);
            // 
            // toolStripSeparator6
            // 
            this.toolStripSeparator6.Name = StringTable.GetResourceString(156171);
            resources.ApplyResources(this.toolStripSeparator6, StringTable.GetResourceString(156171));
            // 
            // cbtnRefresh
            // 
            resources.ApplyResources(this.cbtnRefresh, StringTable.GetResourceString(250428));
            this.cbtnRefresh.Name = StringTable.GetResourceString(250428);
            this.cbtnRefresh.Tag = StringTable.GetResourceString(156406);
            this.cbtnRefresh.Click += new System.EventHandler(this.cbtnRefresh_Click);
            // 
            // toolStripSeparator7
            // 
            this.toolStripSeparator7.Name = StringTable.GetResourceString(157042);
            resources.ApplyResources(this.toolStripSeparator7, StringTable.GetResourceString(157042));
            // 
            // cbtnCopy
            // 
            resources.ApplyResources(this.cbtnCopy, StringTable.GetResourceString(250576));
            this.cbtnCopy.Name = StringTable.GetResourceString(250576);
            this.cbtnCopy.Tag = StringTable.GetResourceString(44795);
            this.cbtnCopy.Click += new System.EventHandler(this.cbtnCopy_Click);
            // 
            // cbtnSave
            // 
            resources.ApplyResources(this.cbtnSave, StringTable.GetResourceString(250633));
            this.cbtnSave.Name = StringTable.GetResourceString(250633);
            this.cbtnSave.Tag = StringTable.GetResourceString(14290);
            this.cbtnSave.Click += new System.EventHandler(this.cbtnSave_Click);
            // 
            // cbtnClose
            // 
            resources.ApplyResources(this.cbtnClose, StringTable.GetResourceString(279533));
            this.cbtnClose.Name = StringTable.GetResourceString(279533);
            this.cbtnClose.Tag = StringTable.GetResourceString(17317);
            this.cbtnClose.Click += new System.EventHandler(this.cbtnClose_Click);
            // 
            // cbtnImportTimelineEventsFromExcel
            // 
            this.cbtnImportTimelineEventsFromExcel.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.cbtnImportTimelineEventsFromExcel, StringTable.GetResourceString(279572));
            this.cbtnImportTimelineEventsFromExcel.Name = StringTable.GetResourceString(279572);
            this.cbtnImportTimelineEventsFromExcel.Tag = StringTable.GetResourceString(38954);
            this.cbtnImportTimelineEventsFromExcel.Click += new System.EventHandler(this.cbtnImportTimelineEventsFromExcel_Click);
            // 
            // toolStripSeparator8
            // 
            this.toolStripSeparator8.Name = StringTable.GetResourceString(157143);
            resources.ApplyResources(this.toolStripSeparator8, StringTable.GetResourceString(157143));
            // 
            // toolStripSeparator9
            // 
            this.toolStripSeparator9.Name = StringTable.GetResourceString(279633);
            resources.ApplyResources(this.toolStripSeparator9, StringTable.GetResourceString(279633));
            // 
            // cbtnAddAction
            // 
            resources.ApplyResources(this.cbtnAddAction, StringTable.GetResourceString(250545));
            this.cbtnAddAction.Name = StringTable.GetResourceString(250545);
            this.cbtnAddAction.Tag = StringTable.GetResourceString(43837);
            this.cbtnAddAction.Click += new System.EventHandler(this.cbtnAddAction_Click);
            // 
            // TimelineDiagramControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.cFlowLayoutPanel1);
            this.Name = StringTable.GetResourceString(279672);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.Controls.SetChildIndex(this.cFlowLayoutPanel1, 0);
            this.cFlowLayoutPanel1.ResumeLayout(false);
            this.cFlowLayoutPanel1.PerformLayout();
            this.cToolStrip1.ResumeLayout(false);
            this.cToolStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        private System.Windows.Forms.FlowLayoutPanel cFlowLayoutPanel1;
        private System.Windows.Forms.ToolStrip cToolStrip1;
        private System.Windows.Forms.ToolStripButton cbtnZoomIn;
        private System.Windows.Forms.ToolStripButton cbtnZoomOut;
        private System.Windows.Forms.ToolStripButton cbtnZoomTo100;
        private System.Windows.Forms.ToolStripButton cbtnZoomTo150;
        private System.Windows.Forms.ToolStripButton cbtnCopy;
        private System.Windows.Forms.ToolStripButton cbtnSave;
        private System.Windows.Forms.ToolStripButton cbtnRefresh;
        private System.Windows.Forms.ToolStripButton cbtnTooltips;
        private System.Windows.Forms.ToolStripButton cbtnManageProfiles;
        private System.Windows.Forms.ToolStripButton cbtnChangeDisplaySettings;
        private System.Windows.Forms.ToolStripComboBox ccboDisplayProfiles;
        private System.Windows.Forms.ToolStripButton cbtnZoomTo50;
        private System.Windows.Forms.ToolStripButton cbtnZoomTo75;
        private System.Windows.Forms.ToolStripButton cbtnShowAnimations;
        private System.Windows.Forms.ToolStripButton cbtnTimelineActorSShowAllOrJustInUse;
        private System.Windows.Forms.ToolStripButton cbtnAddAction;
        private System.Windows.Forms.ToolStripButton cbtnClose;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator6;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator8;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator9;
        private System.Windows.Forms.ToolStripButton cbtnImportTimelineEventsFromExcel;
        private System.Windows.Forms.ToolStripButton cbtnEditDetails;
        private System.Windows.Forms.ToolStripButton cbtnZoomTo125;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator7;
        private System.Windows.Forms.ToolStripButton cbtnFreezeHeaders;

    }
}
