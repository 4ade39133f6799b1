using System.Drawing;

namespace ActionEnumeration
{
    /// <summary>
    /// Filled circle with a gray outline.
    /// </summary>
    internal sealed class CircleMarker : IDrawableShape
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
        private float _unitSize = 6;

        /// <summary>
        /// Setting Scale leaves Size stale until Reset runs. Draw sizes the circle from Size, which
        /// is zero until the first Reset.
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

        public SizeF Size {
            get { return _size; }
            private set { _size = value; }
        }

        /// <summary>
        /// Calculate shape's size.
        /// </summary>
        public void Reset()
        {
            // The diameter is five units: 5 * 6 = 30 pixels at scale 1.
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

            RectangleF rt =
                new RectangleF(aPosition, Size);
                 using (Pen rectanglePen = new Pen(Color.Gray, 1))
                 using (Brush radialBrush = new SolidBrush(Color))
                 using (Brush radialBrushWhite = new SolidBrush(Color.White))
                 {
                // White is laid down first so a translucent Color tints white rather than the
                // background. The gray outline goes last so it sits on top of both fills.
                graphics.FillEllipse(radialBrushWhite, rt);
                graphics.FillEllipse(radialBrush, rt);
                graphics.DrawEllipse(rectanglePen, rt);
                 }
        }
    }

}
