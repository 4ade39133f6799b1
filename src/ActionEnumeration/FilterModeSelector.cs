/*
 * Lets the user pick a DiagramFilterMode with a track bar whose positions are cast straight to the
 * enum, and with minus and plus buttons that move it one step. Every change goes through
 * trackBar1_ValueChanged, whether it comes from dragging, the buttons or the SelectedMode setter.
 * That handler re-enables the buttons for the new position, raises ModeChanged and sets a tooltip
 * describing the mode. The button images are rebuilt from SVG when the control is built and again
 * whenever the DPI changes.
 */
namespace ActionEnumeration
{
    using System;
    using System.Windows.Forms;
    using Tordaza.BowTieXP.Data;
    using Tordaza.Windows.Forms;
    using System.Drawing;

    public sealed class FilterModeSelector : System.Windows.Forms.UserControl
    {
        public FilterModeSelector()
        {
            this.InitializeComponent();

            // The range assumes the enum values run from zero with no gaps; with six members, for
            // example, the range is 0 to 5, and position 3 casts back to the member whose value is
            // 3.
            this.maxValue = Enum.GetValues(typeof(DiagramFilterMode)).Length - 1;
            this.trackBar1.SetRange(0, this.maxValue);
            // The ValueChanged handler only runs on later changes, so the buttons for the starting
            // position are set here by the same rule it uses.
            this.minus.Enabled = this.trackBar1.Value > 0;
            this.plus.Enabled = this.trackBar1.Value < this.maxValue;

            this.UpdateImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        readonly int maxValue;

        private System.Windows.Forms.TrackBar trackBar1;
        private System.Windows.Forms.Button minus;
        private System.Windows.Forms.Button plus;
        private System.Windows.Forms.ToolTip toolTip;

        public DiagramFilterMode SelectedMode
        {
            get
            {
                return (DiagramFilterMode)this.trackBar1.Value;
            }
            set
            {
                // TrackBar throws if the value lies outside 0 to maxValue; assigning the current
                // value raises no ValueChanged and so no ModeChanged.
                this.trackBar1.Value = (int)value;
            }
        }

        public event EventHandler ModeChanged;

        void OnModeChanged()
        {
            if (this.ModeChanged != null)
                this.ModeChanged(this, EventArgs.Empty);
        }

        protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            this.UpdateImages(deviceDpiOld, deviceDpiNew);
        }

        private void UpdateImages(int oldDpi, int newDpi)
        {
            minus.UpdateOptionalImageFromSvg(16);
            plus.UpdateOptionalImageFromSvg(16);
        }

        /// <summary>
        /// The handler disables this button at position 0, so a click cannot push the value below
        /// the range; plus is disabled at maxValue in the same way.
        /// </summary>
        void minus_Click(object sender, EventArgs e)
        {
            --trackBar1.Value;
        }

        void plus_Click(object sender, EventArgs e)
        {
            ++trackBar1.Value;
        }

        /// <summary>
        /// This is the one place that reacts to a mode change, in order: button limits, the
        /// notification, then the same description as tooltip on both the track bar and the whole
        /// control, so hovering over either shows it.
        /// </summary>
        void trackBar1_ValueChanged(object sender, EventArgs e)
        {
            minus.Enabled = this.trackBar1.Value > 0;
            plus.Enabled = this.trackBar1.Value < this.maxValue;
            this.OnModeChanged();

            string s = this.GetModeDescription();
            this.toolTip.SetToolTip(this.trackBar1, s);
            this.toolTip.SetToolTip(this, s);
        }

        /// <summary>
        /// Maps each mode to its localized description; any value not listed here, such as a new
        /// enum member, throws ApplicationException out of the ValueChanged handler.
        /// </summary>
        private string GetModeDescription()
        {
            switch (this.SelectedMode)
            {
                case DiagramFilterMode.ShowAll:
                    return DiagramStrings.BowTieDiagramControl_ShowEverything;

                case DiagramFilterMode.GrayNonSelected:
                    return DiagramStrings.BowTieDiagramControl_ShowEverythingButGrayOutNonselectedItems;

                case DiagramFilterMode.HideUnrelatedPaths:
                    return DiagramStrings.BowTieDiagramControl_HideUnrelatedPaths;

                case DiagramFilterMode.HideUnrelatedPathsGrayNonSelected:
                    return DiagramStrings.BowTieDiagramControl_HideUnrelatedPathsAndGrayOutNonselectedItems;

                case DiagramFilterMode.HideNonSelected:
                    return DiagramStrings.BowTieDiagramControl_ShowOnlyDirectlyAndIndirectlySelected;

                case DiagramFilterMode.HideNonSelectedGrayIndirectSelected:
                    return DiagramStrings.BowTieDiagramControl_ShowOnlyDirectlySelectedItemsAndGrayOutIndirectlySelected;

                default:
                    throw new System.ApplicationException(StringTable.GetResourceString(251387));
            }
        }

        #region Designer code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The components container owns the tooltip, so disposing it here releases the tooltip
        /// along with the control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// LargeChange is 1, so page clicks on the track bar also move one mode at a time, like the
        /// buttons.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FilterModeSelector));
            this.trackBar1 = new System.Windows.Forms.TrackBar();
            this.minus = new System.Windows.Forms.Button();
            this.plus = new System.Windows.Forms.Button();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).BeginInit();
            this.SuspendLayout();
            // 
            // trackBar1
            // 
            resources.ApplyResources(this.trackBar1, StringTable.GetResourceString(251442));
            this.trackBar1.LargeChange = 1;
            this.trackBar1.Name = StringTable.GetResourceString(251442);
            this.trackBar1.ValueChanged += new System.EventHandler(this.trackBar1_ValueChanged);
            // 
            // minus
            // 
            resources.ApplyResources(this.minus, StringTable.GetResourceString(251457));
            this.minus.BackColor = System.Drawing.Color.Transparent;
            this.minus.ForeColor = System.Drawing.SystemColors.ControlText;
            this.minus.Name = StringTable.GetResourceString(251457);
            this.minus.Tag = StringTable.GetResourceString(251480);
            this.toolTip.SetToolTip(this.minus, resources.GetString(StringTable.GetResourceString(251517)));
            this.minus.UseVisualStyleBackColor = false;
            this.minus.Click += new System.EventHandler(this.minus_Click);
            // 
            // plus
            // 
            resources.ApplyResources(this.plus, StringTable.GetResourceString(251556));
            this.plus.BackColor = System.Drawing.Color.Transparent;
            this.plus.ForeColor = System.Drawing.SystemColors.ControlText;
            this.plus.Name = StringTable.GetResourceString(251556);
            this.plus.Tag = StringTable.GetResourceString(251579);
            this.toolTip.SetToolTip(this.plus, resources.GetString(StringTable.GetResourceString(251618)));
            this.plus.UseVisualStyleBackColor = false;
            this.plus.Click += new System.EventHandler(this.plus_Click);
            // 
            // FilterModeSelector
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.trackBar1);
            this.Controls.Add(this.minus);
            this.Controls.Add(this.plus);
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.Name = StringTable.GetResourceString(251657);
            ((System.ComponentModel.ISupportInitialize)(this.trackBar1)).EndInit();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
