/*
 * Shows a prompt form that opens the report dialog over itself once it loads, and closes when the
 * background post finishes. The constructor creates the reporter with this form as its owner, so
 * the finish callback runs on this form's UI thread.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace ActionEnumeration
{
	internal sealed class PromptForm : Form
	{
		private ErrorReporter reporter;
		private Label messageLabel;
		private IContainer components = null;
		
		public PromptForm(string report)
		{
			Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
			InitializeComponent();
			CreateReporter(report);
		}

		private void CreateReporter(string report)
		{
			this.reporter = new ErrorReporter(report, this, new ErrorReporter.ResultCallback(this.OnReportFinished));
		}

		private void PromptForm_Load(object sender, EventArgs e)
		{
			this.reporter.ShowReportDialog(this);
		}

		/// <summary>
		/// Closes on either outcome.
		/// </summary>
		private void OnReportFinished(bool success)
		{
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (this.components != null)
				{
					this.components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PromptForm));
			this.messageLabel = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// messageLabel
			// 
			resources.ApplyResources(this.messageLabel, StringTable.GetResourceString(1437));
			this.messageLabel.Name = StringTable.GetResourceString(1437);
			// 
			// PromptForm
			// 
			resources.ApplyResources(this, StringTable.GetResourceString(1508));
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ControlBox = false;
			this.Controls.Add(this.messageLabel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = StringTable.GetResourceString(503710);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Load += new System.EventHandler(this.PromptForm_Load);
			this.ResumeLayout(false);
		}
	} // class
} // namespace
