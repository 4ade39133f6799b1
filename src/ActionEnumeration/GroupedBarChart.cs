/*
 * Lays out and paints a vertical stack of count bars, one per key of an ordered dictionary of
 * entity lists, with an optional title above them. SetTitleAndGroups stores the groups and builds
 * one ChartRow per key, each given the size of the largest group so all bars share one scale.
 * DrawChart runs Measure first, which sets each row's width and height and the total content size,
 * then paints the background, the title and the rows from top to bottom. While painting, each
 * row's vertical span is recorded relative to the chart origin, and HitTest reads those spans, so
 * it reflects the most recent DrawChart.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Draws a bar chart with one bar for each group key.
    /// </summary>
    public sealed class GroupedBarChart
    {
        
        const int MinimumBarWidth = 1;
        const int BarHeight = 1;
        /// <summary>
        /// Set by Measure and zeroed by ResetSize; ContentSize converts it with ToSize, which
        /// truncates fractional pixels.
        /// </summary>
        SizeF contentSize;                // Dims of control
        readonly FontFamily titleFontFamily;
        readonly Font defaultTitleFont;
        Font titleFont;
        Color titleFontColor;
        List<ChartRow> rows;
        bool washOutColors;
        string title;
        public OrderedDictionary<object, List<Entity>> Groups;
        Color defaultBarColor = Color.DodgerBlue;
        bool showTitle = true;
        int maxGroupCount = 0;    // Count of entities in largest group
        /// <summary>
        /// Measured title size, reused by DrawChart for the title rectangle so drawing matches the
        /// measured layout; only refreshed when a title is shown.
        /// </summary>
        Size titleSize;

        /// <summary>
        /// White is painted under the whole chart and again under each row.
        /// </summary>
        private static readonly Color BackgroundColor = Color.White;
        private static readonly Brush BackgroundBrush = Brushes.White;


        /// <summary>
        /// Constructor.
        /// </summary>
        public GroupedBarChart()
        {
            // Default title styling is 8-point bold Segoe UI in black.
            titleFontFamily = new FontFamily("Segoe UI");
            defaultTitleFont = new Font(titleFontFamily, 8.0f, FontStyle.Bold);
            TitleFont = defaultTitleFont;
            TitleFontColor = Color.Black;
        }

        public Color DefaultBarColor
        {
            get { return defaultBarColor; }
            set { defaultBarColor = value; }
        }

        public Size ContentSize
        {
            get { return contentSize.ToSize(); }
        }

        public Font TitleFont
        {
            get { return titleFont; }
            set { titleFont = value; }
        }

        public Color TitleFontColor
        {
            get { return titleFontColor; }
            set { titleFontColor = value; }
        }

        public bool ShowTitle
        {
            get { return showTitle; }
            set { showTitle = value; }
        }

        private void ResetSize()
        {
            contentSize = new SizeF();
        }

        public bool WashOutColors
        {
            get { return washOutColors; }
            set { washOutColors = value; }
        }

        /// <summary>
        /// Load the graph with a new list of entities.
        /// </summary>
        /// <param name="title"></param>
        /// <param name="groups"></param>
        /// <returns>true if there are entities to show.</returns>
        public bool SetTitleAndGroups( string title, OrderedDictionary<object, List<Entity>> groups)
        {
            // Groups must be assigned before BuildRows, which reads it. The result is true when
            // there is at least one key, even if every list under it is empty.
            Title = title;
            Groups = groups;
            BuildRows();
            return groups.Any();
        }

        /// <summary>
        /// Graph Title
        /// </summary>
        public string Title
        {
            get { return title; }
            set { title = value; }
        }

        /// <summary>
        /// Each list is copied to an array, so later edits to the caller's lists do not reach the
        /// rows until this runs again. Example: groups of 3, 7 and 2 entities give maxGroupCount 7.
        /// </summary>
        private void BuildRows()
        {
            rows = new List<ChartRow>();
            maxGroupCount = 0;
            foreach (object key in Groups.Keys)
            {
                Entity[] entities = Groups[key].ToArray();
                int count = entities.Length;
                if (maxGroupCount < count)
                    maxGroupCount = count;

                rows.Add(
                    new ChartRow
                    {
                        Key = key,
                        Entities = entities,
                        DefaultBarColor = DefaultBarColor,
                    }
                );
            }

            // A second pass is needed because the largest count is known only after every key is
            // scanned; with the example above, every row gets MaxCount 7.
            foreach (ChartRow row in rows)
            {
                row.MaxCount = maxGroupCount;
            }
        }

        /// <summary>
        /// The row height is whatever a CountBar reports after its ContentSize is set to this width
        /// with zero height, and every row uses that same height.
        /// </summary>
        public void Measure(Graphics graphics, int width)
        {
            ResetSize();
            var countBar = new CountBar();
            countBar.ContentSize = new SizeF(width, 0);
            float barHeight = countBar.ContentSize.Height;
            float totalHeight = 0;
            float barsHeight = 0;
            bool hasTitle = !string.IsNullOrEmpty(Title) && ShowTitle;
            if (hasTitle)
            {
                // The title font is scaled by GetFontScale here and in DrawChart, so the measured
                // and drawn text match; width - 2 leaves a 1-pixel margin on each side.
                var font = new Font(TitleFont.FontFamily, TitleFont.Size * GetFontScale(), TitleFont.Style);
                var size = GraphicsHelpers.MeasureTextSize(graphics, Title, font, width - 2);
                totalHeight += size.Height;
                // These 2 pixels match the two 1-pixel steps DrawChart adds around the title.
                totalHeight += 2;

                titleSize = size;
            }

            // Rows are indexed by position, so rows must have been built from the current Groups,
            // one per key in the same order.
            for (int i = 0; i < Groups.Count; i++)
            {
                var row = rows[i];
                row.Width = width - 2;
                row.Height = barHeight;
                barsHeight += barHeight;
                totalHeight += barHeight;
            }

            // One pixel of bottom margin. Example: a 15-pixel title and three 20-pixel rows give
            // 15 + 2 + 60 + 1 = 78.
            totalHeight += 1;
            contentSize = new SizeF(width, totalHeight);
        }

        private float GetFontScale()
        {
            // With scaling enabled, the factor is 96 divided by the desktop DPI; at 144 DPI it is
            // about 0.667, so an 8-point title becomes about 5.33 points.
            if (Config.Inst.DpiScalingLevel == DpiTools.DpiScalingLevel.None) return 1;
            else
            {
                var dpi = DpiTools.GetDesktopDpi();
                return 96f / dpi;
            }
        }

        public void DrawChart(Graphics graphics, PointF position, int width)
        {
            // A width of 2 or less leaves no room inside the margins, so nothing is drawn or
            // measured and the rows keep their previous spans.
            if (width <= 2) return;

            Measure(graphics, width);
            // Uses the truncated integer size, so the filled area can be up to a pixel shorter
            // than the measured height.
            RectangleF bounds = new RectangleF(position, ContentSize);
            graphics.FillRectangle(BackgroundBrush, bounds);

            float y = position.Y;
            if (!string.IsNullOrEmpty(Title) && ShowTitle)
            {
                y += 1; // 1 pixel margin

                float x1 = 1 + position.X;
                var size = titleSize;
                RectangleF titleRect = new RectangleF(new PointF(x1, y), size);

                using (Brush brush = new SolidBrush(TitleFontColor))
                {
                    var font = new Font(TitleFont.FontFamily, GetFontScale() * TitleFont.Size, TitleFont.Style);
                    graphics.DrawString(Title, font, brush, titleRect);
                }

                y += 1; // 1 pixel margin
                y += size.Height;
            }

            #region Render as a standard bar chart

            var showBar = true;
            // Draw just bars
            foreach (ChartRow row in rows)
            {
                row.ShowBar = showBar;
                // Spans are stored relative to position.Y, so HitTest expects chart-local points.
                // Example: with a 15-pixel title, the first row starts at 1 + 15 + 1 = 17.
                row.YStart = y - position.Y;

                row.Draw(
                    graphics, 
                    new PointF(position.X, y)
                );

                y += row.Height;

                row.YEnd = y - position.Y;
            }

            #endregion

            #region Other highlights

            // The overlay is painted last, so it covers the title and all bars.
            if (WashOutColors)
            {
                // Wash out the chart with an overlay.
                graphics.FillRectangle(GraphicsHelpers.OverlayBrush, bounds);
            }

            #endregion
        }

        /// <summary>
        /// Get the key and relative index within that key of a point.
        /// </summary>
        /// <param name="point"></param>
        /// <param name="key"></param>
        /// <param name="index"></param>
        public void HitTest(PointF point, out object key, out int index)
        {
            // With no matching row, key stays null and index stays -1. Spans are half-open, so a
            // point exactly on a boundary belongs to the lower row, and index is the row's
            // position in key order.
            key = null;
            index = -1;
            int rowIndex = -1;
            foreach (ChartRow row in rows)
            {
                rowIndex++;

                if (point.Y >= row.YStart && point.Y < row.YEnd)
                {
                    index = rowIndex;
                    key = row.Key;
                    break;
                }
            }
        }

        public Image GetThumbnail(int width)
        {
            return null;
        }

        /// <summary>
        /// Data for drawing a count bar and its keys
        /// </summary>
        private sealed class ChartRow
        {
            /// <summary>
            /// Per-key drawing state: Width and Height come from Measure, YStart and YEnd from
            /// DrawChart, and MaxCount from BuildRows.
            /// </summary>
            public int MaxCount { get; set; }
            public object Key { get; set; }
            public Entity[] Entities { get; set; }
            public RectangleF RowRectangle { get; private set; }

            /// <summary>Y-coordinate of bar start.</summary>
            public float YStart { get; set; }
            /// <summary>Y-coordinate of bar end.</summary>
            public float YEnd { get; set; }
            public float Width { get; set; }
            public float Height { get; set; }

            public bool ShowBar { get; set; } = true;
            public Color DefaultBarColor { get; set; } = Color.DodgerBlue;

            /// <summary>
            /// A new CountBar is configured on every draw with this row's color, visibility, key,
            /// entities and the shared MaxCount. It is then painted in a Width by Height rectangle
            /// offset 1 pixel right and 1 pixel down from the row origin.
            /// </summary>
            public void Draw(Graphics graphics, PointF position)
            {
                float x = position.X;
                float y = position.Y;

                const float xOffset = 0f;
                float yOffset = 0;
                // The origin is rounded to whole pixels before the integer background rectangle is
                // filled.
                var rowOrigin = new Point((int)Math.Round(x + xOffset), (int)Math.Round(y + yOffset));
                graphics.FillRectangle(BackgroundBrush, new Rectangle(rowOrigin, RowRectangle.Size.ToSize()));

                yOffset += 1;

                float barX = x + 1;
                RectangleF barRectangle = new RectangleF(new PointF(barX, yOffset + y), new SizeF(Width, Height));

                var bc = new CountBar();
                bc.DefaultBarColor = DefaultBarColor;
                bc.ShowBar = ShowBar;
                bc.SetData(Key, Entities, MaxCount);
                bc.Paint(graphics, barRectangle);
            }
        }

    }
}
