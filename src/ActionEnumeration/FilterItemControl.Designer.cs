namespace ActionEnumeration
{
    using Tordaza.BowTieXP;
    using Tordaza.BowTieXP.Data;
    using System;
    using System.Windows.Forms;

    public sealed class FilterItemControl : UserControl
    {
        #region Constructor

        public FilterItemControl()
        {
            InitializeComponent();

            lblText.Click += DeleteArea_Click;

            lblClear.MouseEnter += FilterMenuItem_MouseEnter;
            lblClear.MouseLeave += FilterMenuItem_MouseLeave;
            lblClear.Click += _Button3_Click;

            lblSelect.MouseEnter += FilterMenuItem_MouseEnter;
            lblSelect.MouseLeave += FilterMenuItem_MouseLeave;
            lblSelect.Click += ButtonApply_Click;

            ScaleConstants(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        #endregion Constructor

        #region Common Adjustments for Different Font Sizes

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);

            ScaleConstants(deviceDpiOld, deviceDpiNew);
        }

        private void ScaleConstants(int dpiOld, int dpiNew)
        {
            LayoutControls(dpiNew);
        }

        internal void LayoutControls(int dpi)
        {
            this.SuspendLayout();

            var iconSize = Tordaza.Windows.Forms.DpiTools.From96Dpi(dpi, 16);

            var buttonImageSize = Tordaza.Windows.Forms.DpiTools.From96Dpi(dpi, new System.Drawing.Size(16, 16));
            lblSelect.Size = buttonImageSize;
            lblSelect.Image = Tordaza.Windows.Forms.DpiTools.ImageFromSvg(Properties.Resources.item_select, iconSize);
            lblSelect.Location = Tordaza.Windows.Forms.DpiTools.From96Dpi(dpi, new System.Drawing.Point(3, 1));

            lblClear.Size = buttonImageSize;
            lblClear.Image = Tordaza.Windows.Forms.DpiTools.ImageFromSvg(Properties.Resources.item_delete, iconSize);
            lblClear.Location = Tordaza.Windows.Forms.DpiTools.From96Dpi(dpi, new System.Drawing.Point(25, 1));

            lblText.Location = Tordaza.Windows.Forms.DpiTools.From96Dpi(dpi, new System.Drawing.Point(49, 1));
            lblText.Size = Tordaza.Windows.Forms.DpiTools.From96Dpi(dpi, new System.Drawing.Size(75, 20));
            var w = lblText.Width + lblText.Location.X + Tordaza.Windows.Forms.DpiTools.From96Dpi(dpi, 5);
            this.Size = new System.Drawing.Size(w, lblText.Height);

            this.ResumeLayout(true);
        }

        #endregion

        #region Control Events

        private void FilterMenuItem_MouseLeave(object sender, EventArgs e)
        {
            Control label = sender as Control;

            if (label == null) return;

            label.BackColor = System.Drawing.SystemColors.Window;
        }

        private void FilterMenuItem_MouseEnter(object sender, EventArgs e)
        {
            Control label = sender as Control;

            if (label == null) return;

            label.BackColor = System.Drawing.Color.FromArgb(194, 224, 255);
        }

        private void DeleteArea_Click(object sender, EventArgs e)
        {
            OnApplyClick();
        }
        #endregion

        #region Properties

        public override string Text
        {
            get
            {
                return lblText.Text;
            }

            set
            {
                lblText.Text = value;
            }
        }

        public AdvFilterSettings Filter { get; set; }
        #endregion

        #region Events

        public event EventHandler SelectionChanged;

        private void OnApplyClick()
        {
            this.SelectionChanged?.Invoke(this, new EventArgs());
        }
        public event EventHandler FilterChanged;

        private void OnClearClick()
        {
            this.FilterChanged?.Invoke(this, new EventArgs());
        }
        #endregion

        #region Click Events

        private void _Button3_Click(object sender, EventArgs e)
        {
            OnClearClick();
        }

        private void ButtonApply_Click(object sender, EventArgs e)
        {
            OnApplyClick();
        }
        #endregion

        #region Fields

        private Label lblText;
        private Label lblSelect;
        private ToolTip toolTip;
        private Label lblClear;
        private System.ComponentModel.IContainer components = null;
        #endregion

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterItemControl));
            lblText = new Label();
            lblSelect = new Label();
            toolTip = new ToolTip(components);
            lblClear = new Label();
            this.SuspendLayout();
            // 
            // lblText
            // 
            resources.ApplyResources(lblText, "lblText");
            lblText.BackColor = System.Drawing.SystemColors.Window;
            lblText.Cursor = Cursors.Hand;
            lblText.Name = "lblText";
            // 
            // lblSelect
            // 
            lblSelect.BackColor = System.Drawing.SystemColors.Window;
            lblSelect.Cursor = Cursors.Hand;
            resources.ApplyResources(lblSelect, "lblSelect");
            lblSelect.Name = "lblSelect";
            lblSelect.Tag = "select";
            toolTip.SetToolTip(lblSelect, resources.GetString("lblSelect.ToolTip"));
            // 
            // lblClear
            // 
            lblClear.BackColor = System.Drawing.SystemColors.Window;
            lblClear.Cursor = Cursors.Hand;
            resources.ApplyResources(lblClear, "lblClear");
            lblClear.Name = "lblClear";
            lblClear.Tag = "";
            toolTip.SetToolTip(lblClear, resources.GetString("lblClear.ToolTip"));
            // 
            // FilterItemControl
            // 
            this.AutoScaleMode = AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(lblClear);
            this.Controls.Add(lblSelect);
            this.Controls.Add(lblText);
            this.Name = "FilterItemControl";
            resources.ApplyResources(this, "$this");
            this.ResumeLayout(false);
        }
    }
}
