using System.Drawing;

namespace ActionEnumeration
{
    /// <summary>
    /// Small filled dot with a gray outline.
    /// </summary>
    internal sealed class DotMarker : IDrawableShape
    {
        /// <summary>
        /// A scale to zoom this shape.
        /// <para>Default value: 1.</para>
        /// </summary>
        private float _scale = 1;

        /// <summary>
        /// Size of shape need for diagram rendering.
        /// </summary>
        private SizeF _size = new SizeF(0, 0);

        /// <summary>
        /// Length of one drawing unit before scaling.
        /// </summary>
        private float _unitSize = 3;

        /// <summary>
        /// Setting Scale leaves Size stale until Reset runs. Draw uses Size, which stays zero until
        /// the first Reset.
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
            get {
                return _size;
            }
            private set
            {
                _size = value;
            }
        }

        public void Reset()
        {
            // The diameter is five units: 5 * 3 = 15 pixels at scale 1, half the size of
            // CircleMarker.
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

        public void Draw(Graphics g, Rectangle clipRect, PointF aPosition)
        {
            RectangleF topRect = new RectangleF(aPosition, Size);
            using (Pen rectanglePen = new Pen(Color.Gray, 1))
            using (Brush topEventBrush = new SolidBrush(Color))
            using (Brush topEventWhiteBrush = new SolidBrush(Color.White))
            {
                // White under the fill keeps a translucent Color from showing what lies beneath.
                // The outline is drawn last, over both fills.
                g.FillEllipse(topEventWhiteBrush, topRect);
                g.FillEllipse(topEventBrush, topRect);
                g.DrawEllipse(rectanglePen, topRect);
            }
        }
    }
}
