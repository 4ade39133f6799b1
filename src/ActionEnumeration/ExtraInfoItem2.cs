using System;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// One row of extra information under a diagram node: a framed text (a user data value, a
    /// property, a looked-up or calculated value, a linked child) or a bar chart. The frame and the
    /// text live in the node's extra-info group; a bar lives in the chart layer. A row with nothing
    /// to show takes no height.
    /// </summary>
    internal sealed class ExtraInfoItem2
    {
        private const float Padding = 2f;
        private const float MinimumTextHeight = 14f;

        private readonly GoGroup group;
        private readonly GoRectangle frame = new GoRectangle();
        private readonly AlignedTextBlock textBlock = new AlignedTextBlock();
        private GoShape bar;
        private Color backColor = Color.Empty;
        private Color textColor = Color.Empty;
        private bool washOut;
        private bool emphasized;
        private bool hovered;
        private float rowHeight;
        private Font font = SystemFonts.DefaultFont;
        private Color color = Color.Black;

        internal ExtraInfoItem2(ICollapsibleDiagramView diagramView, GoGroup group)
        {
            this.group = group;
            frame.Selectable = false;
            frame.Brush = null;
            textBlock.Selectable = false;
            group.Add(frame);
            group.Add(textBlock);
            Reset();
        }

        #region Appearance

        public Pen BorderPen { get; set; }

        public Font Font
        {
            get { return font; }
            set { font = value ?? SystemFonts.DefaultFont; textBlock.Font = font; }
        }

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public bool Shadowed
        {
            get { return frame.Shadowed; }
            set { frame.Shadowed = value; }
        }

        /// <summary>How many barriers of a group share this row's value; more than one is shown.</summary>
        public int DuplicateCount { get; set; }

        /// <summary>The entity whose value the row shows.</summary>
        public Entity OwningEntity { get; internal set; }

        /// <summary>The height the last Layout gave the row.</summary>
        public float RowHeight
        {
            get { return rowHeight; }
        }

        private bool IsEmpty
        {
            get { return bar == null && string.IsNullOrEmpty(textBlock.Text); }
        }

        #endregion

        #region Content

        /// <summary>Shows the given text for the entity.</summary>
        public void Attach(Entity entity, string text, bool washOutColors, bool isEmphasized, int duplicateCount)
        {
            DuplicateCount = duplicateCount;
            SetContent(entity, text, Color.Empty, Color.Empty, TextAlignment.Center, washOutColors, isEmphasized);
        }

        /// <summary>
        /// A user data value; the long format puts the key's display name before it. A colour
        /// stored with the value colours the row.
        /// </summary>
        public void PopulateUserDataText(Entity entity, string key, bool longText, bool washOutColors, bool isEmphasized)
        {
            string value = entity.UserData.Results[key];
            if (string.IsNullOrWhiteSpace(value)) value = entity.UserData[key];
            if (string.IsNullOrWhiteSpace(value)) value = entity.UserData.GetDefaultValueForCalculations(key);
            value = value == null ? "" : value.Trim();
            string text = longText ? entity.OwningBowTieCaseFile.GetUserDataDisplayNameFor(entity, key) + ": " + value : value;
            SetContent(entity, text, Color.Empty, Color.Empty, TextAlignment.Center, washOutColors, isEmphasized);
        }

        /// <summary>
        /// A property of the entity itself; the long format puts the property's description
        /// before the value.
        /// </summary>
        public void PopulateExtraInfoSmartTextSimple(DiagramItem item, Entity entity, EntityPropertyInfo propertyInfo, bool longText, bool washOutColors, bool isEmphasized, StylingPropertyInfo.TextAlignEnum alignment)
        {
            string value = "";
            if (propertyInfo != null && propertyInfo.PropertyValue != null)
            {
                object propertyValue = propertyInfo.PropertyValue;
                if (propertyValue is DateTime)
                    value = (DateTime)propertyValue == DateTime.MinValue ? "" : ((DateTime)propertyValue).ToShortDateString();
                else
                    value = propertyValue.ToString();
            }
            string text = longText && propertyInfo != null ? entity.GetPropertyDescription(propertyInfo.PropertyName) + ": " + value : value;
            SetContent(entity, text, Color.Empty, Color.Empty, (TextAlignment)alignment, washOutColors, isEmphasized);
        }

        /// <summary>
        /// An entity a property of the entity points at (a category, an effectiveness, ...): its
        /// code in the short format, its text in the long one, in its own colours.
        /// </summary>
        public void PopulateExtraInfoSmartTextLookUp(DiagramItem item, Entity entity, Entity value, bool longText, bool washOutColors, bool isEmphasized, string prefix)
        {
            string text = value == null || value.IsNullValue ? "" : longText ? value.Text : ShortText(value);
            if (!string.IsNullOrEmpty(prefix) && text != "") text = prefix + text;
            IHasColors colors = value as IHasColors;
            SetContent(entity, text, colors != null ? colors.Color : Color.Empty, colors != null ? colors.TextColor : Color.Empty,
                TextAlignment.Center, washOutColors, isEmphasized);
        }

        /// <summary>A calculated value: its text, in its colours.</summary>
        public void PopulateExtraInfoSmartTextCalculated(DiagramItem item, EntityPropertyInfo propertyInfo, bool longText, bool washOutColors, bool isEmphasized)
        {
            object value = propertyInfo.PropertyValue;
            TextAndColor textAndColor = value as TextAndColor;
            string text = textAndColor == null ? "" : longText ? textAndColor.LongText : textAndColor.Text;
            IHasColors colors = value as IHasColors;
            Color back = colors != null ? colors.Color : textAndColor != null ? textAndColor.Color : Color.Empty;
            Color fore = colors != null ? colors.TextColor : textAndColor != null ? textAndColor.TextColor : Color.Empty;
            SetContent(item.Entity, text, back, fore, TextAlignment.Center, washOutColors, isEmphasized);
        }

        /// <summary>An item of a linked collection (a document link, an activity, ...).</summary>
        public void PopulateExtraInfoSmartTextLinkedChild(DiagramItem item, Entity entity, Entity child, bool longText, bool washOutColors, bool isEmphasized)
        {
            string text = longText ? child.Text : ShortText(child);
            IHasColors colors = child as IHasColors;
            SetContent(entity, text, colors != null ? colors.Color : Color.Empty, colors != null ? colors.TextColor : Color.Empty,
                longText ? TextAlignment.Left : TextAlignment.Center, washOutColors, isEmphasized);
        }

        /// <summary>A bar of question-answer profiles.</summary>
        public void SetQnnBar(QnnBar qnnBar, bool washOutColors, bool isEmphasized)
        {
            qnnBar.IsWashedOut = washOutColors;
            SetBar(qnnBar, washOutColors, isEmphasized);
        }

        /// <summary>A bar of performance profiles.</summary>
        public void SetProfileBar(DiagramItem item, bool washOutColors, ProfileBar profileBar)
        {
            profileBar.IsWashedOut = washOutColors;
            OwningEntity = item.Entity;
            SetBar(profileBar, washOutColors, false);
        }

        private void SetBar(GoShape newBar, bool washOutColors, bool isEmphasized)
        {
            RemoveBar();
            bar = newBar;
            washOut = washOutColors;
            emphasized = isEmphasized;
            textBlock.Text = "";
            GoLayer layer = group.Layer;
            if (layer != null) AddBarToDocument(layer.Document);
        }

        private static string ShortText(Entity entity)
        {
            if (entity.IsNullValue) return "";
            IHasCode hasCode = entity as IHasCode;
            if (hasCode != null && hasCode.Code.Trim() != "") return hasCode.Code;
            return entity.Text;
        }

        private void SetContent(Entity entity, string text, Color back, Color fore, TextAlignment alignment, bool washOutColors, bool isEmphasized)
        {
            RemoveBar();
            OwningEntity = entity;
            backColor = back;
            textColor = fore;
            washOut = washOutColors;
            emphasized = isEmphasized;
            if (DuplicateCount > 1 && text != "") text = text + " (" + DuplicateCount + ")";
            textBlock.Text = text ?? "";
            textBlock.MultilineMode = false;
            textBlock.Alignment = alignment == TextAlignment.Left ? GoObject.TopLeft : alignment == TextAlignment.Right ? GoObject.TopRight : GoObject.MiddleTop;
        }

        #endregion

        #region Layout

        /// <summary>
        /// Places the row at origin, width wide, and sets its height: the wrapped text plus
        /// padding, or the bar.
        /// </summary>
        public void Layout(Graphics g, float width, PointF origin)
        {
            if (IsEmpty)
            {
                Empty();
                return;
            }
            frame.Visible = true;
            if (bar != null)
            {
                ProfileBar profileBar = bar as ProfileBar;
                if (profileBar != null) profileBar.SetBarLength(width - 2 * Padding);
                else ((QnnBar)bar).SetBarLength(width - 2 * Padding);
                bar.Position = new PointF(origin.X + Padding, origin.Y + Padding);
                bar.Visible = true;
                textBlock.Visible = false;
                rowHeight = bar.Height + 2 * Padding;
            }
            else
            {
                float textWidth = Math.Max(1f, width - 2 * Padding);
                SizeF measured = g != null ? g.MeasureString(textBlock.Text, font, (int)textWidth) : new SizeF(textWidth, font.GetHeight());
                float textHeight = Math.Max(MinimumTextHeight, (float)Math.Ceiling(measured.Height));
                textBlock.Visible = true;
                textBlock.Bounds = new RectangleF(origin.X + Padding, origin.Y + Padding, textWidth, textHeight);
                rowHeight = textHeight + 2 * Padding;
            }
            frame.Bounds = new RectangleF(origin.X, origin.Y, width, rowHeight);
            ApplyColors();
        }

        private void ApplyColors()
        {
            Color fore = textColor.IsEmpty ? color : textColor;
            textBlock.TextColor = DiagramItem.EffectiveColorModifiedForEmphasis(DiagramItem.EffectiveColorModifiedForWashOut(fore, washOut), emphasized);
            if (backColor.IsEmpty)
                frame.Brush = null;
            else
                frame.Brush = new SolidBrush(DiagramItem.EffectiveColorModifiedForEmphasis(DiagramItem.EffectiveColorModifiedForWashOut(backColor, washOut), emphasized));
            Pen pen = BorderPen == null ? null : (Pen)BorderPen.Clone();
            if (pen != null && hovered) pen.Color = EntityShape.GetHighlightColor(true, pen.Color);
            frame.Pen = pen;
        }

        /// <summary>Marks the row hovered while the mouse is over it.</summary>
        public void SetProbePoint(PointF mousePoint)
        {
            bool over = frame.Visible && frame.Bounds.Contains(mousePoint);
            if (over == hovered) return;
            hovered = over;
            ApplyColors();
        }

        /// <summary>Shows nothing and takes no height; the content is kept.</summary>
        public void Empty()
        {
            rowHeight = 0;
            frame.Visible = false;
            textBlock.Visible = false;
            if (bar != null) bar.Visible = false;
        }

        /// <summary>Clears the content, ready to be filled again.</summary>
        public void Reset()
        {
            RemoveBar();
            OwningEntity = null;
            DuplicateCount = 0;
            backColor = Color.Empty;
            textColor = Color.Empty;
            hovered = false;
            textBlock.Text = "";
            Empty();
        }

        #endregion

        #region Document

        /// <summary>The bar follows its node into and out of documents.</summary>
        public void OnLayerChanged(GoLayer oldLayer, GoLayer newLayer, GoObject mainObj)
        {
            if (bar == null) return;
            if (newLayer == null) bar.Remove();
            else AddBarToDocument(newLayer.Document);
        }

        private void AddBarToDocument(GoDocument document)
        {
            ProfileBar profileBar = bar as ProfileBar;
            if (profileBar != null) profileBar.AddToDocument(document);
            else ((QnnBar)bar).AddToDocument(document);
        }

        private void RemoveBar()
        {
            if (bar == null) return;
            bar.Remove();
            bar = null;
        }

        /// <summary>Lets go of the bar before the row is dropped.</summary>
        public void Release()
        {
            RemoveBar();
        }

        public void RemoveFromGroup(GoGroup owner)
        {
            owner.Remove(frame);
            owner.Remove(textBlock);
        }

        /// <summary>The row as a box of the SVG export.</summary>
        public ExtraInfoBox CreateExtraInfoBox(BowTieCaseFile caseFile, float width)
        {
            ExtraInfoBox box = new ExtraInfoBox(caseFile);
            box.Location = frame.Position;
            box.Size = new SizeF(width, rowHeight);
            box.Text = bar != null ? "" : textBlock.Text;
            box.TextColor = textColor.IsEmpty ? color : textColor;
            if (!backColor.IsEmpty) box.BackColor = backColor;
            box.AlignmentCenter = textBlock.Alignment == GoObject.MiddleTop;
            return box;
        }

        #endregion
    }
}
