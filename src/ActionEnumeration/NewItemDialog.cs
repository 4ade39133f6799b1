using System;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
	internal sealed class NewItemDialog : Form
	{
		private ErrorProvider m_errorProvider;
		private Panel m_panelForIncident;
		private Label labelIncidentTitle;
		private Panel m_panelForName;
		private Button btnOk;
		private Button btnCancel;
		private Panel m_panelForTypes;
		private Label labelType;
		private TextBox m_txtName;
		private Label m_label; 
		private DateTimePicker m_dateIncidentTime;
		private Panel m_panelForIncidentDiagram;
		private Label labelChooseMethodology;
		private RadioButton m_rbnRca;
		private RadioButton m_rbnBfa;
		private RadioButton m_rbnBscat;
		private RadioButton m_rbnTripod;
		private RadioButton m_rbnTimeline;
		private Panel m_panelForHazard;
		private Label labelDangerousGood;
		private TextBox m_tbxDangerousGood;
		private RadioButton m_rbnTopSetRca;

		private BowTieCaseFile m_bowTieCaseFile = null;
		private Type m_type = null;
		private System.ComponentModel.IContainer components = null;

		public NewItemDialog(string legend, string itemName, System.Type type, BowTieCaseFile bowTieCaseFile)
		{
			Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

			InitializeComponent();
			InitializeCustomStuff();

			// nothing to do with any 'designer' code below. It's all your own code.
			ConfigureForType(type, bowTieCaseFile);
			labelType.Text = legend;
			m_txtName.Text = itemName;

			// OnDpiChanged fires only when the DPI changes, so the icon is fitted once here for
			// the starting DPI.
			OnMyDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());

		}

		//
		//	Handle HDPI
		//
