using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Controls
{
    /// <summary>
    /// Edits a text value in a text box (one line, or several with MultiLine).
    /// </summary>
    public class TxtEdit : EditControlBase
    {
        private TextBox textBox;

        public TxtEdit()
        {
            BeginUpdate();
            textBox = new TextBox();
            textBox.Name = "textBox";
            textBox.TabIndex = 0;
            textBox.TextChanged += new EventHandler(TextBox_TextChanged);
            Controls.Add(textBox);
            Padding = new Padding(2);
            Size = new Size(372, 24);
            ValueControl = textBox;
            EndUpdate();
        }

        /// <summary>
        /// A multi-line box fills the height of the control and scrolls vertically; a single-line
        /// box sets the height of the control.
        /// </summary>
        public bool MultiLine
        {
            get { return textBox.Multiline; }
            set
            {
                textBox.Multiline = value;
                textBox.ScrollBars = value ? ScrollBars.Vertical : ScrollBars.None;
                textBox.AcceptsReturn = value;
                PerformLayoutChildControls();
            }
        }

        public new string Value
        {
            get { return base.Value as string; }
            set { base.Value = value; }
        }

        protected override void LayoutChildControls(Rectangle area)
        {
            if (!textBox.Multiline)
            {
                int h = textBox.PreferredHeight + Padding.Vertical;
                if (Height != h && Dock != DockStyle.Fill) Height = h;
                area = ValueControlsArea;
                textBox.Size = new Size(area.Width, textBox.PreferredHeight);
            }
            else
            {
                textBox.Size = area.Size;
            }
            textBox.Location = area.Location;
            textBox.ReadOnly = ReadOnly;
            textBox.BackColor = ReadOnly ? ReadOnlyBackGroundColor : SystemColors.Window;
        }

        protected override void SetValueControlUIValue()
        {
            base.SetValueControlUIValue();
            textBox.Text = _value == null ? "" : _value.ToString();
        }

        private void TextBox_TextChanged(object sender, EventArgs e)
        {
            HandleValueControlUIValueChanged(textBox.Text);
        }
    }
}
