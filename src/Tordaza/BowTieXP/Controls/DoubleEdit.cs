using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Controls
{
    /// <summary>
    /// Edits a number in a text box. Text that is no number, or lies outside MinimumValue and
    /// MaximumValue, is not taken: the box turns red and the value stays as it was.
    /// </summary>
    public class DoubleEdit : EditControlBase
    {
        private TextBox textBox;
        private string formatString = "";
        private string displayTextWhenZero = "";

        public DoubleEdit()
        {
            BeginUpdate();
            textBox = new TextBox();
            textBox.Name = "textBox";
            textBox.TextAlign = HorizontalAlignment.Right;
            textBox.TextChanged += new EventHandler(TextBox_TextChanged);
            textBox.Leave += new EventHandler(TextBox_Leave);
            Controls.Add(textBox);
            Padding = new Padding(2);
            Size = new Size(372, 24);
            MinimumValue = double.MinValue;
            MaximumValue = double.MaxValue;
            ValueControl = textBox;
            EndUpdate();
        }

        public string FormatString
        {
            get { return formatString; }
            set { formatString = value ?? ""; SetValueControlUIValue(); }
        }

        public double MinimumValue { get; set; }

        public double MaximumValue { get; set; }

        /// <summary>
        /// The text shown instead of a zero value.
        /// </summary>
        public string DisplayTextWhenZero
        {
            get { return displayTextWhenZero; }
            set { displayTextWhenZero = value ?? ""; SetValueControlUIValue(); }
        }

        protected override void LayoutChildControls(Rectangle area)
        {
            int h = textBox.PreferredHeight + Padding.Vertical;
            if (Height != h && Dock != DockStyle.Fill) Height = h;
            area = ValueControlsArea;
            textBox.Location = area.Location;
            textBox.Size = new Size(area.Width, textBox.PreferredHeight);
            textBox.ReadOnly = ReadOnly;
            textBox.BackColor = ReadOnly ? ReadOnlyBackGroundColor : SystemColors.Window;
        }

        protected override void SetValueControlUIValue()
        {
            base.SetValueControlUIValue();
            bool old = handleUIEvents;
            handleUIEvents = false;
            if (_value == null) textBox.Text = "";
            else
            {
                double d = Convert.ToDouble(_value, CultureInfo.CurrentCulture);
                if (d == 0 && displayTextWhenZero.Length > 0) textBox.Text = displayTextWhenZero;
                else textBox.Text = d.ToString(formatString, CultureInfo.CurrentCulture);
            }
            handleUIEvents = old;
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            if (!handleUIEvents) return;
            string text = textBox.Text.Trim();
            double d;
            if (text.Length == 0)
            {
                textBox.ForeColor = SystemColors.WindowText;
                HandleValueControlUIValueChanged(null);
            }
            else if (double.TryParse(text, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.CurrentCulture, out d)
                     && d >= MinimumValue && d <= MaximumValue)
            {
                textBox.ForeColor = SystemColors.WindowText;
                HandleValueControlUIValueChanged(d);
            }
            else
            {
                textBox.ForeColor = Color.Red;
            }
        }

        private void TextBox_Leave(object sender, EventArgs e)
        {
            // Leaving shows the value that was taken, in the format.
            textBox.ForeColor = SystemColors.WindowText;
            SetValueControlUIValue();
        }
    }
}
