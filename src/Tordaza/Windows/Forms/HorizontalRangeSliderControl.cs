using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace Tordaza.Windows.Forms
{
    /// <summary>
    /// A track with two thumbs that select a range between MinimumValue and MaximumValue. The
    /// selection always stays inside the limits with its minimum at or below its maximum.
    /// </summary>
    public class HorizontalRangeSliderControl : Control
    {
        /// <summary>
        /// The track is inset by half this width at each end, so a thumb at either limit stays
        /// inside the control.
        /// </summary>
        const int ThumbWidth = 8;

        float minimumValue = 0f;
        float maximumValue = 1f;
        float selectedMinimum = 0f;
        float selectedMaximum = 1f;
        Color negativeColor = Color.Empty;
        Color positiveColor = Color.Empty;

        enum Thumb { None, Minimum, Maximum }
        Thumb dragged = Thumb.None;
        Thumb focused = Thumb.Minimum;

        public HorizontalRangeSliderControl()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint | ControlStyles.Selectable, true);
            Size = new Size(150, 20);
        }

        public event EventHandler SelectionChanged;

        /// <summary>
        /// Raised when the mouse releases a thumb.
        /// </summary>
        public event EventHandler EndSlide;

        /// <summary>
        /// Setting a limit moves the selection inside the new limits.
        /// </summary>
        public float MinimumValue
        {
            get { return minimumValue; }
            set
            {
                // Raising the minimum past the maximum drags the maximum along. SetRange then
                // pulls the selection inside and raises SelectionChanged if it moved.
                minimumValue = value;
                if (maximumValue < value)
                    maximumValue = value;
                SetRange(selectedMinimum, selectedMaximum);
                Invalidate();
            }
        }

        public float MaximumValue
        {
            get { return maximumValue; }
            set
            {
                maximumValue = value;
                if (minimumValue > value)
                    minimumValue = value;
                SetRange(selectedMinimum, selectedMaximum);
                Invalidate();
            }
        }

        /// <summary>
        /// Kept between MinimumValue and SelectedRangeMaximum.
        /// </summary>
        public float SelectedRangeMinimum
        {
            get { return selectedMinimum; }
            // Capping at the current maximum before clamping keeps the minimum from passing it.
            set { SetRange(Math.Min(value, selectedMaximum), selectedMaximum); }
        }

        /// <summary>
        /// Kept between SelectedRangeMinimum and MaximumValue.
        /// </summary>
        public float SelectedRangeMaximum
        {
            get { return selectedMaximum; }
            set { SetRange(selectedMinimum, Math.Max(value, selectedMinimum)); }
        }

        public Color SelectedRangeColor { get; set; } = Color.Blue;

        public bool SelectedRangeLeftCornerRounded { get; set; }

        public bool SelectedRangeRightCornerRounded { get; set; }

        /// <summary>
        /// An arrow key moves the focused thumb by the full range divided by this.
        /// </summary>
        public int ArrowKeyDivisions { get; set; } = 10;

        /// <summary>
        /// True while a thumb is dragged with the mouse.
        /// </summary>
        public bool IsSliding { get; set; }

        /// <summary>
        /// Selects the whole range from MinimumValue to MaximumValue.
        /// </summary>
        public void ResetSelectedRange()
        {
            SetRange(minimumValue, maximumValue);
        }

        /// <summary>
        /// Paints the part of the selection below zero in the first colour and the part above
        /// zero in the second, in place of SelectedRangeColor.
        /// </summary>
        public void SetTwoSelectedRangeColorsWithSplit(Color belowZero, Color aboveZero)
        {
            negativeColor = belowZero;
            positiveColor = aboveZero;
            Invalidate();
        }

        void SetRange(float min, float max)
        {
            // Both ends are clamped into the limits first. With limits 0..1, SetRange(1.5, 0.5)
            // gives min 1 and max 0.5, and the next step makes min 0.5.
            min = Math.Max(minimumValue, Math.Min(min, maximumValue));
            max = Math.Max(minimumValue, Math.Min(max, maximumValue));
            if (min > max)
                min = max;
            // An unchanged range raises no SelectionChanged.
            if (min == selectedMinimum && max == selectedMaximum)
                return;
            selectedMinimum = min;
            selectedMaximum = max;
            Invalidate();
            SelectionChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// The width is at least 1, so ToValue never divides by zero.
        /// </summary>
        Rectangle Track => new Rectangle(ThumbWidth / 2, ClientSize.Height / 2 - 3, Math.Max(1, ClientSize.Width - ThumbWidth), 6);

        int ToPixel(float value)
        {
            Rectangle track = Track;
            float span = maximumValue - minimumValue;
            // When both limits are equal, every value maps to the left end of the track. With
            // limits 0..10 and width 150, the track runs 4..146, so 5 maps to 4 + 71 = 75.
            return track.Left + (span <= 0 ? 0 : (int)Math.Round((value - minimumValue) / span * track.Width));
        }

        float ToValue(int x)
        {
            Rectangle track = Track;
            // The result is not clamped. A pixel outside the track gives a value outside the
            // limits, which SetRange then clamps.
            return minimumValue + (x - track.Left) * (maximumValue - minimumValue) / track.Width;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Rectangle track = Track;
            g.FillRectangle(SystemBrushes.ControlLight, track);
            g.DrawRectangle(SystemPens.ControlDark, track);
            int left = ToPixel(selectedMinimum), right = ToPixel(selectedMaximum);
            // At least 1 pixel wide, so an empty selection still shows.
            Rectangle sel = new Rectangle(left, track.Top, Math.Max(1, right - left), track.Height);
            if (negativeColor.IsEmpty)
            {
                using (Brush b = new SolidBrush(Enabled ? SelectedRangeColor : SystemColors.ControlDark))
                using (GraphicsPath path = RangePath(sel))
                    g.FillPath(b, path);
            }
            else
            {
                // The zero point is held within the selection. With limits -1..1 and selection
                // 0.5..1, zero lands on left and the below-zero part is 0 wide.
                int zero = Math.Max(left, Math.Min(right, ToPixel(0f)));
                using (Brush neg = new SolidBrush(negativeColor))
                using (Brush pos = new SolidBrush(positiveColor))
                {
                    g.FillRectangle(neg, left, track.Top, zero - left, track.Height);
                    g.FillRectangle(pos, zero, track.Top, right - zero, track.Height);
                }
            }
            DrawThumb(g, left, focused == Thumb.Minimum);
            DrawThumb(g, right, focused == Thumb.Maximum);
        }

        GraphicsPath RangePath(Rectangle r)
        {
            GraphicsPath path = new GraphicsPath();
            // The arc diameter never exceeds the width, so a narrow selection still fits both
            // arcs.
            int d = Math.Min(r.Height, r.Width);
            if (SelectedRangeLeftCornerRounded)
                path.AddArc(r.Left, r.Top, d, r.Height, 90, 180);
            else
                path.AddLines(new[] { new Point(r.Left, r.Bottom), new Point(r.Left, r.Top) });
            if (SelectedRangeRightCornerRounded)
                path.AddArc(r.Right - d, r.Top, d, r.Height, 270, 180);
            else
                path.AddLines(new[] { new Point(r.Right, r.Top), new Point(r.Right, r.Bottom) });
            path.CloseFigure();
            return path;
        }

        void DrawThumb(Graphics g, int x, bool hasFocus)
        {
            Rectangle thumb = new Rectangle(x - ThumbWidth / 2, 1, ThumbWidth, ClientSize.Height - 3);
            g.FillRectangle(Enabled ? SystemBrushes.Control : SystemBrushes.ControlLight, thumb);
            g.DrawRectangle(Focused && hasFocus ? SystemPens.Highlight : SystemPens.ControlDarkDark, thumb);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            if (e.Button != MouseButtons.Left)
                return;
            Focus();
            // The nearer thumb is taken; when both sit on one spot, the side of the click decides.
            int left = ToPixel(selectedMinimum), right = ToPixel(selectedMaximum);
            int dl = Math.Abs(e.X - left), dr = Math.Abs(e.X - right);
            // With both thumbs at pixel 50, a click at 48 takes Minimum, while a click at 50 or 52
            // takes Maximum.
            dragged = dl < dr || (dl == dr && e.X < left) ? Thumb.Minimum : Thumb.Maximum;
            // The thumb clicked last is the one the arrow keys move.
            focused = dragged;
            IsSliding = true;
            // The picked thumb jumps to the click at once, before any move.
            MoveThumb(e.X);
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (dragged != Thumb.None)
                MoveThumb(e.X);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            // A release without a press on this control raises no EndSlide.
            if (dragged == Thumb.None)
                return;
            dragged = Thumb.None;
            IsSliding = false;
            EndSlide?.Invoke(this, EventArgs.Empty);
        }

        void MoveThumb(int x)
        {
            if (dragged == Thumb.Minimum)
                SelectedRangeMinimum = ToValue(x);
            else
                SelectedRangeMaximum = ToValue(x);
        }

        protected override bool IsInputKey(Keys keyData)
        {
            Keys key = keyData & Keys.KeyCode;
            return key == Keys.Left || key == Keys.Right || base.IsInputKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // Divisions below 1 count as 1, so there is no division by zero. With limits 0..1 and
            // 10 divisions, a step is 0.1.
            float step = (maximumValue - minimumValue) / Math.Max(1, ArrowKeyDivisions);
            // The arrow keys move the thumb that was clicked last.
            if (e.KeyCode == Keys.Left || e.KeyCode == Keys.Right)
            {
                float delta = e.KeyCode == Keys.Left ? -step : step;
                // Going through the properties stops the minimum at the maximum and the maximum at
                // the minimum.
                if (focused == Thumb.Minimum)
                    SelectedRangeMinimum = selectedMinimum + delta;
                else
                    SelectedRangeMaximum = selectedMaximum + delta;
            }
        }

        protected override void OnGotFocus(EventArgs e) { base.OnGotFocus(e); Invalidate(); }

        protected override void OnLostFocus(EventArgs e) { base.OnLostFocus(e); Invalidate(); }
    }
}
