using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Northwoods.Go;
using Newtonsoft.Json;
using Tordaza;
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	internal sealed class AboutForm2 : System.Windows.Forms.Form
	{
		private System.Windows.Forms.Label Label_CopyRights;
		private System.Windows.Forms.Label Label_BowTieCapacityVersion2;
		private System.Windows.Forms.Label Label_CopyRights2;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label Label_BowTieCapacity;
		private System.Windows.Forms.Label Label_Name02;
		private System.Windows.Forms.Label Label_Url01;
		private System.Windows.Forms.Button Button_Ok;
		private System.Windows.Forms.PictureBox pictureBox2;
		private System.Windows.Forms.Label Label_Name03;
		private System.Windows.Forms.Label Label_Name04;
		private System.Windows.Forms.Label Label_Url03;
		private System.Windows.Forms.Label Label_Url04;
		private System.Windows.Forms.Label Label_Url05;
		private System.Windows.Forms.Label Label_Url06;
		private System.Windows.Forms.Label Label_Url07;
		private System.Windows.Forms.Label Label_Url08;
		private System.Windows.Forms.Label Label_AppVersion;
		private System.Windows.Forms.Label Label_BuildInfo;
		private System.Windows.Forms.Label Label_ThirdPartyCredits;
		private System.Windows.Forms.Label Label_EnabledPcmFeature;
		private System.Windows.Forms.Label Label_CpmfEnabledStatus;

		/// <summary>
		/// Filled by SetupInfo. The detail texts below are read once, when each form instance is
		/// created, before the constructor body runs.
		/// </summary>
		private string CpmfEnabledStatus = "";
		private string CpmfEnabledText = StringTable.GetResourceString(59054);
		private string CpmfResetText = StringTable.GetResourceString(66514);
		private string BuildDetails = StringTable.GetResourceString(62102);
		private string InstalledProdAndVersion = StringTable.GetResourceString(64284);
		private string ExtraDetails1 = StringTable.GetResourceString(69448);
		private string ExtraDetails2 = StringTable.GetResourceString(71632);
		private string ExtraDetails3 = StringTable.GetResourceString(73770);
		private string ExtraDetails4 = StringTable.GetResourceString(75968);
		private string ExtraDetails5 = StringTable.GetResourceString(81028);

		private System.ComponentModel.IContainer components = null;

		#region Constructors

		/// <summary>
		/// Constructor for AboutForm2
		/// </summary>
		public AboutForm2()
		{
			DpiTools.PatchDpi(this);
			// 
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// Must follow InitializeComponent, because SetupInfo writes to labels that exist only
			// after it.
			SetupInfo();

			// These replace the designer's placeholder texts such as "Label3".
			Button_Ok.Text = ReportListViewIds.FormAbout_ClickHereToClose;
			Label_CpmfEnabledStatus.Text = ReportListViewIds.FormAbout_ClickAMessageForFullLicenseDetailsIfAvailable;
			Label_AppVersion.Text = ReportListViewIds.FormAbout_ReleaseVersion + ":";
			Label_BuildInfo.Text = ReportListViewIds.FormAbout_BuildInfo + ":";
			Label_ThirdPartyCredits.Text = ReportListViewIds.FormAbout_ThirdPartyComponentCredits + ":";
			Label_EnabledPcmFeature.Text = ReportListViewIds.FormAbout_EnabledFeatures + ":";
			string year = string.Format("{0}", DateTime.Now.Year);
			try
			{
				AssemblyCopyrightAttribute myCopy = (AssemblyCopyrightAttribute)Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0];
				year = myCopy.Copyright;
			}
			catch { }

			#region Environment 
            pictureBox2.Image = LicenseManager2.Instance.LoadLogo();
			Label_Url01.Text = LicenseManager2.Instance.GetProductTitle();
			Label_CopyRights.Text = LicenseManager2.Instance.GetLicenseName() + StringTable.GetResourceString(83342) + year + ","
				+ LicenseManager2.Instance.GetFeatureList();

			#endregion Environment

		}

		/// <summary>
		/// Fonts are rebuilt from the form's rescaled Font, so the labels follow the new DPI
		/// instead of keeping their fixed 8.25pt designer size.
		/// </summary>
