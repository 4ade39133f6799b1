/*
 * Draws a check box as a rounded track with a round white knob, with the text for the current
 * state beside it, and does all the painting itself. OnPaint works out the whole layout from
 * ClientSize and Font on each paint. A change of state or of ShapeColor only invalidates the
 * control, and ResizeRedraw repaints it on resize.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Tordaza.Windows.Forms
{
    /// <summary>
    /// A check box drawn as a sliding switch: the knob sits right when checked, left when
    /// unchecked and in the middle when indeterminate. Beside it stands the text for the state.
    /// </summary>
    public class FlipSwitch : CheckBox
    {
        Color shapeColor = Color.Green;

        public FlipSwitch()
        {
            // UserPaint hands all drawing to OnPaint, and the double-buffer styles keep the full
            // repaint from flickering.
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        public string TextChecked { get; set; }

        public string TextUnChecked { get; set; }

        public string TextIntermediate { get; set; }

        /// <summary>
        /// The colour of the switch's track.
        /// </summary>
        public Color ShapeColor
        {
            get { return shapeColor; }
            set { shapeColor = value; Invalidate(); }
        }

        /// <summary>
        /// The text for the current state; Text where that state has none.
        /// </summary>
        string StateText
        {
            get
            {
                // The indeterminate state uses TextIntermediate. A null text falls back to Text,
                // but an empty string is shown as empty.
                string s = CheckState == CheckState.Checked ? TextChecked : CheckState == CheckState.Unchecked ? TextUnChecked : TextIntermediate;
                return s ?? Text;
            }
        }

        protected override void OnCheckStateChanged(System.EventArgs e)
        {
            base.OnCheckStateChanged(e);
            // The knob position and the state text depend on CheckState, so each change must
            // repaint.
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            using (Brush back = new SolidBrush(BackColor))
                g.FillRectangle(back, ClientRectangle);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            // The track height is the smaller of four pixels under the client height and four over
            // the font height. For example, a client height of 30 and a font height of 15 give h =
            // 19, so the track is 38 wide at y = 5.
            int h = System.Math.Min(ClientSize.Height - 4, Font.Height + 4);
            Rectangle track = new Rectangle(1, (ClientSize.Height - h) / 2, h * 2, h);
            using (GraphicsPath path = new GraphicsPath())
            {
                // Half-circle arcs of diameter h at each end, closed into one figure, make the
                // rounded track.
                path.AddArc(track.Left, track.Top, h, h, 90, 180);
                path.AddArc(track.Right - h, track.Top, h, h, 270, 180);
                path.CloseFigure();
                using (Brush b = new SolidBrush(Enabled ? shapeColor : SystemColors.ControlDark))
                    g.FillPath(b, path);
            }
            // In the indeterminate state the knob sits half its width in from the left end. The
            // knob is inset 2 pixels on each side.
            int knobX = CheckState == CheckState.Checked ? track.Right - h : CheckState == CheckState.Unchecked ? track.Left : track.Left + h / 2;
            Rectangle knob = new Rectangle(knobX + 2, track.Top + 2, h - 4, h - 4);
            g.FillEllipse(Brushes.White, knob);
            // The text area starts 4 pixels right of the track and fills the rest of the width,
            // and the focus rectangle is drawn around it.
            Rectangle text = new Rectangle(track.Right + 4, 0, ClientSize.Width - track.Right - 4, ClientSize.Height);
            TextRenderer.DrawText(g, StateText, Font, text, Enabled ? ForeColor : SystemColors.GrayText, TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
            if (Focused && ShowFocusCues)
                ControlPaint.DrawFocusRectangle(g, text);
        }
    }
}
