#region Using directives

using System;
using System.Text;
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections.Generic;
using Tordaza.BowTieXP;
using Tordaza.Windows.Forms;
#endregion

namespace ActionEnumeration
{
	/// <summary>
	/// Shows a read-only list of settings.
	/// </summary>
    public sealed class SettingsViewerForm : System.Windows.Forms.Form
	{
		#region UI Elements
		private System.Windows.Forms.TextBox settingsList;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button okButton;
		/// <summary>
		/// The setter stores the given dictionary itself, and the getter returns that same
		/// instance. Later edits to it do not reach the text box until Values is assigned again.
		/// </summary>
		private System.Collections.Generic.Dictionary<string, string> iAdvSettings = new Dictionary<string, string>();
        
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

		public SettingsViewerForm()
		{
#pragma warning disable WFO5001
			//
			// Required for Windows Form Designer support
			//
            DpiTools.PatchDpi(this);
            this.InitializeComponent();
			this.Load += new System.EventHandler(this.Adv_Setting_Show_Load);
            FormClosing += SaveDialogWithAdvSetting_FormClosing;
            UpdateImages(this.GetDeviceDpi(), this.GetDeviceDpi()); // required to update initial state
#pragma warning restore WFO5001
        }
#pragma warning disable WFO5001
#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e) {
            base.OnDpiChanged(e);
            UpdateImages(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif
#pragma warning restore WFO5001

        private void UpdateImages(int oldDPI, int newDPI) {
            DpiTools.FixFormIcon(this, 32);
        }

        /// <summary>
        /// Window settings are loaded here and saved on FormClosing under the same resource key.
        /// Both calls must keep using that key.
        /// </summary>
        private void Adv_Setting_Show_Load(object sender, System.EventArgs e)
		{
            // Load in our settings
            Config.Inst.LoadSettings(this, StringTable.GetResourceString(161351));
            // Focus starts on the OK button rather than in the text box.
            okButton.Select();
        }

        private void SaveDialogWithAdvSetting_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Save Settings
            Config.Inst.SaveSettings(this, StringTable.GetResourceString(161351));
        }


		public Dictionary<string, string> Values
		{
			get
			{
				return iAdvSettings;
			}
			set
			{
				// Null is replaced with an empty dictionary, so the getter and setAdvSetting never
				// see null.
				if (value == null) value = new Dictionary<string, string>();
				iAdvSettings = value;
				setAdvSetting();
			}
		}


		private void setAdvSetting()
		{
			settingsList.Text = "";
			StringBuilder SettingsOut = new StringBuilder();
			string versionInfo = "";
			foreach (string skey in iAdvSettings.Keys)
			{

				// The version key is matched case-insensitively and moved to the top. If several
				// keys match, the last one enumerated wins. Other lines follow dictionary
				// enumeration order.
				if (skey.ToLower() == "version") versionInfo = iAdvSettings[skey];
				else SettingsOut.AppendFormat("{0}:\t\t {1}\r\n", skey, iAdvSettings[skey]);
			}
			// An empty version value counts as absent. Example: {"Version":"2.0","Mode":"A"} gives
			// "2.0", a blank line, then "Mode:\t\t A".
			if(versionInfo!="") SettingsOut.Insert(0, versionInfo+"\r\n\r\n");

			settingsList.Text = SettingsOut.ToString();

		}


		
		 
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(SettingsViewerForm));
            settingsList = new System.Windows.Forms.TextBox();
            panel2 = new System.Windows.Forms.Panel();
            okButton = new System.Windows.Forms.Button();
            panel2.SuspendLayout();
            SuspendLayout();
            // 
            // settingsList
            // 
            resources.ApplyResources(settingsList, "settingsList");
            settingsList.Name = "settingsList";
            settingsList.ReadOnly = true;
            // 
            // panel2
            // 
            panel2.Controls.Add(okButton);
            resources.ApplyResources(panel2, "panel2");
            panel2.Name = "panel2";
            // 
            // okButton
            // 
            resources.ApplyResources(okButton, "okButton");
            okButton.DialogResult = DialogResult.Cancel;
            okButton.Name = "okButton";
            okButton.UseVisualStyleBackColor = true;
            // 
            // SettingsViewerForm
            // 
            resources.ApplyResources(this, "$this");
            AcceptButton = okButton;
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = okButton;
            Controls.Add(settingsList);
            Controls.Add(panel2);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SaveDialogWithAdvSetting";
            Tag = "d$c$b";
            panel2.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
		#endregion
	}
}
