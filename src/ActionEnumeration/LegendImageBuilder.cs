/*
 * Renders a legend image for an entity type that implements IHasColors: a title row, then one row
 * per entity with a color swatch and the entity's text. The entity's colors and hatch style are
 * read by reflection. The legend is drawn either onto a 32-bit ARGB bitmap or into an EMF+ dual
 * metafile, with every size derived from one clamped scale factor. FocusAwareSelection moves
 * selection handle objects into its own layer and keeps each focusable handle's focus flag in step
 * with the view's focus. SelectionsLayer has to be assigned before handles are added or focus
 * events arrive, because those paths read it.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Reflection;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using Northwoods.Go;

namespace ActionEnumeration
{
    public sealed class LegendImageBuilder
    {
        public LegendImageBuilder()
        {
        }

        /// <summary>
        /// Returns null when caseFile or entityType is null, or when the type does not implement
        /// IHasColors. All layout values are 96-dpi units multiplied by the clamped scale.
        /// </summary>
        public static Image CreateColorLegend(float scale, Type entityType, bool hideTitle, LegendOutputKind outputKind, BowTieCaseFile caseFile)
        {
            if (caseFile == null)
            {
                return null;
            }
            Type type = entityType;
            if (type == null)
            {
                return null;
            }
            Type elementType = typeof(IHasColors);
            if (!elementType.IsAssignableFrom(type))
            {
                return null;
            }
            Entity[] allEntitiesForBinding;
            // When HasNullValue is false for the type, the linking list is used; otherwise the
            // binding list is used. In both cases the result is materialized into an array so it
            // can be walked twice: once to measure and once to draw.
            if (!BowTieCaseFile.HasNullValue(entityType)) {
                allEntitiesForBinding = System.Linq.Enumerable.ToArray(caseFile.GetAllEntitiesForLinking(entityType));
            } else {
                allEntitiesForBinding = caseFile.GetAllEntitiesForBinding(entityType);
            }
            Entity[] entities = allEntitiesForBinding;
            // Clamps scale into the DPI-adjusted range. For example, a request of 10 on a 96-dpi
            // reference control becomes 5.
            float maxScale = DpiTools.From96Dpi(DpiAnchor.ReferenceControl, 5f);
            if (scale > maxScale)
            {
                scale = maxScale;
            }
            float minScale = DpiTools.From96Dpi(DpiAnchor.ReferenceControl, 0.1f);
            if (scale < minScale)
            {
                scale = minScale;
            }
            // At scale 1 this gives rowHeight 14, padding 3, a 30x8 swatch and 4-pixel margins.
            // The 8000-pixel width only bounds text measurement.
            int rowHeight = Convert.ToInt32(14f * scale);
            int padding = Convert.ToInt32(3f * scale);
            Size swatchSize = new Size(Convert.ToInt32(30f * scale), rowHeight - 2 * padding);
            Size maxTextSize = new Size(Convert.ToInt32(8000f * scale), rowHeight);
            int marginX = Convert.ToInt32(4f * scale);
            int marginY = Convert.ToInt32(4f * scale);
            Color backColor = SystemColors.Window;
            // The 1x1 bitmap exists only to provide a Graphics for MeasureString, before the real
            // image size is known.
            using (Graphics measureGraphics = Graphics.FromImage(new Bitmap(1, 1)))
            {
                using (Brush brush = new SolidBrush(Color.Black))
                {
                    using (Pen pen = new Pen(Brushes.DarkGray, 1f))
                    {
                        using (Font titleFont = new Font(StringTable.GetResourceString(288877), Convert.ToSingle(10f * scale), FontStyle.Bold, GraphicsUnit.Pixel))
                        {
                            using (Font itemFont = new Font(StringTable.GetResourceString(7415), Convert.ToSingle(10f * scale), GraphicsUnit.Pixel))
                            {
                                // The color and hatch properties are found by name once, then read
                                // for every row in the drawing loop.
                                PropertyInfo firstColorProperty = entityType.GetProperty(StringTable.GetResourceString(288892));
                                PropertyInfo secondColorProperty = entityType.GetProperty(StringTable.GetResourceString(288903));
                                PropertyInfo hatchStyleProperty = entityType.GetProperty(StringTable.GetResourceString(288928));
                                // The title row is always counted, even when hideTitle is set. For
                                // example, three entities at scale 1 give 2*4 + 4*14 + 3 = 67
                                // pixels.
                                int imageHeight = 2 * marginY + (entities.Length + 1) * rowHeight + padding;
                                string title = string.Format(DiagramStrings.ColorLegendControl_ColorLegendOf0, caseFile.GetPluralTypeDescription(entityType));
                                // Starts the width at the title's measured width, then widens it
                                // to the widest entity text.
                                int imageWidth = measureGraphics.MeasureString(title, titleFont, maxTextSize).ToSize().Width;
                                foreach (Entity entity in entities)
                                {
                                    string entityText = entity.Text;
                                    SizeF sizeF = measureGraphics.MeasureString(entityText, itemFont, maxTextSize);
                                    if (sizeF.ToSize().Width > imageWidth)
                                    {
                                        imageWidth = sizeF.ToSize().Width;
                                    }
                                }
                                // Adds room for the margins, the swatch and the gap after it. For
                                // example, a widest text of 100 at scale 1 gives 100 + 12 + 3 + 30
                                // = 145.
                                imageWidth += 3 * marginX + padding + swatchSize.Width;
                                Image legendImage = null;
                                Metafile metafile = null;
                                // A metafile needs a reference device context, taken here from a
                                // throwaway bitmap. The frame rectangle in pixel units fixes the
                                // metafile's size, and the HDC must be released before that
                                // Graphics is disposed.
                                if (outputKind == LegendOutputKind.Metafile)
                                {
                                    legendImage = new Bitmap(1, 1);
                                    using (Graphics hdcGraphics = Graphics.FromImage(legendImage))
                                    {
                                        IntPtr hdc = hdcGraphics.GetHdc();
                                        metafile = new Metafile(hdc, new RectangleF(0f, 0f, imageWidth, imageHeight), MetafileFrameUnit.Pixel, EmfType.EmfPlusDual);
                                        hdcGraphics.ReleaseHdc(hdc);
                                    }
                                    legendImage = metafile;
                                }
                                else
                                {
                                    // GDI+ raises ArgumentException for bitmap sizes it cannot
                                    // allocate. The requested size is written to the console
                                    // before the exception is rethrown to the caller.
                                    try
                                    {
                                        legendImage = new Bitmap(imageWidth, imageHeight, PixelFormat.Format32bppArgb);
                                    }
                                    catch (ArgumentException)
                                    {
                                        Console.WriteLine(string.Format(StringTable.GetResourceString(288943), imageWidth, imageHeight));
                                        throw;
                                    }
                                }
                                Graphics legendGraphics = Graphics.FromImage(legendImage);
                                try
                                {
                                    // Fills the whole canvas with the window background so the
                                    // bitmap has no transparent pixels.
                                    legendGraphics.Clear(backColor);
                                    Point location = new Point(marginX, marginY);
                                    StringFormat stringFormat = new StringFormat();
                                    stringFormat.Alignment = StringAlignment.Center;
                                    // The title is centered inside the top row, which spans the
                                    // width between the left and right margins.
                                    Rectangle rectangle = new Rectangle(location, new Size(imageWidth - 2 * marginX, rowHeight));
                                    if (!hideTitle)
                                    {
                                        legendGraphics.DrawString(title, titleFont, brush, rectangle, stringFormat);
                                    }
                                    // Row 0 belongs to the title, so entity rows start at 1.
                                    int rowIndex = 1;
                                    foreach (Entity rowEntity in entities)
                                    {
                                        string rowText = rowEntity.Text;
                                        HatchStyle hatchStyle = (HatchStyle)hatchStyleProperty.GetValue(rowEntity, new object[0]);
                                        Color color = (Color)firstColorProperty.GetValue(rowEntity, new object[0]);
                                        Color color2 = (Color)secondColorProperty.GetValue(rowEntity, new object[0]);
                                        // The swatch sits one padding lower than the row's text.
                                        // At scale 1, row 1 puts the swatch at y = 14 + 3 + 4 + 3
                                        // = 24, and it ends at 32.
                                        location = new Point(marginX, rowIndex * rowHeight + padding + marginY + padding);
                                        rectangle = new Rectangle(location, swatchSize);
                                        // A non-negative hatch style draws a hatch with the second
                                        // color as foreground over the first. A negative value
                                        // draws a horizontal gradient whose sigma bell shape puts
                                        // the second color at the center and the first color at
                                        // both edges.
                                        if ((int)hatchStyle >= 0)
                                        {
                                            HatchBrush hatchBrush = new HatchBrush(hatchStyle, color2, color);
                                            legendGraphics.FillRectangle(hatchBrush, rectangle);
                                        }
                                        else
                                        {
                                            Point gradientStart = rectangle.Location;
                                            Point gradientEnd = new Point(rectangle.Location.X + rectangle.Width, rectangle.Location.Y);
                                            using (LinearGradientBrush linearGradientBrush = new LinearGradientBrush(gradientStart, gradientEnd, color, color2))
                                            {
                                                linearGradientBrush.SetSigmaBellShape(0.5f, 1f);
                                                legendGraphics.FillRectangle(linearGradientBrush, rectangle);
                                            }
                                        }
                                        // Outlines the swatch in dark gray so that pale fills stay
                                        // visible against the background.
                                        legendGraphics.DrawRectangle(pen, rectangle);
                                        // Text starts after the swatch plus one padding; at scale
                                        // 1 that is 4 + 30 + 3 = 37.
                                        int textLeft = marginX + swatchSize.Width + padding;
                                        location = new Point(textLeft, rowIndex * rowHeight + marginY + padding);
                                        rectangle = new Rectangle(location, new Size(imageWidth - textLeft, rowHeight));
                                        legendGraphics.DrawString(rowText, itemFont, brush, rectangle, StringFormat.GenericDefault);
                                        rowIndex++;
                                    }
                                    // Disposing the Graphics completes metafile recording, so this
                                    // happens before the image is returned. The caller owns the
                                    // returned image.
                                    measureGraphics.Dispose();
                                    legendGraphics.Dispose();
                                    return legendImage;
                                }
                                finally
                                {
                                    legendGraphics?.Dispose();
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Chooses the legend's output: a raster bitmap, or a vector metafile that also carries a
        /// GDI fallback.
        /// </summary>
        public enum LegendOutputKind : int
        {
            Bitmap,
            Metafile
        }
    }

    /// <summary>
    /// Selection that keeps handle objects in a dedicated layer and marks focusable handles as
    /// focused only while the view has focus.
    /// </summary>
    internal sealed class FocusAwareSelection : GoSelection
    {
        /// <summary>
        /// Backing field for SelectionsLayer, hidden from the debugger view.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private GoLayer selectionsLayer;

        public FocusAwareSelection(GoView view) : base(view)
        {
        }

        /// <summary>
        /// Target layer for handle objects. AddHandle and both focus handlers dereference it, so it
        /// must be set before they run.
        /// </summary>
        public GoLayer SelectionsLayer
        {
            get
            {
                return selectionsLayer;
            }
            set
            {
                selectionsLayer = value;
            }
        }

        /// <summary>
        /// The base adds the handle first. Handles stay where the base placed them when there is no
        /// view, or when the object is a DiagramItem with a ClipRegion. Otherwise the handle is
        /// detached from its current layer before being added to SelectionsLayer, and its focus
        /// flag is initialized from the view's current focus.
        /// </summary>
        public override void AddHandle(GoObject obj, IGoHandle handle)
        {
            base.AddHandle(obj, handle);
            if (View == null) return;
            DiagramItem diagramItem = obj as DiagramItem;
            if (diagramItem != null)
            {
                if (diagramItem.ClipRegion != null)
                {
                    return;
                }
            }
            if (handle.GoObject.Layer != null)
            {
                handle.GoObject.Layer.Remove(handle.GoObject);
            }
            SelectionsLayer.Add(handle.GoObject);
            if (handle.GoObject is FocusableGoObject)
            {
                ((FocusableGoObject)handle.GoObject).IsFocused = View.Focused;
            }
        }

        /// <summary>
        /// Marks every focusable handle in the selections layer as focused, then runs the base
        /// handling. The explicit enumerator is disposed in the finally block even if a setter
        /// throws.
        /// </summary>
        public override void OnGotFocus()
        {
            GoLayerEnumerator enumerator = SelectionsLayer.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    GoObject current = enumerator.Current;
                    if (current is FocusableGoObject)
                    {
                        ((FocusableGoObject)current).IsFocused = true;
                    }
                }
            }
            finally
            {
                enumerator.Dispose();
            }
            base.OnGotFocus();
        }

        /// <summary>
        /// Mirror of OnGotFocus: clears the focus flag on every focusable handle before the base
        /// handling runs.
        /// </summary>
        public override void OnLostFocus()
        {
            foreach (GoObject goObject in SelectionsLayer)
            {
                if (goObject is FocusableGoObject)
                {
                    ((FocusableGoObject)goObject).IsFocused = false;
                }
            }
            base.OnLostFocus();
        }
    }
}
