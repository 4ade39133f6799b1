using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Tordaza.BowTieXP.Controls;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Edits a fill colour with its hatch pattern (a ColorsAndPattern): an example text drawn in
    /// the colours, and a button to choose the colour.
    /// </summary>
    public class ColorAndPatternEdit : EditControlBase
    {
        private readonly Panel example = new Panel();
        private readonly Button chooseButton = new Button();
        private Color color = Color.Empty;
        private Color patternColor = Color.Empty;
        private Color textColor = Color.Empty;

        public ColorAndPatternEdit()
        {
            BeginUpdate();
            example.Paint += Example_Paint;
            example.BorderStyle = BorderStyle.FixedSingle;
            chooseButton.Text = StringResources4.ColorAndPatternEdit_Choose;
            chooseButton.Click += ChooseButton_Click;
            Controls.Add(example);
            Controls.Add(chooseButton);
            Padding = new Padding(2);
            Size = new Size(372, 29);
            ValueControl = example;
            EndUpdate();
        }

        public Color Color
        {
            get { return color; }
            set { color = value; example.Invalidate(); }
        }

        public Color PatternColor
        {
            get { return patternColor; }
            set { patternColor = value; example.Invalidate(); }
        }

        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; example.Invalidate(); }
        }

        /// <summary>
        /// The button is as tall as the area and at most 100 wide or a third of the width. For a
        /// 366-wide area the button gets 100 and the example 262; for 150 they get 50 and 96. The 4
        /// is the gap between them, and Math.Max keeps the example width from going below zero.
        /// </summary>
        protected override void LayoutChildControls(Rectangle area)
        {
            chooseButton.Size = new Size(Math.Min(100, area.Width / 3), area.Height);
            chooseButton.Location = new Point(area.Right - chooseButton.Width, area.Top);
            example.Location = area.Location;
            example.Size = new Size(Math.Max(0, area.Width - chooseButton.Width - 4), area.Height);
            chooseButton.Enabled = !ReadOnly;
        }

        protected override void SetValueControlUIValue()
        {
            base.SetValueControlUIValue();
            // When the value is not a ColorsAndPattern, the colours keep whatever they held
            // before. The fields are set directly so that only one repaint follows.
            var cp = _value as ColorsAndPattern;
            if (cp != null)
            {
                color = cp.Color;
                patternColor = cp.PatternColor;
            }
            example.Invalidate();
        }

        private void Example_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = example.ClientRectangle;
            var cp = _value as ColorsAndPattern;
            Color back = color.IsEmpty ? SystemColors.Window : color;
            // HatchBrush rejects a style outside HatchStyle, so such a pattern is drawn as a solid
            // fill. Empty colours fall back to Window for the back, White for the pattern and
            // WindowText for the text.
            if (cp != null && Enum.IsDefined(typeof(HatchStyle), cp.Pattern))
                using (var brush = new HatchBrush(cp.Pattern, patternColor.IsEmpty ? Color.White : patternColor, back))
                    e.Graphics.FillRectangle(brush, r);
            else
                using (var brush = new SolidBrush(back))
                    e.Graphics.FillRectangle(brush, r);
            TextRenderer.DrawText(e.Graphics, StringResources4.ColorAndPatternEdit_ExampleText, Font, r,
                textColor.IsEmpty ? SystemColors.WindowText : textColor,
                TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
        }

        private void ChooseButton_Click(object sender, EventArgs e)
        {
            using (var dialog = new ColorDialog { Color = color, FullOpen = true })
            {
                // Cancelling the dialog changes nothing.
                if (dialog.ShowDialog(this) != DialogResult.OK) return;
                color = dialog.Color;
                var cp = _value as ColorsAndPattern;
                // A new object is passed on rather than the current one being changed. It keeps
                // the pattern and pattern colour of the current value, not those in the
                // patternColor field.
                HandleValueControlUIValueChanged(cp == null
                    ? new ColorsAndPattern(color)
                    : new ColorsAndPattern(color, cp.Pattern, cp.PatternColor));
                example.Invalidate();
            }
        }
    }
}
