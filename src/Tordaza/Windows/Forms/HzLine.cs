using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.Windows.Forms
{
    /// <summary>
    /// An etched horizontal rule across the control's width.
    /// </summary>
    public class HzLine : Control
    {
        public HzLine()
        {
            SetStyle(ControlStyles.Selectable, false);
            // Both lines span the full width, so a resize must repaint everything, not only the
            // newly exposed strip.
            SetStyle(ControlStyles.ResizeRedraw, true);
            TabStop = false;
            Size = new Size(100, 2);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            // A dark row over a light row gives the etched look; the default height of 2 holds
            // exactly these rows.
            e.Graphics.DrawLine(SystemPens.ControlDark, 0, 0, Width, 0);
            e.Graphics.DrawLine(SystemPens.ControlLightLight, 0, 1, Width, 1);
        }
    }
}
