/*
 * Edit control around a DateTimeOffsetPicker that tracks three things: a DateTimeOffset value, a
 * time zone id and a format string. The picker's change handler compares all three with the cached
 * fields, updates any that differ and raises OnValueChanged if at least one changed. The
 * TimeZoneId and Format setters push their value into the picker with handleUIEvents cleared, so
 * the picker's resulting change event is ignored. SetValueControlUIValue shows _value, and uses
 * DateTimeOffset.MinValue for null or out-of-range values.
 */
using Tordaza.BowTieXP.Data;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Tordaza.BowTieXP.Controls
{
    public partial class DateTimeOffsetEdit : EditControlBase
    {
        /// <summary>
        /// The setters normalise null to "", but _format starts as null until Format is first
        /// assigned.
        /// </summary>
        private string _timeZoneId = "";
        private string _format;

        private int _dtpMaxWidth = 0;

        public DateTimeOffsetEdit()
        {
            BeginUpdate();

            InitializeComponent();

            // 225 caps the picker width. The DtpMaxWidth setter also re-runs child layout.
            DtpMaxWidth = 225;

            FixMyHeight();
            ValueControl = locDateTimePicker1;

            EndUpdate();
        }
        
        /// <summary>
        /// The height is the picker's height plus the vertical padding, and it is pinned as the
        /// minimum height while the minimum width is kept.
        /// </summary>
        private void FixMyHeight()
        {
            int height = locDateTimePicker1.Height + this.Padding.Top + this.Padding.Bottom;

            this.MinimumSize = new Size(this.MinimumSize.Width, height);
            this.Height = height;

            LayoutCaption(true);
        }

        protected override void LayoutChildControls(Rectangle area)
        {
            FixMyHeight();
            area = ValueControlsArea;

            locDateTimePicker1.Size = area.Size;
            locDateTimePicker1.Location = area.Location;

            locDateTimePicker1.Enabled = !ReadOnly;
            // Besides being disabled, the picker receives the ReadOnly flag itself.
            locDateTimePicker1.ReadOnly = ReadOnly;

            if(!ReadOnly)
            {
                locDateTimePicker1.BackColor = System.Drawing.SystemColors.Window;
            }
            else
            {
                locDateTimePicker1.BackColor = ReadOnlyBackGroundColor;
            }
        }

        /// <summary>
        /// The handler does nothing while handleUIEvents is false, which is the case while
        /// TimeZoneId or Format is being pushed from code. A _value that is not a DateTimeOffset,
        /// including null, is compared as MinValue. Touched is set even when nothing changed, but
        /// OnValueChanged fires only if the value, the zone or the format differs.
        /// </summary>
        private void dateTimePicker1_ValueChanged(object sender, EventArgs e)
        {
            if (!handleUIEvents) return;
            DateTimeOffset val = locDateTimePicker1.Value;
            DateTimeOffset oldVal = DateTimeOffset.MinValue;
            if(_value is DateTimeOffset)
            {
                oldVal = ((DateTimeOffset)_value);
            }
            bool changed = false;
            if(oldVal != val)
            {
                _value = val;
                Touched = true;
                changed = true;
            }
            if(locDateTimePicker1.TimeZoneId != _timeZoneId)
            {
                _timeZoneId = locDateTimePicker1.TimeZoneId;
                changed = true;
            }
            if(locDateTimePicker1.Format != _format)
            {
                _format = locDateTimePicker1.Format;
                changed = true;
            }

            Touched = true;
            if(changed) OnValueChanged();
        }


        /// <summary>
        /// The range test uses val.DateTime, which is the clock time without the offset. MinValue
        /// itself skips the test.
        /// </summary>
        protected override void SetValueControlUIValue()
        {
            base.SetValueControlUIValue();

            DateTimeOffset val = _value != null ? (DateTimeOffset)_value : DateTimeOffset.MinValue;

            if(val != DateTimeOffset.MinValue)
            {
                bool onDTPRange = val.DateTime >= DateTimePicker.MinimumDateTime
                            && val.DateTime <= DateTimePicker.MaximumDateTime;
                if (!onDTPRange)
                {
                    // Careful.  Size of DateTimePicker depends on having at least one of the required parts displayed.
                    // If no part is visible, somehow the DateTimePicker gets multiples of it's current size.  If you
                    // then make value out of range and back in range, you'll end up with multiple DateTimePickers!
                    val = DateTimeOffset.MinValue;
                }
            }

            locDateTimePicker1.Value = val;
        }

        /// <summary>
        /// Null or empty input becomes "". Touched is reset to false. The previous handleUIEvents
        /// value is restored afterwards, rather than forced to true, so an outer suppression stays
        /// in force.
        /// </summary>
        public string TimeZoneId
        {
            get { return _timeZoneId; }
            set
            {
                string val = value;
                if (string.IsNullOrEmpty(val)) val = "";
                bool oldHandleUIEvents = handleUIEvents;
                handleUIEvents = false;
                Touched = false;
                bool changed = _timeZoneId != val;
                if(changed)
                {
                    _timeZoneId = val;
                    locDateTimePicker1.TimeZoneId = val;
                }

                handleUIEvents = oldHandleUIEvents;
            }
        }

        /// <summary>
        /// Format mirrors TimeZoneId: it normalises to "", resets Touched and suppresses the
        /// picker's change handler while writing.
        /// </summary>
        public string Format
        {
            get { return _format; }
            set
            {
                string val = value;
                if (string.IsNullOrEmpty(val)) val = "";
                bool oldHandleUIEvents = handleUIEvents;
                handleUIEvents = false;
                Touched = false;
                bool changed = _format != val;
                if(changed)
                {
                    _format = val;
                    locDateTimePicker1.Format = val;
                }

                handleUIEvents = oldHandleUIEvents;
            }
        }

        /// <summary>
        /// This behaves as in DateEdit: negatives clamp to 0, and 0 removes the cap. A change also
        /// calls PerformLayoutChildControls.
        /// </summary>
        public int DtpMaxWidth
        {
            get { return _dtpMaxWidth; }

            set
            {
                if (value != _dtpMaxWidth)
                {
                    int val = value;
                    if (val < 0) val = 0;

                    _dtpMaxWidth = val;

                    if (val > 0) locDateTimePicker1.MaximumSize = new Size(val, locDateTimePicker1.Height);
                    else locDateTimePicker1.MaximumSize = Size.Empty;
                    PerformLayoutChildControls();
                }
            }
        }
    }
}
