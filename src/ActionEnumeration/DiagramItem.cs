using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using Northwoods.Go;
using System.Diagnostics;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration
{
    internal partial class DiagramItem : GoShape
    {
        #region fields

        protected HatchedRectangle BodyFrame;
        protected HatchedRectangle TextFrame;
        protected AlignedTextBlock TextBlock;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<ExtraInfoItem2> extraInfoItems;
        protected GoGroup ShapeGroup;
        protected GoGroup ExtraInfoGroup;

        private ICollapsibleDiagramView diagramView;

        public object UserTag;

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool washOutColors;

        protected PointF ProbePoint;
        #endregion

        #region Static fields/Properties

        /// <summary>
        /// a Graphics object used solely for measuring/calculating the size of a panel
        /// </summary>
        private static Image staticBackingStoreForGraphics;
        private static Graphics graphicsForTextSizeCalculations;
        private static Graphics graphicsOverride;

        /// <summary>
        /// Graphics used to measure text. It is created once, behind a double-checked lock, on a
        /// 100x100, 96 dpi bitmap, so measurements do not depend on a screen. While an override is
        /// set, the override is returned instead.
        /// </summary>
        internal static Graphics MeasureGraphics
        {
            get
            {
                if (graphicsForTextSizeCalculations == null)
                {
                    lock (typeof(DiagramItem))
                    {
                        if (graphicsForTextSizeCalculations == null)
                        {
                            Bitmap bitmap = new Bitmap(100, 100, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
                            bitmap.SetResolution(96, 96);
                            // The bitmap is kept in a static field so the image behind the
                            // Graphics stays referenced as long as the Graphics does.
                            staticBackingStoreForGraphics = bitmap;
                            graphicsForTextSizeCalculations = Graphics.FromImage(staticBackingStoreForGraphics);
                        }
                    }
                }
                if (graphicsOverride != null) return graphicsOverride;
                else return graphicsForTextSizeCalculations;
            }
            set
            {
                graphicsOverride = value;
            }
        }

        #endregion

        #region Properties

        private Size handlePadding = new Size(16, 16);

        internal List<EntityShape> adornments = new List<EntityShape>();
        public GoPort CenterPort = null;
        public GoPort LeftPort = null;
        public GoPort RightPort = null;
        public GoPort TopPort = null;
        public GoPort BottomPort = null;
        public bool IsExpandable = false;
        private bool shadowSuppressed = false;
        internal bool IsHighlighted = false;

        private Entity entity = null;
        private IBowTieList iBowTieList = null;

        private string text = "";

        private Font font1 = new Font(StringTable.GetResourceString(288877), 8.5f, FontStyle.Bold);
        private Color color1 = Color.Black;
        private Font font2 = new Font(StringTable.GetResourceString(288877), 8.5f, FontStyle.Bold);
        private Color color2 = Color.DarkRed;

        protected bool dropShadowsEnabled = false;
        protected bool needsColorRefresh = true;

        private string textCalculatingRectangle = null;
        private int widthCalculatingRectangle = 0;
        private int hightCalculatingRectangle = 0;
        private Font fontCalculatingTextRectangle = null;
        private bool emphasized = false;
        private bool collapseHandleVisible = false;

        #endregion

        #region Constructors

        public DiagramItem(string newText)
        {
            Initializing = true;
            Pen = Pens.Transparent;
            InitializeShape();
            Caption = newText;
            Initializing = false;
        }

        public DiagramItem(Entity entity, IBowTieList list, ICollapsibleDiagramView diagramView)
        {
            Initializing = true;
            this.entity = entity;
            iBowTieList = list;
            this.diagramView = diagramView;

            // Adornments are created before InitializeShape. A BarrierGroupShape gets them even
            // without an entity.
            if (Entity != null || this is BarrierGroupShape) CreateAdornments();

            Pen = Pens.Transparent;
            InitializeShape();
            RefreshAll();
            Initializing = false;
        }

        #endregion

        #region Overrides

        #region BoundingHandles
        /// <summary>
        /// The selection handle extends half of handlePadding beyond each side. With 16x16 padding
        /// that is 8 units all round.
        /// </summary>
        public override IGoHandle CreateBoundingHandle()
        {
            FocusableGoObject SelectHandle = new FocusableGoObject();
            SelectHandle.SelectedObject = this;

            int widthOffset = handlePadding.Width;
            int heightOffset = handlePadding.Height;

            int x_offset = handlePadding.Width / 2;
            int y_offset = handlePadding.Height / 2;

            SelectHandle.Bounds = new RectangleF(Position.X - x_offset, Position.Y - y_offset, Size.Width + widthOffset, Size.Height + heightOffset);
            if (View != null) SelectHandle.IsFocused = View.Focused;
            return SelectHandle;

        }
        #endregion

        #endregion

        #region Inherited

        protected Size HandlePadding
        {
            get { return handlePadding; }
            set { handlePadding = value; }
        }

        public virtual AlignedTextBlock TextShape { get { return TextBlock; } }

        internal List<ExtraInfoItem2> ExtraInfoItems
        {
            get => extraInfoItems;
            private set => extraInfoItems = value;
        }

        #endregion

        #region virtual/abstract

        internal virtual bool ShadowSuppressed
        {
            get
            {
                return shadowSuppressed;
            }
            set
            {
                shadowSuppressed = value;
            }
        }

        /// <summary>
        ///  The entity that this object is a visual representation for
        /// </summary>
        public Entity Entity { get { return entity; } }

        public GraphableEntity GraphableEntity { get { return entity as GraphableEntity; } }

        /// <summary>
        /// The tree of entities that contains the entity for this shape
        /// </summary>
        public IBowTieList BowTieList { get { return iBowTieList; } set { iBowTieList = value; } }

        public ICollapsibleDiagramView DiagramView { get { return diagramView; } }

        public virtual string Caption
        {
            get { return text; }
            set
            {
                text = value;
                TextBlock.Text = value;
                InvalidateViews();
            }
        }

        public virtual AlignedTextBlock GetTextAt(PointF point)
        {
            if (TextBlock.ContainsPoint(point)) return TextBlock;
            else return null;
        }

        public virtual string GetTooltipText(PointF point)
        {
            return StringTable.GetResourceString(5162);
        }

        public override string GetToolTip(GoView view)
        {
            if (!ApplicationSettings.Instance.ShowTooltips) return null;
            else return EntityToolTips.Inst.GetToolTip(Entity);
        }

        public Font TextFont
        {
            get { return font1; }
            set
            {
                font1 = value;
                TextBlock.Font = value;
                InvalidateViews();
            }
        }

        public virtual Color TextColor
        {
            get { return color1; }
            set
            {
                color1 = value;
                // Only wash-out is applied here. ApplyColors adds emphasis on the next colour
                // refresh.
                TextBlock.TextColor = EffectiveColorModifiedForWashOut(value);
                InvalidateViews();
            }
        }

        public Font ExtraInfoFont
        {
            get { return font2; }
            set
            {
                font2 = value;
                InvalidateViews();
            }
        }

        public Color ExtraInfoFontColor
        {
            get { return color2; }
            set
            {
                color2 = value;
                InvalidateViews();
            }
        }

        protected virtual bool AllowsAdornments { get { return false; } }

        /// <summary>
        /// The order of adding sets the right-to-left order in LayoutAdornments. The placeholder
        /// comes first, then the action adornment, then the edit handle.
        /// </summary>
        protected virtual void CreateAdornments()
        {
            if (Entity != null && AllowsAdornments)
            {
                LeadingPlaceholder placeholder = new LeadingPlaceholder(DiagramView, Entity);
                adornments.Add(placeholder);
            }
            if (Entity != null && Entity is GraphableEntity && !(Entity is Tordaza.BowTieXP.Data.Action))
            {
                ActionAdornment actionAdornment = new ActionAdornment(DiagramView, Entity);
                adornments.Add(actionAdornment);
                EntityEditHandle editHandle = new EntityEditHandle(DiagramView, Entity);
                adornments.Add(editHandle);
            }
        }
        #endregion

        #region Shadow

        internal virtual bool DropShadowed
        {
            get { return dropShadowsEnabled; }
            set
            {
                dropShadowsEnabled = value;
                ApplyShadow();
            }
        }

        /// <summary>
        /// A transparent pen, so the shadow is drawn without an outline.
        /// </summary>
        public override Pen GetShadowPen(GoView view, float width)
        {
            return new Pen(Color.Transparent);
        }

        protected virtual void ApplyShadow()
        {
            Shadowed = DropShadowed;
            BodyFrame.Shadowed = DropShadowed;
        }

        internal virtual bool AddDropShadows
        {
            get
            {
                if (Entity == null) return DiagramDisplayOptions.AddDropShadowsDefault;
                else return Entity.OwningBowTieCaseFile.DisplayOptions.AddDropShadows;
            }
        }

        #endregion

        #region Initialize

        internal virtual float EventWidth
        {
            get
            {
                if (Entity == null) return DiagramDisplayOptions.BowTieEventWidthDefault;
                else return Entity.OwningBowTieCaseFile.DisplayOptions.BowTieEventWidth;
            }
        }

        internal virtual float DefaultHeight { get { return 100f; } }

        /// <summary>
        /// The order of adding sets paint order: body, then text frame, then text, with the extra
        /// info rows on top.
        /// </summary>
        protected virtual void InitializeShape()
        {
            Size = new SizeF(EventWidth, DefaultHeight);
            Editable = false;
            Resizable = false;
            ResizesRealtime = true;
            // The initial shadow follows the case file's option, or the default when there is no
            // entity.
            dropShadowsEnabled = AddDropShadows;
            Shadowed = DropShadowed;
            CreatePorts();

            ExtraInfoGroup = new GoGroup();
            ExtraInfoGroup.Selectable = false;
            ShapeGroup = new GoGroup();
            ShapeGroup.Selectable = false;

            BodyFrame = new HatchedRectangle();
            BodyFrame.Resizable = false;
            BodyFrame.Selectable = false;
            ShapeGroup.Add(BodyFrame);

            TextFrame = new HatchedRectangle();
            TextFrame.Resizable = false;
            TextFrame.CornerSize = new SizeF(0f, 0f);
            TextFrame.Selectable = false;
            TextFrame.Shadowed = false;
            ShapeGroup.Add(TextFrame);

            TextBlock = new AlignedTextBlock();
            ShapeGroup.Add(TextBlock);
            ShapeGroup.Add(ExtraInfoGroup);

            ExtraInfoItems = new List<ExtraInfoItem2>();
            RebuildExtraInfo();
        }

        protected virtual void RebuildExtraInfo()
        {
            int count = GetExtraInfoCount();
            List<ExtraInfoItem2> items = ExtraInfoItems;
            GoGroup group = ExtraInfoGroup;
            SyncExtraInfoItems(count, items, group);
        }

        /// <summary>
        /// Resizes items to exactly count. New rows get their own clone of this shape's Pen as
        /// border. Every row is reset. Surplus rows are released and taken out of the group from
        /// the end. A count of zero removes them all.
        /// </summary>
        protected void SyncExtraInfoItems(int count, List<ExtraInfoItem2> items, GoGroup group)
        {
            while (items.Count < count)
                items.Add(new ExtraInfoItem2(DiagramView, group) { BorderPen = (Pen)Pen.Clone() });

            foreach (ExtraInfoItem2 item in items)
                item.Reset();

            while (items.Count > count)
            {
                int last = items.Count - 1;
                items[last].Release();
                items[last].RemoveFromGroup(group);
                items.RemoveAt(items.Count - 1);
            }
        }

        protected virtual int GetExtraInfoCount()
        {
            if (!ShowsExtraInfo) return 0;
            else return CountExtraInfoRows(Entity);
        }

        /// <summary>
        /// Returns how many extra-info rows ApplyCauseText(int) will fill. The two must agree,
        /// because the Add*Row methods write into ExtraInfoItems by index. A linked child
        /// collection takes one row per element, Custom entries take none, and a look-up skipped
        /// for a local hazard takes none.
        /// </summary>
        protected int CountExtraInfoRows(Entity entity)
        {
            DiagramDisplayOptions displayOptions = entity.OwningBowTieCaseFile.DisplayOptions;
            int count = 0;
            foreach (StylingPropertyInfo stylePropertyInfo in displayOptions.GetExtraInformationToDisplay(entity.GetType(), true))
            {
                if (stylePropertyInfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection)
                {
                    count += stylePropertyInfo.GetEntityChildCollectionInfo(entity).Collection.Count;
                }
                else if (stylePropertyInfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.Custom)
                {
                    continue;
                }
                else if (stylePropertyInfo.PropertyKind == StylingPropertyInfo.PropertyKindEnum.PropertyLookUp)
                {
                    // This condition must stay identical to the one in AddLookUpRows. Otherwise
                    // the counted rows and the filled rows drift apart.
                    if ((entity is BowTieControl c && stylePropertyInfo.PropertyName == StringTable.GetResourceString(10584) && c.Hazard?.HasLocalHazard == true)
                     || (entity is Hazard h && stylePropertyInfo.PropertyName == StringTable.GetResourceString(10559) && h.HasLocalHazard))
                        continue;

                    count++;
                }
                else
                {
                    count++;
                }
            }
            return count;
        }

        public void SetSize(SizeF size)
        {
            Size = size;
            Relayout();
        }

        #endregion

        #region Ports

        protected virtual void CreatePorts()
        {
            CenterPort = new EntityPort(this);
            CenterPort.IsValidFrom = true;
            CenterPort.IsValidTo = true;
            CenterPort.Style = GoPortStyle.None;
            CenterPort.Selectable = false;

            LeftPort = new EntityPort(this);
            LeftPort.IsValidFrom = true;
            LeftPort.IsValidTo = true;
            LeftPort.Style = GoPortStyle.None;
            LeftPort.Selectable = false;

            RightPort = new EntityPort(this);
            RightPort.IsValidFrom = true;
            RightPort.IsValidTo = true;
            RightPort.Style = GoPortStyle.None;
            RightPort.Selectable = false;

            TopPort = new EntityPort(this);
            TopPort.IsValidFrom = true;
            TopPort.IsValidTo = true;
            TopPort.Style = GoPortStyle.None;
            TopPort.Selectable = false;

            BottomPort = new EntityPort(this);
            BottomPort.IsValidFrom = true;
            BottomPort.IsValidTo = true;
            BottomPort.Style = GoPortStyle.None;
            BottomPort.Selectable = false;

            CenterPort.FromSpot = NoSpot;
            CenterPort.ToSpot = NoSpot;
            LeftPort.FromSpot = NoSpot;
            LeftPort.ToSpot = NoSpot;
            RightPort.FromSpot = NoSpot;
            RightPort.ToSpot = NoSpot;
            TopPort.FromSpot = NoSpot;
            TopPort.ToSpot = NoSpot;
            BottomPort.FromSpot = NoSpot;
            BottomPort.ToSpot = NoSpot;

            // Ports normally have no fixed spot. Only TopSetRca incident events pin each port to
            // its side.
            if (Entity != null && Entity is BaseIncidentEvent
                && ((BaseIncidentEvent)Entity).Incident.MethodologyType == IncidentDiagram.MethodologyTypes.TopSetRca)
            {
                CenterPort.FromSpot = Middle;
                CenterPort.ToSpot = Middle;
                LeftPort.FromSpot = MiddleLeft;
                LeftPort.ToSpot = MiddleLeft;
                RightPort.FromSpot = MiddleRight;
                RightPort.ToSpot = MiddleRight;
                TopPort.FromSpot = MiddleTop;
                TopPort.ToSpot = MiddleTop;
                BottomPort.FromSpot = MiddleBottom;
                BottomPort.ToSpot = MiddleBottom;
            }

            CenterPort.AddObserver(this);
            LeftPort.AddObserver(this);
            RightPort.AddObserver(this);
            TopPort.AddObserver(this);
            BottomPort.AddObserver(this);
        }

        #endregion

        #region Location and Layout

        /// <summary>
        /// Relayout and the event happen only on a real move, so setting the same location is
        /// cheap.
        /// </summary>
        public override PointF Location
        {
            get { return base.Location; }
            set
            {
                if (Location.X != value.X || Location.Y != value.Y)
                {
                    base.Location = value;
                    ApplyLayout();
                    LocationChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        public event EventHandler LocationChanged;

        public void Relayout()
        {
            ApplyLayout();
        }

        protected virtual void ApplyLayout()
        {
            // Layout is skipped while Initializing is set, so setters called during construction
            // do not lay out a half-built shape.
            if (Initializing) return;

            LayoutText();
            LayoutPorts();
            if (needsColorRefresh) ApplyColors();
            LayoutAdornments();
            ApplyShadow();
        }

        protected virtual int Margin { get { return 5; } }
        protected virtual int BottomMargin { get { return 20; } }
        protected virtual int TextPadding { get { return 1; } }
        protected virtual int TextPaddingY { get { return 1; } }
        protected virtual int LeftInset { get { return 0; } }
        protected virtual int RightInset { get { return 0; } }

        /// <summary>
        /// Lays out for newText and then restores the caption without relaying out. Size and frames
        /// are left as computed for newText.
        /// </summary>
        public void LayoutTextFor(string newText)
        {
            string oldText = Caption;
            Caption = newText;
            LayoutText();
            Caption = oldText;
        }

        /// <summary>
        /// Text width is Width minus margins, padding and insets. With the defaults and Width 150,
        /// that is 150 - 10 - 2 = 138. The shape height then follows the text: a 65-high text and
        /// no extra info give 67 + 0 + 10 + 20 = 97.
        /// </summary>
        protected virtual void LayoutText()
        {
            int textWidth = (int)Width - 2 * Margin - 2 * TextPadding - 2 * LeftInset - RightInset;
            int textHeight = MeasureTextHeight(TextBlock.Text, TextBlock.Font, textWidth);
            TextFrame.Size = new SizeF(textWidth + 2 * TextPadding, textHeight + 2 * TextPaddingY);
            TextBlock.Size = new SizeF(textWidth, textHeight);
            TextFrame.Position = new PointF(Position.X + Margin + LeftInset, Position.Y + Margin);
            TextBlock.Position = new PointF(Position.X + Margin + LeftInset + TextPadding, Position.Y + Margin + TextPaddingY);
            TextBlock.WrappingWidth = textWidth;

            PointF extraInfoOrigin = new PointF(Position.X + Margin + LeftInset, TextFrame.Position.Y + TextFrame.Size.Height);
            float extraInfoHeight = LayoutExtraInfo(extraInfoOrigin);

            // Only the height is recomputed; the width the shape already has is kept.
            Size = new SizeF(Width, TextFrame.Size.Height + extraInfoHeight + 2 * Margin + BottomMargin);
            BodyFrame.Size = new SizeF(Size.Width - 2 * LeftInset - RightInset, Size.Height);
            BodyFrame.Position = new PointF(Position.X + LeftInset, Position.Y);
        }

        /// <summary>
        /// Rows are stacked below origin, each offset by the previous row's height. When extra info
        /// is not shown, every row is emptied and the height is 0.
        /// </summary>
        protected float LayoutExtraInfo(PointF origin)
        {
            float totalHeight = 0f;
            if (ShowsExtraInfo)
            {
                for (int i = 0; i < ExtraInfoItems.Count; i++)
                {
                    ExtraInfoItem2 item = ExtraInfoItems[i];
                    if (i > 0) origin = new PointF(origin.X, origin.Y + ExtraInfoItems[i - 1].RowHeight);
                    item.Layout(MeasureGraphics, Width - 2 * Margin - 2 * LeftInset - RightInset, origin);
                    totalHeight += item.RowHeight;
                }
            }
            else
            {
                foreach (ExtraInfoItem2 item in ExtraInfoItems)
                    item.Empty();
            }
            return totalHeight;
        }

        /// <summary>
        /// Ports have zero size. Top, centre and bottom sit on the horizontal middle, shifted left
        /// by half of RightInset using integer division, so 5 shifts by 2. Left and right sit 25
        /// below the top.
        /// </summary>
        protected virtual void LayoutPorts()
        {
            CenterPort.Size = new SizeF(0, 0);
            TopPort.Size = new SizeF(0, 0);
            BottomPort.Size = new SizeF(0, 0);
            CenterPort.Position = new PointF(Position.X + Width / 2f - RightInset / 2, Position.Y + Height / 2f);
            TopPort.Position = new PointF(Position.X + Width / 2f - RightInset / 2, Position.Y);
            BottomPort.Position = new PointF(Position.X + Width / 2f - RightInset / 2, Position.Y + Height);

            float left = Position.X + LeftInset;
            float right = Position.X + Size.Width - LeftInset - RightInset;
            // Right is clamped so it never falls left of the left port when the insets exceed the
            // width.
            if (right < left) right = left;

            LeftPort.Size = new SizeF(0, 0);
            LeftPort.Position = new PointF(left, Position.Y + 25f);
            RightPort.Size = new SizeF(0, 0);
            RightPort.Position = new PointF(right, Position.Y + 25f);
        }

        /// <summary>
        /// Interactive adornments are right-aligned at the bottom-right corner of the text frame
        /// with 2-unit gaps. The first in the list is rightmost. Nothing is placed for an entity
        /// outside the case file tree unless its lookup is missing.
        /// </summary>
        protected virtual void LayoutAdornments()
        {
            if (Entity != null && !Entity.IsPartOfCaseFileTree && !Entity.IsMissingLookup) return;
            if (TextFrame == null) return;

            float offset = 0;
            foreach (EntityShape adornment in adornments)
            {
                if (adornment.IsInteractive)
                {
                    float x = TextFrame.Position.X + TextFrame.Width - adornment.Width - 2f - offset;
                    float y = TextFrame.Position.Y + TextFrame.Height - adornment.Height - 2f;
                    adornment.Location = new PointF(x, y);
                    offset += adornment.Width + 2f;
                }
            }
        }

        internal virtual Region ClipRegion
        {
            get
            {
                return null;
            }
        }

        #endregion

        #region Resize Text

        /// <summary>
        /// The default text shape height, for 1 line of text.
        /// </summary>
        protected virtual int MinTextHeight { get { return 65; } }

        /// <summary>
        /// In Dynamic sizing mode this returns the measured height plus 5%, rounded up, but never
        /// less than MinTextHeight. For example, a measured 80 gives 84, and a measured 40 gives
        /// 65. In other modes it always returns MinTextHeight.
        /// </summary>
        protected int MeasureTextHeight(string text, Font font, int maxWidth)
        {
            if (UsesDynamicSizing)
            {
                // Empty or null text is measured as a string-table text, so a blank caption still
                // gets a real height.
                if (text == null || text.Length == 0) text = StringTable.GetResourceString(2201);
                // A one-entry cache keyed on text, width and font instance. The font is compared
                // by reference, so an equal but new Font object forces a fresh measurement.
                if (text == textCalculatingRectangle && widthCalculatingRectangle == maxWidth && fontCalculatingTextRectangle == font)
                    return hightCalculatingRectangle;
                else
                {
                    SizeF sizeF = MeasureGraphics.MeasureString(text, font, maxWidth);
                    int result = MinTextHeight;
                    int untruncatedResult = (int)Math.Ceiling(sizeF.Height * 1.05);
                    if (untruncatedResult > MinTextHeight) result = untruncatedResult;

                    textCalculatingRectangle = text;
                    widthCalculatingRectangle = maxWidth;
                    hightCalculatingRectangle = result;
                    fontCalculatingTextRectangle = font;

                    return result;
                }
            }
            else
                return MinTextHeight;
        }

        protected virtual bool ShowsExtraInfo { get { return HasExtraInfoToDisplay(); } }

        /// <summary>
        /// Extra info is shown only with an entity, a mode other than FixedNoExtraInfo, and at
        /// least one configured entry for the entity's type.
        /// </summary>
        private bool HasExtraInfoToDisplay()
        {
            if (Entity == null) return false;
            DiagramDisplayOptions displayOptions = Entity.OwningBowTieCaseFile.DisplayOptions;
            if (displayOptions.ShapeSizingMode == DiagramDisplayOptions.ShapeSizingModeEnum.FixedNoExtraInfo) return false;
            if (displayOptions.GetExtraInformationToDisplay(Entity.GetType(), true).Length == 0) return false;
            return true;
        }

        protected virtual bool UsesDynamicSizing
        {
            get
            {
                return IsDynamicSizingMode();
            }
        }

        private bool IsDynamicSizingMode()
        {
            if (Entity == null) return false;
            DiagramDisplayOptions.ShapeSizingModeEnum diagramSizingMode = Entity.OwningBowTieCaseFile.DisplayOptions.ShapeSizingMode;
            if (diagramSizingMode == DiagramDisplayOptions.ShapeSizingModeEnum.Dynamic) return true;
            return false;
        }

        #endregion

        #region Colors

        /// <summary>
        /// Only the vertical distance between start and end is used. PatternColor is passed before
        /// Color.
        /// </summary>
        protected LinearGradientBrush CreateGradientBrush(PointF start, PointF end, IHasColors colors)
        {
            return GradientBrushes.CreateTwoColorBrush(
                end.Y - start.Y,
                EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(colors.PatternColor)),
                EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(colors.Color)));
        }

        /// <summary>
        /// The flag is cleared first, so ApplyLayout does not reapply colours until something sets
        /// it again. GetColors already applies wash-out and emphasis. The fixed black and white
        /// colours get both here.
        /// </summary>
        protected virtual void ApplyColors()
        {
            needsColorRefresh = false;
            ColorsAndPattern colors = GetColors();
            BodyFrame.FillColor = colors.Color;
            BodyFrame.HatchColor = colors.PatternColor;
            BodyFrame.Pen = new Pen(EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(Color.Black)));
            BodyFrame.Hatch = colors.Pattern;
            TextFrame.FillColor = EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(Color.White));
            TextFrame.HatchColor = EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(Color.White));
            TextFrame.Pen = new Pen(EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(Color.Black)));
            TextBlock.TextColor = EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(TextColor));
        }

        protected virtual ColorsAndPattern DefaultColors { get { return ColorsAndPattern.Empty; } }

        /// <summary>
        /// The appearance check runs before the Empty check. Every return path applies wash-out and
        /// then emphasis, and anything unmatched falls back to ColorsAndPattern.Empty.
        /// </summary>
        public virtual ColorsAndPattern GetColors()
        {
            if (Entity == null)
                return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(DefaultColors));

            BowTieCaseFile ourCaseFile = Entity.OwningBowTieCaseFile;
            StylingPropertyInfo colorOptions = ourCaseFile.DisplayOptions.GetColorToDisplay(Entity.GetType());

            if (colorOptions.PropertyItemType == typeof(IncidentControl.Appearances))
            {
                IncidentControl.Appearances appearances = (IncidentControl.Appearances)colorOptions.GetEntitySimplePropertyInfo(Entity).PropertyValue;
                return appearances2ColorSet(appearances);
            }

            if (colorOptions == StylingPropertyInfo.Empty)
                return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(DefaultColors));

            if (colorOptions.PropertyKind == StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection)
                return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(DefaultColors));

            if (colorOptions.PropertyKind == StylingPropertyInfo.PropertyKindEnum.UserDataKey)
            {
                Color color = GetUserDataColor(Entity, colorOptions.PropertyName);

                // A colour whose ARGB equals that of Color.Empty counts as "no colour" and falls
                // back to DefaultColors.
                if (color.ToArgb() != Color.Empty.ToArgb())
                    return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(new ColorsAndPattern(color, (HatchStyle)(-1), Color.White)));
                else
                    return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(DefaultColors));
            }

            if (colorOptions.PropertyKind == StylingPropertyInfo.PropertyKindEnum.PropertyLookUp)
            {
                foreach (EntityPropertyInfo propertyInfo in Entity.GetEditableEntityPropertyInfos())
                {
                    if (propertyInfo.PropertyType == colorOptions.PropertyItemType
                        && propertyInfo.PropertyName.CompareTo(colorOptions.PropertyName) == 0)
                    {
                        ColorsAndPattern cs = ColorsAndPattern.GetFromEntity((Entity)propertyInfo.PropertyValue);
                        return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(cs));
                    }
                }
            }
            if (colorOptions.PropertyKind == StylingPropertyInfo.PropertyKindEnum.Calculated)
            {
                foreach (EntityPropertyInfo propertyInfo in Entity.GetCalculatedDataPropertyInfos(null, null, null))
                {
                    if (propertyInfo.PropertyType == colorOptions.PropertyItemType
                        && propertyInfo.PropertyName.CompareTo(colorOptions.PropertyName) == 0)
                    {
                        if (propertyInfo.PropertyValue is IHasColors iHas)
                        {
                            ColorsAndPattern cs = ColorsAndPattern.GetFromIHasColors(iHas);
                            return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(cs));
                        }
                    }
                }
            }
            return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(ColorsAndPattern.Empty));
        }

        /// <summary>
        /// Unknown appearances show pink. The pattern and pattern colour are the same as in the
        /// UserDataKey branch of GetColors.
        /// </summary>
        private ColorsAndPattern appearances2ColorSet(IncidentControl.Appearances appearance)
        {
            ColorsAndPattern result = new ColorsAndPattern(Color.Green, (HatchStyle)(-1), Color.White);
            switch (appearance)
            {
                case IncidentControl.Appearances.Effective: result.Color = Color.Green; break;
                case IncidentControl.Appearances.Failed: result.Color = Color.Red; break;
                case IncidentControl.Appearances.Unreliable: result.Color = Color.Orange; break;
                case IncidentControl.Appearances.Missing: result.Color = Color.Gray; break;
                case IncidentControl.Appearances.Inadequate: result.Color = Color.DarkOrange; break;
                default: result.Color = Color.Pink; break;
            }
            return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(result));
        }

        public bool WashOutColors { get => washOutColors; private set => washOutColors = value; }

        protected void UpdateWashOut()
        {
            WashOutColors = ComputeWashOut();
        }

        /// <summary>
        /// A shape is washed out when its entity is cut, greyed by the filter stack, or selectively
        /// hidden while a SelectiveVisibilityFilter is in Standard mode. Without an entity, a view
        /// or a FilterStack it never is.
        /// </summary>
        protected virtual bool ComputeWashOut()
        {
            if (Entity == null) return false;
            if (DiagramView == null) return false;

            if (EntityEditorBase.IsCut(Entity, BowTieList)) return true;

            FilterStack fs = DiagramView.Filter as FilterStack;
            if (fs == null) return false;
            if (fs.IsGrayed(Entity)) return true;

            GraphableEntity graphableEntity = Entity as GraphableEntity;
            if (graphableEntity != null)
            {
                SelectiveVisibilityFilter filter = fs.Get<SelectiveVisibilityFilter>();
                if (filter != null
                    && filter.Mode == SelectiveVisibilityFilter.SelectiveVisibilityMode.Standard
                    && graphableEntity.SelectiveVisibility)
                {
                    return true;
                }
            }
            return false;
        }

        protected ColorsAndPattern EffectiveColorModifiedForWashOut(ColorsAndPattern colors)
        {
            return new ColorsAndPattern(
                EffectiveColorModifiedForWashOut(colors.Color),
                colors.Pattern,
                EffectiveColorModifiedForWashOut(colors.PatternColor));
        }

        internal Color EffectiveColorModifiedForWashOut(Color color)
        {
            return EffectiveColorModifiedForWashOut(color, WashOutColors);
        }

        internal static Color EffectiveColorModifiedForWashOut(Color color, bool washOut)
        {
            if (!washOut)
            {
                return color;
            }
            return WashOutColor(color, 6);
        }

        /// <summary>
        /// Blends each channel toward white, with white weighted whiteWeight times the original.
        /// With weight 6, a channel of 0 becomes 1530/7 = 218 and 255 stays 255. Alpha is dropped,
        /// so the result is opaque.
        /// </summary>
        internal static Color WashOutColor(Color color, int whiteWeight)
        {
            int ff = (color.R + (whiteWeight * 255)) / (whiteWeight + 1);
            int gg = (color.G + (whiteWeight * 255)) / (whiteWeight + 1);
            int bb = (color.B + (whiteWeight * 255)) / (whiteWeight + 1);
            Color result = Color.FromArgb(ff, gg, bb);
            return result;
        }

        /// <summary>
        /// Storing a new value does not recolour anything. It takes effect the next time colours or
        /// extra info rows are built.
        /// </summary>
        public bool Emphasized
        {
            get => emphasized;
            set
            {
                if (!(emphasized == value))
                {
                    emphasized = value;
                }
            }
        }

        protected ColorsAndPattern EffectiveColorModifiedForEmphasis(ColorsAndPattern colors)
        {
            return new ColorsAndPattern(
                EffectiveColorModifiedForEmphasis(colors.Color),
                colors.Pattern,
                EffectiveColorModifiedForEmphasis(colors.PatternColor));
        }

        /// <summary>How many steps DarkerColor(color) darkens a fill.</summary>
        private const int DarkerColorSteps = 8;

        /// <summary>The colour a few steps darker, for the body of a shape drawn over a fill of that colour.</summary>
        internal Color DarkerColor(Color color)
        {
            return DarkerColor(color, DarkerColorSteps);
        }

        /// <summary>Each of R, G and B lowered by steps (not below 0); alpha is kept.</summary>
        internal static Color DarkerColor(Color color, int steps)
        {
            return Color.FromArgb(color.A, Math.Max(0, color.R - steps), Math.Max(0, color.G - steps), Math.Max(0, color.B - steps));
        }

        /// <summary>The colour as this shape shows it: washed out and emphasized as the shape is.</summary>
        internal Color FixColor(Color color)
        {
            return EffectiveColorModifiedForEmphasis(EffectiveColorModifiedForWashOut(color));
        }

        /// <summary>The colour FixColor gives, as it looks painted over white.</summary>
        internal Color GetActualFillColor(Color color)
        {
            Color shown = FixColor(color);
            float alpha = shown.A / 255f;
            return Color.FromArgb(255,
                (int)Math.Round(shown.R * alpha + 255 * (1 - alpha)),
                (int)Math.Round(shown.G * alpha + 255 * (1 - alpha)),
                (int)Math.Round(shown.B * alpha + 255 * (1 - alpha)));
        }

        /// <summary>Black on a light background, white on a dark one.</summary>
        internal static Color GetContrastColor(Color background)
        {
            double luminance = 0.299 * background.R + 0.587 * background.G + 0.114 * background.B;
            return luminance > 140 ? Color.Black : Color.White;
        }

        internal Color EffectiveColorModifiedForEmphasis(Color color)
        {
            return EffectiveColorModifiedForEmphasis(color, emphasized);
        }

        /// <summary>
        /// Emphasis keeps RGB and sets alpha to 100 of 255. Callers apply it after wash-out, so a
        /// washed-out colour is faded as well.
        /// </summary>
        internal static Color EffectiveColorModifiedForEmphasis(Color color, bool isEmphasized)
        {
            if (!isEmphasized)
            {
                return color;
            }
            int b = 100;
            return Color.FromArgb(b, color.R, color.G, color.B);
        }

        /// <summary>
        /// An empty or null user value falls back to the key's default for calculations. HTML-like
        /// text is parsed directly. Other non-null text is resolved through StyleBridge. Null
        /// yields Color.Empty, which GetColors treats as "use defaults".
        /// </summary>
        internal static Color GetUserDataColor(Entity entity, string key)
        {
            string colorKeyValue = entity.UserData[key];
            if (colorKeyValue == null || colorKeyValue == "")
                colorKeyValue = entity.UserData.GetDefaultValueForCalculations(key);
            if (HtmlColorHelper.LooksLikeHtmlColor(colorKeyValue)) return HexStringToColor(colorKeyValue);
            else if (colorKeyValue != null)
            {
                StyleBridge.ResolveEntityStyle(
                    entity,
                    key,
                    out string temp_colorValue, out Color result);
                return result;
            }
            return Color.Empty;
        }

        private static Color HexStringToColor(string htmlColor)
        {
            return HtmlColorHelper.HtmlStringToColor(htmlColor);
        }

        #endregion

        #region Paint

        public override void Paint(Graphics g, GoView view)
        {
            base.Paint(g, view);
            // Measurements made while painting use the paint Graphics. Resetting to null
            // afterwards makes later measurements go back to the static bitmap Graphics.
            MeasureGraphics = g;

            // When printing, only visible children are painted, one by one.
            if (!view.IsPrinting)
            {
                ShapeGroup.Paint(g, view);
            }
            else
            {
                foreach (object o in ShapeGroup)
                {
                    GoObject gobj = o as GoObject;
                    if (gobj != null && gobj.Visible)
                        gobj.Paint(g, view);
                }
            }

            if (HasCollapseHandle) PaintCollapseHandle(g, view);

            MeasureGraphics = null;
        }
        #endregion

        #region Click

        /// <summary>
        /// A click on the handle is consumed, so it does not also select the shape.
        /// </summary>
        public override bool OnSingleClick(GoInputEventArgs evt, GoView view)
        {
            if (HasVisibleChildren() && CollapseHandleBounds().Contains(evt.DocPoint))
            {
                // Expand/Collapse
                ToggleCollapsed(evt.Shift);
                return true;
            }
            else
            {
                return base.OnSingleClick(evt, view);
            }
        }

        #endregion

        #region Collapse handle
        /// <summary>
        /// A hit on the collapse handle returns this shape, so the click reaches OnSingleClick
        /// instead of the child objects. With selectableOnly set it also has to be selectable and
        /// viewable.
        /// </summary>
        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            if (HasCollapseHandle && HasVisibleChildren() && CollapseHandleBounds().Contains(p))
            {
                if (!selectableOnly || (CanSelect() && CanView()))
                {
                    return this;
                }
            }

            return base.Pick(p, selectableOnly);
        }

        protected virtual bool HasCollapseHandle { get { return true; } }

        protected virtual SizeF CollapseHandleSize
        {
            get
            {
                return new SizeF(14, 14);
            }
        }

        /// <summary>
        /// Empty bounds hide the handle and disable clicks on it. An expanded entity loses its
        /// handle when the view suppresses handles, but a collapsed one keeps it so it can still be
        /// expanded.
        /// </summary>
        protected virtual RectangleF CollapseHandleBounds()
        {
            if (GraphableEntity == null) return Rectangle.Empty;

            if (DiagramView != null && DiagramView.DontDrawCollapseHandles && !GraphableEntity.Collapsed) return Rectangle.Empty;

            if (!HasCollapseHandle) return Rectangle.Empty;

            return DefaultCollapseHandleBounds();
        }

        /// <summary>
        /// The handle is centred on the right edge for left-to-right entities and on the left edge
        /// otherwise, with its centre 26 below the top. A 14x14 handle at X 0 and width 150 spans X
        /// 143 to 157 and Y 19 to 33.
        /// </summary>
        protected virtual RectangleF DefaultCollapseHandleBounds()
        {
            if (GraphableEntity == null || (GraphableEntity != null && GraphableEntity.LeftToRight))
                return new RectangleF(
                Position.X + Size.Width - 0.5f * CollapseHandleSize.Width,
                Position.Y + 26f - CollapseHandleSize.Height / 2f,
                CollapseHandleSize.Width,
                CollapseHandleSize.Height);
            else
                return new RectangleF(
                Position.X - 0.5f * CollapseHandleSize.Width,
                Position.Y + 26f - CollapseHandleSize.Height / 2f,
                CollapseHandleSize.Width,
                CollapseHandleSize.Height);
        }

        /// <summary>
        /// Draw the round button which expands or collapses part of the entity tree.
        /// </summary>
        /// <param name="g"></param>
        /// <param name="view"></param>
        protected virtual void PaintCollapseHandle(Graphics g, GoView view)
        {
            // Besides the bounds check, the handle is not drawn when the view ignores collapsed
            // state or when no child is visible.
            if (g == null || view == null) return;
            if (GraphableEntity == null) return;
            if (DiagramView == null) return;
            if (DiagramView.IgnoreEntityCollapsedState) return;
            if (!HasVisibleChildren()) return;

            RectangleF r = CollapseHandleBounds();
            if (r.IsEmpty) return;

            DrawCollapseHandle(g, view, r);
        }

        /// <summary>
        /// The minus bar is always drawn. The vertical bar that turns it into a plus is added only
        /// while collapsed.
        /// </summary>
        protected virtual void DrawCollapseHandle(Graphics g, GoView view, RectangleF r)
        {
            GoShape.DrawEllipse(g, view, Pens.Black, Brushes.White, r.X, r.Y, r.Width, r.Height);

            float midY = r.Y + r.Height / 2;
            GoShape.DrawLine(g, view, Pens.Black, r.X + r.Width / 4, midY, r.X + r.Width * 3 / 4, midY);
            if (GraphableEntity.Collapsed)
            {
                float midX = r.X + r.Width / 2;
                GoShape.DrawLine(g, view, Pens.Black, midX, r.Y + r.Height / 4, midX, r.Y + r.Height * 3 / 4);
            }
        }

        /// <summary>
        /// Return true if the Entity this is shape for has children which can be displayed, that is
        /// has children, and one or more of them are not hidden by the filter.
        /// </summary>
        /// <returns></returns>
        protected virtual bool HasVisibleChildren()
        {
            if (GraphableEntity == null) return false;

            int childCount = 0;
            foreach (GraphableEntity ge in GraphableEntity.Children)
                if (DiagramView.Filter == null || (DiagramView.Filter != null && !DiagramView.Filter.IsHidden(ge)))
                    childCount++;

            return childCount > 0;
        }

        /// <summary>
        /// Expand or Collapse the entity object that the this graph shape represents.
        /// </summary>
        /// <param name="recursive"></param>
        protected virtual void ToggleCollapsed(bool recursive)
        {
            // Shift makes expanding recursive. Collapsing is always recursive.
            if (GraphableEntity.Collapsed)
            {
                if (recursive) GraphableEntity.ExpandRecursive();
                else GraphableEntity.Expand();
            }
            else
            {
                GraphableEntity.CollapseRecursive();
            }
        }

        #endregion

        #region Mouse Hover

        protected virtual bool CollapseHandleVisible
        {
            get
            {
                // The handle and adornments stay hidden during animations and while the view shows
                // selection handles, whatever the hover state.
                return collapseHandleVisible && !AnimationState.HasActiveAnimations && !DiagramView.HasHandles;
            }
            set
            {
                collapseHandleVisible = value;
            }
        }

        /// <summary>
        /// The hover area reaches 16 units beyond each side of the bounds, so the handle appears as
        /// the mouse approaches.
        /// </summary>
        protected virtual void UpdateHoverState(PointF mousePoint)
        {
            RectangleF q = Bounds;
            q.Inflate(16f, 16f);
            CollapseHandleVisible = q.Contains(mousePoint);
        }

        protected bool IsNearProbePoint(params EntityShape[] shapes)
        {
            foreach (EntityShape shape in shapes)
                if (IsNearProbePoint(shape)) return true;

            return false;
        }

        /// <summary>
        /// Near means within 32 units, straight-line, of the shape's Location. For example, a point
        /// 20 across and 20 down is about 28 away.
        /// </summary>
        protected bool IsNearProbePoint(EntityShape shape)
        {
            if (shape == null) return false;
            double xMove = shape.Location.X - ProbePoint.X;
            double yMove = shape.Location.Y - ProbePoint.Y;
            double arcLength = Math.Sqrt(xMove * xMove + yMove * yMove);
            if (arcLength < 32) return true;

            return false;
        }

        /// <summary>
        /// The probe point is stored first and hover is updated before visibility, because
        /// UpdateAdornmentVisibility reads CollapseHandleVisible.
        /// </summary>
        public virtual void SetProbePoint(PointF mousePoint)
        {
            ProbePoint = mousePoint;
            UpdateHoverState(mousePoint);
            UpdateAdornmentVisibility();

            foreach (ExtraInfoItem2 extraInfo in ExtraInfoItems)
                extraInfo.SetProbePoint(mousePoint);
        }

        public virtual void RefreshAdornments()
        {
            UpdateAdornmentVisibility();
        }

        protected virtual void UpdateAdornmentVisibility()
        {
            foreach (EntityShape adornment in adornments)
            {
                if (adornment.IsInteractive)
                {
                    adornment.Visible = CollapseHandleVisible;
                }
                // An ActionHandle stays hidden on a read-only entity even while hovering.
                if (adornment is ActionHandle && adornment.Visible && Entity != null && Entity.IsReadOnly)
                    adornment.Visible = false;
                adornment.InvalidateViews();
            }
        }
        #endregion

        #region Layer Support

        /// <summary>
        /// This can be overridden to control what Layer a shape is drawn on.
        /// </summary>
        internal virtual LayerKey DefaultLayer
        {
            get
            {
                return LayerNames.Foreground;
            }
        }

        internal void AttachToDocument(GoDocument doc)
        {
            AttachToDocument(doc, DefaultLayer);
        }

        internal void AttachToDocument(GoDocument doc, LayerKey sname)
        {
            AttachToDocument(doc, sname, this);
        }

        /// <summary>
        /// If the named layer does not exist, the object goes to the document's default layer.
        /// </summary>
        internal void AttachToDocument(GoDocument doc, LayerKey sname, GoObject obj)
        {
            GoLayer layer = doc.Layers.Find(sname);
            if (layer == null) layer = doc.Layers.Default;
            layer.Add(obj);
        }

        /// <summary>
        /// This does nothing unless the shape is already in a document that has a Tool layer.
        /// </summary>
        internal void AddToDiagramLayer()
        {
            GoDocument doc = this.Document;
            if (doc != null)
            {
                GoLayer layer = doc.Layers.Find(LayerNames.Tool);
                if (layer != null) layer.Add(this);
            }
        }

        /// <summary>
        /// Adornments and extra info rows are not children of this shape, so layer changes are
        /// passed on to them explicitly.
        /// </summary>
        protected override void OnLayerChanged(GoLayer oldlayer, GoLayer newlayer, GoObject mainObj)
        {
            foreach (EntityShape adornment in adornments)
            {
                adornment.OnLayerChanged(oldlayer, newlayer, mainObj);
            }
            foreach (ExtraInfoItem2 eis in ExtraInfoItems)
            {
                eis.OnLayerChanged(oldlayer, newlayer, mainObj);
            }
            base.OnLayerChanged(oldlayer, newlayer, mainObj);
        }
        #endregion

        #region Text and Extra Info

        /// <summary>
        /// The order matters. Wash-out is computed before fonts because the TextColor setter uses
        /// the current WashOutColors. Rows are rebuilt before Relayout so layout sees the right row
        /// count.
        /// </summary>
        public virtual void RefreshAll()
        {
            // This forces the next layout to reapply colours, because wash-out or emphasis may
            // have changed.
            needsColorRefresh = true;

            UpdateWashOut();
            if (GraphableEntity != null)
            {
                ApplyEntityFonts();
            }
            if (Entity != null)
            {
                Caption = Entity.Text;
            }

            ApplyCauseText();

            // Adornments start hidden. Hover handling in UpdateAdornmentVisibility shows them
            // again.
            foreach (EntityShape adornment in adornments)
            {
                adornment.Visible = false;
            }
            Relayout();
        }

        protected virtual void ApplyEntityFonts()
        {
            TextFont = (GraphableEntity.IsDefaultFont ? GraphableEntity.OwningBowTieCaseFile.DisplayOptions.DefaultFont.Font : GraphableEntity.Font).WindowsFont;
            TextColor = GraphableEntity.IsDefaultFontColor
                ? GraphableEntity.OwningBowTieCaseFile.DisplayOptions.DefaultFont.Color
                : GraphableEntity.FontColor;
            ExtraInfoFont = (GraphableEntity.IsDefaultExtraInfoFont
                ? GraphableEntity.OwningBowTieCaseFile.DisplayOptions.DefaultExtraInfoFont.Font
                : GraphableEntity.ExtraInfoFont).WindowsFont;
            ExtraInfoFontColor = GraphableEntity.IsDefaultExtraInfoFontColor
                ? GraphableEntity.OwningBowTieCaseFile.DisplayOptions.DefaultExtraInfoFont.Color
                : GraphableEntity.ExtraInfoFontColor;
        }

        /// <summary>
        /// Fonts and colours are set on every row, even when extra info is then not shown.
        /// </summary>
        protected virtual void ApplyCauseText()
        {
            RebuildExtraInfo();
            foreach (ExtraInfoItem2 item in ExtraInfoItems)
            {
                item.Font = ExtraInfoFont;
                item.Color = ExtraInfoFontColor;
            }
            if (!ShowsExtraInfo) return;
            ApplyCauseText(0);
        }

        protected void ApplyCauseText(int index)
        {
            BowTieCaseFile caseFile = Entity.OwningBowTieCaseFile;
            DiagramDisplayOptions displayOptions = caseFile.DisplayOptions;
            Type systemType = Entity.GetType();

            // FixedNoExtraInfo mode or an empty configuration leaves all rows as reset by
            // RebuildExtraInfo.
            if (displayOptions.ShapeSizingMode == DiagramDisplayOptions.ShapeSizingModeEnum.FixedNoExtraInfo)
                return;

            StylingPropertyInfo[] extraInfosToDisplay = displayOptions.GetExtraInformationToDisplay(Entity.GetType(), true);
            if (extraInfosToDisplay.Length == 0)
            {
                return;
            }

            // Rows are filled grouped by kind: user data, simple, look-up, calculated, then linked
            // children. This order does not follow the order in which the display options list
            // them.
            var extraInfos = GroupStylingByKind(caseFile, systemType);

            index = AddUserDataRows(index, Entity, extraInfos);
            index = AddSimpleRows(index, Entity, extraInfos);
            index = AddLookUpRows(index, Entity, extraInfos);
            index = AddCalculatedRows(index, Entity, extraInfos);
            index = AddLinkedChildRows(index, Entity, extraInfos);
        }

        /// <summary>
        /// Every kind is pre-seeded with an empty list, so the Add*Rows methods can index any kind
        /// without a missing key.
        /// </summary>
        protected static Dictionary<StylingPropertyInfo.PropertyKindEnum, List<StylingPropertyInfo>> GroupStylingByKind(BowTieCaseFile caseFile, Type systemType)
        {
            StylingPropertyInfo[] extraInfosToDisplay = caseFile.DisplayOptions.GetExtraInformationToDisplay(systemType, true);

            Dictionary<StylingPropertyInfo.PropertyKindEnum, List<StylingPropertyInfo>> result = new Dictionary<StylingPropertyInfo.PropertyKindEnum, List<StylingPropertyInfo>>();
            foreach (StylingPropertyInfo.PropertyKindEnum kind in Enum.GetValues(typeof(StylingPropertyInfo.PropertyKindEnum)))
                result.Add(kind, new List<StylingPropertyInfo>());

            foreach (StylingPropertyInfo stylePropertyInfo in extraInfosToDisplay)
                result[stylePropertyInfo.PropertyKind].Add(stylePropertyInfo);

            return result;
        }

        protected int AddUserDataRows(int index, Entity entity, Dictionary<StylingPropertyInfo.PropertyKindEnum, List<StylingPropertyInfo>> extraInfosListByKind)
        {
            foreach (StylingPropertyInfo stylePropertyInfo in extraInfosListByKind[StylingPropertyInfo.PropertyKindEnum.UserDataKey])
            {
                index = AddUserDataRow(index, entity, stylePropertyInfo);
            }
            return index;
        }

        protected int AddUserDataRow(int index, Entity entity, StylingPropertyInfo stylePropertyInfo)
        {
            bool longText = stylePropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
            ExtraInfoItems[index].PopulateUserDataText(
                entity,
                stylePropertyInfo.PropertyName,
                longText,
                WashOutColors,
                Emphasized
                );
            index++;
            return index;
        }

        protected int AddSimpleRows(int index, Entity entity, Dictionary<StylingPropertyInfo.PropertyKindEnum, List<StylingPropertyInfo>> extraInfosListByKind)
        {
            foreach (StylingPropertyInfo stylePropertyInfo in extraInfosListByKind[StylingPropertyInfo.PropertyKindEnum.Simple])
            {
                index = AddSimpleRow(index, entity, stylePropertyInfo);
            }
            return index;
        }

        protected int AddSimpleRow(int index, Entity entity, StylingPropertyInfo stylePropertyInfo)
        {
            EntityPropertyInfo epi = stylePropertyInfo.GetEntitySimplePropertyInfo(entity);
            bool longText = stylePropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
            ExtraInfoItems[index].PopulateExtraInfoSmartTextSimple(
                this,
                entity,
                epi,
                longText,
                WashOutColors,
                Emphasized,
                stylePropertyInfo.TextAlign);
            index++;
            return index;
        }

        protected int AddLookUpRows(int index, Entity entity, Dictionary<StylingPropertyInfo.PropertyKindEnum, List<StylingPropertyInfo>> extraInfosListByKind)
        {
            foreach (StylingPropertyInfo stylePropertyInfo in extraInfosListByKind[StylingPropertyInfo.PropertyKindEnum.PropertyLookUp])
            {
                if ((entity is BowTieControl c && stylePropertyInfo.PropertyName == StringTable.GetResourceString(10584) && c.Hazard?.HasLocalHazard == true)
                 || (entity is Hazard h && stylePropertyInfo.PropertyName == StringTable.GetResourceString(10559) && h.HasLocalHazard))
                {
                    // if we have a local Hazard set, we shouldn't show parent Hazard info in the ExtraInfo
                    continue;
                }

                index = AddLookUpRow(index, entity, stylePropertyInfo);
            }
            return index;
        }

        /// <summary>
        /// Throws if the entity has no such look-up property. The value is cast to Entity.
        /// </summary>
        protected virtual int AddLookUpRow(int index, Entity entity, StylingPropertyInfo stylePropertyInfo)
        {
            EntityPropertyInfo tempEntityProprtyInfo = stylePropertyInfo.GetEntityLookUpPropertyInfo(entity);
            if (tempEntityProprtyInfo == null)
                throw new ApplicationException(StringTable.GetResourceString(245167));

            Entity propertyValue = (Entity)tempEntityProprtyInfo.PropertyValue;

            bool longText = stylePropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
            ExtraInfoItems[index].PopulateExtraInfoSmartTextLookUp(
                this,
                entity,
                propertyValue,
                longText,
                WashOutColors,
                Emphasized,
                null
                );
            index++;
            return index;
        }

        protected int AddCalculatedRows(int index, Entity entity, Dictionary<StylingPropertyInfo.PropertyKindEnum, List<StylingPropertyInfo>> extraInfosListByKind)
        {
            foreach (StylingPropertyInfo stylePropertyInfo in extraInfosListByKind[StylingPropertyInfo.PropertyKindEnum.Calculated])
            {
                index = AddCalculatedRow(index, entity, stylePropertyInfo);
            }
            return index;
        }

        protected int AddCalculatedRow(int index, Entity entity, StylingPropertyInfo stylePropertyInfo)
        {
            EntityPropertyInfo entityPropertyInfo = stylePropertyInfo.GetEntityCalculatedDataPropertyInfo(entity);
            if (entityPropertyInfo == null) throw new ApplicationException(StringTable.GetResourceString(245167));
            bool longText = stylePropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
            ExtraInfoItems[index].PopulateExtraInfoSmartTextCalculated(
                this,
                entityPropertyInfo,
                longText,
                WashOutColors,
                Emphasized);
            index++;
            return index;
        }

        protected int AddLinkedChildRows(int index, Entity entity, Dictionary<StylingPropertyInfo.PropertyKindEnum, List<StylingPropertyInfo>> extraInfosListByKind)
        {
            foreach (StylingPropertyInfo stylePropertyInfo in extraInfosListByKind[StylingPropertyInfo.PropertyKindEnum.LinkedChildCollection])
            {
                index = AddLinkedChildRow(index, entity, stylePropertyInfo);
            }
            return index;
        }

        protected int AddLinkedChildRow(int index, Entity entity, StylingPropertyInfo stylePropertyInfo)
        {
            EntityChildCollectionInfo entityChildCollectionInfo = stylePropertyInfo.GetEntityChildCollectionInfo(entity);
            if (entityChildCollectionInfo == null) throw new ApplicationException(StringTable.GetResourceString(289992));

            AdvancedDiagramFilter advancedFilter = null;
            FilterStack filterStack = DiagramView.Filter as FilterStack;
            if (filterStack != null)
                advancedFilter = filterStack.Get<AdvancedDiagramFilter>();

            // Every child takes a row, even one the advanced filter hides. The hidden row is
            // emptied rather than dropped, so later indexes still match CountExtraInfoRows.
            foreach (Entity childEntity in entityChildCollectionInfo.Collection)
            {
                bool longText = stylePropertyInfo.Format == StylingPropertyInfo.FormatEnum.Long;
                ExtraInfoItem2 currentEIS = ExtraInfoItems[index];
                if (advancedFilter == null || !advancedFilter.IsHidden(childEntity))
                {
                    currentEIS.PopulateExtraInfoSmartTextLinkedChild(
                        this,
                        entity,
                        childEntity,
                        longText,
                        WashOutColors,
                        Emphasized
                        );
                }
                else
                {
                    currentEIS.Empty();
                }
                index++;
            }
            return index;
        }

        #endregion

        #region Incidents

        /// <summary>
        /// Clears all outputs first, so a null entity or null state leaves count 0 and empty
        /// collections. Count is per back link, while diagrams and incidents are distinct. Three
        /// links, two of them in one diagram, give count 3 and two diagrams.
        /// </summary>
        internal static void CountBbmAppearances(TraversalState state, Entity entity, List<Incident> incidents, List<IncidentDiagram> diagrams, OrderedDictionary<BbmEvent.Appearances, int> appearanceCounts, out int count)
        {
            count = 0;
            incidents.Clear();
            diagrams.Clear();
            appearanceCounts.Clear();
            if (entity == null) return;

            OrderedDictionary<BbmEvent.Appearances, int> totals = new OrderedDictionary<BbmEvent.Appearances, int>();
            if (state != null)
            {
                // Every appearance is preset to 0 so the increment below never meets a missing
                // key.
                foreach (BbmEvent.Appearances appearance in Enum.GetValues(typeof(BbmEvent.Appearances)).Cast<BbmEvent.Appearances>())
                    totals[appearance] = 0;

                foreach (BackLink backLink in entity.BackLinks)
                {
                    // Back links on the clipboard are skipped, and so is any parent whose type is
                    // not exactly BbmEvent; subclasses do not count.
                    if (backLink.IsOnClipboard || backLink.Parent.GetType() != typeof(BbmEvent)) continue;

                    BbmEvent bbmEvent = (BbmEvent)backLink.Parent;
                    // The event's parent is cast to IncidentDiagram and its grandparent to
                    // Incident, so both must exist.
                    if (bbmEvent.Parent == null || bbmEvent.Parent.Parent == null) continue;

                    IncidentDiagram diagram = (IncidentDiagram)bbmEvent.Parent;
                    Incident incident = (Incident)bbmEvent.Parent.Parent;
                    if (state.IsDiagramIncluded(diagram))
                    {
                        count++;
                        totals[bbmEvent.Appearance]++;
                        if (!diagrams.Contains(diagram)) diagrams.Add(diagram);
                        if (!incidents.Contains(incident)) incidents.Add(incident);
                    }
                }
            }

            if (count > 0)
            {
                // Only appearances with a non-zero total are copied, in enum order.
                foreach (BbmEvent.Appearances appearance in totals.Keys)
                {
                    if (totals[appearance] > 0) appearanceCounts[appearance] = totals[appearance];
                }
            }
        }

        /// <summary>
        /// One box is created per row, including emptied rows, each as wide as the item.
        /// </summary>
        protected static void CopyExtraInfoRows(BowTieCaseFile caseFile, DiagramItem item, IHasExtraInfo target)
        {
            foreach (ExtraInfoItem2 row in item.ExtraInfoItems)
            {
                ExtraInfoBox box = row.CreateExtraInfoBox(caseFile, item.Width);
                target.ExtraInfoItems.Add(box);
            }
        }

        #endregion
    }
}
