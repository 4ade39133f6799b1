using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	public sealed class ProfileForm : Form
	{
		// User controls
		private readonly ToolStripControlHost m_ZoomScroller = null;
		/// <summary>
		/// Starts with the full -1 to 1 range selected.
		/// </summary>
		private readonly RangeFilterPanel m_ZoomSelectControl = new RangeFilterPanel()
		{
			BackColor = Color.Transparent,
			SelectedMinimum = -1f,
			SelectedMaximum = 1f,
			Width = 200,
			AutoSizeMode = AutoSizeMode.GrowAndShrink
		};

		// Controls
		private AnswerProfileView m_LogicEvaluatorControl;
		private ToolStrip toolStrip1;
		private ToolStripButton m_TogglePolarity;
		private IContainer components = null;

		// Settings
		private readonly bool m_AllowZoom = true;

		// State
		AggregatedQuestionAnswerProfileData m_ProfileData = null;
		List<Entity> m_Entities = null;

		// Create
		public ProfileForm()
		{
			this.PatchDpi();
			InitializeComponent();
			// Must follow InitializeComponent, which creates toolStrip1. Right alignment keeps the
			// range slider at the far end of the toolbar.
			m_ZoomScroller = new ToolStripControlHost((Control)m_ZoomSelectControl)
			{
				Alignment = ToolStripItemAlignment.Right
			};
			toolStrip1.Items.Add(m_ZoomScroller);
			HookUpCallback();

			// Called once with the current DPI so toolbar icons render at startup, not only after
			// a later DPI change.
			DpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
		}
#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e)
		{
			base.OnDpiChanged(e);
			DpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif
		private void DpiChanged(int oldDpi, int newDpi)
		{
			DpiTools.RenderToolStripIcons(toolStrip1);
		}
		void HookUpCallback()
		{
			m_ZoomSelectControl.SelectionChanged += new EventHandler(ZoomSelectControl_ZoomChanged);
			m_TogglePolarity.Click += new EventHandler(TogglePolarity_Click);
		}
		private void ZoomSelectControl_ZoomChanged(object sender, EventArgs e)
		{
			if (!m_AllowZoom)
			{
				return;
			}

			ZoomSelectControlZoom();
		}
		private void ZoomSelectControlZoom()
		{
			var minimum = m_ZoomSelectControl.SelectedMinimum;
			var maximum = m_ZoomSelectControl.SelectedMaximum;
			m_LogicEvaluatorControl.SetFilterRange(minimum, maximum);
			m_LogicEvaluatorControl.Enabled = Enabled;
		}
		private void TogglePolarity_Click(object sender, EventArgs e)
		{
			// m_AllowZoom gates both the range filter and the details toggle.
			if (!m_AllowZoom)
			{
				return;
			}

			// The button does not check itself on click, so its state is flipped here. The
			// designer starts it checked, matching ShowAggregateDetails = true.
			m_TogglePolarity.Checked = !m_TogglePolarity.Checked;
			m_LogicEvaluatorControl.ShowAggregateDetails = m_TogglePolarity.Checked;
			m_LogicEvaluatorControl.RefreshProfile();
		}
		public void SetData(AggregatedQuestionAnswerProfileData profileData, List<Entity> entities)
		{
			m_ProfileData = profileData;
			m_Entities = entities;

			InitControls();
		}
		private void InitControls()
		{
			// If either argument is null, the view keeps whatever it showed before.
			if (m_ProfileData == null || m_Entities == null)
			{
				return;
			}

			// Flattened depth-first, parent before children: a root with children A (child A1) and
			// B gives root, A, A1, B. ToArray walks the tree once.
			var tempFlatArray = GetProfileData(m_ProfileData).ToArray();
			m_LogicEvaluatorControl.SetHighlightedEntities(new List<Entity> { m_ProfileData.Question });
			m_LogicEvaluatorControl.ShowAggregateDetails = true;
			m_LogicEvaluatorControl.SetProfile(tempFlatArray, m_Entities);
		}
		private IEnumerable<IQuestionAnswerProfileData> GetProfileData(IQuestionAnswerProfileData questionAnswerProfileData)
		{
			yield return questionAnswerProfileData;

			if (questionAnswerProfileData is AggregatedQuestionAnswerProfileData aggregatedQuestionAnswerProfileData)
			{
				foreach (var answerProfile in aggregatedQuestionAnswerProfileData.ChildProfiles)
				{
					foreach (var profile in GetProfileData(answerProfile))
					{
						yield return profile;
					}
				}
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

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			var resources = new ComponentResourceManager(typeof(ProfileForm));
			toolStrip1 = new ToolStrip();
			m_TogglePolarity = new ToolStripButton();
			m_LogicEvaluatorControl = new AnswerProfileView();
			toolStrip1.SuspendLayout();
			SuspendLayout();
			// 
			// toolStrip1
			// 
			toolStrip1.Items.AddRange(new ToolStripItem[] { m_TogglePolarity });
			toolStrip1.Location = new Point(0, 0);
			toolStrip1.Name = "toolStrip1";
			toolStrip1.Size = new Size(632, 25);
			toolStrip1.TabIndex = 1;
			toolStrip1.Text = "toolStrip1";
			// 
			// m_TogglePolarity
			// 
			m_TogglePolarity.Checked = true;
			m_TogglePolarity.CheckState = CheckState.Checked;
			m_TogglePolarity.DisplayStyle = ToolStripItemDisplayStyle.Image;
			m_TogglePolarity.Image = (Image)resources.GetObject("TogglePolarity.Image");
			m_TogglePolarity.ImageTransparentColor = Color.Magenta;
			m_TogglePolarity.Name = "m_TogglePolarity";
			m_TogglePolarity.Size = new Size(23, 22);
			m_TogglePolarity.Tag = "Toggle Polarity";
			m_TogglePolarity.ToolTipText = "Toggle the edge polarity to (Show / Hide)";
			// 
			// m_LogicEvaluatorControl
			// 
			m_LogicEvaluatorControl.Dock = DockStyle.Fill;
			m_LogicEvaluatorControl.Location = new Point(0, 25);
			m_LogicEvaluatorControl.Name = "m_LogicEvaluatorControl";
			m_LogicEvaluatorControl.ShowAggregateDetails = true;
			m_LogicEvaluatorControl.Size = new Size(632, 502);
			m_LogicEvaluatorControl.TabIndex = 0;
			// 
			// ProfileForm
			// 
			AutoScaleDimensions = new SizeF(96F, 96F);
			AutoScaleMode = AutoScaleMode.Dpi;
			ClientSize = new Size(632, 527);
			Controls.Add(m_LogicEvaluatorControl);
			Controls.Add(toolStrip1);
			FormBorderStyle = FormBorderStyle.SizableToolWindow;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "LogicProfileEvaluator";
			ShowIcon = false;
			ShowInTaskbar = false;
			Text = "Live Data Explorer";
			toolStrip1.ResumeLayout(false);
			toolStrip1.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion
	}
}
