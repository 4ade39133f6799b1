#region Using Directives

using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;

#endregion

namespace ActionEnumeration
{
    /// <summary>
    /// A user control for showing a location on a plot plan image.
    /// </summary>
    public sealed class ImageLocationPanel : UserControl
    {
        /// <summary>
        /// Make a user control that can be used to show a location on an image.
        /// </summary>
        public ImageLocationPanel()
        {
            // The marker scale of 0.4 and zoom fraction of 0.1 set below replace the designer
            // values of 1.0 and 0.38.
            InitializeComponent();
            //
            pictureBox.MarkerScale = 0.4F;
            pictureBox.ZoomAroundSelectionScaleFraction = 0.1F;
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


        /// <summary>
        /// Load the bitmap and show the specified point 
        /// </summary>
        /// <param name="hasLocation"></param>
        public void ShowPlotPlan(Tordaza.BowTieXP.Data.IHasPlotPlanLocation hasLocation)
        {
            // Reset first, so both early returns leave no loaded plan reported and picking
            // disabled.
            this.HasPickedLocation = false;
            pictureBox.AllowPickLocation = false;
            //
            if (hasLocation == null)
            {
                return; // not found
            }
            //
            if (hasLocation.PlotPlan.IsNullValue == false)
            {
                using (var image = hasLocation.PlotPlan.GetPlanAsDrawingImage())
                {
                    if (image == null)
                    {
                        // Show a blank screen
                        pictureBox.Image = null;
                        return;
                    }

                    pictureBox.Image = image;

                    // Set as soon as an image is shown, whether or not a location was stored with
                    // it.
                    this.HasPickedLocation = true;
                }
                //
                if (hasLocation.PPL_S > 0)
                {
                    pictureBox.SelectedLocation = new PointF(hasLocation.PPL_X, hasLocation.PPL_Y);
                    pictureBox.ZoomAroundSelected(hasLocation.PPL_S * 0.5F); // Auto Zoom around selected location
                }
                else
                {
                    pictureBox.ClearSelectedLocation();
                    //
                    if (hasLocation.PlotPlan.IsNullValue == false)
                        pictureBox.Center(); // zoom out to show entire picture
                }
            }
            else
            {
                pictureBox.Image = null; // no plan
            }
            //
            pictureBox.Refresh();
        }


        /// <summary>
        /// Report a plot plan is loaded
        /// </summary>
        public bool HasPickedLocation { get; private set; } = false;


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
        /// The plan panel is limited to zoom scales from 0.3 to 5.
        /// </summary>
        void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ImageLocationPanel));
            this.pictureBox = new Tordaza.Windows.Forms.MapLocationPickerControl();
            this.SuspendLayout();
            // 
            // pictureBox1
            // 
            this.pictureBox.AllowPickLocation = false;
            this.pictureBox.BackColor = System.Drawing.SystemColors.WindowFrame;
            this.pictureBox.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.pictureBox.CenterAfterResizing = true;
            this.pictureBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.pictureBox.Image = null;
            this.pictureBox.Location = new System.Drawing.Point(0, 0);
            this.pictureBox.LocationPickedMarkerColor = System.Drawing.Color.Red;
            this.pictureBox.MarkerScale = 1.0F;
            this.pictureBox.MaxScale = 5F;
            this.pictureBox.MinScale = 0.3F;
            this.pictureBox.Name = "pictureBox1";
            this.pictureBox.SelectedLocation = ((System.Drawing.PointF)(resources.GetObject("pictureBox1.SelectedLocation")));
            this.pictureBox.Size = new System.Drawing.Size(251, 240);
            this.pictureBox.TabIndex = 4;
            this.pictureBox.TabStop = false;
            this.pictureBox.ZoomAroundSelectionScaleFraction = 0.38F;
            // 
            // ImageLocationPickerControl
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.Controls.Add(this.pictureBox);
            this.Name = "ImageLocationPickerControl";
            this.Size = new System.Drawing.Size(251, 240);
            this.ResumeLayout(false);
        }
        #endregion
        #endregion
    }
}
