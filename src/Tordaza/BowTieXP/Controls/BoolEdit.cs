using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Controls
{
    /// <summary>
    /// Edits a yes/no value in a three-state check box: null (the indeterminate state) stands for
    /// a selection whose values differ.
    /// </summary>
    public class BoolEdit : EditControlBase
    {
        private CheckBox checkBox;

        public BoolEdit()
        {
            BeginUpdate();
            checkBox = new CheckBox();
            checkBox.Name = "checkBox";
            checkBox.ThreeState = false;
            checkBox.AutoSize = false;
            checkBox.CheckStateChanged += new EventHandler(CheckBox_CheckStateChanged);
            Controls.Add(checkBox);
            Padding = new Padding(2);
            Size = new Size(372, 21);
            ValueControl = checkBox;
            EndUpdate();
        }

        protected override void LayoutChildControls(Rectangle area)
        {
            checkBox.Location = area.Location;
            checkBox.Size = area.Size;
            checkBox.Text = CaptionVisible ? "" : Caption;
            checkBox.Enabled = !ReadOnly;
        }

        protected override void SetValueControlUIValue()
        {
            base.SetValueControlUIValue();
            if (_value == null)
            {
                checkBox.ThreeState = true;
                checkBox.CheckState = CheckState.Indeterminate;
            }
            else
            {
                checkBox.ThreeState = false;
                checkBox.Checked = Convert.ToBoolean(_value);
            }
        }

        private void CheckBox_CheckStateChanged(object sender, EventArgs e)
        {
            if (checkBox.CheckState == CheckState.Indeterminate)
                HandleValueControlUIValueChanged(null);
            else
                HandleValueControlUIValueChanged(checkBox.Checked);
        }
    }
}
