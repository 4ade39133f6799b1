/*
 * Shows a docked link label that opens the address held in ViewUrl when clicked, and resizes its
 * icon to the screen DPI. The constructor builds the layout and then sizes the icon for the
 * current DPI. RescaleConstantsForDpi repeats that sizing whenever the DPI changes.
 */
using System.Diagnostics;
using System.Windows.Forms;

namespace ActionEnumeration
{
	public sealed class LinkLabelControl : UserControl
	{
		private LinkLabel linkLabel;

		private ToolTip toolTip;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		private string viewUrl = "";

		private System.ComponentModel.IContainer components = null;
		public LinkLabelControl()
		{
			InitializeComponent();
			// Runs after InitializeComponent so that linkLabel exists before its image is
			// rescaled.
			UpdateImages(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			UpdateImages(deviceDpiOld, deviceDpiNew);
		}

		private void UpdateImages(int oldDpi, int newDpi)
		{
			// Only the new DPI is used; the icon is drawn at 16 units for that DPI.
			Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(linkLabel, 16, newDpi);
		}

		public string ViewUrl
		{
			get
			{
				return viewUrl;
			}
			set
			{
				viewUrl = value;
			}
		}

		private void OnLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			// With an empty ViewUrl, which is the default, a click does nothing.
			if (!string.IsNullOrEmpty(ViewUrl))
			{
				System.Diagnostics.Process.Start(ViewUrl);
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager componentResourceManager = new System.ComponentModel.ComponentResourceManager(typeof(LinkLabelControl));
			linkLabel = new System.Windows.Forms.LinkLabel();
			toolTip = new System.Windows.Forms.ToolTip(components);
			SuspendLayout();
			linkLabel.Dock = System.Windows.Forms.DockStyle.Fill;
			linkLabel.Image = (System.Drawing.Image)componentResourceManager.GetObject(StringTable.GetResourceString(317302));
			linkLabel.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
			linkLabel.LinkColor = System.Drawing.Color.DodgerBlue;
			linkLabel.Location = new System.Drawing.Point(0, 0);
			linkLabel.Name = StringTable.GetResourceString(317345);
			linkLabel.Size = new System.Drawing.Size(156, 26);
			linkLabel.TabIndex = 13;
			linkLabel.TabStop = true;
			linkLabel.Tag = StringTable.GetResourceString(38602);
			linkLabel.Text = StringTable.GetResourceString(317376);
			linkLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			toolTip.SetToolTip(linkLabel, StringTable.GetResourceString(317417));
			linkLabel.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(OnLinkClicked);
			base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			Controls.Add(linkLabel);
			base.Name = StringTable.GetResourceString(317504);
			base.Size = new System.Drawing.Size(156, 26);
			ResumeLayout(false);
		}
	}
}
