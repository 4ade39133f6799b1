/*
 * Wraps a standard DateTimePicker as an edit control that holds a date with no time part. When the
 * user picks a date, the picker's change handler reduces it to midnight UTC, or to
 * DateTime.MinValue when the check box is cleared, and passes it to
 * HandleValueControlUIValueChanged. In the other direction, SetValueControlUIValue reads _value
 * and shows today unchecked when the value is null or outside the picker's range. Layout fixes the
 * control's height from the picker and moves the picker into ValueControlsArea.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Controls
{
    public partial class DateEdit : EditControlBase
    {
        public DateEdit()
        {
            // InitializeComponent must run before the format, width and height steps, because each
            // of them reads or writes dateTimePicker1.
            BeginUpdate();

            InitializeComponent();

            DtpFormat = System.Windows.Forms.DateTimePickerFormat.Short;

            // 192 caps the picker's width through DtpMaxWidth, which turns it into the picker's
            // MaximumSize.
            DtpMaxWidth = 192;

            FixMyHeight();
            ValueControl = dateTimePicker1;

            EndUpdate();
        }
        
        /// <summary>
        /// The height is the picker's height plus the top and bottom padding. For example, a
        /// 20-pixel picker with 2-pixel padding gives 24. The minimum height is pinned to the same
        /// value while the minimum width is kept.
        /// </summary>
        private void FixMyHeight()
        {
            int height = dateTimePicker1.Height + this.Padding.Top + this.Padding.Bottom;

            this.MinimumSize = new System.Drawing.Size(this.MinimumSize.Width, height);
            this.Height = height;

            LayoutCaption(true);
        }

        protected override void LayoutChildControls(System.Drawing.Rectangle area)
        {
            FixMyHeight();
            // The passed rectangle is discarded and ValueControlsArea is read again after the
            // height has been fixed.
            area = ValueControlsArea;

            dateTimePicker1.Size = area.Size;
            dateTimePicker1.Location = area.Location;

            // In read-only mode the picker is disabled and painted with ReadOnlyBackGroundColor
            // instead of the window colour.
            dateTimePicker1.Enabled = !ReadOnly;

            if(!ReadOnly)
            {
                dateTimePicker1.BackColor = System.Drawing.SystemColors.Window;
            }
            else
            {
                dateTimePicker1.BackColor = ReadOnlyBackGroundColor;
            }
        }

        /// <summary>
        /// When the box is checked, only year, month and day are kept, at 00:00 with Kind Utc. For
        /// example, a pick of 5 March 2021 at 14:30 gives 2021-03-05 00:00 UTC. When the box is
        /// unchecked, DateTime.MinValue is passed to mean no date.
        /// </summary>
        private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
        {
            DateTime rtnValue;

            if (dateTimePicker1.Checked)
            {
                rtnValue = new DateTime(dateTimePicker1.Value.Year, dateTimePicker1.Value.Month, dateTimePicker1.Value.Day, 0, 0, 0, DateTimeKind.Utc);
            }
            else
            {
                rtnValue = DateTime.MinValue;
            }

            HandleValueControlUIValueChanged(rtnValue);
        }


        /// <summary>
        /// A null _value shows today's date with the check box cleared, so no date is selected.
        /// </summary>
        protected override void SetValueControlUIValue()
        {
            base.SetValueControlUIValue();

            if (_value == null)
            {
                dateTimePicker1.Value = new DateTime(
                    DateTime.Now.Year,
                    DateTime.Now.Month,
                    DateTime.Now.Day,
                    0, 0, 0, DateTimeKind.Utc);
                dateTimePicker1.Checked = false;
            }
            else
            {
                bool onDTPRange;

                DateTime dt = (DateTime)_value;

                // The MinDate and MaxDate comparisons exclude the bounds, so a value equal to
                // either bound is also shown as today, unchecked.
                onDTPRange = !(dt == DateTime.MinValue
                            || dt == DateTime.MaxValue
                            || dt <= dateTimePicker1.MinDate
                            || dt >= dateTimePicker1.MaxDate);

                if (!onDTPRange)
                {
                    dateTimePicker1.Value = new DateTime(
                        DateTime.Now.Year,
                        DateTime.Now.Month,
                        DateTime.Now.Day,
                        0, 0, 0, DateTimeKind.Utc);
                    dateTimePicker1.Checked = false;
                }
                else
                {
                    // Careful.  Size of DateTimePicker depends on having at least one of the required parts displayed.
                    // If no part is visible, somehow the DateTimePicker gets multiples of it's current size.  If you
                    // then make value out of range and back in range, you'll end up with multiple DateTimePickers!
                    dateTimePicker1.Checked = true;
                    dateTimePicker1.Value = new DateTime(dt.Year, dt.Month, dt.Day, 0, 0, 0, DateTimeKind.Utc);
                }
            }
        }

        /// <summary>
        /// This is a pass-through to the picker's Format, and it only writes when the value
        /// differs.
        /// </summary>
        public System.Windows.Forms.DateTimePickerFormat DtpFormat
        {
            get { return dateTimePicker1.Format; }

            set
            {
                if (value != DtpFormat)
                {
                    dateTimePicker1.Format = value;
                }
            }
        }

        /// <summary>
        /// This is a pass-through to the picker's CustomFormat, which the picker uses when Format
        /// is Custom.
        /// </summary>
        public string DtpCustomFormat
        {
            get { return dateTimePicker1.CustomFormat; }
            set
            {
                if(value != DtpCustomFormat)
                {
                    dateTimePicker1.CustomFormat = value;
                }
            }
        }

        /// <summary>
        /// A value of 0 means no width cap.
        /// </summary>
        int _dtpMaxWidth = 0;
        public int DtpMaxWidth
        {
            get { return _dtpMaxWidth; }

            set
            {
                if (value != _dtpMaxWidth)
                {
                    // Negative widths are clamped to 0, which clears MaximumSize to Size.Empty. A
                    // positive width becomes a cap whose height is the picker's current height.
                    int val = value;
                    if(val < 0) val = 0;

                    _dtpMaxWidth = val;

                    if (val > 0) dateTimePicker1.MaximumSize = new System.Drawing.Size(val, dateTimePicker1.Height);
                    else dateTimePicker1.MaximumSize = System.Drawing.Size.Empty;
                }
            }
        }

        /// <summary>
        /// The value is clamped into DateTimePicker.MinimumDateTime..MaximumDateTime before it is
        /// assigned, because the picker accepts only dates in that span.
        /// </summary>
        public DateTime DptMinDate
        {
            get { return dateTimePicker1.MinDate; }
            set {
                if (value < DateTimePicker.MinimumDateTime) value = DateTimePicker.MinimumDateTime;
                else if (value > DateTimePicker.MaximumDateTime) value = DateTimePicker.MaximumDateTime;
                dateTimePicker1.MinDate = value;
            }
        }

        /// <summary>
        /// This uses the same clamping as DptMinDate, applied to the picker's MaxDate.
        /// </summary>
        public DateTime DptMaxDate
        {
            get { return dateTimePicker1.MaxDate; }
            set {
                if (value < DateTimePicker.MinimumDateTime) value = DateTimePicker.MinimumDateTime;
                else if (value > DateTimePicker.MaximumDateTime) value = DateTimePicker.MaximumDateTime;
                dateTimePicker1.MaxDate = value;
            }
        }
    }
}
