namespace ActionEnumeration
{
	partial class AdvFilterEditorControl
	{
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        private Tordaza.Windows.Forms.ClvColumnHeader clvColumnHeader1;
        private Tordaza.Windows.Forms.ClvColumnHeader clvColumnHeader2;
        private Tordaza.Windows.Forms.ClvColumnHeader clvColumnHeader3;
        private Tordaza.Windows.Forms.ClvColumnHeader clvColumnHeader4;
		private System.Windows.Forms.Button m_btnAddCriterion;
        private System.Windows.Forms.RadioButton m_rbOr;
        private System.Windows.Forms.RadioButton m_rbAnd;
        private System.Windows.Forms.Label m_lblMatch;
        private System.Windows.Forms.Button m_btnExecute;
        private System.Windows.Forms.TableLayoutPanel m_layout;
        private System.Windows.Forms.Label m_labelNoCriteria;
        private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.ToolStrip m_tools;
		private System.Windows.Forms.ToolStripButton m_saveSettings;
		private System.Windows.Forms.ToolStripSplitButton m_loadDropdown;
		private System.Windows.Forms.Panel m_pnAddCriterion;

		#region Windows Form Designer generated code

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AdvFilterEditorControl));
            this.clvColumnHeader1 = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.clvColumnHeader2 = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.clvColumnHeader3 = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.clvColumnHeader4 = new Tordaza.Windows.Forms.ClvColumnHeader();
            this.m_btnAddCriterion = new System.Windows.Forms.Button();
            this.m_rbOr = new System.Windows.Forms.RadioButton();
            this.m_rbAnd = new System.Windows.Forms.RadioButton();
            this.m_lblMatch = new System.Windows.Forms.Label();
            this.m_btnExecute = new System.Windows.Forms.Button();
            this.m_layout = new System.Windows.Forms.TableLayoutPanel();
            this.m_labelNoCriteria = new System.Windows.Forms.Label();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.m_tools = new System.Windows.Forms.ToolStrip();
            this.m_saveSettings = new System.Windows.Forms.ToolStripButton();
            this.m_loadDropdown = new System.Windows.Forms.ToolStripSplitButton();
            this.m_pnAddCriterion = new System.Windows.Forms.Panel();
            this.m_tools.SuspendLayout();
            this.m_pnAddCriterion.SuspendLayout();
            this.SuspendLayout();
            // 
            // clvColumnHeader1
            // 
            this.clvColumnHeader1.BackColor = System.Drawing.SystemColors.Control;
            this.clvColumnHeader1.MinimumWidth = 40;
            this.clvColumnHeader1.Tag = null;
            resources.ApplyResources(this.clvColumnHeader1, "clvColumnHeader1");
            this.clvColumnHeader1.Width = 150;
            // 
            // clvColumnHeader2
            // 
            this.clvColumnHeader2.BackColor = System.Drawing.SystemColors.Control;
            this.clvColumnHeader2.MinimumWidth = 40;
            this.clvColumnHeader2.Tag = null;
            resources.ApplyResources(this.clvColumnHeader2, "clvColumnHeader2");
            this.clvColumnHeader2.Width = 150;
            // 
            // clvColumnHeader3
            // 
            this.clvColumnHeader3.BackColor = System.Drawing.SystemColors.Control;
            this.clvColumnHeader3.MinimumWidth = 40;
            this.clvColumnHeader3.Tag = null;
            resources.ApplyResources(this.clvColumnHeader3, "clvColumnHeader3");
            this.clvColumnHeader3.Width = 75;
            // 
            // clvColumnHeader4
            // 
            this.clvColumnHeader4.BackColor = System.Drawing.SystemColors.Control;
            this.clvColumnHeader4.MinimumWidth = 40;
            this.clvColumnHeader4.Tag = null;
            resources.ApplyResources(this.clvColumnHeader4, "clvColumnHeader4");
            this.clvColumnHeader4.Width = 260;
            this.clvColumnHeader4.WidthBehavior = Tordaza.Windows.Forms.ColumnWidthBehavior.Fill;
            // 
            // m_btnAddCriterion
            // 
            resources.ApplyResources(this.m_btnAddCriterion, "m_btnAddCriterion");
            this.m_btnAddCriterion.Name = "m_btnAddCriterion";
            this.m_btnAddCriterion.Tag = "imageName=Add-icon-16";
            this.m_btnAddCriterion.UseVisualStyleBackColor = true;
            this.m_btnAddCriterion.Click += new System.EventHandler(this.HandleAddCriterion);
            // 
            // m_rbOr
            // 
            resources.ApplyResources(this.m_rbOr, "m_rbOr");
            this.m_rbOr.Name = "m_rbOr";
            this.m_rbOr.UseVisualStyleBackColor = true;
            this.m_rbOr.CheckedChanged += new System.EventHandler(this.HandleSettingsCriteriumCombineMode);
            // 
            // m_rbAnd
            // 
            resources.ApplyResources(this.m_rbAnd, "m_rbAnd");
            this.m_rbAnd.Checked = true;
            this.m_rbAnd.Name = "m_rbAnd";
            this.m_rbAnd.TabStop = true;
            this.m_rbAnd.UseVisualStyleBackColor = true;
            this.m_rbAnd.CheckedChanged += new System.EventHandler(this.HandleSettingsCriteriumCombineMode);
            // 
            // m_lblMatch
            // 
            resources.ApplyResources(this.m_lblMatch, "m_lblMatch");
            this.m_lblMatch.Name = "m_lblMatch";
            // 
            // m_btnExecute
            // 
            resources.ApplyResources(this.m_btnExecute, "m_btnExecute");
            this.m_btnExecute.Name = "m_btnExecute";
            this.m_btnExecute.Tag = "imageName=Filter-icon-16";
            this.m_btnExecute.UseVisualStyleBackColor = true;
            this.m_btnExecute.Click += new System.EventHandler(this.HandleRemoveCriteria);
            // 
            // m_layout
            // 
            resources.ApplyResources(this.m_layout, "m_layout");
            this.m_layout.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.m_layout.Name = "m_layout";
            // 
            // m_labelNoCriteria
            // 
            resources.ApplyResources(this.m_labelNoCriteria, "m_labelNoCriteria");
            this.m_labelNoCriteria.Name = "m_labelNoCriteria";
            // 
            // m_tools
            // 
            resources.ApplyResources(this.m_tools, "m_tools");
            this.m_tools.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_tools.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_saveSettings,
            this.m_loadDropdown});
            this.m_tools.Name = "m_tools";
            // 
            // m_saveSettings
            // 
            this.m_saveSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_saveSettings, "m_saveSettings");
            this.m_saveSettings.Name = "m_saveSettings";
            this.m_saveSettings.Tag = "imageName=Save-icon-16";
            this.m_saveSettings.Click += new System.EventHandler(this.HandleSaveSettings);
            // 
            // m_loadDropdown
            // 
            this.m_loadDropdown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            resources.ApplyResources(this.m_loadDropdown, "m_loadDropdown");
            this.m_loadDropdown.Name = "m_loadDropdown";
            this.m_loadDropdown.Tag = "imageName=Open-file-icon-16";
            // 
            // m_pnAddCriterion
            // 
            this.m_pnAddCriterion.Controls.Add(this.m_btnExecute);
            this.m_pnAddCriterion.Controls.Add(this.m_btnAddCriterion);
            this.m_pnAddCriterion.Controls.Add(this.m_rbAnd);
            this.m_pnAddCriterion.Controls.Add(this.m_rbOr);
            this.m_pnAddCriterion.Controls.Add(this.m_lblMatch);
            this.m_pnAddCriterion.Controls.Add(this.m_labelNoCriteria);
            resources.ApplyResources(this.m_pnAddCriterion, "m_pnAddCriterion");
            this.m_pnAddCriterion.Name = "m_pnAddCriterion";
            // 
            // AdvFilterEditorControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.m_layout);
            this.Controls.Add(this.m_pnAddCriterion);
            this.Controls.Add(this.m_tools);
            resources.ApplyResources(this, "$this");
            this.Name = "AdvFilterEditorControl";
            this.m_tools.ResumeLayout(false);
            this.m_tools.PerformLayout();
            this.m_pnAddCriterion.ResumeLayout(false);
            this.m_pnAddCriterion.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
		
		#endregion
	}
}
