using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace Tordaza.Windows.Forms
{
    /// <summary>
    /// Check box glyphs as images, for list views that show check states as item images.
    /// </summary>
    public static class CheckBoxRendererExtensions
    {
        /// <summary>
        /// A square image of the check box glyph in the given state; size is in 96-DPI pixels, scaled to the DPI
        /// of the window the handle belongs to.
        /// </summary>
        public static Image CreateImage(CheckBoxState state, int size, IntPtr handle)
        {
            Control control = Control.FromHandle(handle);
            int pixels = Math.Max(1, control != null ? DpiTools.From96Dpi(control, size) : size);
            Bitmap bitmap = new Bitmap(pixels, pixels);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Rectangle glyph = new Rectangle(1, 1, pixels - 2, pixels - 2);
                ControlPaint.DrawCheckBox(g, glyph, ToButtonState(state));
            }
            return bitmap;
        }

        private static ButtonState ToButtonState(CheckBoxState state)
        {
            switch (state)
            {
                case CheckBoxState.CheckedNormal:
                case CheckBoxState.CheckedHot:
                case CheckBoxState.CheckedPressed:
                    return ButtonState.Checked | ButtonState.Flat;
                case CheckBoxState.CheckedDisabled:
                    return ButtonState.Checked | ButtonState.Flat | ButtonState.Inactive;
                case CheckBoxState.MixedNormal:
                case CheckBoxState.MixedHot:
                case CheckBoxState.MixedPressed:
                case CheckBoxState.MixedDisabled:
                    return ButtonState.Checked | ButtonState.Flat | ButtonState.Inactive;
                case CheckBoxState.UncheckedDisabled:
                    return ButtonState.Flat | ButtonState.Inactive;
                default:
                    return ButtonState.Flat;
            }
        }
    }

    /// <summary>
    /// Radio button glyphs drawn at a point.
    /// </summary>
    public static class RadioButtonRendererExtensions
    {
        /// <summary>
        /// Draws the radio button glyph in the given state at the point, 16 96-DPI pixels wide, scaled to the DPI
        /// of the window the handle belongs to.
        /// </summary>
        public static void DrawRadioButton(Graphics g, Point location, RadioButtonState state, IntPtr handle)
        {
            Control control = Control.FromHandle(handle);
            int pixels = Math.Max(1, control != null ? DpiTools.From96Dpi(control, 16) : 16);
            ButtonState buttonState = ButtonState.Flat;
            if (state == RadioButtonState.CheckedNormal || state == RadioButtonState.CheckedHot
                || state == RadioButtonState.CheckedPressed || state == RadioButtonState.CheckedDisabled)
                buttonState |= ButtonState.Checked;
            if (state == RadioButtonState.CheckedDisabled || state == RadioButtonState.UncheckedDisabled)
                buttonState |= ButtonState.Inactive;
            ControlPaint.DrawRadioButton(g, new Rectangle(location.X + 1, location.Y + 1, pixels - 2, pixels - 2), buttonState);
        }
    }
}