#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);

			Font linkFont = new Font(this.Font, FontStyle.Underline);
			Label_Url01.Font = linkFont;

			Font font = new Font(this.Font, FontStyle.Bold);
			Label_AppVersion.Font = font;
			Label_EnabledPcmFeature.Font = font;
			Label_BuildInfo.Font = font;
			Label_ThirdPartyCredits.Font = font;
			Label_CpmfEnabledStatus.Font = font;
		}
#endif

		#endregion

		#region Private methods

		/// <summary>
		/// Fills the version, build and feature labels. Call it only after the controls exist.
		/// </summary>
		private void SetupInfo()
		{
			string pcm = MainForm2.IsDebugBuild ? " with PCM" : "";
			CpmfEnabledStatus = "Version: " + Assembly.GetExecutingAssembly().GetName().Version + pcm;

			Label_BowTieCapacityVersion2.Text = ProductInfo.BuildInfo;
			Label_BowTieCapacity.Text = CpmfEnabledStatus;
			Label_CopyRights2.Text = FeatureFlags.Options.GetEnabledFeaturesText();
		}

		private void Label_Url01_Click(object sender, System.EventArgs e)
		{
			// The product title itself is handed to the shell as the target to open.
			ShellHelper.ShellExecuteWithFallBackToOpenWith(LicenseManager2.Instance.GetProductTitle());
		}

		private void Label_Url06_Click(object sender, EventArgs e)
		{
            DialogResult result = MessageBox.Show(CpmfEnabledText, StringTable.GetResourceString(56117), MessageBoxButtons.OK);
		}

		private void Label_Url07_Click(object sender, EventArgs e)
		{
			MessageBox.Show(BuildDetails, StringTable.GetResourceString(56178), MessageBoxButtons.OK);
		}

		private void Label_Url08_Click(object sender, EventArgs e)
		{
			MessageBox.Show(InstalledProdAndVersion, StringTable.GetResourceString(56245), MessageBoxButtons.OK);
		}

		private void Label_Name02_Click(object sender, EventArgs e)
		{
			DialogResult result = MessageBox.Show(CpmfResetText, StringTable.GetResourceString(56318), MessageBoxButtons.OK);
		}

		private void Label_Name03_Click(object sender, EventArgs e)
		{
			MessageBox.Show(ExtraDetails1, StringTable.GetResourceString(56399), MessageBoxButtons.OK);
		}

		private void Label_Name04_Click(object sender, EventArgs e)
		{
			MessageBox.Show(ExtraDetails2, StringTable.GetResourceString(56472), MessageBoxButtons.OK);
		}

		private void Label_Url03_Click(object sender, EventArgs e)
		{
			MessageBox.Show(ExtraDetails3, StringTable.GetResourceString(56561), MessageBoxButtons.OK);
		}

		private void Label_Url04_Click(object sender, EventArgs e)
		{
			MessageBox.Show(ExtraDetails4, StringTable.GetResourceString(56662), MessageBoxButtons.OK);
		}

		private void Label_Url05_Click(object sender, EventArgs e)
		{
			MessageBox.Show(ExtraDetails5, StringTable.GetResourceString(56737), MessageBoxButtons.OK);
		}
		#endregion Private methods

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
		
		/// <summary>
		/// The designer sets CancelButton to Button_Ok, so Esc closes the dialog with
		/// DialogResult.Cancel.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new ComponentResourceManager(typeof(AboutForm2));
			pictureBox2 = new PictureBox();
			Label_BowTieCapacityVersion2 = new Label();
			Label_BowTieCapacity = new Label();
			Label_AppVersion = new Label();
			Label_BuildInfo = new Label();
			Button_Ok = new Button();
			Label_ThirdPartyCredits = new Label();
			Label_Url06 = new Label();
			Label_Url07 = new Label();
			Label_CpmfEnabledStatus = new Label();
			Label_Url01 = new Label();
			Label_CopyRights = new Label();
			Label_EnabledPcmFeature = new Label();
			Label_CopyRights2 = new Label();
			Label_Url08 = new Label();
			Label_Name02 = new Label();
			pictureBox1 = new PictureBox();
			Label_Name03 = new Label();
			Label_Name04 = new Label();
			Label_Url03 = new Label();
			Label_Url04 = new Label();
			Label_Url05 = new Label();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// pictureBox2
			// 
			this.pictureBox2.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox2.Image")));
			this.pictureBox2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBox2.Location = new System.Drawing.Point(8, 128);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(552, 128);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox2.TabIndex = 0;
			this.pictureBox2.TabStop = false;
			// 
			// Label_BowTieCapacityVersion2
			// 
			this.Label_BowTieCapacityVersion2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_BowTieCapacityVersion2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_BowTieCapacityVersion2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_BowTieCapacityVersion2.Location = new System.Drawing.Point(152, 416);
			this.Label_BowTieCapacityVersion2.Name = "Label_BowTieCapacityVersion2";
			this.Label_BowTieCapacityVersion2.Size = new System.Drawing.Size(408, 40);
			this.Label_BowTieCapacityVersion2.TabIndex = 1;
			this.Label_BowTieCapacityVersion2.Text = "Label2";
			// 
			// Label_BowTieCapacity
			// 
			this.Label_BowTieCapacity.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_BowTieCapacity.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_BowTieCapacity.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_BowTieCapacity.Location = new System.Drawing.Point(152, 353);
			this.Label_BowTieCapacity.Name = "Label_BowTieCapacity";
			this.Label_BowTieCapacity.Size = new System.Drawing.Size(408, 16);
			this.Label_BowTieCapacity.TabIndex = 2;
			this.Label_BowTieCapacity.Text = "Label5";
			// 
			// Label_AppVersion
			// 
			this.Label_AppVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_AppVersion.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.Label_AppVersion.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_AppVersion.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_AppVersion.Location = new System.Drawing.Point(8, 353);
			this.Label_AppVersion.Name = "Label_AppVersion";
			this.Label_AppVersion.Size = new System.Drawing.Size(138, 16);
			this.Label_AppVersion.TabIndex = 3;
			this.Label_AppVersion.Text = "Label3";
			// 
			// Label_BuildInfo
			// 
			this.Label_BuildInfo.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_BuildInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.Label_BuildInfo.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_BuildInfo.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_BuildInfo.Location = new System.Drawing.Point(8, 416);
			this.Label_BuildInfo.Name = "Label_BuildInfo";
			this.Label_BuildInfo.Size = new System.Drawing.Size(138, 16);
			this.Label_BuildInfo.TabIndex = 4;
			this.Label_BuildInfo.Text = "Label1";
			// 
			// Button_Ok
			// 
			this.Button_Ok.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.Button_Ok.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.Button_Ok.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.Button_Ok.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Button_Ok.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Button_Ok.Location = new System.Drawing.Point(410, 649);
			this.Button_Ok.Name = "Button_Ok";
			this.Button_Ok.Size = new System.Drawing.Size(153, 23);
			this.Button_Ok.TabIndex = 5;
			this.Button_Ok.Text = "Button1";
			// 
			// Label_ThirdPartyCredits
			// 
			this.Label_ThirdPartyCredits.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_ThirdPartyCredits.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
			this.Label_ThirdPartyCredits.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_ThirdPartyCredits.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_ThirdPartyCredits.Location = new System.Drawing.Point(8, 456);
			this.Label_ThirdPartyCredits.Name = "Label_ThirdPartyCredits";
			this.Label_ThirdPartyCredits.Size = new System.Drawing.Size(552, 16);
			this.Label_ThirdPartyCredits.TabIndex = 9;
			this.Label_ThirdPartyCredits.Text = "LinkLabel_Collapse";
			this.Label_ThirdPartyCredits.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Label_Url06
			// 
			this.Label_Url06.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_Url06.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_Url06.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Url06.Location = new System.Drawing.Point(8, 474);
			this.Label_Url06.Name = "Label_Url06";
			this.Label_Url06.Size = new System.Drawing.Size(552, 12);
			this.Label_Url06.TabIndex = 11;
			this.Label_Url06.Text = "Label_BuildInfo";
			this.Label_Url06.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Url06.Click += new System.EventHandler(this.Label_Url06_Click);
			// 
			// Label_Url07
			// 
			this.Label_Url07.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_Url07.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_Url07.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Url07.Location = new System.Drawing.Point(8, 490);
			this.Label_Url07.Name = "Label_Url07";
			this.Label_Url07.Size = new System.Drawing.Size(552, 12);
			this.Label_Url07.TabIndex = 12;
			this.Label_Url07.Text = StringTable.GetResourceString(57649);
			this.Label_Url07.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Url07.Click += new System.EventHandler(this.Label_Url07_Click);
			// 
			// Label_CpmfEnabledStatus
			// 
			this.Label_CpmfEnabledStatus.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_CpmfEnabledStatus.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, ((System.Drawing.FontStyle)((System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Underline))));
			this.Label_CpmfEnabledStatus.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_CpmfEnabledStatus.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_CpmfEnabledStatus.Location = new System.Drawing.Point(8, 623);
			this.Label_CpmfEnabledStatus.Name = "Label_CpmfEnabledStatus";
			this.Label_CpmfEnabledStatus.Size = new System.Drawing.Size(552, 24);
			this.Label_CpmfEnabledStatus.TabIndex = 13;
			this.Label_CpmfEnabledStatus.Text = "SAMPLE COMPANY LLC";
			this.Label_CpmfEnabledStatus.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Label_Url01
			// 
			this.Label_Url01.Cursor = System.Windows.Forms.Cursors.Hand;
			this.Label_Url01.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Underline, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Label_Url01.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.Label_Url01.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Url01.Location = new System.Drawing.Point(8, 88);
			this.Label_Url01.Name = "Label_Url01";
			this.Label_Url01.Size = new System.Drawing.Size(552, 16);
			this.Label_Url01.TabIndex = 14;
			this.Label_Url01.Text = "Label5";
			this.Label_Url01.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Url01.Click += new System.EventHandler(this.Label_Url01_Click);
			// 
			// Label_CopyRights
			// 
			this.Label_CopyRights.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_CopyRights.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_CopyRights.Location = new System.Drawing.Point(40, 284);
			this.Label_CopyRights.Name = "Label_CopyRights";
			this.Label_CopyRights.Size = new System.Drawing.Size(488, 62);
			this.Label_CopyRights.TabIndex = 16;
			this.Label_CopyRights.Text = "All Rights Reserved.   Portions of this software are protected by 1996, 1997, 199" +
				"8, 1999 Northwoods Software Corporation. ";
			this.Label_CopyRights.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// Label_EnabledPcmFeature
			// 
			this.Label_EnabledPcmFeature.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_EnabledPcmFeature.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
			this.Label_EnabledPcmFeature.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_EnabledPcmFeature.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_EnabledPcmFeature.Location = new System.Drawing.Point(8, 369);
			this.Label_EnabledPcmFeature.Name = "Label_EnabledPcmFeature";
			this.Label_EnabledPcmFeature.Size = new System.Drawing.Size(138, 16);
			this.Label_EnabledPcmFeature.TabIndex = 25;
			this.Label_EnabledPcmFeature.Text = "Label2";
			// 
			// Label_CopyRights2
			// 
			this.Label_CopyRights2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_CopyRights2.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_CopyRights2.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_CopyRights2.Location = new System.Drawing.Point(152, 369);
			this.Label_CopyRights2.Name = "Label_CopyRights2";
			this.Label_CopyRights2.Size = new System.Drawing.Size(408, 48);
			this.Label_CopyRights2.TabIndex = 24;
			this.Label_CopyRights2.Text = "Label5";
			// 
			// Label_Url08
			// 
			this.Label_Url08.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_Url08.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_Url08.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Url08.Location = new System.Drawing.Point(8, 505);
			this.Label_Url08.Name = "Label_Url08";
			this.Label_Url08.Size = new System.Drawing.Size(552, 17);
			this.Label_Url08.TabIndex = 26;
			this.Label_Url08.Text = "Label_CopyRights2";
			this.Label_Url08.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Url08.Click += new System.EventHandler(this.Label_Url08_Click);
			// 
			// Label_Name02
			// 
			this.Label_Name02.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_Name02.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_Name02.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Name02.Location = new System.Drawing.Point(8, 528);
			this.Label_Name02.Name = "Label_Name02";
			this.Label_Name02.Size = new System.Drawing.Size(552, 12);
			this.Label_Name02.TabIndex = 27;
			this.Label_Name02.Text = StringTable.GetResourceString(58338);
			this.Label_Name02.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Name02.Click += new System.EventHandler(this.Label_Name02_Click);
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
			this.pictureBox1.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.pictureBox1.Location = new System.Drawing.Point(16, 8);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(544, 80);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
			this.pictureBox1.TabIndex = 28;
			this.pictureBox1.TabStop = false;
			// 
			// Label_Name03
			// 
			this.Label_Name03.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_Name03.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_Name03.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Name03.Location = new System.Drawing.Point(8, 544);
			this.Label_Name03.Name = "Label_Name03";
			this.Label_Name03.Size = new System.Drawing.Size(552, 12);
			this.Label_Name03.TabIndex = 29;
			this.Label_Name03.Text = "Label2";
			this.Label_Name03.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Name03.Click += new System.EventHandler(this.Label_Name03_Click);
			// 
			// Label_Name04
			// 
			this.Label_Name04.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_Name04.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_Name04.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Name04.Location = new System.Drawing.Point(8, 560);
			this.Label_Name04.Name = "Label_Name04";
			this.Label_Name04.Size = new System.Drawing.Size(552, 12);
			this.Label_Name04.TabIndex = 30;
			this.Label_Name04.Text = "Label1";
			this.Label_Name04.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Name04.Click += new System.EventHandler(this.Label_Name04_Click);
			// 
			// Label_Url03
			// 
			this.Label_Url03.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_Url03.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_Url03.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Url03.Location = new System.Drawing.Point(8, 576);
			this.Label_Url03.Name = "Label_Url03";
			this.Label_Url03.Size = new System.Drawing.Size(552, 12);
			this.Label_Url03.TabIndex = 31;
			this.Label_Url03.Text = "Label2";
			this.Label_Url03.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Url03.Click += new System.EventHandler(this.Label_Url03_Click);
			// 
			// Label_Url04
			// 
			this.Label_Url04.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_Url04.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_Url04.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Url04.Location = new System.Drawing.Point(8, 592);
			this.Label_Url04.Name = "Label_Url04";
			this.Label_Url04.Size = new System.Drawing.Size(552, 15);
			this.Label_Url04.TabIndex = 32;
			this.Label_Url04.Text = "Label4";
			this.Label_Url04.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Url04.Click += new System.EventHandler(this.Label_Url04_Click);
			// 
			// Label_Url05
			// 
			this.Label_Url05.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.Label_Url05.ForeColor = System.Drawing.SystemColors.ControlText;
			this.Label_Url05.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.Label_Url05.Location = new System.Drawing.Point(8, 607);
			this.Label_Url05.Name = "Label_Url05";
			this.Label_Url05.Size = new System.Drawing.Size(552, 16);
			this.Label_Url05.TabIndex = 33;
			this.Label_Url05.Text = "Label6";
			this.Label_Url05.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.Label_Url05.Click += new System.EventHandler(this.Label_Url05_Click);
			// 
			// ESCFormAbout
			// 
			this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
			this.BackColor = System.Drawing.SystemColors.Window;
			this.CancelButton = this.Button_Ok;
			this.ClientSize = new System.Drawing.Size(571, 677);
			this.Controls.Add(this.Label_Url05);
			this.Controls.Add(this.Label_Url04);
			this.Controls.Add(this.Label_Url03);
			this.Controls.Add(this.Label_Name04);
			this.Controls.Add(this.Label_Name03);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.Label_Name02);
			this.Controls.Add(this.Label_Url08);
			this.Controls.Add(this.Label_EnabledPcmFeature);
			this.Controls.Add(this.Label_CopyRights2);
			this.Controls.Add(this.Label_CopyRights);
			this.Controls.Add(this.Label_Url01);
			this.Controls.Add(this.Label_CpmfEnabledStatus);
			this.Controls.Add(this.Label_Url07);
			this.Controls.Add(this.Label_Url06);
			this.Controls.Add(this.Label_ThirdPartyCredits);
			this.Controls.Add(this.Button_Ok);
			this.Controls.Add(this.Label_BuildInfo);
			this.Controls.Add(this.Label_AppVersion);
			this.Controls.Add(this.Label_BowTieCapacity);
			this.Controls.Add(this.Label_BowTieCapacityVersion2);
			this.Controls.Add(this.pictureBox2);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ESCFormAbout";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Tag = "1";
			this.Text = "FormAbout";
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);

		}
	}
}
