using System;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP;

namespace ActionEnumeration
{
    /// <summary>
    /// Draws one row: a short caption at top left, the count of counted entities at top right, and
    /// a thin bar underneath whose length is that count over a total shared by every bar in a
    /// series. Height is fixed at BarAndLabelsHeight whatever the caller asks for.
    /// </summary>
    public sealed class CountBar
    {
  
        // Map labels to bar chart bars
        // Take fixed space above and below, to leave room for caption
        private readonly int FIXED_SPACE_ABOVE = 1, FIXED_SPACE_BELOW = 1;
 

        // Height of bar
        private readonly int BAR_HEIGHT = 3;

        // Caption info
        private readonly int LABEL_HEIGHT = 11;
        private readonly int CAPTION_MAX_CHARS = 6;

        /// <summary>
        /// Nominal SIze (width and height) of the bar and its label.
        /// </summary>
        private SizeF m_Size = new System.Drawing.SizeF(100, 16);

        /// <summary>
        /// Should the bar appear in full, or only the portion (e.g. horizontally) equal
        /// to the number of entities that is contains as a (%) or N/M ?
        /// </summary>
        public bool ShowBar { get; set; } = true;

        private int BarAndLabelsHeight
        {
            get
             {
                // 2*1 + 11 + 3 = 16, the same as the default m_Size height; Paint lays out caption
                // and bar within these 16 pixels.
                return 2 * FIXED_SPACE_BELOW + LABEL_HEIGHT + BAR_HEIGHT;
            }
        }

        /// <summary>
        /// Sized in pixels, so text height does not follow the device DPI. Both fonts are static,
        /// so setting CodeFont or CountFont changes every bar.
        /// </summary>
        static System.Drawing.Font m_CodeFont = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"), 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);
        static System.Drawing.Font m_CountFont = new System.Drawing.Font(new System.Drawing.FontFamily("Arial"), 9, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Pixel);

        // Background color of the rendered image
        public static readonly Color BackgroundColor = Color.White;

        // Text color of labels
        public static Color TextColor = Color.Black; 

        /// <summary>
        /// Font used for codes and names
        /// </summary>
        public static System.Drawing.Font CodeFont
        {
            get { return m_CodeFont; }
            set { m_CodeFont = value; }
        }
        /// <summary>
        /// Font used for counts
        /// </summary>
        public static System.Drawing.Font CountFont
        {
            get { return m_CountFont; }
            set { m_CountFont = value; }
        }
        /// <summary>
        /// Size of control - this controls the whole control size.
        /// All embedded graphics are automatically laid out based on this size.
        /// Setting width is always allowed.
        /// If Height is set, it is always overridden by a fixed value.
        /// </summary>
        public System.Drawing.SizeF ContentSize
        {
            get
            {
                return m_Size;
            }
            set
            {
                // Height is always replaced by BarAndLabelsHeight, so after Paint the stored
                // height is 16 even when rect is taller.
                if (m_Size != value)
                {
                    // Do not allow height to be set
                    int newHeight = BarAndLabelsHeight;
                    m_Size = new SizeF(value.Width, (float)newHeight);
                }
            }
        }

        private Color m_DefaultBarColor = System.Drawing.Color.DodgerBlue;

        /// <summary>
        /// What color to use for bar when the Key doesn't implement IHasColors
        /// </summary>
        public Color DefaultBarColor
        {
            get => m_DefaultBarColor;
            set => m_DefaultBarColor = value;
        }

 
        private Entity[] m_CountedEntities = null;

        /// <summary>
        /// Collection of entities that the options being counted refer to - this may be null
        /// </summary>
        public Entity[] CountedEntities
        {
            get => m_CountedEntities;
            private set => m_CountedEntities = value;
        }

        private int m_DenominatorForPercentBar = 0;
        private object m_Key = null;

        /// <summary>
        /// Key object (e.g. a Knowledge entity representing a Caustion category)
        /// </summary>
        public object Key
        {
            get => m_Key;
            private set => m_Key = value;
        }

        /// <summary>
        /// Initialize with a particular key object and some graph data for the bar
        /// </summary>
        /// <param name="keyRowObject">The key object (e.g. a Knowledge entity)</param>
        /// <param name="countedEntities">The counted entities</param>
        /// <param name="denominatorForPercentBar">Common maximum set for each bar in a series</param>
        public void SetData(object keyRowObject, Entity[] countedEntities, int denominatorForPercentBar)
        {
            // A zero shared total becomes 1 so Paint never divides by zero.
            if (denominatorForPercentBar == 0) denominatorForPercentBar = 1;
            if (keyRowObject == null) throw new ArgumentNullException("Null value for keyRowObject");
            if (countedEntities == null) throw new ArgumentNullException("Null value for countedEntities"); 

            // Stored per bar but meant to be equal across a series, so that bar lengths can be
            // compared.
            m_DenominatorForPercentBar = denominatorForPercentBar;

            // Store info
            Key = keyRowObject;
            CountedEntities = countedEntities;
        }

