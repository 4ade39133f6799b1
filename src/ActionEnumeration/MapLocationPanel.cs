#region Using Directives

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

#endregion

namespace ActionEnumeration
{
    /// <summary>
    /// A user control for showing a geographic location on a map.
    /// </summary>
    public sealed class MapLocationPanel : UserControl
    {
        /// <summary>
        /// Make a user control that can be used to show a location on a map.
        /// </summary>
        public MapLocationPanel()
        {
            // The zoom fraction of 0.5 and marker scale of 0.4 set below replace the designer
            // values of 0.38 and 1.0.
            InitializeComponent();
            //
            pictureBox.ZoomAroundSelectionScaleFraction = 0.5F;
            pictureBox.MarkerScale = 0.4F;
        }


        /// <summary>
        /// Report if we got a valid location to display
        /// </summary>
        public bool HasPickedLocation { get; private set; } = false;


        /// <summary>
        /// Load the map and show the specified point 
        /// </summary>
        /// <param name="hasLocation"></param>
        public void ShowLocation(Tordaza.BowTieXP.Data.IHasGeoLocation hasLocation)
        {
            // Reset first, so null input or a location that cannot be converted reports false.
            this.HasPickedLocation = false;

            if (hasLocation == null)
            {
                return;
            }

            // The map is loaded before any coordinate conversion is attempted.
            pictureBox.MakeSureMapIsLoaded();

            // Convert the Latitude / longitude to display PIXELs
            if (pictureBox.TryLatLonToPixelCoord(hasLocation.Latitude, hasLocation.Longitude, out PointF pixelCoord))
            {
                pictureBox.SelectedLocation = pixelCoord;
                pictureBox.ZoomAroundSelected(-1);

                this.HasPickedLocation = true;
            }
            else
            {
                // Clearing keeps an earlier location's marker from showing when this location
                // cannot be placed on the map.
                pictureBox.ClearSelectedLocation();
            }

            pictureBox.Refresh();
        }


        /// <summary>
        /// Report if asked latitude and longitude map to a valid picture pixel
        /// </summary>
        /// <param name="latitude"></param>
        /// <param name="longitude"></param>
        /// <param name="pixelCoord"></param>
        /// <returns></returns>
        public bool TryParseLatLon(string latitude, string longitude, out PointF pixelCoord)
        {
            // Set first so every false return leaves pixelCoord as PointF.Empty.
            pixelCoord = PointF.Empty;

            // Null or empty text fails here without loading the map.
            if (string.IsNullOrEmpty(latitude) || string.IsNullOrEmpty(longitude))
            {
                return false;
            }

            // Any exception, from loading the map or from unparseable text, is turned into false.
            try 
            { 
                pictureBox.MakeSureMapIsLoaded();

                // Parsed with the invariant culture, so "51.5" reads as 51.5 even where the user's
                // locale uses a comma as the decimal mark.
                float lat = Convert.ToSingle(latitude, System.Globalization.CultureInfo.InvariantCulture);
                float lon = Convert.ToSingle(longitude, System.Globalization.CultureInfo.InvariantCulture);
                // X holds longitude and Y holds latitude; the argument order is the reverse of the
                // parameter order.
                PointF pt = new PointF(lon, lat);

                return pictureBox.TryLatLonToPixelCoord(pt, out pixelCoord);
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// Get / set the zoom scale when "ZoomAroundSelected()" is called as a fraction of the current scale
        /// </summary>
        public float ZoomFraction
        {
            get
            {
                return (pictureBox.ZoomAroundSelectionScaleFraction);
            }
            set
            {
                pictureBox.ZoomAroundSelectionScaleFraction = value;
            }
        }


        /// <summary>
        /// Get/ set the displayed marker size
        /// </summary>
        public float PickerMarkerScale
        {
            get
            {
                return (pictureBox.MarkerScale);
            }
            set
            {
                pictureBox.MarkerScale = value;
            }
        }


        /// <summary>
        /// Return the picture after zooming A PICTURE TO A BITMAP where the image is resized.
        /// Draw the current marker(s) if any.
        /// </summary>
        /// <returns></returns>
        public Bitmap GetCurrentImage()
        {
            return (pictureBox.GetCurrentImage());
        }


        #region Component Designer generated code
        // the main UserControl as visible
        Tordaza.Windows.Forms.MapLocationPickerControl pictureBox;
        IContainer components = null;

        // clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                if (components != null)
                {
                    components.Dispose();
                }
            base.Dispose(disposing);
        }


        #region Windows Form Designer generated code
        /// <summary>
        /// The map panel is limited to zoom scales from 0.1 to 40, wider than the plot plan panel.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MapLocationPanel));
            this.pictureBox = new Tordaza.Windows.Forms.MapLocationPickerControl();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox.AllowPickLocation = false;
            this.pictureBox.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.LocationPickedMarkerColor = System.Drawing.Color.Red;
            this.pictureBox.MarkerScale = 1.0F;
            this.pictureBox.MaxScale = 40F;
            this.pictureBox.MinScale = 0.1F;
            this.pictureBox.Name = "pictureBox1";
            this.pictureBox.SelectedLocation = ((System.Drawing.PointF)(resources.GetObject("pictureBox1.SelectedLocation")));
            this.pictureBox.Size = new System.Drawing.Size(251, 240);
            this.pictureBox.TabIndex = 4;
            this.pictureBox.TabStop = false;
            this.pictureBox.ZoomAroundSelectionScaleFraction = 0.38F;
            // 
            // MapLocationPickerControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.pictureBox);
            this.Name = "MapLocationPickerControl";
            this.Size = new System.Drawing.Size(251, 240);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion 
    }
}
