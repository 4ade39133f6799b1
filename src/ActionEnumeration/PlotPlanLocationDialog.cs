using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Picks one item's point on a plot plan image; results are read from PickedX, PickedY and
    /// PickedScale.
    /// </summary>
    public sealed class PlotPlanLocationDialog : Form
    {

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly global::Tordaza.BowTieXP.Data.IHasPlotPlanLocation locationOwner;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly global::Tordaza.BowTieXP.Data.PlotPlan plotPlan;

        private global::System.Windows.Forms.Button cancelButton;
        private global::System.Windows.Forms.Button okButton;
        private global::Tordaza.Windows.Forms.MapLocationPickerControl locationPicker;
        private global::System.Windows.Forms.Button centerButton;
        private global::System.Windows.Forms.ToolTip toolTip;
        private global::System.Windows.Forms.Label instructionLabel;
        private global::System.Windows.Forms.Button clearButton;

        private global::System.Boolean readOnly = false;

        private global::System.ComponentModel.IContainer components = null;

        public PlotPlanLocationDialog()
        {
            DpiTools.PatchDpi(this);

            InitializeComponent();

            DialogResult = global::System.Windows.Forms.DialogResult.None;

            locationPicker.AllowPickLocation = true;

            locationPicker.LocationPicked += OnLocationPicked;

            // Name is assigned inside InitializeComponent, so the position can only be restored
            // after it. OnFormClosing saves the position under the same key.
            WindowPlacementStore.Instance
                .RestoreWindowPosition(this, this.Name);

            DisableOkButton();

            UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        /// <summary>
        /// Parameterless construction leaves owner and plan null, so loading disables OK and Clear.
        /// </summary>
        public PlotPlanLocationDialog(
        global::Tordaza.BowTieXP.Data.IHasPlotPlanLocation owner,
        global::Tordaza.BowTieXP.Data.PlotPlan plan)
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

            InitializeComponent();

            DialogResult = DialogResult.None;

            locationPicker.AllowPickLocation = true;

            locationPicker.LocationPicked += OnLocationPicked;

            locationOwner = owner;
            plotPlan = plan;

            WindowPlacementStore.Instance.RestoreWindowPosition(this, Name);

            // OK stays disabled until a location is picked or the current one is cleared.
            DisableOkButton();

            UpdateDpiImages(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            // The clear button's SVG icon is re-rendered whenever the DPI changes.
            UpdateDpiImages(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif

        private void UpdateDpiImages(int oldDpi, int newDpi)
        {
            Tordaza.Windows.Forms.DpiControlExtensions.UpdateOptionalImageFromSvg(clearButton, 16);
        }

        public global::Tordaza.BowTieXP.Data.IHasPlotPlanLocation IHasPlotPlanLocation => locationOwner;

        public global::Tordaza.BowTieXP.Data.PlotPlan PlotPlan => plotPlan;

        private void OnFormLoad(global::System.Object sender, global::System.EventArgs e)
        {
            LoadPlotPlan();

            // When no plan image can be shown, the dialog closes itself with Abort, which callers
            // can tell apart from Cancel.
            if (!locationPicker.HasValidImageLoaded)
            {
                var entity =
                    (object)IHasPlotPlanLocation as global::Tordaza.BowTieXP.Data.Entity;

                if (entity != null)
                {
                    var caseFile =
                        entity.OwningBowTieCaseFile;

                    global::System.Windows.Forms.MessageBox.Show(
                    this, caseFile.ToTerm(
                            UiText.SelectLocationOnPlotPlanDialog_NoPlotPlanSImageFileLoaded),
                    caseFile.ToTerm(StringTable.GetResourceString(319906)),
                    global::System.Windows.Forms.MessageBoxButtons.OK,
                    global::System.Windows.Forms.MessageBoxIcon.Exclamation,
                    global::System.Windows.Forms.MessageBoxDefaultButton.Button1);

                    DialogResult =
                        global::System.Windows.Forms.DialogResult.Abort;

                    Close();
                }
            }
        }

        public bool ReadOnly
        {
            get { return readOnly; }
            set
            {
                readOnly = value;

                // Turning read-only off re-enables no buttons here; they follow the next load or
                // pick.
                if (readOnly)
                {
                    DisableOkButton();

                    DisableClearButton();
                }

                // Setting ReadOnly after construction overrides the constructor's
                // AllowPickLocation = true.
                locationPicker.AllowPickLocation = !readOnly;
            }
        }

        private void DisableOkButton()
        {
            okButton.Enabled = false;

            cancelButton.Enabled = true;
        }

        private void DisableClearButton()
        {
            clearButton.Enabled = false;
        }

        private void LoadPlotPlan()
        {
            using (var planImage = PlotPlan?.GetPlanAsDrawingImage())
            {
                // If any of these is missing, OK and Clear stay disabled and no markers are added.
                if (IHasPlotPlanLocation == null
                    || PlotPlan == null
                    || PlotPlan.IsNullValue
                    || planImage == null)
                {
                    DisableOkButton();
                    DisableClearButton();
                    return;
                }

                locationPicker.Image = planImage;
            }

            foreach (global::Tordaza.BowTieXP.Data.PropertyBackLink backLink in PlotPlan.PropertyBackLinks)
            {
                // Back links held on the clipboard are not drawn.
                if (backLink.IsOnClipboard) continue;

                var other =
                    (object)backLink.PropertyOwner as global::Tordaza.BowTieXP.Data.IHasPlotPlanLocation;

                // Only items of exactly the owner's runtime type get grey markers, so subclasses
                // are skipped too.
                if (other.GetType() != IHasPlotPlanLocation.GetType()) continue;

                // The owner is shown as the selected location instead of a grey marker.
                if (other == IHasPlotPlanLocation) continue;

                // A PPL_S of zero is treated as no stored location, both here and for the owner
                // below.
                if (other.PPL_S == 0) continue;

                var marker =
                    new global::Tordaza.Windows.Forms.MarkerShape();
                marker.Color =
                    global::System.Drawing.Color.FromArgb(50, 50, 50);
                marker.Location =
                    new global::System.Drawing.PointF(other.PPL_X, other.PPL_Y);

                locationPicker.AddMarker(marker, false);
            }

            if (IHasPlotPlanLocation.PPL_S != 0)
            {
                locationPicker.SelectedLocation =
                    new global::System.Drawing.PointF(IHasPlotPlanLocation.PPL_X, IHasPlotPlanLocation.PPL_Y);

                clearButton.Enabled = !ReadOnly;
            }
            else
            {
                locationPicker.ClearSelectedLocation();
                DisableClearButton();
            }

            locationPicker.Refresh();
        }

        private void OnOkClick(object sender, global::System.EventArgs e)
        {
            // In read-only mode the picked values are left as they are, yet OK still returns
            // DialogResult.OK.
            if (!readOnly)
            {
                if (locationPicker.HasValidSelectedLocation)
                {
                    var c = locationPicker.SelectedLocation;
                    PickedX = c.X;
                    PickedY = c.Y;
                    PickedScale = locationPicker.CurrentScale();
                }
                else
                {
                    // With no selection, all three picked values are reported as zero.
                    PickedX = 0;
                    PickedY = 0;
                    PickedScale = 0;
                }
            }

            DialogResult = global::System.Windows.Forms.DialogResult.OK;
        }

        private void OnLocationPicked(global::System.Object sender, System.EventArgs e)
        {
            okButton.Enabled = !ReadOnly;

            clearButton.Enabled = !ReadOnly;
        }

        public float PickedX { get; private set; }

        public float PickedY { get; private set; }

        public float PickedScale { get; private set; }

        private void OnCenterClick(object sender, global::System.EventArgs e)
        {
            locationPicker.Center();
        }

        private void OnFormClosing(object sender, global::System.Windows.Forms.FormClosingEventArgs e)
        {
            WindowPlacementStore.Instance.SaveWindowPosition(this, this.Name);
        }

        public bool HasImageLoaded
        {
            get
            {
                return locationPicker.HasValidImageLoaded;
            }
        }

        private void OnClearClick(object sender, EventArgs e)
        {
            if (!ReadOnly)
                if (locationPicker.HasValidSelectedLocation)
                {
                    PickedX = 0;
                    PickedY = 0;
                    PickedScale = 0;
                    locationPicker.ClearSelectedLocation();
                    // Clearing enables OK so that the now empty location can be confirmed.
                    okButton.Enabled = !ReadOnly;
                }
        }

        protected override void Dispose(System.Boolean disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new global::System.ComponentModel.Container();

            var resources =
                new global::System.ComponentModel.ComponentResourceManager(
                    typeof(PlotPlanLocationDialog));

            cancelButton = new global::System.Windows.Forms.Button();

            okButton = new global::System.Windows.Forms.Button();

            centerButton =
                new global::System.Windows.Forms.Button();

            instructionLabel = new global::System.Windows.Forms.Label();

            toolTip
                = new global::System.Windows.Forms.ToolTip(components);

            locationPicker = new global::Tordaza.Windows.Forms.MapLocationPickerControl();

            clearButton = new System.Windows.Forms.Button();

            SuspendLayout();

            resources.ApplyResources(cancelButton,
                StringTable.GetResourceString(3913));

            cancelButton.DialogResult = global::System.Windows.Forms.DialogResult.Cancel;

            cancelButton.Name = StringTable.GetResourceString(3913);

            resources.ApplyResources(okButton,
                StringTable.GetResourceString(3945));

            okButton.DialogResult = global::System.Windows.Forms.DialogResult.OK;

            okButton.Name = StringTable.GetResourceString(3945);

            okButton.Click += OnOkClick;

            centerButton.AllowDrop = true;

            resources.ApplyResources(centerButton,
                StringTable.GetResourceString(319594));

            centerButton.Name = StringTable.GetResourceString(319594);

            toolTip.SetToolTip(centerButton,
                resources.GetString(StringTable.GetResourceString(319613)));

            centerButton.UseVisualStyleBackColor = true;

            centerButton.Click += OnCenterClick;

            resources.ApplyResources(instructionLabel,
                StringTable.GetResourceString(319648));

            instructionLabel.Name = StringTable.GetResourceString(319648);

            locationPicker.AllowPickLocation = false;

            resources.ApplyResources(locationPicker,
                StringTable.GetResourceString(6456));

            locationPicker.BackColor = System.Drawing.SystemColors.WindowFrame;

            locationPicker.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;

            locationPicker.CenterAfterResizing = true;

            locationPicker.Image = null;

            locationPicker.LocationPickedMarkerColor = System.Drawing.Color.Red;

            locationPicker.MaxScale = 5F;

            locationPicker.MinScale = 0.3F;

            locationPicker.Name = StringTable.GetResourceString(6456);

            locationPicker.TabStop = false;

            resources.ApplyResources(clearButton,
                StringTable.GetResourceString(319726));

            clearButton.Name = StringTable.GetResourceString(319726);

            clearButton.Click += OnClearClick;

            AcceptButton = okButton;

            resources.ApplyResources(this, StringTable.GetResourceString(1508));

            AutoScaleMode = AutoScaleMode.Dpi;

            CancelButton = cancelButton;

            Controls.Add(clearButton);
            Controls.Add(instructionLabel);
            Controls.Add(centerButton);
            Controls.Add(locationPicker);
            Controls.Add(cancelButton);
            Controls.Add(okButton);

            MinimizeBox = false;

            Name = StringTable.GetResourceString(319931);

            ShowIcon = false;

            ShowInTaskbar = false;

            FormClosing += OnFormClosing;

            Load += OnFormLoad;

            ResumeLayout(false);
        }
    }
}
