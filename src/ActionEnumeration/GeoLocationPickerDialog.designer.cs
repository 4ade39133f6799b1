namespace ActionEnumeration
{
    partial class GeoLocationPickerDialog
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GeoLocationPickerDialog));
            this._cancelButton = new System.Windows.Forms.Button();
            this._okButton = new System.Windows.Forms.Button();
            this._centerViewButton = new System.Windows.Forms.Button();
            this._locationLabel = new System.Windows.Forms.Label();
            this._tooltip = new System.Windows.Forms.ToolTip(this.components);
            this._mapView = new Tordaza.Windows.Forms.MapLocationPickerControl();
            this._clearButton = new System.Windows.Forms.Button();
            this._latitudeLabel = new System.Windows.Forms.Label();
            this._longitudeLabel = new System.Windows.Forms.Label();
            this._latitudeTextBox = new System.Windows.Forms.TextBox();
            this._longitudeTextBox = new System.Windows.Forms.TextBox();
            this._locationCoordinateGroup = new System.Windows.Forms.GroupBox();
            this._errorProvider = new System.Windows.Forms.ErrorProvider(this.components);
            this._locationCoordinateGroup.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).BeginInit();
            this.SuspendLayout();
            // 
            // _cancelButton
            // 
            resources.ApplyResources(this._cancelButton, "_cancelButton");
            this._cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._cancelButton.Name = "_cancelButton";
            // 
            // _okButton
            // 
            resources.ApplyResources(this._okButton, "_okButton");
            this._okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._okButton.Name = "_okButton";
            this._okButton.Click += new System.EventHandler(this._okButton_Validating);
            // 
            // _centerViewButton
            // 
            this._centerViewButton.AllowDrop = true;
            resources.ApplyResources(this._centerViewButton, "_centerViewButton");
            this._centerViewButton.Name = "_centerViewButton";
            this._tooltip.SetToolTip(this._centerViewButton, resources.GetString("_centerViewButton.ToolTip"));
            this._centerViewButton.UseVisualStyleBackColor = true;
            this._centerViewButton.Click += new System.EventHandler(this._centerViewButton_Click);
            // 
            // _locationLabel
            // 
            resources.ApplyResources(this._locationLabel, "_locationLabel");
            this._locationLabel.Name = "_locationLabel";
            // 
            // _mapView
            // 
            this._mapView.AllowPickLocation = false;
            resources.ApplyResources(this._mapView, "_mapView");
            this._mapView.BackColor = System.Drawing.SystemColors.WindowFrame;
            this._mapView.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this._mapView.LocationPickedMarkerColor = System.Drawing.Color.Red;
            this._mapView.MarkerScale = 1F;
            this._mapView.MaxScale = 40F;
            this._mapView.MinScale = 0.1F;
            this._mapView.Name = "_mapView";
            this._mapView.SelectedLocation = ((System.Drawing.PointF)(resources.GetObject("_mapView.SelectedLocation")));
            this._mapView.TabStop = false;
            this._mapView.ZoomAroundSelectionScaleFraction = 0.38F;
            // 
            // _clearButton
            // 
            resources.ApplyResources(this._clearButton, "_optionalGoogleMapsImageButton");
            this._clearButton.Name = "_optionalGoogleMapsImageButton";
            this._clearButton.Tag = "";
            this._clearButton.Click += new System.EventHandler(this._clearButton_Click);
            // 
            // _latitudeLabel
            // 
            resources.ApplyResources(this._latitudeLabel, "_latitudeLabel");
            this._latitudeLabel.Name = "_latitudeLabel";
            // 
            // _longitudeLabel
            // 
            resources.ApplyResources(this._longitudeLabel, "_longitudeLabel");
            this._longitudeLabel.Name = "_longitudeLabel";
            // 
            // _latitudeTextBox
            // 
            resources.ApplyResources(this._latitudeTextBox, "_latitudeTextBox");
            this._latitudeTextBox.Name = "_latitudeTextBox";
            this._latitudeTextBox.TextChanged += new System.EventHandler(this.LatLongTextBox_Validating);
            // 
            // _longitudeTextBox
            // 
            resources.ApplyResources(this._longitudeTextBox, "_longitudeTextBox");
            this._longitudeTextBox.Name = "_longitudeTextBox";
            this._longitudeTextBox.TextChanged += new System.EventHandler(this.LatLongTextBox_Validating);
            // 
            // _locationCoordinateGroup
            // 
            resources.ApplyResources(this._locationCoordinateGroup, "_locationCoordinateGroup");
            this._locationCoordinateGroup.Controls.Add(this._latitudeTextBox);
            this._locationCoordinateGroup.Controls.Add(this._longitudeTextBox);
            this._locationCoordinateGroup.Controls.Add(this._longitudeLabel);
            this._locationCoordinateGroup.Controls.Add(this._latitudeLabel);
            this._locationCoordinateGroup.Name = "_locationCoordinateGroup";
            this._locationCoordinateGroup.TabStop = false;
            // 
            // _errorProvider
            // 
            this._errorProvider.ContainerControl = this;
            // 
            // GeoLocationPickerDialog
            // 
            this.AcceptButton = this._okButton;
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.CancelButton = this._cancelButton;
            this.Controls.Add(this._locationCoordinateGroup);
            this.Controls.Add(this._clearButton);
            this.Controls.Add(this._locationLabel);
            this.Controls.Add(this._centerViewButton);
            this.Controls.Add(this._mapView);
            this.Controls.Add(this._cancelButton);
            this.Controls.Add(this._okButton);
            this.MinimizeBox = false;
            this.Name = "SelectGeoLocationOnWorldMapDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.SelectGeoLocationOnWorldMapDialog_Closing);
            this.Load += new System.EventHandler(this.SelectGeoLocationOnWorldMapDialog_Load);
            this._locationCoordinateGroup.ResumeLayout(false);
            this._locationCoordinateGroup.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this._errorProvider)).EndInit();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button _cancelButton;
        private System.Windows.Forms.Button _okButton;
        private System.Windows.Forms.Button _centerViewButton;
        private Tordaza.Windows.Forms.MapLocationPickerControl _mapView;
        private System.Windows.Forms.Label _locationLabel;
        private System.Windows.Forms.ToolTip _tooltip;
        private System.Windows.Forms.Label _latitudeLabel;
        private System.Windows.Forms.Label _longitudeLabel;
        private System.Windows.Forms.Button _clearButton;
        private System.Windows.Forms.TextBox _latitudeTextBox;
        private System.Windows.Forms.TextBox _longitudeTextBox;
        private System.Windows.Forms.GroupBox _locationCoordinateGroup;
        private System.Windows.Forms.ErrorProvider _errorProvider;
    }
}
