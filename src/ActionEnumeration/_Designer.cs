/*
 * Builds the editor's control tree: an availability group with the switch and note box, a
 * statistics group with count and caption labels, and a criteria group that holds the two rule
 * groups and the And/Or radio buttons. InitializeComponent wires every input except the
 * availability switch to its change handler, and Dispose releases the components container before
 * the base control.
 */
namespace ActionEnumeration
{
	partial class OnlineCriteriaEditor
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
			// The components container is disposed only on explicit disposal; finalizer calls skip
			// this managed cleanup.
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(OnlineCriteriaEditor));
            this.cbAtLeastOnlineIfRuleActive = new System.Windows.Forms.CheckBox();
            this.cbNoMoreThanOfflineIfRuleActive = new System.Windows.Forms.CheckBox();
            this.neAtLeastOnlineValue = new System.Windows.Forms.NumericUpDown();
            this.cbAtLeastOnlineValueIsPercentage = new System.Windows.Forms.CheckBox();
            this.neNoMoreThanOfflineValue = new System.Windows.Forms.NumericUpDown();
            this.cbNoMoreThanOfflineIsPercentage = new System.Windows.Forms.CheckBox();
            this.rbCriteriaAndRadioButton = new System.Windows.Forms.RadioButton();
            this.rbCriteriaAndOnlyRadioButton = new System.Windows.Forms.RadioButton();
            this.gbOnlineCriteria = new System.Windows.Forms.GroupBox();
            this.gbCriteriaAtLeastOnline = new System.Windows.Forms.GroupBox();
            this.gbCriteria = new System.Windows.Forms.GroupBox();
            this.cbIsAvailable = new Tordaza.Windows.Forms.FlipSwitch();
            this.gbStats = new System.Windows.Forms.GroupBox();
            this.lblSubSystemsStatusUnknown2 = new System.Windows.Forms.Label();
            this.lblSubSystemsStatusUnknown1 = new System.Windows.Forms.Label();
            this.lblSubSystemsStatusOffline1 = new System.Windows.Forms.Label();
            this.lblSubSystemsStatusOnline1 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.gbAvailability = new System.Windows.Forms.GroupBox();
            this.lblNotAvailable = new System.Windows.Forms.Label();
            this.tbNotAvailableMessage = new System.Windows.Forms.TextBox();
            this.neAtLeastOnlineValue.BeginInit();
            this.neNoMoreThanOfflineValue.BeginInit();
            this.gbOnlineCriteria.SuspendLayout();
            this.gbCriteriaAtLeastOnline.SuspendLayout();
            this.gbCriteria.SuspendLayout();
            this.gbStats.SuspendLayout();
            this.gbAvailability.SuspendLayout();
            this.SuspendLayout();
            // 
            // cbAtLeastOnlineIfRuleActive
            // 
            resources.ApplyResources(this.cbAtLeastOnlineIfRuleActive, "cbAtLeastOnlineIfRuleActive");
            this.cbAtLeastOnlineIfRuleActive.Name = "cbAtLeastOnlineIfRuleActive";
            this.cbAtLeastOnlineIfRuleActive.UseVisualStyleBackColor = true;
            this.cbAtLeastOnlineIfRuleActive.CheckStateChanged += new System.EventHandler(this.OnAtLeastOnlineIfRuleActiveCheckStateChanged);
            // 
            // cbNoMoreThanOfflineIfRuleActive
            // 
            resources.ApplyResources(this.cbNoMoreThanOfflineIfRuleActive, "cbNoMoreThanOfflineIfRuleActive");
            this.cbNoMoreThanOfflineIfRuleActive.Name = "cbNoMoreThanOfflineIfRuleActive";
            this.cbNoMoreThanOfflineIfRuleActive.UseVisualStyleBackColor = true;
            this.cbNoMoreThanOfflineIfRuleActive.CheckStateChanged += new System.EventHandler(this.OnNoMoreThanOfflineIfRuleActiveCheckStateChanged);
            // 
            // neAtLeastOnlineValue
            // 
            resources.ApplyResources(this.neAtLeastOnlineValue, "neAtLeastOnlineValue");
            this.neAtLeastOnlineValue.DecimalPlaces = 1;
            this.neAtLeastOnlineValue.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.neAtLeastOnlineValue.Name = "neAtLeastOnlineValue";
            this.neAtLeastOnlineValue.ValueChanged += new System.EventHandler(this.OnAtLeastOnlineValueValueChanged);
            // 
            // cbAtLeastOnlineValueIsPercentage
            // 
            resources.ApplyResources(this.cbAtLeastOnlineValueIsPercentage, "cbAtLeastOnlineValueIsPercentage");
            this.cbAtLeastOnlineValueIsPercentage.Name = "cbAtLeastOnlineValueIsPercentage";
            this.cbAtLeastOnlineValueIsPercentage.UseVisualStyleBackColor = true;
            this.cbAtLeastOnlineValueIsPercentage.CheckStateChanged += new System.EventHandler(this.OnAtLeastOnlineIsPercentageCheckStateChanged);
            // 
            // neNoMoreThanOfflineValue
            // 
            resources.ApplyResources(this.neNoMoreThanOfflineValue, "neNoMoreThanOfflineValue");
            this.neNoMoreThanOfflineValue.DecimalPlaces = 1;
            this.neNoMoreThanOfflineValue.Maximum = new decimal(new int[] {
            1000000,
            0,
            0,
            0});
            this.neNoMoreThanOfflineValue.Name = "neNoMoreThanOfflineValue";
            this.neNoMoreThanOfflineValue.ValueChanged += new System.EventHandler(this.OnNoMoreThanOfflineValueValueChanged);
            // 
            // cbNoMoreThanOfflineIsPercentage
            // 
            resources.ApplyResources(this.cbNoMoreThanOfflineIsPercentage, "cbNoMoreThanOfflineIsPercentage");
            this.cbNoMoreThanOfflineIsPercentage.Name = "cbNoMoreThanOfflineIsPercentage";
            this.cbNoMoreThanOfflineIsPercentage.UseVisualStyleBackColor = true;
            this.cbNoMoreThanOfflineIsPercentage.CheckStateChanged += new System.EventHandler(this.OnNoMoreThanOfflineIsPercentageCheckStateChanged);
            // 
            // rbCriteriaAndRadioButton
            // 
            resources.ApplyResources(this.rbCriteriaAndRadioButton, "rbCriteriaAndRadioButton");
            this.rbCriteriaAndRadioButton.Checked = true;
            this.rbCriteriaAndRadioButton.Name = "rbCriteriaAndRadioButton";
            this.rbCriteriaAndRadioButton.TabStop = true;
            this.rbCriteriaAndRadioButton.UseVisualStyleBackColor = true;
            this.rbCriteriaAndRadioButton.CheckedChanged += new System.EventHandler(this.OnRbCriteriaAndRadioButtonCheckedChanged);
            // 
            // rbCriteriaAndOnlyRadioButton
            // 
            resources.ApplyResources(this.rbCriteriaAndOnlyRadioButton, "rbCriteriaAndOnlyRadioButton");
            this.rbCriteriaAndOnlyRadioButton.Name = "rbCriteriaAndOnlyRadioButton";
            this.rbCriteriaAndOnlyRadioButton.UseVisualStyleBackColor = true;
            this.rbCriteriaAndOnlyRadioButton.CheckedChanged += new System.EventHandler(this.OnRbCriteriaAndRadioButtonCheckedChanged);
            // 
            // gbOnlineCriteria
            // 
            this.gbOnlineCriteria.Controls.Add(this.gbCriteria);
            this.gbOnlineCriteria.Controls.Add(this.rbCriteriaAndOnlyRadioButton);
            this.gbOnlineCriteria.Controls.Add(this.gbCriteriaAtLeastOnline);
            this.gbOnlineCriteria.Controls.Add(this.rbCriteriaAndRadioButton);
            resources.ApplyResources(this.gbOnlineCriteria, "gbOnlineCriteria");
            this.gbOnlineCriteria.Name = "gbOnlineCriteria";
            this.gbOnlineCriteria.TabStop = false;
            // 
            // gbCriteriaAtLeastOnline
            // 
            this.gbCriteriaAtLeastOnline.Controls.Add(this.cbNoMoreThanOfflineIfRuleActive);
            this.gbCriteriaAtLeastOnline.Controls.Add(this.cbNoMoreThanOfflineIsPercentage);
            this.gbCriteriaAtLeastOnline.Controls.Add(this.neNoMoreThanOfflineValue);
            resources.ApplyResources(this.gbCriteriaAtLeastOnline, "gbCriteriaAtLeastOnline");
            this.gbCriteriaAtLeastOnline.Name = "gbCriteriaAtLeastOnline";
            this.gbCriteriaAtLeastOnline.TabStop = false;
            // 
            // gbCriteria
            // 
            this.gbCriteria.Controls.Add(this.cbAtLeastOnlineValueIsPercentage);
            this.gbCriteria.Controls.Add(this.cbAtLeastOnlineIfRuleActive);
            this.gbCriteria.Controls.Add(this.neAtLeastOnlineValue);
            resources.ApplyResources(this.gbCriteria, "gbCriteria");
            this.gbCriteria.Name = "gbCriteria";
            this.gbCriteria.TabStop = false;
            // 
            // cbIsAvailable
            // 
            this.cbIsAvailable.Checked = true;
            this.cbIsAvailable.CheckState = System.Windows.Forms.CheckState.Checked;
            resources.ApplyResources(this.cbIsAvailable, "cbIsAvailable");
            this.cbIsAvailable.Name = "cbIsAvailable";
            this.cbIsAvailable.ShapeColor = System.Drawing.Color.Green;
            this.cbIsAvailable.TextIntermediate = "";
            this.cbIsAvailable.UseVisualStyleBackColor = false;
            // 
            // gbStats
            // 
            this.gbStats.Controls.Add(this.lblSubSystemsStatusUnknown2);
            this.gbStats.Controls.Add(this.lblSubSystemsStatusUnknown1);
            this.gbStats.Controls.Add(this.lblSubSystemsStatusOffline1);
            this.gbStats.Controls.Add(this.lblSubSystemsStatusOnline1);
            this.gbStats.Controls.Add(this.label4);
            this.gbStats.Controls.Add(this.label8);
            this.gbStats.Controls.Add(this.label3);
            resources.ApplyResources(this.gbStats, "gbStats");
            this.gbStats.Name = "gbStats";
            this.gbStats.TabStop = false;
            // 
            // lblSubSystemsStatusUnknown2
            // 
            resources.ApplyResources(this.lblSubSystemsStatusUnknown2, "lblSubSystemsStatusUnknown2");
            this.lblSubSystemsStatusUnknown2.Name = "lblSubSystemsStatusUnknown2";
            // 
            // lblSubSystemsStatusUnknown1
            // 
            this.lblSubSystemsStatusUnknown1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSubSystemsStatusUnknown1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblSubSystemsStatusUnknown1, "lblSubSystemsStatusUnknown1");
            this.lblSubSystemsStatusUnknown1.Name = "lblSubSystemsStatusUnknown1";
            // 
            // lblSubSystemsStatusOffline1
            // 
            this.lblSubSystemsStatusOffline1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSubSystemsStatusOffline1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblSubSystemsStatusOffline1, "lblSubSystemsStatusOffline1");
            this.lblSubSystemsStatusOffline1.Name = "lblSubSystemsStatusOffline1";
            // 
            // lblSubSystemsStatusOnline1
            // 
            this.lblSubSystemsStatusOnline1.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.lblSubSystemsStatusOnline1.FlatStyle = System.Windows.Forms.FlatStyle.System;
            resources.ApplyResources(this.lblSubSystemsStatusOnline1, "lblSubSystemsStatusOnline1");
            this.lblSubSystemsStatusOnline1.Name = "lblSubSystemsStatusOnline1";
            // 
            // label4
            // 
            resources.ApplyResources(this.label4, "label4");
            this.label4.Name = "label4";
            // 
            // label8
            // 
            resources.ApplyResources(this.label8, "label8");
            this.label8.Name = "label8";
            // 
            // label3
            // 
            resources.ApplyResources(this.label3, "label3");
            this.label3.Name = "label3";
            // 
            // gbAvailability
            // 
            this.gbAvailability.Controls.Add(this.lblNotAvailable);
            this.gbAvailability.Controls.Add(this.tbNotAvailableMessage);
            this.gbAvailability.Controls.Add(this.cbIsAvailable);
            resources.ApplyResources(this.gbAvailability, "gbAvailability");
            this.gbAvailability.Name = "gbAvailability";
            this.gbAvailability.TabStop = false;
            // 
            // lblNotAvailable
            // 
            resources.ApplyResources(this.lblNotAvailable, "lblNotAvailable");
            this.lblNotAvailable.Name = "lblNotAvailable";
            // 
            // tbNotAvailableMessage
            // 
            resources.ApplyResources(this.tbNotAvailableMessage, "tbNotAvailableMessage");
            this.tbNotAvailableMessage.Name = "tbNotAvailableMessage";
            this.tbNotAvailableMessage.TextChanged += new System.EventHandler(this.OnTbNotAvailableMessageTextChanged);
            // 
            // OnlineCriteriaEditor
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.gbAvailability);
            this.Controls.Add(this.gbStats);
            this.Controls.Add(this.gbOnlineCriteria);
            this.Name = "OnlineCriteriaEditor";
            resources.ApplyResources(this, "$this");
            ((System.ComponentModel.ISupportInitialize)(this.neAtLeastOnlineValue)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.neNoMoreThanOfflineValue)).EndInit();
            this.gbCriteria.ResumeLayout(false);
            this.gbCriteriaAtLeastOnline.ResumeLayout(false);
            this.gbOnlineCriteria.ResumeLayout(false);
            this.gbOnlineCriteria.PerformLayout();
            this.gbStats.ResumeLayout(false);
            this.gbAvailability.ResumeLayout(false);
            this.gbAvailability.PerformLayout();
            this.ResumeLayout(false);

		}

		#endregion

		private System.Windows.Forms.CheckBox cbAtLeastOnlineIfRuleActive;
		private System.Windows.Forms.CheckBox cbNoMoreThanOfflineIfRuleActive;
		/// <summary>
		/// The designer values, one decimal place and a Maximum of 1000000, hold until
		/// UpdatePanelsEnabledState sets the decimal places from the percentage state.
		/// </summary>
		private System.Windows.Forms.NumericUpDown neAtLeastOnlineValue;
		private System.Windows.Forms.CheckBox cbAtLeastOnlineValueIsPercentage;
		private System.Windows.Forms.NumericUpDown neNoMoreThanOfflineValue;
		private System.Windows.Forms.CheckBox cbNoMoreThanOfflineIsPercentage;
		/// <summary>
		/// Both radio buttons sit directly in gbOnlineCriteria, which makes them one mutually
		/// exclusive group.
		/// </summary>
		private System.Windows.Forms.RadioButton rbCriteriaAndRadioButton;
		private System.Windows.Forms.RadioButton rbCriteriaAndOnlyRadioButton;
		private System.Windows.Forms.GroupBox gbOnlineCriteria;
		private System.Windows.Forms.GroupBox gbCriteria;
		private System.Windows.Forms.GroupBox gbCriteriaAtLeastOnline;
		private System.Windows.Forms.GroupBox gbStats;
		private System.Windows.Forms.Label lblSubSystemsStatusUnknown2;
		private System.Windows.Forms.Label lblSubSystemsStatusUnknown1;
		private System.Windows.Forms.Label lblSubSystemsStatusOffline1;
		private System.Windows.Forms.Label lblSubSystemsStatusOnline1;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.Label label3;
		private Tordaza.Windows.Forms.FlipSwitch cbIsAvailable;
		private System.Windows.Forms.GroupBox gbAvailability;
		private System.Windows.Forms.TextBox tbNotAvailableMessage;
		private System.Windows.Forms.Label lblNotAvailable;
	}
}
