using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Lets the user choose a fill color, a hatch pattern over it (or none) with its color, and, when allowed,
    /// a text color; a sample shows the result.
    /// </summary>
    internal sealed class ColorPatternDialog : Form
    {
        // Stands for "no pattern" in the pattern list, as in ColorsAndPattern.
        private const HatchStyle NoHatch = (HatchStyle)(-1);

        private readonly ComboBox patternBox;
        private readonly Button fillColorButton;
        private readonly Button patternColorButton;
        private readonly Button textColorButton;
        private readonly Panel sample;

        private Color fillColor = Color.White;
        private Color patternColor = Color.Black;
        private Color textColor = Color.Black;

        public ColorPatternDialog()
        {
            DpiTools.PatchDpi(this);
            Text = "Colors and pattern";
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(330, 200);

            // Each button reads and writes its own colour field through the two lambdas, so one
            // click handler serves all three buttons. The tops step by 32 pixels.
            fillColorButton = AddColorButton("Fill color...", 10, () => fillColor, c => fillColor = c);
            patternColorButton = AddColorButton("Pattern color...", 42, () => patternColor, c => patternColor = c);
            textColorButton = AddColorButton("Text color...", 74, () => textColor, c => textColor = c);

            Controls.Add(new Label { Text = "Pattern:", AutoSize = true, Location = new Point(10, 112) });
            patternBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Location = new Point(70, 108), Width = 120 };
            // The "(none)" entry goes first. Index 0 is then the fallback that both the
            // constructor and the Pattern setter select.
            patternBox.Items.Add(new PatternItem(NoHatch));
            // Some HatchStyle names share a value, and Enum.GetValues lists such a value once per
            // name. Contains compares PatternItems by style, so each value gets only one entry.
            foreach (HatchStyle style in Enum.GetValues(typeof(HatchStyle)))
                if (!patternBox.Items.Contains(new PatternItem(style))) patternBox.Items.Add(new PatternItem(style));
            // The handler is attached after this line, and the sample does not exist yet, so this
            // selection redraws nothing.
            patternBox.SelectedIndex = 0;
            patternBox.SelectedIndexChanged += (s, e) => UpdateSample();
            Controls.Add(patternBox);

            sample = new Panel { Location = new Point(200, 10), Size = new Size(120, 120), BorderStyle = BorderStyle.FixedSingle };
            sample.Paint += Sample_Paint;
            Controls.Add(sample);

            Button ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Location = new Point(164, 164) };
            Button cancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Location = new Point(245, 164) };
            Controls.Add(ok);
            Controls.Add(cancel);
            AcceptButton = ok;
            CancelButton = cancel;
            // This runs once all controls exist. It disables the pattern colour button for the
            // initial "(none)".
            UpdateSample();
        }

        public Color FillColor
        {
            get { return fillColor; }
            set { fillColor = value; UpdateSample(); }
        }

        public Color PatternColor
        {
            get { return patternColor; }
            set { patternColor = value; UpdateSample(); }
        }

        public Color TextColor
        {
            get { return textColor; }
            set { textColor = value; UpdateSample(); }
        }

        /// <summary>
        /// The hatch drawn over the fill; (HatchStyle)(-1) for none.
        /// </summary>
        public HatchStyle Pattern
        {
            // Never null after construction: index 0 is selected there, and the setter never
            // selects below 0.
            get { return ((PatternItem)patternBox.SelectedItem).Style; }
            set
            {
                // IndexOf finds the item by style, because PatternItem compares by value. A style
                // that is not listed selects "(none)" rather than failing.
                int index = patternBox.Items.IndexOf(new PatternItem(value));
                patternBox.SelectedIndex = index >= 0 ? index : 0;
            }
        }

        public bool AllowTextColor
        {
            get { return textColorButton.Enabled; }
            // The same flag decides whether the sample draws its text, so the sample is repainted.
            set { textColorButton.Enabled = value; UpdateSample(); }
        }

        private Button AddColorButton(string text, int top, Func<Color> get, Action<Color> set)
        {
            Button button = new Button { Text = text, Location = new Point(10, top), Width = 180 };
            button.Click += (s, e) =>
            {
                using (ColorDialog dialog = new ColorDialog { Color = get(), FullOpen = true })
                {
                    // Cancelling leaves the colour as it was.
                    if (dialog.ShowDialog(this) != DialogResult.OK) return;
                    set(dialog.Color);
                    UpdateSample();
                }
            };
            Controls.Add(button);
            return button;
        }

        private void UpdateSample()
        {
            // Returns while the pattern list or the sample is missing, or when nothing is
            // selected.
            if (sample == null || patternBox == null || patternBox.SelectedItem == null) return;
            // A pattern colour has no effect without a hatch, so its button is disabled then.
            patternColorButton.Enabled = Pattern != NoHatch;
            sample.Invalidate();
        }

        private void Sample_Paint(object sender, PaintEventArgs e)
        {
            Rectangle r = sample.ClientRectangle;
            HatchStyle pattern = Pattern;
            // Only a defined style other than "(none)" reaches HatchBrush, with the pattern colour
            // for the lines and the fill colour behind them. Anything else gets a plain fill.
            if (pattern != NoHatch && Enum.IsDefined(typeof(HatchStyle), pattern))
                using (HatchBrush brush = new HatchBrush(pattern, patternColor, fillColor))
                    e.Graphics.FillRectangle(brush, r);
            else
                using (SolidBrush brush = new SolidBrush(fillColor))
                    e.Graphics.FillRectangle(brush, r);
            if (AllowTextColor)
                TextRenderer.DrawText(e.Graphics, "Text", Font, r, textColor,
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter);
        }

        /// <summary>
        /// List entry for one hatch style. It compares and hashes by style so Items.Contains and
        /// IndexOf work by value, and ToString gives the shown text.
        /// </summary>
        private sealed class PatternItem
        {
            public PatternItem(HatchStyle style)
            {
                Style = style;
            }

            public HatchStyle Style { get; private set; }

            public override bool Equals(object obj)
            {
                PatternItem other = obj as PatternItem;
                return other != null && other.Style == Style;
            }

            public override int GetHashCode()
            {
                // Hashes on the same value Equals compares, so equal items hash alike.
                return (int)Style;
            }

            public override string ToString()
            {
                return Style == NoHatch ? "(none)" : Style.ToString();
            }
        }
    }
}
