using System;
using System.Drawing.Printing;
using System.Windows.Forms;

namespace ActionEnumeration {
	public sealed class PrintPreviewForm : System.Windows.Forms.Form {
		private System.Windows.Forms.PrintPreviewControl PrintPreview;
		private System.Windows.Forms.ToolStripMenuItem zoomAutoItem;
		private System.Windows.Forms.Button Button;
		private System.Windows.Forms.ToolStripButton onePageButton;
		private System.Windows.Forms.Label Label;
		private System.Windows.Forms.ToolStripButton sixPageButton;
		private System.Windows.Forms.ToolStripButton twoPageButton;
		private System.Windows.Forms.NumericUpDown startPageUpDown;
		private System.Windows.Forms.Panel PrintPanel;
		private System.Windows.Forms.ToolStripMenuItem zoom75Item;
		private System.Windows.Forms.ToolStripButton printButton;
		private System.Windows.Forms.ToolStripMenuItem zoom500Item;
		private System.Windows.Forms.ToolStripButton closeToolButton;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripButton fourPageButton;
		private System.Windows.Forms.ToolStripMenuItem zoom200Item;
		private System.Windows.Forms.ToolStripMenuItem zoom10Item;
		private System.Windows.Forms.ToolStripMenuItem zoom100Item;
		private System.Windows.Forms.ToolStripButton twelvePageButton;
		private System.Windows.Forms.ToolStripMenuItem zoom25Item;
		private System.Windows.Forms.ToolStripMenuItem zoom150Item;
		private System.Windows.Forms.ToolStripDropDownButton zoomDropDown;
		private System.Windows.Forms.ToolStripButton ninePageButton;
		protected bool SuppressPageEvents = false;

		private System.ComponentModel.IContainer components = null;