#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);

			OnMyDpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif

		private void OnMyDpiChanged(int oldDpi, int newDpi)
		{
			Tordaza.Windows.Forms.DpiTools.FixFormIcon(this, 32);
		}
		//
		//	Handle HDPI
		//

		private void InitializeCustomStuff()
		{
			if (!FeatureFlags.Options.BfaEnabled)
			{
				m_rbnBfa.Enabled = false;
				m_rbnBfa.Visible = false;
			}
			if (!FeatureFlags.Options.BscatEnabled)
			{
				m_rbnBscat.Enabled = false;
				m_rbnBscat.Visible = false;
			}
			if (!FeatureFlags.Options.RcaEnabled)
			{
				m_rbnRca.Enabled = false;
				m_rbnRca.Visible = false;
			}
			if (!FeatureFlags.Options.TripodEnabled)
			{
				m_rbnTripod.Enabled = false;
				m_rbnTripod.Visible = false;
			}
		}

		private void ConfigureForType(System.Type type, BowTieCaseFile bowTieCaseFile)
		{
			m_type = type;
			m_bowTieCaseFile = bowTieCaseFile;
			if (m_type == typeof(Incident))
			{
				// For Incident and Hazard the case file must be non-null, because the label text
				// comes from its property description.
				labelIncidentTitle.Text = m_bowTieCaseFile.GetPropertyDescription(m_type, "Title") + ":";
				// The date starts at today with the time stripped and is checked, so EventDate
				// returns it unless the user unchecks it.
				m_dateIncidentTime.Value = Entity.StripTime(DateTime.Now);
				m_dateIncidentTime.Checked = true;
			}
			if (m_type == typeof(IncidentDiagram))
			{
				m_rbnTimeline.Checked = true;
			}
			if (m_type == typeof(Hazard))
			{
				labelDangerousGood.Text = m_bowTieCaseFile.GetPropertyDescription(m_type, "HazardName") + ":";
			}
		}

		private void AddRemoteItemDialog_Shown(object sender, EventArgs e)
		{
			// Runs here rather than in the constructor because a child's Visible reads false until
			// the form itself is shown, which would make every panel count as zero height.
			ConfigureLabelsAndPanelsForMethodologies();
			m_txtName.Focus();
			m_txtName.SelectAll();
		}

		private void ConfigureLabelsAndPanelsForMethodologies()
		{
			m_panelForName.Visible = true;
			m_panelForTypes.Visible = true;
			m_panelForIncident.Visible = (m_type == typeof(Incident));
			m_panelForIncidentDiagram.Visible = (m_type == typeof(IncidentDiagram));
			m_panelForHazard.Visible = (m_type == typeof(Hazard));

			int height = (m_panelForName.Visible ? m_panelForName.Height : 0) +
				(m_panelForTypes.Visible ? m_panelForTypes.Height : 0) +
				(m_panelForIncident.Visible ? m_panelForIncident.Height : 0) +
				(m_panelForIncidentDiagram.Visible ? m_panelForIncidentDiagram.Height : 0) +
				(m_panelForHazard.Visible ? m_panelForHazard.Height : 0);
			// The form's height is the visible panels' heights plus two frame borders and the
			// caption. With panels of 40, 60 and 80, a border of 3 and a caption of 23, that is
			// 180 + 6 + 23 = 209.
			this.Height = height + 2 * SystemInformation.FixedFrameBorderSize.Height + SystemInformation.CaptionHeight;
		}

		private void btnOk_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.OK;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
		}

		private void m_txtName_TextChanged(object sender, System.EventArgs e)
		{
			string name = m_txtName.Text.Trim();
			// A name of only whitespace counts as empty.
			if (String.IsNullOrEmpty(name))
			{
				m_errorProvider.SetIconAlignment(m_txtName, ErrorIconAlignment.MiddleLeft);
				m_errorProvider.SetError(m_txtName, StringResources3.AddRemoteItemDialog_PleaseEnterAName);
				btnCancel.Enabled = false;
			}
			else
			{
				m_errorProvider.Clear();
				btnCancel.Enabled = true;
			}

		}

		public string ItemName
		{
			get
			{
				return m_txtName.Text.Trim();
			}
		}

		public string ItemDescription
		{
			get
			{
				// This value is not trimmed, unlike ItemName.
				return m_tbxDangerousGood.Text;
			}
		}

		public IncidentDiagram.MethodologyTypes MethodologyType
		{
			get
			{
				// Timeline is checked by default and has no feature flag, so some button is
				// normally checked. The exception covers the case where none is.
				if (m_rbnTimeline.Checked)
					return IncidentDiagram.MethodologyTypes.Timeline;
				else if (m_rbnTripod.Checked)
					return IncidentDiagram.MethodologyTypes.Tripod;
				else if (m_rbnBfa.Checked)
					return IncidentDiagram.MethodologyTypes.Bfa;
				else if (m_rbnBscat.Checked)
					return IncidentDiagram.MethodologyTypes.Bscat;
				else if (m_rbnRca.Checked)
					return IncidentDiagram.MethodologyTypes.Rca;
				else if (m_rbnTopSetRca.Checked)
					return IncidentDiagram.MethodologyTypes.TopSetRca;
				else
					throw new ApplicationException("Invalid methodology setting in AddRemoteItemDialog.DiagramMethodologyType");
			}
		}

		public DateTime EventDate
		{
			get
			{
				// An unchecked picker means no date, which is returned as DateTime.MinValue.
				if (!m_dateIncidentTime.Checked)
					return DateTime.MinValue;
				else
					return Entity.StripTime(m_dateIncidentTime.Value);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(NewItemDialog));
			this.m_errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
			this.m_panelForName = new System.Windows.Forms.Panel();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.m_panelForIncident = new System.Windows.Forms.Panel();
			this.m_dateIncidentTime = new System.Windows.Forms.DateTimePicker();
			this.labelIncidentTitle = new System.Windows.Forms.Label();
			this.m_panelForTypes = new System.Windows.Forms.Panel();
			this.m_label = new System.Windows.Forms.Label();
			this.m_txtName = new System.Windows.Forms.TextBox();
			this.labelType = new System.Windows.Forms.Label();
			this.m_panelForIncidentDiagram = new System.Windows.Forms.Panel();
			this.m_rbnTopSetRca = new System.Windows.Forms.RadioButton();
			this.labelChooseMethodology = new System.Windows.Forms.Label();
			this.m_rbnRca = new System.Windows.Forms.RadioButton();
			this.m_rbnBfa = new System.Windows.Forms.RadioButton();
			this.m_rbnBscat = new System.Windows.Forms.RadioButton();
			this.m_rbnTripod = new System.Windows.Forms.RadioButton();
			this.m_rbnTimeline = new System.Windows.Forms.RadioButton();
			this.m_panelForHazard = new System.Windows.Forms.Panel();
			this.m_tbxDangerousGood = new System.Windows.Forms.TextBox();
			this.labelDangerousGood = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).BeginInit();
			this.m_panelForName.SuspendLayout();
			this.m_panelForIncident.SuspendLayout();
			this.m_panelForTypes.SuspendLayout();
			this.m_panelForIncidentDiagram.SuspendLayout();
			this.m_panelForHazard.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_errorProvider
			// 
			this.m_errorProvider.ContainerControl = this;
			// 
			// m_panelForName
			// 
			this.m_panelForName.Controls.Add(this.btnOk);
			this.m_panelForName.Controls.Add(this.btnCancel);
			resources.ApplyResources(this.m_panelForName, "m_panelForName");
			this.m_panelForName.Name = "m_panelForName";
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnOk.Name = "btnOk";
			this.btnOk.UseVisualStyleBackColor = true;
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			// 
			// m_panelForIncident
			// 
			this.m_panelForIncident.Controls.Add(this.m_dateIncidentTime);
			this.m_panelForIncident.Controls.Add(this.labelIncidentTitle);
			resources.ApplyResources(this.m_panelForIncident, "m_panelForIncident");
			this.m_panelForIncident.Name = "m_panelForIncident";
			// 
			// m_dateIncidentTime
			// 
			resources.ApplyResources(this.m_dateIncidentTime, "m_dateIncidentTime");
			this.m_dateIncidentTime.Name = "m_dateIncidentTime";
			// 
			// labelIncidentTitle
			// 
			resources.ApplyResources(this.labelIncidentTitle, "labelIncidentTitle");
			this.labelIncidentTitle.Name = "labelIncidentTitle";
			// 
			// m_panelForTypes
			// 
			this.m_panelForTypes.Controls.Add(this.m_label);
			this.m_panelForTypes.Controls.Add(this.m_txtName);
			this.m_panelForTypes.Controls.Add(this.labelType);
			resources.ApplyResources(this.m_panelForTypes, "m_panelForTypes");
			this.m_panelForTypes.Name = "m_panelForTypes";
			// 
			// m_label
			// 
			resources.ApplyResources(this.m_label, "m_label");
			this.m_label.Name = "m_label";
			// 
			// m_txtName
			// 
			resources.ApplyResources(this.m_txtName, "m_txtName");
			this.m_txtName.Name = "m_txtName";
			this.m_txtName.TextChanged += new System.EventHandler(this.m_txtName_TextChanged);
			// 
			// labelType
			// 
			resources.ApplyResources(this.labelType, "labelType");
			this.labelType.Name = "labelType";
			// 
			// m_panelForIncidentDiagram
			// 
			this.m_panelForIncidentDiagram.Controls.Add(this.m_rbnTopSetRca);
			this.m_panelForIncidentDiagram.Controls.Add(this.labelChooseMethodology);
			this.m_panelForIncidentDiagram.Controls.Add(this.m_rbnRca);
			this.m_panelForIncidentDiagram.Controls.Add(this.m_rbnBfa);
			this.m_panelForIncidentDiagram.Controls.Add(this.m_rbnBscat);
			this.m_panelForIncidentDiagram.Controls.Add(this.m_rbnTripod);
			this.m_panelForIncidentDiagram.Controls.Add(this.m_rbnTimeline);
			resources.ApplyResources(this.m_panelForIncidentDiagram, "m_panelForIncidentDiagram");
			this.m_panelForIncidentDiagram.Name = "m_panelForIncidentDiagram";
			// 
			// m_rbnTopSetRca
			// 
			resources.ApplyResources(this.m_rbnTopSetRca, "m_rbnTopSetRca");
			this.m_rbnTopSetRca.Name = "m_rbnTopSetRca";
			this.m_rbnTopSetRca.UseVisualStyleBackColor = true;
			// 
			// labelChooseMethodology
			// 
			resources.ApplyResources(this.labelChooseMethodology, "labelChooseMethodology");
			this.labelChooseMethodology.Name = "labelChooseMethodology";
			// 
			// m_rbnRca
			// 
			resources.ApplyResources(this.m_rbnRca, "m_rbnRca");
			this.m_rbnRca.Name = "m_rbnRca";
			this.m_rbnRca.UseVisualStyleBackColor = true;
			// 
			// m_rbnBfa
			// 
			resources.ApplyResources(this.m_rbnBfa, "m_rbnBfa");
			this.m_rbnBfa.Name = "m_rbnBfa";
			this.m_rbnBfa.UseVisualStyleBackColor = true;
			// 
			// m_rbnBscat
			// 
			resources.ApplyResources(this.m_rbnBscat, "m_rbnBscat");
			this.m_rbnBscat.Name = "m_rbnBscat";
			this.m_rbnBscat.UseVisualStyleBackColor = true;
			// 
			// m_rbnTripod
			// 
			resources.ApplyResources(this.m_rbnTripod, "m_rbnTripod");
			this.m_rbnTripod.Name = "m_rbnTripod";
			this.m_rbnTripod.UseVisualStyleBackColor = true;
			// 
			// m_rbnTimeline
			// 
			this.m_rbnTimeline.Checked = true;
			resources.ApplyResources(this.m_rbnTimeline, "m_rbnTimeline");
			this.m_rbnTimeline.Name = "m_rbnTimeline";
			this.m_rbnTimeline.TabStop = true;
			this.m_rbnTimeline.UseVisualStyleBackColor = true;
			// 
			// m_panelForHazard
			// 
			this.m_panelForHazard.Controls.Add(this.m_tbxDangerousGood);
			this.m_panelForHazard.Controls.Add(this.labelDangerousGood);
			resources.ApplyResources(this.m_panelForHazard, "m_panelForHazard");
			this.m_panelForHazard.Name = "m_panelForHazard";
			// 
			// m_tbxDangerousGood
			// 
			resources.ApplyResources(this.m_tbxDangerousGood, "m_tbxDangerousGood");
			this.m_tbxDangerousGood.Name = "m_tbxDangerousGood";
			// 
			// labelDangerousGood
			// 
			resources.ApplyResources(this.labelDangerousGood, "labelDangerousGood");
			this.labelDangerousGood.Name = "labelDangerousGood";
			// 
			// NewItemDialog
			// 
			this.AcceptButton = this.btnCancel;
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.CancelButton = this.btnOk;
			this.Controls.Add(this.m_panelForName);
			this.Controls.Add(this.m_panelForHazard);
			this.Controls.Add(this.m_panelForIncident);
			this.Controls.Add(this.m_panelForIncidentDiagram);
			this.Controls.Add(this.m_panelForTypes);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "AddRemoteItemDialog";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Tag = "";
			this.Shown += new System.EventHandler(this.AddRemoteItemDialog_Shown);
			((System.ComponentModel.ISupportInitialize)(this.m_errorProvider)).EndInit();
			this.m_panelForName.ResumeLayout(false);
			this.m_panelForIncident.ResumeLayout(false);
			this.m_panelForTypes.ResumeLayout(false);
			this.m_panelForTypes.PerformLayout();
			this.m_panelForIncidentDiagram.ResumeLayout(false);
			this.m_panelForHazard.ResumeLayout(false);
			this.m_panelForHazard.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