        // When set, an overlay is drawn over the whole area of the bar
        bool m_IsHighlighted = false;
        public bool IsHighlighted
        {
            get
            {
                return m_IsHighlighted;
            }
            set
            {
                // Only stores the flag; the overlay appears on the next Paint.
                if (m_IsHighlighted != value)
                {
                    m_IsHighlighted = value;
                }
            }
        }

        /// <summary>
        /// Get the color of the bar
        /// 
        /// Calculated based on input
        /// </summary>
        /// <returns></returns>
        private Color GetBarColor()
        {
            // Keys that do not implement IHasColors keep DefaultBarColor.
            Color answer = DefaultBarColor;
            IHasColors withColors = this.Key as IHasColors;
            if (withColors != null)
            {
                answer = withColors.Color;
            }
            return answer;
        }

        /// <summary>
        /// Return the caption to display.
        /// 
        /// First heuristic: if key object is an Entity display its Code, or else the first few chars of its name or description
        /// Second heuristic: otherwise, display only the first few chars of the ToString() of the object
        /// </summary>
        /// <returns>String code to display</returns>
        private string GetCaptionString()
        {
            Entity entity = this.Key as Entity;
            if (entity != null)
            {
                EntityPropertyInfo codeProperty, nameProperty, descriptionProperty;

                // Get the code, name and description properties of the entity
                Entity.GetCodeNameAndDescrPropertyValues(entity, out codeProperty, out nameProperty, out descriptionProperty);
                
                // Order of preference for codes and labels:
                // Be careful in each case about nulls
                
                // 1. Code property value if available
                string answer = codeProperty?.PropertyValue?.ToString();
                // The code is returned at full length; only name and description are cut to
                // CAPTION_MAX_CHARS.
                if (!string.IsNullOrEmpty(answer))
                    return answer;

                // 2. Name property value if available - truncated to size
                answer = nameProperty?.PropertyValue?.ToString();
                if (!string.IsNullOrEmpty(answer))
                {
                    // Keeps at most 6 chars, e.g. "Corrosion" becomes "Corros"; shorter names stay
                    // whole.
                    int maxc = answer.Length;
                    if (maxc > CAPTION_MAX_CHARS) maxc = CAPTION_MAX_CHARS;
                    return answer.Substring(0, maxc);
                }

                // 3. Description value if available - truncated to size
                answer = descriptionProperty?.PropertyValue?.ToString();
                if (!string.IsNullOrEmpty(answer))
                {
                    int maxc = answer.Length;
                    if (maxc > CAPTION_MAX_CHARS) maxc = CAPTION_MAX_CHARS;
                    return answer.Substring(0, maxc);
                }
            }
           else
            {
                // Inferred entity value - or something else
                string S = this.Key.ToString();
                int maxc = S.Length;
                if (maxc > CAPTION_MAX_CHARS) maxc = CAPTION_MAX_CHARS;
                return S.Substring(0, maxc);
            }

            // Reached only for an Entity whose code, name and description are all empty; Paint
            // then draws neither caption nor count.
            return "";
        }

        /// <summary>
        /// Create a solid brush in the text color
        /// </summary>
        /// <returns></returns>
        private Brush CreateCountFontBrush()
        {

            var brush = new System.Drawing.SolidBrush(TextColor);
            return brush;
        }

        /// <summary>
        /// Draw chamfered bar
        /// </summary>
        /// <param name="TargetDC"></param>
        /// <param name="Location"></param>
        /// <param name="Size"></param>
        /// <param name="BarColor"></param>
        private void DrawBar(System.Drawing.Graphics TargetDC,
            PointF Location, SizeF Size, Color BarColor)
        {

            // Save Graphics
            System.Drawing.Drawing2D.SmoothingMode OldAntiAliasingSetting = TargetDC.SmoothingMode;

            // Set antialising to indicated setting
            TargetDC.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;

            // Draw chamfered bar
            RectangleF RectOuter = new RectangleF(Location, Size);
            // The brush is disposed in finally, so it is released even if building or filling the
            // path throws. Antialiasing is on only around this fill and is restored afterwards,
            // leaving the caller's setting unchanged.
            var BarBrush = new System.Drawing.SolidBrush(BarColor);
            try
            {
                using (System.Drawing.Drawing2D.GraphicsPath RRectPath = GraphicsHelpers.CreateChamferedRectPath(RectOuter, 1))
                {
                    TargetDC.FillPath(BarBrush, RRectPath);
                }
            }
            finally
            {
                BarBrush?.Dispose();
            }

            // restore  grahhics setting
            TargetDC.SmoothingMode = OldAntiAliasingSetting;
        }

