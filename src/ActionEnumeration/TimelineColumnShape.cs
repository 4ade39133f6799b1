/*
 * Draws the header of one timeline column. The main text block shows the column's formatted date
 * and time, and when the column has both a description and a date, a ribbon with a downward arrow
 * is drawn above it holding the description. LayoutText places the parts from top to bottom
 * (ribbon, main text, extra info) and stretches the figure to MinimumHeight. When the entity
 * provides its own colours, ApplyColors and FixRibbonGradientBrush take them from it. The gradient
 * brushes are rebuilt whenever Bounds is set outside initialization, since they span the figure's
 * height. TextShape and GetTextAt choose which text block is edited or hit from whether a
 * description and a date are present.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Northwoods.Go;
using Color = System.Drawing.Color;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

#endregion

#pragma warning disable 1591

// ReSharper disable once CheckNamespace
namespace ActionEnumeration
{
    /// <summary>
    ///     Shape that represents a timeline column: its date and time, with the description
    ///     shown in a ribbon above it.
    /// </summary>
    internal sealed class TimelineColumnShape : DiagramItem
    {
        #region Fields & AddedBits

        /// <summary>
        /// Ribbon outline: starts as a single point in InitializeShape and is given its real points
        /// in LayoutText; hidden when there is no ribbon text.
        /// </summary>
        GoPolygon _ribbonPathPolygon;

        /// <summary>
        /// Shows the column's description inside the ribbon; visible only when HasRibbonText is
        /// true.
        /// </summary>
        AlignedTextBlock _textInsideRibbon;

        /// <summary>
        /// Used by Paint to draw the highlight symbol while IsHighlighted2 is set.
        /// </summary>
        private SymbolPainter _smallRedDottedLine = new SymbolPainter();

        #endregion Fields & AddedBits

        #region Constructors

        /// <summary>
        ///     Constructor
        /// </summary>
        /// <param name="usedEntity">The entity to use.</param>
        /// <param name="bowTieList">The list this figure will reside in.</param>
        /// <param name="diagramForThisFigure">The diagram.</param>
        public TimelineColumnShape(Entity usedEntity, IBowTieList bowTieList, ICollapsibleDiagramView diagramForThisFigure) : base(usedEntity, bowTieList, diagramForThisFigure)
        {
        }

        #endregion Constructors

        /// <summary>
        /// Also the lower bound for the ribbon text height: a description measured shorter than 20
        /// is raised to 20.
        /// </summary>
        protected override int MinTextHeight => 20;

        #region Figure Layout Properties

        protected override ColorsAndPattern DefaultColors => new ColorsAndPattern(Color.White);

        protected override int BottomMargin => 0;

        protected override int LeftInset => 1;

        internal override LayerKey DefaultLayer => LayerNames.Ribbon;

        protected override int Margin => 3;

        protected override int TextPadding => 1;

        protected override int TextPaddingY => 1;

        internal override bool DropShadowed
        {
            get => false;
            set
            {
            }
        }

        /// <summary>
        /// With no entity the default width is used; otherwise the owning case file's timeline
        /// shape width.
        /// </summary>
        internal override float EventWidth => Entity == null ? DiagramDisplayOptions.TimelineShapeWidthDefault : Entity.OwningBowTieCaseFile.DisplayOptions.TimelineShapeWidth;

        #endregion Figure Layout Properties

        #region Drawing Properties

        /// <summary>
        ///     Take the caption from the entity's text.
        /// </summary>
        public override void RefreshAll()
        {
            // The entity is read without a null check, so RefreshAll needs an entity; the caption
            // is set before the base refresh so the refresh works on current text.
            Caption = Entity.Text;
            // ReSharper disable once RedundantBaseQualifier
            base.RefreshAll();
        }

        public override RectangleF Bounds
        {
            get => base.Bounds;
            set
            {
                // The gradient brushes run from 0 to Height, so a new size needs new brushes; they
                // are not rebuilt while Initializing.
                base.Bounds = value;
                if (!Initializing) FixRibbonGradientBrush();
            }
        }
        
        #endregion Drawing Properties

        #region Inherited Methods & Properties

        protected override void UpdateHoverState(PointF mousePoint)
        {
            RectangleF bounds = Bounds;

            // Unlike incident event shapes there is no header check: any point inside the bounds
            // shows the handle.
            CollapseHandleVisible = bounds.Contains(mousePoint);
        }

        protected override void InitializeShape()
        {
            // Create GO objects to compose this figure
            base.InitializeShape();

            _ribbonPathPolygon = new GoPolygon();

            // A single point is enough here because LayoutText replaces all points before the
            // ribbon is shown.
            _ribbonPathPolygon.AddPoint(new Point(0, 0));
            // Not resizable or selectable, so the ribbon cannot be picked or sized apart from the
            // figure.
            _ribbonPathPolygon.Resizable = false;
            _ribbonPathPolygon.Selectable = false;
            _ribbonPathPolygon.Shadowed = false;
            ShapeGroup.Add(_ribbonPathPolygon);

            _textInsideRibbon = new AlignedTextBlock();
            ShapeGroup.Add(_textInsideRibbon);

            Width = 150;
            BodyFrame.VerticalExtraSpace = new SizeF(0, 0);
            HandlePadding = new System.Drawing.Size(6, 6);
        }

        /// <summary>
        /// Lower bound on the figure height; LayoutText adds any shortfall to the ribbon text when
        /// there is one, otherwise to the main text. The default 0 never triggers it.
        /// </summary>
        public int MinimumHeight { get; set; }

        private bool HasRibbonText
        {
            get
            {
                TimelineColumn a = this.Entity as TimelineColumn;
                // A ribbon needs a non-empty description and a date; DateTimeOffset.MinValue is
                // taken as no date.
                return a != null && a.Description != "" && a.DateAndTime != DateTimeOffset.MinValue;
            }
        }

        protected override void LayoutText()
        {
            // 17 by 17 is the arrow at the ribbon's bottom: its base width and its height, which
            // is also added to the ribbon's height.
            SizeF posInRibbon = new SizeF(17, 17);

            bool hasRibbonText = HasRibbonText;
            // Visibility of the text inside..
            _textInsideRibbon.Visible = hasRibbonText;
            _ribbonPathPolygon.Visible = hasRibbonText;

            if (hasRibbonText)
            {
                _textInsideRibbon.Font = TextBlock.Font;
                _textInsideRibbon.FontSize = TextBlock.FontSize;
                // The date replaces the main text only when the ribbon is shown; without a ribbon
                // the text block keeps the text it already has.
                TextBlock.Text = ((TimelineColumn)this.Entity).FormattedDateTime;
                _textInsideRibbon.Text = ((TimelineColumn)this.Entity).Description;
            }

            // First call at the origin only measures the extra info's height; it is laid out again
            // at its real place below the text frame.
            float desiredExtraHeightForUpperMainTextBox = LayoutExtraInfo(new PointF(0, 0));
            // With Width 150, Margin 3, TextPadding 1 and LeftInset 1: 150 - 6 - 2 - 2 = 140.
            int maxMainTextWidth = (int)Width - 2 * Margin - 2 * TextPadding - 2 * LeftInset;

            // Get the height of the unexpanded main text box
            int unexpandedMainTextBoxHeight = MeasureTextHeight(TextBlock.Text, TextBlock.Font, maxMainTextWidth);

            // Set our height to the unexpanded main text box with some vertical padding at top and bottom
            TextFrame.Size = new SizeF(maxMainTextWidth + 2 * TextPadding, unexpandedMainTextBoxHeight + 2 * TextPaddingY);
            TextBlock.Size = new SizeF(maxMainTextWidth, unexpandedMainTextBoxHeight);

            int desiredRibbonTextHeight = MinTextHeight;
            int upperSpaceForRibbonText = 0;

            SizeF desiredRibbonSize = SizeF.Empty;
            if (hasRibbonText)
            {
                // The ribbon text wraps at the same width as the main text.
                desiredRibbonTextHeight = MeasureTextHeight(_textInsideRibbon.Text, _textInsideRibbon.Font, maxMainTextWidth);
                if (desiredRibbonTextHeight < MinTextHeight)
                {
                    desiredRibbonTextHeight = MinTextHeight;
                }

                // Ribbon height is text height plus arrow plus padding: text 20 gives 20 + 17 + 2
                // = 39, at width 140 + 2 = 142.
                desiredRibbonSize = new SizeF(maxMainTextWidth + 2 * TextPadding,
                                              desiredRibbonTextHeight + posInRibbon.Height + 2 * TextPaddingY);

                _textInsideRibbon.Size = new SizeF(maxMainTextWidth, desiredRibbonTextHeight);
                // Gap between the arrow tip and the main text box.
                upperSpaceForRibbonText = 3;
            }

            float figureHeight = desiredExtraHeightForUpperMainTextBox + 
                                           2 * Margin + 
                                                BottomMargin +
                                                    desiredRibbonSize.Height + upperSpaceForRibbonText;
            // For example a text frame of 18, no extra info, margins 6, ribbon 39 and gap 3 give
            // 18 + 0 + 6 + 0 + 39 + 3 = 66.
            int calculatedMainHeight = (int)Math.Round(TextFrame.Size.Height + figureHeight);

            if (calculatedMainHeight < MinimumHeight)
            {
                // With MinimumHeight 80 and 66 computed, 14 is added to the ribbon text (ribbon 39
                // becomes 53) or, without a ribbon, to the main text.
                int adjustHeight = MinimumHeight - calculatedMainHeight;
                if (!hasRibbonText)
                {
                    unexpandedMainTextBoxHeight += adjustHeight;
                    TextFrame.Size = new SizeF(maxMainTextWidth + 2 * TextPadding, unexpandedMainTextBoxHeight + 2 * TextPaddingY);
                    TextBlock.Size = new SizeF(maxMainTextWidth, unexpandedMainTextBoxHeight);
                }
                else
                {
                    desiredRibbonTextHeight += adjustHeight;
                    desiredRibbonSize = new SizeF(maxMainTextWidth + 2 * TextPadding,
                                                   desiredRibbonTextHeight + posInRibbon.Height + 2 * TextPaddingY);
                    _textInsideRibbon.Size = new SizeF(maxMainTextWidth, desiredRibbonTextHeight);
                }
            }

            float mainTextLabelXPosition = Position.X + Margin + LeftInset;
            float mainTextLabelYPosition = Position.Y;

            if (hasRibbonText)
            {
                // The ribbon takes the figure's top margin; its text is inset by the padding.
                _ribbonPathPolygon.Position = new PointF(mainTextLabelXPosition, mainTextLabelYPosition + Margin);
                _textInsideRibbon.Position = new PointF(mainTextLabelXPosition + TextPadding, mainTextLabelYPosition + Margin + TextPaddingY);

                // Ribbon outline with an arrow pointing down at its bottom centre
                float sideWidth = (desiredRibbonSize.Width - posInRibbon.Width) / 2;
                float arrowTop = desiredRibbonSize.Height - posInRibbon.Height;
                PointF topLeft = _ribbonPathPolygon.Position;
                PointF topRight = new PointF(topLeft.X + desiredRibbonSize.Width, topLeft.Y);
                PointF bottomRight = new PointF(topRight.X, topRight.Y + arrowTop);
                PointF arrowRight = new PointF(bottomRight.X - sideWidth, bottomRight.Y);
                PointF arrowTip = new PointF(arrowRight.X - posInRibbon.Width / 2, arrowRight.Y + posInRibbon.Height);
                PointF arrowLeft = new PointF(arrowTip.X - posInRibbon.Width / 2, arrowTip.Y - posInRibbon.Height);
                PointF bottomLeft = new PointF(arrowLeft.X - sideWidth, arrowLeft.Y);
                PointF closingPoint = _ribbonPathPolygon.Position;
                // Points run clockwise from the top left, down the right side, in to the arrow tip
                // and back out, and end on the start point to close the outline.
                _ribbonPathPolygon.SetPoints(new[] { topLeft, topRight, bottomRight, arrowRight, arrowTip, arrowLeft, bottomLeft, closingPoint });
                _textInsideRibbon.WrappingWidth = maxMainTextWidth;

                // With a ribbon, the main text sits 3 below the arrow tip instead of a margin
                // below the figure top.
                mainTextLabelYPosition = arrowTip.Y + upperSpaceForRibbonText;
                TextFrame.Position = new PointF(mainTextLabelXPosition, mainTextLabelYPosition);
                TextBlock.Position = new PointF(mainTextLabelXPosition + TextPadding, mainTextLabelYPosition + TextPaddingY);
            }
            else
            {
                TextFrame.Position = new PointF(mainTextLabelXPosition, mainTextLabelYPosition + Margin);
                TextBlock.Position = new PointF(mainTextLabelXPosition + TextPadding, mainTextLabelYPosition + Margin + TextPaddingY);
            }

            TextBlock.WrappingWidth = maxMainTextWidth;
            // Extra info is laid out directly below the text frame, left-aligned with the main
            // text.
            PointF toLeftOfLeftPath = new PointF(Position.X + Margin + LeftInset, TextFrame.Position.Y + TextFrame.Size.Height);
            float desiredExtraHeightLowerLeftPath = LayoutExtraInfo(toLeftOfLeftPath);

            SizeF size = new SizeF(Width, TextFrame.Size.Height + desiredExtraHeightLowerLeftPath + 2 * Margin + BottomMargin);
            // The ribbon height counts only when the ribbon is shown; a MinimumHeight stretch is
            // already in the text frame or the ribbon size.
            if (hasRibbonText) size.Height += desiredRibbonSize.Height;
            this.Size = size;

            // Set up the body frame to cover the figure.
            BodyFrame.Size = new SizeF(this.Size.Width - 2 * LeftInset, this.Size.Height);
            // The body frame spans the full height, inset by LeftInset on both sides.
            BodyFrame.Position = new PointF(Position.X + LeftInset, Position.Y);
        }

        protected override void ApplyColors()
        {
            base.ApplyColors();

            // Entities without their own colours get a ribbon fill derived from white and keep the
            // base colours elsewhere.
            IHasColors ob = this.Entity as IHasColors;

            BodyFrame.Pen = null;
            TextFrame.Brush = null;
            TextFrame.Pen = null;
            TextBlock.Bordered = false;

            // If this object is not colored specifically then back to base colors.
            if (ob == null)
            {
                _ribbonPathPolygon.Brush = new SolidBrush(this.FixColor(this.DarkerColor(Color.White)));
            }
            if (ob != null)
            {
                FixRibbonGradientBrush();
                
                // The same darkened text colour serves the main text, the ribbon text and the
                // ribbon outline, so all three match.
                TextBlock.TextColor = this.FixColor(this.DarkerColor(ob.TextColor));

                _textInsideRibbon.TextColor = TextBlock.TextColor;
                _textInsideRibbon.BackgroundColor = this.FixColor(this.DarkerColor(ob.Color));

                _ribbonPathPolygon.Brush = new SolidBrush(this.FixColor(this.DarkerColor(ob.Color)));
                var pen = new Pen(TextBlock.TextColor, 1.0f);
                // Round joins make the ribbon's corners and arrow tip drawn rounded.
                pen.LineJoin = LineJoin.Round;
                _ribbonPathPolygon.Pen = pen;
            }
        }

        /// <summary>
        /// Does nothing for entities without their own colours; otherwise builds three separate
        /// vertical gradient brushes, from 0 to Height, for the body frame, text frame and text
        /// background.
        /// </summary>
        void FixRibbonGradientBrush()
        {
            IHasColors ob = this.Entity as IHasColors;
            if (ob != null)
            {
                // Dispose of old brush.
                if (TextBlock.BackgroundBrush != null)
                {
                    Brush bb = TextBlock.BackgroundBrush;
                    // The old brush is detached before it is disposed, so the text block does not
                    // hold a disposed brush in between.
                    TextBlock.BackgroundBrush = null;
                    bb.Dispose();
                }

                PointF start = new PointF(0,0);
                PointF end = new PointF(0,Height);

                BodyFrame.Brush = CreateGradientBrush(start, end, ob);
                TextFrame.Brush = CreateGradientBrush(start, end, ob);

                TextBlock.BackgroundBrush = CreateGradientBrush(start, end, ob);
            }
        }

       /// <summary>
       /// Backing flag for IsHighlighted2, read by Paint.
       /// </summary>
       private bool useRedBorderAroundTimelineCellChange;
        public bool IsHighlighted2
        {
            get { return useRedBorderAroundTimelineCellChange; }
            set
            {
                // Views are invalidated only on a real change, so setting the same value again
                // does not repaint.
                if (!Equals(value, useRedBorderAroundTimelineCellChange))
                {
                    useRedBorderAroundTimelineCellChange = value;
                    InvalidateViews();
                }
            }
        }

        public override void Paint(Graphics g, GoView view)
        {
            // If we have to, draw the red line around the figure
            base.Paint(g, view);
            if (useRedBorderAroundTimelineCellChange)
            {
                // Drawn after the base paint so the symbol is on top, one unit in from the
                // figure's corner at scale 0.2.
                _smallRedDottedLine.DrawSymbol(g, view,
                                          CollapseHandleVisible,
                                          new PointF(Position.X + 1, Position.Y + 1), 0.2f);
            }
        }

        /// <summary>
        ///     Timeline columns have no collapse handle.
        /// </summary>
        protected override bool HasCollapseHandle
        {
            get { return false; }
        }

        public override string GetTooltipText(PointF point)
        {
            // The same resource string is returned wherever the point is.
            return StringTable.GetResourceString(14444);
        }

        public override AlignedTextBlock TextShape
        {
            get
            {
                TimelineColumn ob = this.Entity as TimelineColumn;
                // Entities that are not a TimelineColumn count as having neither a description nor
                // a date, so TextBlock is returned for them.
                var hasDescription = ob is object && ob.Description != "";
                var hasDateAndTime = ob is object && ob.DateAndTime != DateTimeOffset.MinValue;

                // Date only gives null: there is no editable text then, since the date comes from
                // the entity.
                if (hasDescription && hasDateAndTime) return _textInsideRibbon;
                else if (hasDescription && !hasDateAndTime) return TextBlock;
                else if (!hasDescription && hasDateAndTime) return null;
                else if (!hasDescription && !hasDateAndTime) return TextBlock;

                return null;
            }
        }

        public override AlignedTextBlock GetTextAt(PointF inPoint)
        {
            // Follows TextShape: a column with a date but no description returns null at every
            // point.
            TimelineColumn ob = this.Entity as TimelineColumn;
            var hasDescription = ob is object && ob.Description != "";
            var hasDateAndTime = ob is object && ob.DateAndTime != DateTimeOffset.MinValue;

            // The ribbon text is hit only when there is a description and a date. The main text is hit only
            // when there is no date.
            if (hasDescription && hasDateAndTime && _textInsideRibbon.Bounds.Contains(inPoint)) return _textInsideRibbon;
            if (TextBlock.Bounds.Contains(inPoint) && !hasDateAndTime) return TextBlock;
            else return null;
        }
        #endregion

    }
}
