using System;
using System.Diagnostics;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed partial class GeoLocationPickerDialog : Form
    {
        /// <summary>
        /// Hidden from the debugger's variable windows. The IHasGeoLocation property shows the same
        /// value.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly IHasGeoLocation _iHasGeoLocation; // the thing we're editing

        /// <summary>
        /// This stays null until Load runs EnsureLocationWorldMapImage.
        /// </summary>
        private MapProjector m_coordinateScaler = null; // helper to convert from .Lat .Long (IHasGeoLocation) to PointF (world map image)

        // Shadow values to mirror the Lat/Lon textboxes.
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _latitude;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _longitude;

        /// <summary>
        /// Set only while the boxes are filled from code.
        /// </summary>
        private bool _ignoreTextChanged = false;

        private bool _readOnly = false;

        /// <summary>
        /// Initializes a new instance of the <see cref="GeoLocationPickerDialog"/> class.
        /// </summary>
        public GeoLocationPickerDialog()
        {
            Tordaza.Windows.Forms.DpiTools.PatchDpi(this);

            InitializeComponent();
            DialogResult = DialogResult.None; // set to OK or Cancel in button handlers.
            _mapView.AllowPickLocation = true;
            _mapView.LocationPicked += _mapView_LocationPicked;
            // Name is set by the designer, so this must follow InitializeComponent. It uses the
            // same key that the FormClosing handler saves under.
            WindowPlacementStore.Instance.RestoreWindowPosition(this, Name);

            UpdateControlStates();
            // OnDpiChanged fires only on a change, so the image for the starting DPI is applied
            // here with old and new equal.
            OnDeviceDpiChanged(this.GetDeviceDpi(), this.GetDeviceDpi());
        }

        public GeoLocationPickerDialog(IHasGeoLocation iHasGeoLocation)
        {
            InitializeComponent();
            DialogResult = DialogResult.None; // set to OK or Cancel in button handlers.
            _mapView.AllowPickLocation = true;
            _mapView.LocationPicked += _mapView_LocationPicked;


            _iHasGeoLocation = iHasGeoLocation;

            // Name is set by the designer, so this must follow InitializeComponent. It uses the
            // same key that the FormClosing handler saves under.
            WindowPlacementStore.Instance.RestoreWindowPosition(this, Name);
            // The shadow values must be filled before UpdateLatLongTextBoxes copies them into the
            // boxes. Validation reads the boxes, so it runs last.
            Latitude = iHasGeoLocation.Latitude;
            Longitude = iHasGeoLocation.Longitude;
            // set the state of the text boxes
            UpdateLatLongTextBoxes();
            UpdateLatLongTextBoxesEnabledStates();
            UpdateControlStates();
            ValidateLatLongChildren();
        }

#if !MONO
        protected override void OnDpiChanged(DpiChangedEventArgs e)
        {
            base.OnDpiChanged(e);
            OnDeviceDpiChanged(e.DeviceDpiOld, e.DeviceDpiNew);
        }
#endif


        /// <summary>
        /// Performs device DPI-specific adjustments when the DPI changes.
        /// </summary>
        /// <param name="oldDeviceDpi"></param>
        /// <param name="newDeviceDpi"></param>
        private void OnDeviceDpiChanged(int oldDeviceDpi, int newDeviceDpi)
        {
            _clearButton.UpdateOptionalImageFromSvg(16);
        }

        /// <summary>
        /// Gets the HasGeoLocation entity that is being edited by this dialog.
        /// </summary>
        public IHasGeoLocation IHasGeoLocation { get { return _iHasGeoLocation; } }

        /// <summary>
        /// Handles the Load event of GeoLocationPickerDialog.
        /// </summary>
        private void SelectGeoLocationOnWorldMapDialog_Load(object sender, EventArgs e)
        {
            EnsureLocationWorldMapImage();
            if (!_mapView.HasValidImageLoaded) // no image means we are unable to pick from the world map
            {
                // The message and close only happen when this runs as the Load event. A call with
                // null args leaves the dialog open.
                if (e != null)
                {
                    System.Windows.Forms.MessageBox.Show(
                        this, UiText.Selectgeolocationonworldmapdialog_NoWorldMapLoaded,
                        UiText.EntityEditorl_Error, MessageBoxButtons.OK, MessageBoxIcon.Exclamation,
                        MessageBoxDefaultButton.Button1);

                    // Abort lets the caller tell a missing map apart from a user Cancel.
                    DialogResult = DialogResult.Abort;
                    Close();
                }
            }
        }

        #region Read Only State

        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="GeoLocationPickerDialog"/> is read-only.
        /// </summary>
        /// <value><c>true</c> if read-only; otherwise, <c>false</c>.</value>
        public bool IsReadOnly
        {
            get { return _readOnly; }
            set
            {
                _readOnly = value;
                // set the initial state of the controls
                if (_readOnly)
                {
                    // Only the switch to read-only disables OK. Leaving read-only does not
                    // re-enable it.
                    UpdateControlStates();
                }

                _mapView.AllowPickLocation = !_readOnly;
                // ReadOnly text boxes still allow selecting and copying the values.
                _latitudeTextBox.ReadOnly = _readOnly;
                _longitudeTextBox.ReadOnly = _readOnly;
                _clearButton.Enabled = !_readOnly;
            }
        }

        /// <summary>
        /// Updates the control states.
        /// </summary>
        private void UpdateControlStates()
        {
            // OK starts disabled. Only a map pick, Clear, or a valid edit turns it on.
            _okButton.Enabled = false;
            _cancelButton.Enabled = true;
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Clears the latitude and longitude values.
        /// </summary>
        private void ResetCoordinatesNull()
        {
            Latitude = "";
            Longitude = "";
        }

        /// <summary>
        /// Creates the coordinate helper for the world map and updates the marker.
        /// </summary>
        private void EnsureLocationWorldMapImage()
        {
            // The projector is rebuilt on every Load from the map's native width, so pixel
            // positions match the image currently loaded.
            m_coordinateScaler = new MapProjector(Convert.ToInt32(_mapView.NativeSize.Width));

            if (IHasGeoLocation == null || m_coordinateScaler == null)
            {
                UpdateControlStates();
            }
            else
            {
                UpdateLocationMapMarkerState();
            }
        }

        /// <summary>
        /// Handles the Click event of _okButton.
        /// </summary>
        private void _okButton_Validating(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Updates the map point marker.
        /// </summary>
        private void UpdateLocationMapMarkerState()
        {
            // If either value is empty, the existing marker is left in place and only a repaint
            // happens.
            if (!String.IsNullOrEmpty(Latitude) && !String.IsNullOrEmpty(Longitude))
            {
                PointF currentPos = PointF.Empty;

                if (m_coordinateScaler.TryParseCoordinates(Latitude, Longitude, out currentPos))
                {
                    _mapView.SelectedLocation = currentPos;
                }
                else // something went wrong
                {
                    _mapView.ClearSelectedLocation();
                }
            }
            _mapView.Refresh();
        }

        /// <summary>
        /// Updates the latitude and longitude from the selected map location.
        /// </summary>
        private void SetDecimalFromWorldCoord()
        {
            // Without a map image, pixel positions cannot be converted, so the current coordinates
            // are kept.
            if (!HasValidImage)
            {
                return;
            }

            // A pick that leaves no valid selection clears both coordinates.
            if (!_mapView.HasValidSelectedLocation)
            {
                Latitude = "";
                Longitude = "";
                return;
            }

            String lat;
            String lon;
            PointF pos = _mapView.SelectedLocation;
            if (m_coordinateScaler.TryFormatCoordinates(pos, out lat, out lon))
            {
                Latitude = lat;
                Longitude = lon;
            }
            else // something went wrong
            {
                // On a conversion failure, the entity's stored values are restored. This relies on
                // the constructor that takes an entity.
                Latitude = IHasGeoLocation.Latitude;
                Longitude = IHasGeoLocation.Longitude;
            }
        }

        /// <summary>
        /// Handles the LocationPicked event of _mapView control.
        /// </summary>
        private void _mapView_LocationPicked(object sender, EventArgs e)
        {
            // Any pick enables OK unless the dialog is read-only.
            _okButton.Enabled = !IsReadOnly;

            // convert the map loc to world coords
            if (!IsReadOnly)
            {
                SetDecimalFromWorldCoord();
                UpdateLatLongTextBoxes();
                ValidateLatLongChildren();
            }

            UpdateLatLongTextBoxesEnabledStates();
        }

        /// <summary>
        /// Updates the lat long text boxes.
        /// </summary>
        private void UpdateLatLongTextBoxes()
        {
            // Setting Text raises TextChanged, which the designer wires to
            // LatLongTextBox_Validating. Without this flag, that handler would clear the shadow
            // values and validate again while they are being copied out.
            _ignoreTextChanged = true;
            _latitudeTextBox.Text = Latitude;
            _longitudeTextBox.Text = Longitude;
            // Must be reset, or later user edits would be ignored.
            _ignoreTextChanged = false;
        }

        /// <summary>
        /// Gets the latitude.
        /// </summary>
        /// <value>The latitude.</value>
        public String Latitude
        {
            get { return _latitude; }
            private set { _latitude = value; }
        }

        /// <summary>
        /// Gets the longitude.
        /// </summary>
        /// <value>The longitude.</value>
        public String Longitude
        {
            get { return _longitude; }
            private set { _longitude = value; }
        }

        /// <summary>
        /// Handles the Click event of the _centerViewButton control.
        /// </summary>
        private void _centerViewButton_Click(object sender, EventArgs e)
        {
            _mapView.Center();
        }

        /// <summary>
        /// Handles the Closing event of the GeoLocationPickerDialog control.
        /// </summary>
        private void SelectGeoLocationOnWorldMapDialog_Closing(object sender, FormClosingEventArgs e)
        {
            // The position is saved under the same key it was restored from in the constructor.
            WindowPlacementStore.Instance.SaveWindowPosition(this, this.Name);
        }

        #endregion

        /// <summary>
        /// Gets a value indicating whether this instance has a valid world map image loaded.
        /// </summary>
        /// <value><c>true</c> if this instance has valid image loaded; otherwise, <c>false</c>.</value>
        public bool HasValidImage { get { return _mapView.HasValidImageLoaded; } }

        /// <summary>
        /// Handles the Click event of the _clearButton control.
        /// </summary>
        private void _clearButton_Click(object sender, EventArgs e)
        {
            ResetCoordinatesNull();
            _mapView.ClearSelectedLocation();
            UpdateLatLongTextBoxes();
            ValidateLatLongChildren();

            // An empty location is an acceptable result, so OK is enabled even though validation
            // reports false for empty boxes.
            _okButton.Enabled = !IsReadOnly;
        }

        /// <summary>
        /// Updates the lat long text boxes enabled states.
        /// </summary>
        private void UpdateLatLongTextBoxesEnabledStates()
        {
            bool fillState = true;
            if (_readOnly)
            {
                fillState = false;
            }

            _clearButton.Enabled = fillState;
        }

        /// <summary>
        /// Handles the TextChanged event of the _latitudeTextBox and _longitudeTextBox controls.
        /// </summary>
        private void LatLongTextBox_Validating(object sender, EventArgs e)
        {
            if (!_ignoreTextChanged)
            {
                // The shadow values hold only a pair that passed validation. They are emptied
                // first and refilled below only when both boxes are valid.
                ResetCoordinatesNull();
                var isValid = ValidateLatLongChildren();



                if (isValid)
                {
                    // Copied only when both boxes parsed and are in range.
                    Latitude = _latitudeTextBox.Text;
                    Longitude = _longitudeTextBox.Text;
                }
                // A read-only dialog never enables OK, even with valid text.
                _okButton.Enabled = (isValid && !IsReadOnly);
                UpdateLocationMapMarkerState();
                UpdateLatLongTextBoxesEnabledStates();
            }
        }

        /// <summary>
        /// Validates the child controls.
        /// </summary>
        /// <returns></returns>
        private bool ValidateLatLongChildren()
        {
            bool isValid = true;
            // Clear the error icons from the previous check before setting new ones.
            _errorProvider.Clear();

            var latitude = _latitudeTextBox.Text;
            var longitude = _longitudeTextBox.Text;

            // When both boxes are empty, the result is false and no error icon is shown. When only
            // one is empty, that box fails parsing below and gets an error.
            if (String.IsNullOrEmpty(latitude) && String.IsNullOrEmpty(longitude)) // can't get output it we don't have input
            {
                return false;
            }
            else
            {
                var invalidLat = UiText.Selectgeolocationonworldmapdialog_AcceptedLatitudeValuesAreDecimal;
                var invalidLong = UiText.Selectgeolocationonworldmapdialog_LongitudeMustBeADecimalNumber;

                float latFloat = 0;
                // InvariantCulture makes '.' the decimal separator whatever the user's regional
                // settings are, so "51.5" parses the same on every machine.
                if (!float.TryParse(latitude, NumberStyles.Float, CultureInfo.InvariantCulture, out latFloat))
                {
                    _errorProvider.SetError(_latitudeTextBox, invalidLat);
                    isValid = false;
                }
                else
                         if (latFloat > MapProjector.MaxLatitude || latFloat < -MapProjector.MaxLatitude)
                {
                    _errorProvider.SetError(_latitudeTextBox, invalidLat);
                    isValid = false;
                }

                float lonFloat = 0;
                if (!float.TryParse(longitude, NumberStyles.Float, CultureInfo.InvariantCulture, out lonFloat))
                {
                    _errorProvider.SetError(_longitudeTextBox, invalidLong);
                    isValid = false;
                }
                else
                         if (lonFloat > MapProjector.MaxLongitude || lonFloat < -MapProjector.MaxLongitude)
                {
                    _errorProvider.SetError(_longitudeTextBox, invalidLong);
                    isValid = false;
                }

                return isValid;
            }
        }

        /// <summary>
        /// Converts between latitude/longitude strings and positions on the world map image.
        /// </summary>
        private sealed class MapProjector
        {
            /// <summary>
            /// Mercator y grows without bound toward the poles, so latitude is capped short of 90
            /// to keep pixel positions finite.
            /// </summary>
            public const float MaxLatitude = 85f;
            public const float MaxLongitude = 180f;

            private MercatorProjection _projection;

            public MapProjector(int mapWidth)
            {
                _projection = new MercatorProjection(mapWidth);
            }

            /// <summary>
            /// Converts latitude and longitude strings to a position on the world map image.
            /// </summary>
            public bool TryParseCoordinates(string latitude, string longitude, out PointF position)
            {
                position = PointF.Empty;
                if (String.IsNullOrEmpty(latitude) || String.IsNullOrEmpty(longitude))
                {
                    return false;
                }

                try
                {
                    // Bad formats or overflow throw here. The catch below turns them into a false
                    // result.
                    float lat = Convert.ToSingle(latitude, CultureInfo.InvariantCulture);
                    float lon = Convert.ToSingle(longitude, CultureInfo.InvariantCulture);
                    // This uses the same ranges as ValidateLatLongChildren, so any text the dialog
                    // accepts also produces a marker.
                    if (lat > MaxLatitude || lat < -MaxLatitude || lon > MaxLongitude || lon < -MaxLongitude)
                    {
                        return false;
                    }

                    // X carries longitude and Y carries latitude. TryFormatCoordinates reads them
                    // back in the same order.
                    position = _projection.ToPixel(new PointF(lon, lat));
                    return true;
                }
                catch
                {
                    return false;
                }
            }

            /// <summary>
            /// Converts a position on the world map image to latitude and longitude strings.
            /// </summary>
            public bool TryFormatCoordinates(PointF position, out string latitude, out string longitude)
            {
                latitude = "";
                longitude = "";
                try
                {
                    PointF geo = _projection.ToGeographic(position);
                    longitude = geo.X.ToString(CultureInfo.InvariantCulture);
                    latitude = geo.Y.ToString(CultureInfo.InvariantCulture);
                    return true;
                }
                catch
                {
                    return false;
                }
            }
        }
    }
}