        /// <summary>
        /// Draw bar with codes at known location
        /// </summary>
        /// <param name="DC"></param>
        /// <param name="rect"></param>
        public void Paint(System.Drawing.Graphics DC, System.Drawing.RectangleF rect)
        {
            // Remember dimensions for next time we resize
            ContentSize = rect.Size;

            // Get location and dimensions of our client area
            PointF ControlLocation = rect.Location;
            float X = ControlLocation.X;
            float Y = ControlLocation.Y;

            // Calc width of bar part
            float BarWidthAvai = ContentSize.Width - 2 * FIXED_SPACE_ABOVE;

 
            // Mark the label area of the control
            Rectangle TheBarArea;
            // Layout within rect: the label box starts at (X+1, Y+1) and is ContentSize.Width - 2
            // wide and 11 high; the bar sits at Y+12 and is 3 high. With width 100 the box and a
            // full bar are 98 pixels wide.
            TheBarArea = default(Rectangle);
            float BarHeightHTMPixels = LABEL_HEIGHT;
            float BarX = X + FIXED_SPACE_ABOVE;
            float BarY = Y + FIXED_SPACE_BELOW;
            float BarWidthActualPixels = BarWidthAvai;
            TheBarArea.Location = new Point((int)Math.Round(BarX), (int)Math.Round(BarY));
            TheBarArea.Size = new Size((int)Math.Round(BarWidthActualPixels), (int)Math.Round(BarHeightHTMPixels));
            GraphicsHelpers.DrawSelectableRectangle(DC, TheBarArea, false);


 
            // Calculate the width of the bar proportional to the denominator
            int Denominator = 0;
            // This "Denominator" is the number of counted entities, the numerator of the bar
            // fraction; the shared total is m_DenominatorForPercentBar.
            if (this.CountedEntities != null) Denominator = this.CountedEntities.Length;
            float BarWidth = BarWidthActualPixels;
            float BarWidthPixels = 0;
            if (Denominator > 0)
            {
                float BarWidthActual = m_DenominatorForPercentBar;
                // Counts above the shared total are clamped to full width. E.g. 98 pixels, 5
                // entities and a shared total of 20 give 98 * 5 / 20 = 24.5 pixels. No entities
                // gives width 0 and no bar.
                if (BarWidthActual < Denominator) BarWidthPixels = BarWidth; else BarWidthPixels = BarWidth * ((float)Denominator / BarWidthActual);
            }



            // Draw bar 
            Color BarColor = GetBarColor();
            var BarLocation = new PointF(BarX, BarY + LABEL_HEIGHT);
            var BarSize = new SizeF(BarWidthPixels, BAR_HEIGHT);
            // ShowBar false hides only the bar; caption and count are still drawn.
            if (BarSize.Width > 0 && this.ShowBar == true)
                DrawBar(DC, BarLocation, BarSize, BarColor);

            // Find caption and write it above the bar
            string Code = GetCaptionString();
            using ( var TheBrush = CreateCountFontBrush())
            {
                Brush CodeFontBrush = TheBrush;
                // The count is drawn only together with a non-empty caption.
                if (!string.IsNullOrEmpty(Code))
                {
                    var HAlignLoc = BarY;
                    var VAlignLoc = BarX ; 
                    DC.DrawString(Code, CodeFont, CodeFontBrush, new System.Drawing.PointF(VAlignLoc, HAlignLoc));
                   
                   // Draw count at right if > 0
                   if (Denominator > 0)
                    {
                        string DenominatorString = Denominator.ToString();
                        Size TheCountSize = GraphicsHelpers.MeasureTextSize(DC, DenominatorString, CountFont);
                        var HAlignLoc2 = BarY;
                        // Right-aligns the count so its right edge lands at X + ContentSize.Width,
                        // e.g. X 0, width 100 and text 12 wide give x 88.
                        var VAlignLoc2 = BarX + this.ContentSize.Width - TheCountSize.Width - FIXED_SPACE_ABOVE;
                        DC.DrawString(DenominatorString, CountFont, TheBrush, new System.Drawing.PointF(VAlignLoc2, HAlignLoc2));
                    }
                }
            }

            // Drawn last so the overlay covers bar and text; it fills the whole rect, not only the
            // 16-pixel layout.
            if (IsHighlighted == true)
            {
                DC.FillRectangle(GraphicsHelpers.OverlayBrush, rect);
            }

        }

        /// <summary>
        /// Render the bar into a new image
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public Image RenderToImage(RectangleF rect)
        {
            // Size is rounded up to whole pixels; a zero or negative width or height makes the
            // Bitmap constructor throw. The drawing is moved back by rect.Location, so a rect away
            // from the origin still fills the image. The caller owns the returned image and must
            // dispose it.
            var TheImage = new System.Drawing.Bitmap((int)Math.Ceiling(rect.Width), (int)Math.Ceiling(rect.Height),
                System.Drawing.Imaging.PixelFormat.Format32bppArgb);

            using (System.Drawing.Graphics DC = System.Drawing.Graphics.FromImage(TheImage))
            {
                // A new 32bppArgb bitmap starts transparent; clearing to BackgroundColor gives the
                // text an opaque ground.
                DC.Clear(BackgroundColor);
                DC.TranslateTransform(-rect.X, -rect.Y);
                Paint(DC, rect);
            }

            return TheImage;
        }
    }

}
