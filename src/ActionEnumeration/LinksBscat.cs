using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    using Svg = Tordaza.BowTieXP.Diagram.Svg;

    #region BscatCausationShape
    /// <summary>
    /// Diagram item that lists, for each of three levels, a free-text row and that level's causes.
    /// It draws no text block of its own.
    /// </summary>
    internal sealed class BscatCausationShape : DiagramItem, ISvgShapeFactory
    {
        // no hatch pattern
        private const HatchStyle NoHatch = (HatchStyle)(-1);

        // constructor
        public BscatCausationShape(BscatCausation causation, ICollapsibleDiagramView view)
            : base(causation, causation.ParentCollection, view)
        {
        }

        private BscatCausation BscatCausation
        {
            get { return Entity as BscatCausation; }
        }

        /// <summary>
        /// This shape shows no text block and no text frame of its own.
        /// </summary>
        protected override void InitializeShape()
        {
            base.InitializeShape();

            // Without the text block and frame, the extra-info rows are the only visible text.
            // GetTextAt and GetTooltipText return null to match.
            ShapeGroup.Remove(TextBlock);
            ShapeGroup.Remove(TextFrame);
        }

        /// <summary>
        /// The number of extra info rows needed for the free texts and the causes.
        /// </summary>
        protected override int GetExtraInfoCount()
        {
            DiagramDisplayOptions displayOptions = Entity.OwningBowTieCaseFile.DisplayOptions;

            // Every mode except Off adds one free-text row per level, either above or below the
            // causes. This gives 3 rows in Above, Below and HideCategories.
            bool showInExtraInfo = displayOptions.BscatCausationDescriptionDisplayMode != DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Off;
            // Keep both flags in step with RefreshAll, which fills ExtraInfoItems by index up to
            // this count.
            bool showAsBscatCause = displayOptions.BscatCausationDescriptionDisplayMode != DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.HideCategories;

            int shapeExtraHeight = 0;

            if (showInExtraInfo)
                shapeExtraHeight += 3;

            // For example, Above with 2, 1 and 0 causes gives 3 + 3 = 6 rows before the base rows
            // are added.
            if (showAsBscatCause)
                shapeExtraHeight += (BscatCausation.BscatLevel1Causes.Count + BscatCausation.BscatLevel2Causes.Count + BscatCausation.BscatLevel3Causes.Count);

            int baseExtraHeight = base.GetExtraInfoCount();

            return shapeExtraHeight + baseExtraHeight;
        }

        // Return the configured incident size
        internal override float EventWidth
        {
            get
            {
                // No entity means there are no display options to read, so the default incident
                // width is used.
                return Entity == null ? DiagramDisplayOptions.IncidentShapeWidthDefault : Entity.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth;
            }
        }

        // Adjust the height of the shape based on the amount of text.
        // The extra info list is laid out from the top left margin and its baseline is returned.
        // The shape and its frame are adjusted to fit.
        protected override void LayoutText()
        {
            PointF txtPoint = new PointF(Position.X + Margin, Position.Y + Margin);
            // The list starts one Margin in from the top-left corner.
            float txtBaseLine = LayoutExtraInfo(txtPoint);

            // The entire shape includes: margin above the list + the list + margin below the list + bottom margin
            SizeF newSize = new SizeF(Width, txtBaseLine + 2 * Margin + BottomMargin);
            Size = newSize;

            SizeF extraInfoSize = new SizeF(Size.Width, Size.Height);
            // Set after Size so the body frame covers the whole shape, not the size it had before.
            BodyFrame.Size = extraInfoSize;
            BodyFrame.Position = Position;
        }

        protected override void LayoutAdornments()
        {
            // place the icons from right to left along the top edge
            float w = 0;
            foreach (EntityShape o in adornments)
            {
                // Non-interactive adornments are skipped and take up no space.
                if (o.IsInteractive == false)
                    continue;
                else
                {
                    // place icon
                    float x = BodyFrame.Position.X + BodyFrame.Width - 4 - o.Width - w;
                    float y = BodyFrame.Position.Y + 0;
                    o.Location = new PointF(x, y);
                    // width for next
                    w += o.Width + 2;
                }
            }
        }

        protected override ColorsAndPattern DefaultColors
        {
            get
            {
                // Light pink fill with the out-of-range NoHatch value, so no hatch is drawn.
                return new ColorsAndPattern(Color.LightPink, NoHatch, Color.White);
            }
        }

        protected override bool ShowsExtraInfo
        {
            // Always true, because the extra-info rows are the shape's only content.
            get { return true; }
        }

        // no bottom margin ... none.
        protected override int BottomMargin
        {
            get { return 0; }
        }

        protected override int MinTextHeight
        {
            get
            {
                return 10;
            }
        }

        #region ExtraInfo

        public override void RefreshAll()
        {
            // Fonts are applied and the rows rebuilt before they are filled below. Relayout runs
            // last so the size reflects the new rows.
            UpdateWashOut();

            ApplyEntityFonts();

            RebuildExtraInfo();

            // construct some displaying options
            DiagramDisplayOptions displayOptions = Entity.OwningBowTieCaseFile.DisplayOptions;

            // Above and HideCategories put each level's free text before its causes, and Below
            // puts it after. Only one of the two flags is ever true, so each level gets exactly
            // one free-text row.
            bool showInExtraInfo = displayOptions.BscatCausationDescriptionDisplayMode == DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Above 
                || displayOptions.BscatCausationDescriptionDisplayMode == DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.HideCategories;

            bool showInExtraInfoAfter = displayOptions.BscatCausationDescriptionDisplayMode == DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.Below;

            bool showAsBscatCause = displayOptions.BscatCausationDescriptionDisplayMode != DiagramDisplayOptions.BscatCausationDescriptionDisplayModeEnum.HideCategories;

            // create the list items
            int i = 0;
            Font plainFont = ExtraInfoFont;

            // Free text level 1
            if (showInExtraInfo)
            {
                // Free texts are italic versions of the extra-info font. The colours per level are
                // level 1 dark green, level 2 brown and level 3 blue.
                ExtraInfoItems[i].Font = new Font(plainFont, plainFont.Style | FontStyle.Italic);
                ExtraInfoItems[i].Color = Color.DarkGreen;
                ExtraInfoItems[i++].Attach(BscatCausation, BscatCausation.FreeLevel1Text, WashOutColors, Emphasized, 2);
            }

            if (showAsBscatCause)
            {
                foreach (BscatLevel1Cause bc in BscatCausation.BscatLevel1Causes)
                {
                    BscatLevel1Cause item = bc;
                    ExtraInfoItems[i].Font = plainFont;
                    ExtraInfoItems[i].Color = Color.DarkGreen;
                    // Each cause takes one row in its level's colour, in the order of its
                    // collection.
                    ExtraInfoItems[i++].PopulateExtraInfoSmartTextLookUp(this, Entity, item, true, WashOutColors, Emphasized, null);
                }
            }

            if (showInExtraInfoAfter)
            {
                ExtraInfoItems[i].Font = new Font(plainFont, plainFont.Style | FontStyle.Italic);
                ExtraInfoItems[i].Color = Color.DarkGreen;
                ExtraInfoItems[i++].Attach(BscatCausation, BscatCausation.FreeLevel1Text, WashOutColors, Emphasized, 2);
            }

            // Free text level 2
            if (showInExtraInfo)
            {
                ExtraInfoItems[i].Font = new Font(plainFont, plainFont.Style | FontStyle.Italic);
                ExtraInfoItems[i].Color = Color.Brown;
                ExtraInfoItems[i++].Attach(BscatCausation, BscatCausation.FreeLevel2Text, WashOutColors, Emphasized, 2);
            }

            if (showAsBscatCause)
            {
                foreach (BscatLevel2Cause bc in BscatCausation.BscatLevel2Causes)
                {
                    BscatLevel2Cause item = bc;
                    ExtraInfoItems[i].Font = plainFont;
                    ExtraInfoItems[i].Color = Color.Brown;
                    ExtraInfoItems[i++].PopulateExtraInfoSmartTextLookUp(this, Entity, item, true, WashOutColors, Emphasized, null);
                }
            }

            if (showInExtraInfoAfter)
            {
                ExtraInfoItems[i].Font = new Font(plainFont, plainFont.Style | FontStyle.Italic);
                ExtraInfoItems[i].Color = Color.Brown;
                ExtraInfoItems[i++].Attach(BscatCausation, BscatCausation.FreeLevel2Text, WashOutColors, Emphasized, 2);
            }

            // Free text level 3
            if (showInExtraInfo)
            {
                ExtraInfoItems[i].Font = new Font(plainFont, plainFont.Style | FontStyle.Italic);
                ExtraInfoItems[i].Color = Color.Blue;
                ExtraInfoItems[i++].Attach(BscatCausation, BscatCausation.FreeLevel3Text, WashOutColors, Emphasized, 2);
            }

            if (showAsBscatCause)
            {
                foreach (BscatLevel3Cause bc in BscatCausation.BscatLevel3Causes)
                {
                    BscatLevel3Cause item = bc;
                    ExtraInfoItems[i].Font = plainFont;
                    ExtraInfoItems[i].Color = Color.Blue;
                    ExtraInfoItems[i++].PopulateExtraInfoSmartTextLookUp(this, Entity, item, true, WashOutColors, Emphasized, null);
                }
            }

            if (showInExtraInfoAfter)
            {
                ExtraInfoItems[i].Font = new Font(plainFont, plainFont.Style | FontStyle.Italic);
                ExtraInfoItems[i].Color = Color.Blue;
                ExtraInfoItems[i++].Attach(BscatCausation, BscatCausation.FreeLevel3Text, WashOutColors, Emphasized, 2);
            }

            // i is now the number of rows filled.
            ApplyCauseText(i);

            ApplyColors();

            Relayout();
        }
        #endregion

        public override AlignedTextBlock GetTextAt(PointF viewPosition)
        {
            return null;
        }

        public override string GetTooltipText(PointF mousePt)
        {
            return null;
        }

        #region INFRASTRUCTURE
        public Svg.ISvgShape CreateShape(BowTieCaseFile b)
        {
            // SVG export copies the on-screen location, size, caption and extra-info rows.
            Svg.SvgBscatCausationShape shape = new Svg.SvgBscatCausationShape(b);
            shape.Location = this.Location;
            shape.Size = this.Size;
            shape.Text = Caption;

            // create an SVG id which can be used to identify the shape
            // within the SVG document and by the client.
            if (Entity != null)
            {
                shape.Id = Entity.Guid.ToString();
            }

            DiagramItem.CopyExtraInfoRows(b, this, shape);

            return shape;
        }
        #endregion
    }
    #endregion

    //
    // This class paints the incident grid behind the diagram
    //
    internal sealed class IncidentGridBackground : GoRectangle 
    {
        // constructor
        public IncidentGridBackground(IncidentLayoutTool linkLayout) : base()
        {
            m_linkLayout = linkLayout;

            // No pen and no brush, so the rectangle paints nothing itself; only the grid in Paint
            // is drawn.
            Size = new SizeF(100, 100);
            Pen = null;
            Brush = null;
        }

        private IncidentLayoutTool m_linkLayout;
        private IncidentLayoutTool Parent
        {
            get { return m_linkLayout; }
        }

        // Draw the grid inside the rectangular area.
        // Only draw in the intersection of the desired area to fill and the Clip bounds for efficiency
        // (i.e. only if some part of the area is visible only draw that visible part).
        public override void Paint(Graphics g, GoView view)
        {
            // Nothing is drawn while the layout tool has no diagram.
            if (this.Parent.Diagram == null)
                return;

            if (ApplicationSettings.BscatGridSettings.VisibilityMode == IncidentGridVisbilityModes.Invisible)
                return;

            // In VisibleWhenDragging mode, the grid shows only while the layout tool has handles.
            if (ApplicationSettings.BscatGridSettings.VisibilityMode == IncidentGridVisbilityModes.VisibleWhenDragging
                && Parent.HasHandles == false)
                return;

            RectangleF clip = g.ClipBounds;

            // Restrict the grid area to the document extent plus a margin
            RectangleF gridArea = AdjustBoundingBoxToOnlyGridWhat(RestrictBoundingBoxToGridExtent(Bounds), view.DocExtent);

            // Painting is limited to the visible part of the grid area.
            RectangleF what = IntersectRects(gridArea, clip);

            // If the intersection actually has size draw within it.
            if (what.Width > 0 && what.Height > 0)
            {
                // The clip is saved and restored so painting after this call is not limited to the
                // grid area.
                Region saveregion = g.Clip;
                g.IntersectClip(what);

                if (ApplicationSettings.BscatGridSettings.RenderMode == IncidentGridRenderModes.Dots)
                    PaintDots(g, view, what);
                else if (ApplicationSettings.BscatGridSettings.RenderMode == IncidentGridRenderModes.Lines)
                    PaintLines(g, view, what);
             
                g.Clip = saveregion;
            }
        }

        // Expand the supplied RectangleF by gridWidth on the left and right
        // and by gridHeight on the top and bottom
        internal static void InflateRect(ref RectangleF bounds, float gridWidth, float gridHeight)
        {
            bounds.X -= gridWidth;
            bounds.Width += gridWidth * 2;
            bounds.Y -= gridHeight;
            bounds.Height += gridHeight * 2;
        }

        // The intersection of two rectangles; empty when they do not overlap.
        internal static RectangleF IntersectRects(RectangleF bounds1, RectangleF bounds2)
        {
            float left = Math.Max(bounds1.X, bounds2.X);
            float top = Math.Max(bounds1.Y, bounds2.Y);
            float right = Math.Min(bounds1.X + bounds1.Width, bounds2.X + bounds2.Width);
            float bottom = Math.Min(bounds1.Y + bounds1.Height, bounds2.Y + bounds2.Height);
            // Rectangles that do not overlap give zero width or height. For example, (0,0,10,10)
            // and (20,0,10,10) give left 20 and right 10, so the width is 0.
            return new RectangleF(left, top, Math.Max(0, right - left), Math.Max(0, bottom - top));
        }

        // Calculate the boundaries in docPixel's of the grid
        private RectangleF AdjustBoundingBoxToOnlyGridWhat(RectangleF bboxDocPixels, RectangleF docBoundsDocPixels)
        {
            // Allow some leeway of 100 units outside of the document area in all directions
            InflateRect(ref docBoundsDocPixels, /* Width*/ 100f, /* Height */ 100f);

            // The grid is bounded by the intersection with the expanded document bounds
            return IntersectRects(bboxDocPixels, docBoundsDocPixels);
        }

        private RectangleF RestrictBoundingBoxToGridExtent(RectangleF bounds)
        {
            // The result runs BIG on either side of the original right and bottom edges. For
            // example, X 0 and Width 100 give X -99989900 and Width 199980000. In effect the grid
            // has no extent of its own until it is intersected with the document bounds.
            float BIG = 99990000f;
            bounds.X = bounds.X + bounds.Width - BIG;
            bounds.Width = BIG;
            bounds.Y = bounds.Y + bounds.Height - BIG;
            bounds.Height = BIG;
            bounds.Width += BIG;
            bounds.Height += BIG;
            return bounds;
        }

        // This is the public counterpoint to grid painting; i.e. when we are painting a part, we need to define the bounds
        public override RectangleF ExpandPaintBounds(RectangleF rect, GoView view)
        {
            // Uses the same area as Paint so the repainted region matches what is drawn. Without a
            // view, only the BIG extent applies.
            RectangleF re = RestrictBoundingBoxToGridExtent(rect);
            if (view != null)
                return AdjustBoundingBoxToOnlyGridWhat(re, view.DocExtent);
            else
                return re;
        }

        private void PaintDots(Graphics g, GoView view, RectangleF new_clip)
        {
            Color k = Color.Black;
            float dotSize = 1f;

            Pen pen = new Pen(k, 1.0f);

            // The end indices are inclusive, so a grid point on the far edge of the clip is still
            // drawn.
            int startX = Parent.FindXIndexForGridding(new_clip.X);
            int startY = Parent.FindYIndexForGridding(new_clip.Y);

            int endX = Parent.FindXIndexForGridding(new_clip.X + new_clip.Width);
            int endY = Parent.FindYIndexForGridding(new_clip.Y + new_clip.Height);

            for (int x = startX; x <= endX; x++)
            {
                float dmX = Parent.FindIthXPositionGivenIndex(x);
                for (int y = startY; y <= endY; y++)
                {
                    float dmY = Parent.FindIthYPositionGivenIndex(y);
                    // Each dot is a horizontal line one dotSize long, centred on the grid point.
                    DrawLine(g, view, pen,
                        dmX - (dotSize / 2), dmY, dmX + (dotSize / 2), dmY);
                }
            }

            pen.Dispose();
        }

        private void PaintLines(Graphics g, GoView view, RectangleF new_clip)
        {
            SmoothingMode old_sm = g.SmoothingMode;
            g.SmoothingMode = SmoothingMode.None;
            g.CompositingQuality = CompositingQuality.HighSpeed;
            Color lineColor = Color.LightGray;
            float lineWidth = 1;
            // Keeps lines about one screen pixel wide at any zoom. At DocScale 2, the pen is 0.5
            // document units wide.
            if (view != null) lineWidth = 1 / view.DocScale;
            Pen pen = new Pen(lineColor, lineWidth);

            int startX = Parent.FindXIndexForGridding(new_clip.X);
            int startY = Parent.FindYIndexForGridding(new_clip.Y);

            int endX = Parent.FindXIndexForGridding(new_clip.X + new_clip.Width);
            int endY = Parent.FindYIndexForGridding(new_clip.Y + new_clip.Height);

            for (int x = startX; x <= endX; x++)
            {
                float lnX = Parent.FindIthXPositionGivenIndex(x);
                // Each vertical line spans the full height of the clip, and each horizontal line
                // spans its full width.
                DrawLine(g, view, pen, lnX, new_clip.Top, lnX, new_clip.Bottom);
                for (int y = startY; y <= endY; y++)
                {
                    float lnY = Parent.FindIthYPositionGivenIndex(y);
                    DrawLine(g, view, pen, new_clip.Left, lnY, new_clip.Right, lnY);
                }
            }

            pen.Dispose();
            // The smoothing mode is put back so later drawing keeps its anti-aliasing setting.
            g.SmoothingMode = old_sm;
        }
    }
}