		public PrintPreviewForm() {
			Tordaza.Windows.Forms.DpiTools.PatchDpi(this);
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			UpdateZoom();
			// Renders the toolbar icons once for the starting DPI, since OnDpiChanged fires only
			// when it later changes.
			SyncDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		/// <summary>
		/// Called when the Form is changing scale.
		/// </summary>
		/// <param name="e"></param>
#if !MONO
		protected override void OnDpiChanged(DpiChangedEventArgs e) {
			// The base runs first so the form is rescaled before the toolbar icons are re-rendered
			// for the new DPI.
			base.OnDpiChanged(e);
			SyncDpi(e.DeviceDpiOld, e.DeviceDpiNew);
		}
#endif

		/// <summary>
		/// Re-renders the toolstrip icons for the current scale.
		/// </summary>
		private void SyncDpi(int oldDpi, int newDpi) {
			// Re-layout the toolstrips
			Tordaza.Windows.Forms.DpiTools.RenderToolStripIcons(toolStrip);
		}

		protected override CreateParams CreateParams {
			get {
				CreateParams cp = base.CreateParams;
				cp.Style |=      262144;
				cp.ExStyle |=    1;
				return cp;
			}
		}
		private void UpdateZoom() {
			ShowZoom(zoomAutoItem);
		}
		
		#region props
		public PrintDocument Document {
			get {
				return PrintPreview.Document;
			}

			set {
				// The flag is raised only around the assignment so that StartPageChanged is
				// ignored while the document is replaced.
				this.SuppressPageEvents = true;
				PrintPreview.Document = value;
				this.SuppressPageEvents = false;
			}
		}
		private void Print_Click(object sender, System.EventArgs e) {
			try {
				PrintPreview.Document.Print();
			}
			catch (System.Exception ex) {
				ErrorReporter2.Instance.WriteLog(ex);
				string title = DiagramStrings.BowTieCustomGoView_PrintingError;
				string message = DiagramStrings.BowTieCustomGoView_CannotPrintThisDocument + " " + ex.Message;

				MessageBox.Show(this.Parent,
													  message,
													  title,
													  MessageBoxButtons.OK,
													  MessageBoxIcon.Warning,
													  MessageBoxDefaultButton.Button1);
			}
		}
		/// <summary>
		/// Clears every zoom item before checking the given one, so exactly one stays checked. The
		/// item must not be null.
		/// </summary>
		private void ShowZoom(ToolStripMenuItem item) {
			zoomAutoItem.Checked = false;
			zoom500Item.Checked = false;
			zoom200Item.Checked = false;
			zoom150Item.Checked = false;
			zoom100Item.Checked = false;
			zoom75Item.Checked = false;
			zoom25Item.Checked = false;
			zoom10Item.Checked = false;

			item.Checked = true;
		}
		private void Zoom_AutoMatic(object sender, System.EventArgs e) {
			PrintPreview.AutoZoom = true;
			ShowZoom(zoomAutoItem);
		}
		private void Zoom_500_Click(object sender, System.EventArgs e) {
			// Zoom is a scale factor, so 5 means 500%, and setting it turns AutoZoom off.
			PrintPreview.Zoom = 5;
			ShowZoom(zoom500Item);
		}
		private void Zoom_200_Click(object sender, System.EventArgs e) {
			PrintPreview.Zoom = 2;
			ShowZoom(zoom200Item);
		}
		private void Zoom_150_Click(object sender, System.EventArgs e) {
			PrintPreview.Zoom = 1.5;
			ShowZoom(zoom150Item);
		}
		private void Zoom_100_Click(object sender, System.EventArgs e) {
			PrintPreview.Zoom = 1;
			ShowZoom(zoom100Item);
		}
		private void Zoom_75_Click(object sender, System.EventArgs e) {
			PrintPreview.Zoom = .75;
			ShowZoom(zoom75Item);
		}
		private void Zoom_25_Click(object sender, System.EventArgs e) {
			PrintPreview.Zoom = .25;
			ShowZoom(zoom25Item);
		}
		private void Zoom_10_Click(object sender, System.EventArgs e) {
			PrintPreview.Zoom = .1;
			ShowZoom(zoom10Item);
		}
		private void OnePageTool_Click(object sender, System.EventArgs e) {
			PrintPreview.Rows = 1;
			PrintPreview.Columns = 1;
		}
		private void TwoPageTool_Click(object sender, System.EventArgs e) {
			PrintPreview.Rows = 1;
			PrintPreview.Columns = 2;
		}
		/// <summary>
		/// Shows 2 rows by 2 columns, 4 pages; fourPageButton is wired here.
		/// </summary>
		private void ThreePageTool_Click(object sender, System.EventArgs e) {
			PrintPreview.Rows = 2;
			PrintPreview.Columns = 2;
		}
		/// <summary>
		/// Shows 2 rows by 3 columns, 6 pages; sixPageButton is wired here.
		/// </summary>
		private void FourPageTool_Click(object sender, System.EventArgs e) {
			PrintPreview.Rows = 2;
			PrintPreview.Columns = 3;
		}	
		/// <summary>
		/// Shows 3 rows by 3 columns, 9 pages; ninePageButton is wired here.
		/// </summary>
		private void SixPageTool_Click(object sender, System.EventArgs e) {
			PrintPreview.Rows = 3;
			PrintPreview.Columns = 3;
		}	
		/// <summary>
		/// Shows 3 rows by 4 columns, 12 pages; twelvePageButton is wired here.
		/// </summary>
		private void EightPageTool_Click(object sender, System.EventArgs e) {
			PrintPreview.Rows = 3;
			PrintPreview.Columns = 4;
		}
		private void PreviewStatTextBox_ValueChanged(object sender, System.EventArgs e) {
			// The spinner counts pages from 1 (minimum 1, maximum 10000) and StartPage counts from
			// 0, so a spinner value of 3 shows page index 2 first.
			PrintPreview.StartPage = (int)startPageUpDown.Value-1;
		}
		private void PrintPreview_StartPageChanged(object sender, System.EventArgs e) {
			// Skipped while Document is being assigned so that page changes caused by the swap are
			// not copied into the spinner. Setting the spinner to the value it already holds
			// raises no ValueChanged, so the two handlers do not loop.
			if (!SuppressPageEvents)
				this.startPageUpDown.Value = PrintPreview.StartPage + 1;
		}
		private void PreviewClose(object sender, System.EventArgs e) {
			Close();
		}
		private void Close_Click(object sender, System.EventArgs e) {
			Close();
		}

		private void BowTiePrintPreview_Closing(object sender, System.ComponentModel.CancelEventArgs e) {
			// Drops the rendered pages so that the next preview builds them again.
			PrintPreview.InvalidatePreview();
		}

		protected override void Dispose( bool disposing ) {
			if(disposing) {
				if(components != null)
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PrintPreviewForm));
			PrintPreview = new System.Windows.Forms.PrintPreviewControl();
			toolStrip = new System.Windows.Forms.ToolStrip();
			printButton = new System.Windows.Forms.ToolStripButton();
			zoomDropDown = new System.Windows.Forms.ToolStripDropDownButton();
			zoomAutoItem = new System.Windows.Forms.ToolStripMenuItem();
			zoom500Item = new System.Windows.Forms.ToolStripMenuItem();
			zoom200Item = new System.Windows.Forms.ToolStripMenuItem();
			zoom150Item = new System.Windows.Forms.ToolStripMenuItem();
			zoom100Item = new System.Windows.Forms.ToolStripMenuItem();
			zoom75Item = new System.Windows.Forms.ToolStripMenuItem();
			zoom25Item = new System.Windows.Forms.ToolStripMenuItem();
			zoom10Item = new System.Windows.Forms.ToolStripMenuItem();
			onePageButton = new System.Windows.Forms.ToolStripButton();
			twoPageButton = new System.Windows.Forms.ToolStripButton();
			fourPageButton = new System.Windows.Forms.ToolStripButton();
			sixPageButton = new System.Windows.Forms.ToolStripButton();
			ninePageButton = new System.Windows.Forms.ToolStripButton();
			twelvePageButton = new System.Windows.Forms.ToolStripButton();
			closeToolButton = new System.Windows.Forms.ToolStripButton();
			startPageUpDown = new System.Windows.Forms.NumericUpDown();
			Label = new System.Windows.Forms.Label();
			PrintPanel = new System.Windows.Forms.Panel();
			Button = new System.Windows.Forms.Button();
			toolStrip.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)startPageUpDown).BeginInit();
			PrintPanel.SuspendLayout();
			SuspendLayout();
			// 
			// PrintPreview
			// 
			PrintPreview.AutoZoom = false;
			resources.ApplyResources(PrintPreview, "PrintPreview");
			PrintPreview.Name = "PrintPreview";
			PrintPreview.UseAntiAlias = true;
			PrintPreview.StartPageChanged += new System.EventHandler(PrintPreview_StartPageChanged);
			// 
			// toolStrip
			// 
			toolStrip.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
			toolStrip.ImageScalingSize = new System.Drawing.Size(24, 24);
			toolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[]{
				printButton,
				zoomDropDown,
				onePageButton,
				twoPageButton,
				fourPageButton,
				sixPageButton,
				ninePageButton,
				twelvePageButton,
				closeToolButton});
			resources.ApplyResources(toolStrip, "toolStrop");
			toolStrip.Name = "toolStrop";
			// 
			// printButton
			// 
			resources.ApplyResources(printButton, "ToolStrop4");
			printButton.Name = "ToolStrop4";
			printButton.Tag = "Print";
			printButton.Click += new System.EventHandler(Print_Click);
			// 
			// zoomDropDown
			// 
			zoomDropDown.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]{
				zoomAutoItem,
				zoom500Item,
				zoom200Item,
				zoom150Item,
				zoom100Item,
				zoom75Item,
				zoom25Item,
				zoom10Item});
			resources.ApplyResources(zoomDropDown, "ToolStropt");
			zoomDropDown.Name = "ToolStropt";
			zoomDropDown.Tag = "Zoom";
			// 
			// zoomAutoItem
			// 
			zoomAutoItem.Checked = true;
			zoomAutoItem.CheckState = System.Windows.Forms.CheckState.Checked;
			zoomAutoItem.Name = "ToolStrop5";
			resources.ApplyResources(zoomAutoItem, "ToolStrop5");
			zoomAutoItem.Click += new System.EventHandler(Zoom_AutoMatic);
			// 
			// zoom500Item
			// 
			zoom500Item.Name = "ToolStrop6";
			resources.ApplyResources(zoom500Item, "ToolStrop6");
			zoom500Item.Click += new System.EventHandler(Zoom_500_Click);
			// 
			// zoom200Item
			// 
			zoom200Item.Name = "ToolStrop7";
			resources.ApplyResources(zoom200Item, "ToolStrop7");
			zoom200Item.Click += new System.EventHandler(Zoom_200_Click);
			// 
			// zoom150Item
			// 
			zoom150Item.Name = "ToolStrop8";
			resources.ApplyResources(zoom150Item, "ToolStrop8");
			zoom150Item.Click += new System.EventHandler(Zoom_150_Click);
			// 
			// zoom100Item
			// 
			zoom100Item.Name = "ToolStrop9";
			resources.ApplyResources(zoom100Item, "ToolStrop9");
			zoom100Item.Click += new System.EventHandler(Zoom_100_Click);
			// 
			// zoom75Item
			// 
			zoom75Item.Name = "ToolStrop1";
			resources.ApplyResources(zoom75Item, "ToolStrop1");
			zoom75Item.Click += new System.EventHandler(Zoom_75_Click);
			// 
			// zoom25Item
			// 
			zoom25Item.Name = "ToolStrop2";
			resources.ApplyResources(zoom25Item, "ToolStrop2");
			zoom25Item.Click += new System.EventHandler(Zoom_25_Click);
			// 
			// zoom10Item
			// 
			zoom10Item.Name = "ToolStrop3";
			resources.ApplyResources(zoom10Item, "ToolStrop3");
			zoom10Item.Click += new System.EventHandler(Zoom_10_Click);
			// 
			// onePageButton
			// 
			onePageButton.Name = "ToolStrop";
			resources.ApplyResources(onePageButton, "ToolStrop");
			onePageButton.Click += new System.EventHandler(OnePageTool_Click);
			// 
			// twoPageButton
			// 
			twoPageButton.Name = "ToolStrop1";
			resources.ApplyResources(twoPageButton, "ToolStrop1");
			twoPageButton.Click += new System.EventHandler(TwoPageTool_Click);
			// 
			// fourPageButton
			// 
			fourPageButton.Name = "ToolStrop2";
			resources.ApplyResources(fourPageButton, "ToolStrop2");
			fourPageButton.Click += new System.EventHandler(ThreePageTool_Click);
			// 
			// sixPageButton
			// 
			sixPageButton.Name = "ToolStrop5";
			resources.ApplyResources(sixPageButton, "ToolStrop5");
			sixPageButton.Click += new System.EventHandler(FourPageTool_Click);
			// 
			// ninePageButton
			// 
			ninePageButton.Name = "ToolStrop2";
			resources.ApplyResources(ninePageButton, "ToolStrop2");
			ninePageButton.Click += new System.EventHandler(SixPageTool_Click);
			// 
			// twelvePageButton
			// 
			twelvePageButton.Name = "ToolStrop3";
			resources.ApplyResources(twelvePageButton, "ToolStrop3");
			twelvePageButton.Click += new System.EventHandler(EightPageTool_Click);
			// 
			// closeToolButton
			// 
			closeToolButton.Name = "ToolStrop4";
			resources.ApplyResources(closeToolButton, "ToolStrop4");
			closeToolButton.Click += new System.EventHandler(PreviewClose);
			// 
			// startPageUpDown
			// 
			resources.ApplyResources(startPageUpDown, "ToolStrop");
			startPageUpDown.Maximum = new decimal(new int[]{
				10000,
				0,
				0,
				0});
			startPageUpDown.Minimum = new decimal(new int[]{
				1,
				0,
				0,
				0});
			startPageUpDown.Name = "ToolStrop";
			startPageUpDown.Value = new decimal(new int[]{
				1,
				0,
				0,
				0});
			startPageUpDown.ValueChanged += new System.EventHandler(PreviewStatTextBox_ValueChanged);
			// 
			// Label
			// 
			resources.ApplyResources(Label, "Label");
			Label.BackColor = System.Drawing.Color.Transparent;
			Label.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			Label.Name = "Label";
			// 
			// PrintPanel
			// 
			PrintPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			PrintPanel.Controls.Add(PrintPreview);
			PrintPanel.Controls.Add(toolStrip);
			PrintPanel.Controls.Add(Button);
			resources.ApplyResources(PrintPanel, "PrintPanel");
			PrintPanel.Name = "PrintPanel";
			// 
			// Button
			// 
			Button.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			resources.ApplyResources(Button, "Button");
			Button.Name = "Button";
			Button.Click += new System.EventHandler(Close_Click);
			// 
			// PrintPreviewForm
			// 
			AcceptButton = Button;
			resources.ApplyResources(this, "$this");
			AutoScaleMode = AutoScaleMode.Dpi;
			CancelButton = Button;
			Controls.Add(Label);
			Controls.Add(startPageUpDown);
			Controls.Add(PrintPanel);
			FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "BowTiePrintPreview";
			ShowInTaskbar = false;
			Closing += new System.ComponentModel.CancelEventHandler(BowTiePrintPreview_Closing);
			toolStrip.ResumeLayout( false );
			toolStrip.PerformLayout();
			( (System.ComponentModel.ISupportInitialize)(startPageUpDown) ).EndInit();
			PrintPanel.ResumeLayout( false );
			PrintPanel.PerformLayout();
			ResumeLayout( false );

		}
		#endregion
	}
}
