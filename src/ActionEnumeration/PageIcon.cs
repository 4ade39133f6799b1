using System.Drawing;

namespace ActionEnumeration
{
    /// <summary>
    /// Page-like icon: a small filled tab above a white sheet.
    /// </summary>
    internal sealed class PageIcon : IDrawableShape
    {
        /// <summary>
        /// A scale to zoom this shape.
        /// <para>Default value: 1.</para>
        /// </summary>
        private float _scale = 1;

        /// <summary>
        /// Size of shape need for diagram rendering.
        /// </summary>
        private SizeF _size = new SizeF(0,0);

        /// <summary>
        /// Length of one drawing unit before scaling.
        /// </summary>
        private float _unitSize = 10;

        /// <summary>
        /// Setting Scale does not update Size; call Reset afterwards.
        /// </summary>
        public float Scale
        {
            get
            {
                return _scale;
            }

            set
            {
                _scale = value;
            }
        }

        public SizeF Size
        {
            get { return _size; }
            private set { _size = value; }
        }

        /// <summary>
        /// Calculate shape's size.
        /// </summary>
        public void Reset()
        {
            // The icon is five units square: 5 * 10 = 50 pixels at scale 1, which is the box the
            // tab and sheet fill.
            float width = 5f * _unitSize * Scale;
            Size = new SizeF(width, width);
        }

        private Color _aColor = Color.Black; 
        public Color Color
        {
            get
            {
                return _aColor;
            }
            set
            {
                _aColor = value;
            }
        }

        public void Draw(Graphics graphics, Rectangle clipRect, PointF aPosition)
        {
            float s = _unitSize*Scale;

            // The tab is one unit wide, two units tall and starts two units in; the sheet below it
            // is five by three units.
            RectangleF leftPeakRect =
                new RectangleF(((new PointF(2,0)).Scale(s)).Offset(aPosition),(new SizeF(1,2)).Scale(s));
            RectangleF rightFlatRect =
                new RectangleF(((new PointF(0, 2)).Scale(s)).Offset(aPosition), (new SizeF(5, 3)).Scale(s));


            using (Pen blackPen = new Pen(Color.Black, 1))
            using (Brush blockBrush = new SolidBrush(Color))
            using (Brush whiteBrush = new SolidBrush(Color.White))
            using (Pen rectanglePen = new Pen(Color.Black, 1))
            {
                // The location is rounded and the size truncated, so a fractional scale can shift
                // an edge by a pixel.
                Rectangle l = leftPeakRect.ToRectangle();
                Rectangle r = rightFlatRect.ToRectangle();
                
                graphics.FillRectangle(blockBrush, l);
                graphics.DrawRectangle(rectanglePen, l);

                // The sheet is drawn last so it covers the tab's lower edge.
                graphics.FillRectangle(whiteBrush, r);
                graphics.DrawRectangle(blackPen, r);
            }
        }
    }
}
