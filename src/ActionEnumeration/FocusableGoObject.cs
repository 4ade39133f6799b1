using System.Drawing;
using System.Drawing.Drawing2D;
using Northwoods.Go;

namespace ActionEnumeration
{
    /// <summary>
    /// Selection frame around a selected object; drawn in the highlight colour while the view has
    /// the focus and in grey otherwise.
    /// </summary>
    internal sealed class FocusableGoObject : GoObject, IGoHandle
    {
        private bool isFocused = true;

        public FocusableGoObject()
        {
            Selectable = false;
        }

        GoObject IGoGraphPart.GoObject
        {
            get { return this; }
        }

        public GoObject SelectedObject { get; set; }

        public bool IsFocused
        {
            get { return isFocused; }
            set
            {
                if (isFocused != value)
                {
                    isFocused = value;
                    InvalidateViews();
                }
            }
        }

        public override GoObject Pick(PointF p, bool selectableOnly)
        {
            return null;
        }

        public override void Paint(Graphics g, GoView view)
        {
            RectangleF b = Bounds;
            using (Pen pen = new Pen(isFocused ? SystemColors.Highlight : SystemColors.ControlDark, 2f))
            {
                pen.DashStyle = DashStyle.Dot;
                g.DrawRectangle(pen, b.X, b.Y, b.Width, b.Height);
            }
        }
    }
}
