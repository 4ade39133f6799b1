/*
 * A Windows Forms control that shows either a vector world map, read from an embedded resource, or
 * a caller-supplied image. The user pans by dragging and zooms with the wheel, and a plain click
 * picks a point in map units. All view state lives in one Matrix that maps map units to control
 * pixels; panning, zooming, centering and GetImageCoordsFor all read or change it. MouseDown
 * records the press, MouseMove turns a movement of 5 px or more into a pan, and MouseUp treats a
 * press without such a movement as a pick, moves the red pin and raises LocationPicked. PaintMe
 * draws the map first and then the markers, with the picked pin last, while the projection
 * converts between latitude/longitude and map units once the world map is loaded.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;

namespace Tordaza.Windows.Forms
{
    public class MapLocationPickerControl : UserControl
    {
        /// <summary>
        /// Red pin for the picked location; it is added to markers on the first pick or
        /// SelectedLocation assignment and painted after all other markers.
        /// </summary>
        private MarkerShape locationPickedMarker;
        /// <summary>
        /// Bounds on the matrix scale, in control pixels per map unit, used by Center,
        /// ZoomAroundSelected and the wheel zoom checks.
        /// </summary>
        public float MaxScale { get; set; } = 40;
        public float MinScale { get; set; } = 0.1f;

        /// <summary>
        /// Set only by MakeSureMapIsLoaded; until then the lat/lon conversions hit a null reference
        /// inside their try blocks and return false.
        /// </summary>
        SphericalMercatorProjection projection = null;

        /// <summary>
        /// Holds only a uniform scale and translations, so Elements[0] is the scale and Elements[4]
        /// and [5] the pixel offsets; it is disposed and set to null in Dispose.
        /// </summary>
        Matrix matrix = new Matrix();

        /// <summary>
        /// Static, so the world map is deserialized once and shared by every instance, while
        /// mapLoaded stays per control because each one needs its own projection and centering.
        /// </summary>
        static private PointDataCollection mapData;
        bool mapLoaded = false;
        /// <summary>
        /// Becomes true once Image is set, even to null; from then on HasValidImageLoaded depends
        /// on the image, not on the world map.
        /// </summary>
        bool showsImage = false;
        Image image;
        /// <summary>
        /// Drawing size in map units: fixed for the world map, the pixel size for an image; Center
        /// and ZoomAroundSelected do nothing while it is zero.
        /// </summary>
        SizeF nativeSize = SizeF.Empty;

        /// <summary>
        /// Drag state: isMouseMoved turns true once the pointer travels 5 px from mouseDownPos, and
        /// lastMovePos holds the previous pan position; Point.Empty (0,0) stands for no position.
        /// </summary>
        bool isMouseMoved = false;
        bool isMouseDown = true;
        Point lastMovePos = Point.Empty;
        Point mouseDownPos = Point.Empty;

        float _markerScale = 1.0f;

        /// <summary>
        /// Stored in map units; Center and ZoomAroundSelected treat (0,0) as no selection.
        /// </summary>
        PointF selectedLocation = Point.Empty;

        public bool AllowPickLocation { get; set; } = false;

        /// <summary>
        /// Markers drawn over the map in insertion order; AddMarker keeps each instance at most
        /// once.
        /// </summary>
        List<MarkerShape> markers = new List<MarkerShape>();

        private IContainer components = null;

        /// <summary>
        /// How much of the smaller side of the visible area should
        /// be taken up by the region around the selected site when we zoom?
        /// Max: 1
        /// </summary>
        private float zoomAroundSelectionScaleFraction = 0.38f;


        public MapLocationPickerControl()
        {
            InitializeComponent();

            DoubleBuffered = true;

            // Double buffering together with AllPaintingInWmPaint avoids flicker while panning,
            // and ResizeRedraw repaints the whole control on every size change.
            SetStyle(ControlStyles.ContainerControl |
                ControlStyles.UserPaint |
                ControlStyles.ResizeRedraw |
                ControlStyles.SupportsTransparentBackColor |
                ControlStyles.AllPaintingInWmPaint |
                ControlStyles.OptimizedDoubleBuffer, true);

            // Create the location pin marker
            locationPickedMarker = new MarkerShape();
            locationPickedMarker.Color = Color.Red;

            // Add event hanlders
            MouseWheel += MapDrawingControl_MouseWheel;
            MouseDown += MapDrawingControl_MouseDown;
            MouseUp += MapDrawingControl_MouseUp;
            MouseMove += MapDrawingControl_MouseMove;
            SizeChanged += MapDrawingControl_SizeChanged;
        }

        public void MakeSureMapIsLoaded()
        {
            // Called from Load when no image has been set; the flag turns later calls into no-ops.
            if (mapLoaded) return;

            // Only the first control to load reads the embedded resource; later instances reuse
            // the static collection.
            if (mapData == null)
            {
                mapData = new PointDataCollection();
                Console.WriteLine("Map location picker: deserializing world map point data");

                // Get the image data
                var assembly = Assembly.GetExecutingAssembly();
                var resourceName = "Tordaza.Windows.Forms.ImageLocationPicker.svgPathData.bin";

                using (var stream = assembly.GetManifestResourceStream(resourceName))
                {
                    mapData.DeserializePointData(stream);
                }
            }

            // Fixed native size of the map data
            nativeSize = new SizeF(960.5f, 960.5f);

            projection = new SphericalMercatorProjection(nativeSize);

            mapLoaded = true;

            // Fit the freshly loaded map to the control, or zoom to a selection that already
            // exists.
            Center();
        }

        public SizeF NativeSize { get { return nativeSize; } }

        private void MapDrawingControl_SizeChanged(object sender, EventArgs e)
        {
            // Refit on resize so the map keeps filling the control; turning CenterAfterResizing
            // off keeps the current pan and zoom.
            if (CenterAfterResizing) Center();
        }

        private void MapDrawingControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (!HasValidImageLoaded) return;

            // Panning happens only while a button is held; once IsRelevantMove has passed, every
            // later move pans, even back inside the 5 px area.
            if (isMouseDown)
            {
                Point currPos = new Point(e.X, e.Y);

                if (isMouseMoved || IsRelevantMove(currPos))
                {
                    isMouseMoved = true;


                    // Check that the last position is not empty
                    if (lastMovePos != Point.Empty)
                    {
                        // The translation is prepended, so it is in map units: with scale 4, a 20
                        // px move translates by 5 units, which is again 20 px on screen, and the
                        // map follows the pointer exactly.
                        float renderScale = CurrentScale();
                        float dx = (currPos.X - lastMovePos.X) / renderScale;
                        float dy = (currPos.Y - lastMovePos.Y) / renderScale;

                        matrix.Translate(dx, dy);
                        Invalidate();
                    }

                    // Keep this position so the next event adds only the change since now.
                    lastMovePos = currPos;
                }
            }
        }


        /// <summary>
        /// How much of the smaller side of the visible area should
        /// be taken up by the region around the selected site when we zoom?
        /// Max: 1
        /// </summary>
        public float ZoomAroundSelectionScaleFraction
        {
            get
            {
                return zoomAroundSelectionScaleFraction;
            }
            set
            {
                // Values outside (0, 1] are ignored and the previous fraction is kept.
                if (value > 0 && value <= 1)
                {
                    zoomAroundSelectionScaleFraction = value;
                }
            }

        }

        /// <summary>
        /// Zoom around the selected location
        /// </summary>
        /// <param name="scale"></param>
        public void ZoomAroundSelected(float scale = -1)
        {
            if (!HasValidImageLoaded) return;
            if (nativeSize.Width == 0) return;
            if (nativeSize.Height == 0) return;
            // Without a selection the view is refitted instead of zoomed.
            if (SelectedLocation == Point.Empty) Center();
            else
            {
                // The default scale is the fraction times MaxScale, 0.38 × 40 = 15.2 pixels per
                // map unit with the defaults; explicit scales are clamped to [MinScale, MaxScale].
                if (scale <= 0)
                    scale = zoomAroundSelectionScaleFraction * MaxScale;

                if (scale > MaxScale) scale = MaxScale;
                else if (scale < MinScale) scale = MinScale;

                // Offsets that put the selected point at the control center, since screen = scale
                // × p + d; with width 200, x 100 and scale 2, dx = -100 and the point lands at
                // 100.
                float dx = Width * 0.5f - SelectedLocation.X * scale;
                float dy = Height * 0.5f - SelectedLocation.Y * scale;

                if (matrix != null)
                {
                    // Reset so the view is rebuilt from scratch; Scale after Translate is
                    // prepended, giving screen = scale × p + d.
                    matrix.Reset();
                    matrix.Translate(dx, dy);
                    matrix.Scale(scale, scale);
                    Invalidate();
                }
            }
        }

        private bool IsRelevantMove(Point position)
        {
            // (0,0) counts as unset, so a press exactly at the top-left pixel never starts a drag.
            if (mouseDownPos == Point.Empty) return false;
            if (position == Point.Empty) return false;
            // A move of 5 px or more on either axis from the press turns it into a drag; smaller
            // jitter still counts as a click.
            if (Math.Abs(position.X - mouseDownPos.X) >= 5) return true;
            if (Math.Abs(position.Y - mouseDownPos.Y) >= 5) return true;

            return false;
        }

        private void MapDrawingControl_MouseUp(object sender, MouseEventArgs e)
        {
            if (!HasValidImageLoaded) return;

            isMouseDown = false;

            // A click is a press and release with no drag; lastMovePos then still holds the
            // mouse-down point, which becomes the picked location.
            if (HasValidImageLoaded &&
                AllowPickLocation &&
                !isMouseMoved &&
                lastMovePos != Point.Empty)
            {
                Point p = lastMovePos;

                // Added on the first pick only, without its own redraw, since Invalidate follows.
                if (!markers.Contains(locationPickedMarker))
                {
                    AddMarker(locationPickedMarker, false);
                }

                // The marker and selectedLocation (set in OnLocationPicked) both come from
                // GetImageCoordsFor with the same matrix, so they agree.
                locationPickedMarker.Location = GetImageCoordsFor(p);

                OnLocationPicked(lastMovePos);
                Invalidate();
            }

            // Clear the drag state for the next press; isMouseDown is already false, so moves with
            // no button held do not pan.
            lastMovePos = Point.Empty;
            isMouseMoved = false;
        }

        private void MapDrawingControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (!HasValidImageLoaded) return;

            // Start a new gesture: the press point serves both as the drag origin and as the
            // candidate pick point.
            isMouseMoved = false;
            isMouseDown = true;
            lastMovePos = new Point(e.X, e.Y);
            mouseDownPos = lastMovePos;
        }

        private void MapDrawingControl_MouseWheel(object sender, MouseEventArgs e)
        {
            if (!HasValidImageLoaded) return;

            // Only the direction of the wheel delta is used, so each event zooms by one fixed 10%
            // step.
            int sign = e.Delta > 0 ? 1 : -1;
            Point center = new Point(e.X, e.Y);
            Zoom(sign, center);
        }

        private void Zoom(int sign, Point? center)
        {
            float old_scale = CurrentScale();

            // Stop zooming in once the scale has reached MaxScale, and stop zooming out once it
            // has reached MinScale.
            if (old_scale >= MaxScale && sign > 0)
                return;

            if (old_scale <= MinScale && sign < 0)
                return;


            // Without a pointer position, zoom about the control center.
            if (center == null) center = new Point(Width / 2, Height / 2);

            // Map-unit point under the cursor, found by inverting screen = scale × p + t and
            // rounding to whole units.
            int cx = (int)Math.Round((center.Value.X - CurrentTX()) / CurrentScale());
            int cy = (int)Math.Round((center.Value.Y - CurrentTY()) / CurrentScale());


            Point cplus = new Point(cx, cy);

            // Zoom factor of 1.1 to zoom in or 0.9 to zoom out.
            float dm = 1 + sign * 0.1f;

            // Translate, scale and translate back, all prepended, scale the map about cplus so its
            // point stays under the cursor; at scale 2, offset 0 and cursor x 100, cplus is 50,
            // the new offset is -10, and 50 × 2.2 − 10 is still 100.
            matrix.Translate(cplus.X, cplus.Y);
            matrix.Scale(dm, dm);
            matrix.Translate(-cplus.X, -cplus.Y);

            Invalidate();
        }


        public float CurrentScale()
        {
            // Returns 0 once the matrix is disposed or its x scale is not positive; Elements[0] is
            // the scale because the matrix never holds rotation or shear.
            if (matrix == null) return 0.0f;

            float xscale = matrix.Elements[0];
            if (xscale <= 0) return 0.0f;
            return xscale;
        }
        public float CurrentTX()
        {
            if (matrix == null) return 0.0f;

            // Elements[4] is the x offset in control pixels; CurrentTY reads the y offset from
            // Elements[5].
            return matrix.Elements[4];
        }
        public float CurrentTY()
        {
            if (matrix == null) return 0.0f;

            return matrix.Elements[5];
        }

        public void Center()
        {
            if (!HasValidImageLoaded) return;
            if (nativeSize.Width <= 0) return;
            if (nativeSize.Height <= 0) return;

            // With no selection, fit the whole native area into the control, keeping its aspect
            // ratio and clamping to [MinScale, MaxScale].
            if (SelectedLocation == Point.Empty)
            {
                matrix.Reset();

                float scale = Math.Min(1f * Width / nativeSize.Width, 1f * Height / nativeSize.Height);
                scale = Math.Min(scale, MaxScale);
                scale = Math.Max(scale, MinScale);

                // The scale is applied first and the translation is prepended, so tx and ty are in
                // map units, which is why they are divided by the scale.
                matrix.Scale(scale, scale);

                // Half the leftover space in map units: with width 200, height 100 and native size
                // 960.5, the scale is about 0.104, the map spans 100 px, and tx × scale leaves 50
                // px on each side.
                float tx = (Width - scale * nativeSize.Width) / (scale * 2);
                float ty = (Height - scale * nativeSize.Height) / (scale * 2);

                matrix.Translate(tx, ty);
            }
            else
            {
                ZoomAroundSelected();
            }

            Invalidate();
        }

        private void DisposeDisposableMembers()
        {
            // Disposes the view matrix and nulls it, so CurrentScale, CurrentTX and CurrentTY
            // return 0 afterwards.
            if (matrix != null)
            {
                matrix.Dispose();
                matrix = null;
            }
        }

        public float MarkerScale
        {
            get { return _markerScale; }
            set
            {
                _markerScale = value;
                // Kept within (0, 5]: zero or a negative value becomes 0.000001, and anything
                // above 5 becomes 5.
                if (_markerScale <= 0) _markerScale = 0.000001f;
                else if (_markerScale > 5) _markerScale = 5f;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            PaintMe(e.Graphics);
        }

        public void PaintMe(Graphics G)
        {

            float renderScale = CurrentScale();
            // Return before drawing when the scale fails IsValidFloat or is negative, or when
            // there is nothing to draw.
            if (!renderScale.IsValidFloat() || renderScale < 0) return;

            if (!HasValidImageLoaded) return;
            if (!nativeSize.IsValidSize()) return;
            if (image == null && mapData.Data.Count == 0) return;

            // Gray covers the control outside the map; the native rectangle is filled in map units
            // and transformed so it follows pan and zoom.
            G.Clear(Color.Gray);

            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddLines(new PointF[] { new PointF(0, 0), new PointF(nativeSize.Width, 0),
                                new PointF(nativeSize.Width, nativeSize.Height),
                                new PointF(0, nativeSize.Height), new PointF(0, 0) });
                path.Transform(matrix);

                Brush br = Brushes.LightSteelBlue;
                G.FillPath(br, path);
            }



            // At or below this scale, outlines are skipped: boundary shapes are not drawn and
            // filled shapes lose their borders.
            float transitionScale = 0.6f;

            if (image != null)
            {
                // The image is drawn in map units through the matrix, so its pixels line up with
                // map coordinates.
                G.Transform = matrix;
                G.DrawImage(image, new RectangleF(PointF.Empty, nativeSize));
                G.ResetTransform();
            }
            else
            foreach (var value in mapData.Data)
            {
                // Vector paths are transformed into control pixels before drawing while the
                // Graphics transform stays identity, so outlines stay one pixel wide at every
                // zoom.
                switch (value.CssClass)
                {
                    case "boundary":
                        if (renderScale > transitionScale)
                        {
                            foreach (PointF[] points in value.Paths)
                            {
                                using (GraphicsPath path = new GraphicsPath())
                                {
                                    Pen p = Pens.Silver;
                                    path.AddLines(points);
                                    path.Transform(matrix);
                                    G.DrawPath(p, path);
                                }
                            }
                        }
                        break;

                    default:
                        {
                            foreach (PointF[] points in value.Paths)
                            {
                                using (GraphicsPath path = new GraphicsPath())
                                {
                                    Pen p = Pens.Silver;
                                    Brush br = Brushes.LightYellow;

                                    // Shapes with the class "pole" are filled white; every other
                                    // non-boundary class is filled light yellow.
                                    if (value.CssClass == "pole") br = Brushes.White;

                                    path.AddLines(points);
                                    path.Transform(matrix);

                                    G.FillPath(br, path);
                                    if (renderScale > transitionScale) G.DrawPath(p, path);
                                }
                            }
                        }
                        break;
                }
            }

            Graphics renderGraphics = G;
            // Markers are drawn through the matrix, so their Location is in map units.
            renderGraphics.Transform = matrix;

            // Paint the picked-location marker last,
            // so it is on top of the other markers.
            bool paintLocationPickedMarkerLater = false;

            // Paint the markers
            foreach (MarkerShape m in markers)
            {
                if (m == locationPickedMarker)
                {
                    paintLocationPickedMarkerLater = true;
                    continue;
                }
                // Dividing by the render scale keeps markers the same size on screen: MarkerScale
                // 1 at scale 4 gives 0.25, which the matrix enlarges back to 1.
                m.Scale = MarkerScale / renderScale;
                m.Paint(renderGraphics);
            }

            if (paintLocationPickedMarkerLater)
            {
                locationPickedMarker.Scale = MarkerScale / renderScale;
                locationPickedMarker.Paint(renderGraphics);
            }



            // Reset the graphics system
            renderGraphics.ResetTransform();
        }

        public Bitmap GetCurrentImage()
        {
            if (!HasValidImageLoaded) return null;

            // Renders the current view at the control size into a new bitmap that the caller owns.
            Bitmap bmp = new Bitmap(this.Width, this.Height);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                PaintMe(g);
            }
            return bmp;
        }



        /// <summary>
        /// The marker color
        /// </summary>
        public Color LocationPickedMarkerColor
        {
            get { return locationPickedMarker.Color; }
            set
            {
                if (locationPickedMarker.Color != value)
                {
                    locationPickedMarker.Color = value;
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// The selected location in the image.
        /// </summary>
        public PointF SelectedLocation
        {
            get => selectedLocation;
            set
            {
                // Any assignment, even (0,0), marks the selection valid and shows the pin, without
                // raising LocationPicked.
                HasValidSelectedLocation = true;

                if (!markers.Contains(locationPickedMarker))
                {
                    AddMarker(locationPickedMarker, false);
                }

                selectedLocation = value;
                locationPickedMarker.Location = value;
                Invalidate();
            }
        }

        /// <summary>
        /// Add a marker to the map
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="redraw">Whether the map should be redrawn</param>
        public void AddMarker(MarkerShape shape, bool redraw = true)
        {
            if (!markers.Contains(shape)) markers.Add(shape);

            if (redraw)
                Invalidate();
        }

        /// <summary>
        /// Removes a marker from the map
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="redraw">Whether the map should be redrawn</param>
        public void RemoveMarker(MarkerShape shape, bool redraw = true)
        {
            markers.Remove(shape);
            if (redraw) Invalidate();
        }

        public event EventHandler LocationPicked;
        /// <summary>
        /// Converts the offset in pixels to image coordinates,
        /// stores it as the selected location and raises LocationPicked.
        /// </summary>
        /// <param name="point"></param>
        private void OnLocationPicked(Point point)
        {
            // Writes the field directly rather than through the SelectedLocation setter, because
            // MouseUp has already placed the marker.
            HasValidSelectedLocation = true;
            selectedLocation = GetImageCoordsFor(point);
            LocationPicked?.Invoke(this, EventArgs.Empty);
        }

        private PointF GetImageCoordsFor(Point p)
        {
            // Inverts screen = scale × p + t: with scale 2 and offset 10, pixel 30 maps to map
            // unit 10.
            float scale = CurrentScale();
            PointF pnt = new PointF
            {
                X = (p.X - CurrentTX()) / scale,
                Y = (p.Y - CurrentTY()) / scale
            };

            return pnt;
        }

        /// <summary>
        /// Image mode needs a non-null image; otherwise the shared world map data must exist.
        /// </summary>
        public bool HasValidImageLoaded { get { return showsImage ? image != null : mapData != null; } }

        /// <summary>
        /// Refits the view to the control whenever its size changes.
        /// </summary>
        public bool CenterAfterResizing { get; set; } = true;

        /// <summary>
        /// Setting an image (even null) makes the control pick points on that image in place of
        /// the world map; its pixels are the map units.
        /// </summary>
        public Image Image
        {
            get { return image; }
            set
            {
                // Switches to image mode, which no code here switches back, so Load no longer
                // loads the world map.
                showsImage = true;
                // A copy: the callers dispose the image they pass in right after setting it.
                image = value == null ? null : new Bitmap(value);
                // Image pixels become map units, and Center refits the view to the new image at
                // once.
                nativeSize = value == null ? SizeF.Empty : new SizeF(value.Width, value.Height);
                Center();
                Invalidate();
            }
        }

        public bool HasValidSelectedLocation { get; private set; }

        public void ClearSelectedLocation()
        {
            // Has no effect unless picking is enabled.
            if (AllowPickLocation)
            {
                if (locationPickedMarker != null && markers.Contains(locationPickedMarker))
                {
                    RemoveMarker(locationPickedMarker, true);
                }
                selectedLocation = PointF.Empty;
                HasValidSelectedLocation = false;
            }
        }

        public bool TryLatLonToPixelCoord(string lat, string lon, out PointF pixelCoord)
        {
            pixelCoord = PointF.Empty;
            // Both strings are parsed with the invariant culture, so the decimal separator is a
            // dot; any parse failure returns false.
            if (String.IsNullOrEmpty(lat) || String.IsNullOrEmpty(lon)) return false;

            try
            {
                var latF = Convert.ToSingle(lat, System.Globalization.CultureInfo.InvariantCulture);
                var lonF = Convert.ToSingle(lon, System.Globalization.CultureInfo.InvariantCulture);
                // X carries longitude and Y carries latitude, the order the projection expects.
                PointF geoCoord = new PointF(lonF, latF);
                return TryLatLonToPixelCoord(geoCoord, out pixelCoord);
            }
            catch
            {
                return false;
            }
        }
        public bool TryLatLonToPixelCoord(PointF geoCoord, out PointF pixelCoord)
        {
            pixelCoord = PointF.Empty;
            // (0,0) is rejected as no coordinate, so latitude 0, longitude 0 cannot be converted.
            if (geoCoord.IsEmpty) return false;
            try
            {
                // If the world map was never loaded, the projection is null; the exception is
                // caught and false is returned.
                pixelCoord = projection.FromCoordinatesToPixel(geoCoord);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public bool TryPixelCoordToLatLon(PointF pixelCoord, out string lat, out string lon)
        {
            lat = "";
            lon = "";
            if (TryPixelCoordToLatLon(pixelCoord, out PointF geocord))
            {
                // Formatted with the invariant culture, matching how the string overload of
                // TryLatLonToPixelCoord parses.
                lon = geocord.X.ToString(System.Globalization.CultureInfo.InvariantCulture);
                lat = geocord.Y.ToString(System.Globalization.CultureInfo.InvariantCulture);
                return true;
            }
            else return false;
        }
        public bool TryPixelCoordToLatLon(PointF pixelCoord, out PointF geoCoord)
        {
            geoCoord = Point.Empty;

            try
            {
                // Unlike the forward conversion, (0,0) is accepted and no range is enforced on the
                // pixel.
                geoCoord = projection.FromPixelToCoordinates(pixelCoord);
                return true;
            }
            catch
            {
                return false;
            }
        }

        private void MapLocationPickerControl_Load(object sender, EventArgs e)
        {
            // The world map is loaded only when no Image was assigned before the control loaded.
            if (!showsImage) MakeSureMapIsLoaded();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            // The matrix is released only when managed resources are being disposed.
            if (disposing) DisposeDisposableMembers();
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets the default size and scaling and hooks Load, which starts the world map loading.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Name = "MapLocationPickerControl";
            this.Size = new Size(179, 132);
            this.Load += new EventHandler(this.MapLocationPickerControl_Load);
            this.ResumeLayout(false);
        }
    }
}
