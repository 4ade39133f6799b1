/*
 * Lets the user pick a UTC offset, either by typing hours and minutes or by choosing a system time
 * zone. A zone's offset is evaluated at a fixed reference date. Choosing a zone writes its offset
 * into the two spinners through Offset. Changing a spinner runs UpdateControls, which narrows the
 * minute range, refreshes the offset label, resets the zone choice to the empty first entry if it
 * no longer matches, and enables the local-zone button only when another zone is selected. Offset
 * and SelectedZoneId expose the result.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    public sealed class TimeZonePickerForm : Form
    {
        DateTime referenceDate;

        Label offsetLabel;
        NumericUpDown minutesUpDown;
        NumericUpDown hoursUpDown;
        Button okButton;
        Button cancelButton;
        ComboBox zoneComboBox;
        Button localZoneButton;

        /// <summary>
        /// True only while the Offset setter writes both spinners, so their ValueChanged handlers
        /// skip UpdateControls and never judge a half-written offset.
        /// </summary>
        bool updating = false;

        readonly IEnumerable<TimeZoneInfo> systemTimeZones = TimeZoneInfo.GetSystemTimeZones();

        IContainer components = null;

        public TimeZonePickerForm(
            DateTime referenceDate, 
            TimeSpan offset,
            string zoneId)
        {
            DpiTools.PatchDpi(this);
            InitializeComponent();

            // The list must be bound before SelectZone runs, because SelectedValue is matched
            // against each item's Id.
            this.zoneComboBox.DataSource = TimeZoneItem.CreateItems(systemTimeZones);
            this.zoneComboBox.ValueMember = "Id";
            this.referenceDate = referenceDate;
            // If zoneId names a system zone, SelectZone then replaces this offset with that zone's
            // offset at the reference date.
            this.Offset = offset;
            SelectZone(zoneId);
            UpdateControls();
        }

        public TimeSpan Offset
        {
            get
            {
                int hours = (int)this.hoursUpDown.Value;
                int minutes = (int)this.minutesUpDown.Value;
                // The minute range keeps minutes on the same sign as hours, so -5 and -30 give
                // -05:30.
                return new TimeSpan(hours, minutes, 0);
            }
            set
            {
                this.updating = true;
                // Hours and Minutes both carry the span's sign. The minute range is recomputed
                // before minutes are written, because a range left over from positive hours (0 to
                // 59) would reject -30.
                this.hoursUpDown.Value = value.Hours;
                UpdateMinuteRange();
                this.minutesUpDown.Value = value.Minutes;
                this.updating = false;
                UpdateControls();
            }
        }

        public string SelectedZoneId
        {
            get
            {
                return (string)this.zoneComboBox.SelectedValue;
            }
        }

        TimeZoneInfo SelectedZone
        {
            get
            {
                var item = (TimeZoneItem)this.zoneComboBox.SelectedItem;
                return item.Zone;
            }
        }

        void SelectZone(string zoneId)
        {
            // An empty id, or one naming no system zone, leaves the current selection as it is.
            if (!String.IsNullOrEmpty(zoneId)
                && systemTimeZones.Any(zone => zone.Id == zoneId))
                this.zoneComboBox.SelectedValue = zoneId;
        }

        void zoneComboBox_Format(object sender, ListControlConvertEventArgs e)
        {
            var zone = ((TimeZoneItem)e.ListItem).Zone;
            if (zone == null)
            {
                e.Value = "";
            }
            else
            {
                // Evaluated at the reference date, so the label shows the offset in effect then,
                // including daylight saving.
                TimeSpan offset = zone.GetUtcOffset(this.referenceDate);
                e.Value =
                    DateTimeUtils.GetUtcOffsetText(offset) +
                    " " + DateTimeUtils.GetTimeZoneName(zone, referenceDate);
            }
        }

        void zoneComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Selecting the empty entry leaves the typed offset alone.
            if (SelectedZone != null)
                Offset = SelectedZone.GetUtcOffset(referenceDate);
        }

        void hoursUpDown_ValueChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }
        void minutesUpDown_ValueChanged(object sender, EventArgs e)
        {
            UpdateControls();
        }

        void UpdateControls()
        {
            if (!updating)
            {
                UpdateMinuteRange();
                UpdateOffsetLabel();
                UpdateZoneSelection();
                UpdateLocalZoneButton();
            }
        }

        void UpdateMinuteRange()
        {
            int hours = (int)this.hoursUpDown.Value;
            decimal min, max;
            // At ±14 hours the minutes are pinned to 0. At other hours the minutes share the
            // hours' sign. At zero hours either sign is allowed, so -0:30 can be entered.
            if (hours == 14 || hours == -14)
            {
                min = 0;
                max = 0;
            }
            else if (hours > 0)
            {
                min = 0;
                max = 59;
            }
            else if (hours == 0)
            {
                min = -59;
                max = 59;
            }
            else
            {
                min = -59;
                max = 0;
            }

            this.minutesUpDown.Minimum = min;
            this.minutesUpDown.Maximum = max;
        }

        void UpdateZoneSelection()
        {
            if (SelectedZone != null)
            {
                TimeSpan offset = SelectedZone.GetUtcOffset(this.referenceDate);
                // Index 0 is the empty entry, so editing the offset away from the zone's value
                // detaches the zone.
                if (offset != Offset)
                    this.zoneComboBox.SelectedIndex = 0;
            }
        }

        void UpdateOffsetLabel()
        {
            this.offsetLabel.Text = DateTimeUtils.GetUtcOffsetText(Offset);
        }

        void UpdateLocalZoneButton()
        {
            // Disabled when the local zone is already selected.
            this.localZoneButton.Enabled = DateTimeUtils.GetLocalTimeZoneId() != SelectedZoneId;
        }

        void localZoneButton_Click(object sender, EventArgs e)
        {
            SelectZone(DateTimeUtils.GetLocalTimeZoneId());
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        void InitializeComponent()
        {
            var resources = new ComponentResourceManager(typeof(TimeZonePickerForm));
            this.offsetLabel = new Label();
            this.minutesUpDown = new NumericUpDown();
            this.hoursUpDown = new NumericUpDown();
            this.okButton = new Button();
            this.cancelButton = new Button();
            this.zoneComboBox = new ComboBox();
            this.localZoneButton = new Button();
            ((ISupportInitialize)this.minutesUpDown).BeginInit();
            ((ISupportInitialize)this.hoursUpDown).BeginInit();
            this.SuspendLayout();

            resources.ApplyResources(this.offsetLabel, StringTable.GetResourceString(241369));
            this.offsetLabel.Name = StringTable.GetResourceString(241369);

            resources.ApplyResources(this.minutesUpDown, StringTable.GetResourceString(241410));
            this.minutesUpDown.Maximum = 59;
            this.minutesUpDown.Minimum = -59;
            this.minutesUpDown.Name = StringTable.GetResourceString(241410);
            this.minutesUpDown.ValueChanged += minutesUpDown_ValueChanged;

            resources.ApplyResources(this.hoursUpDown, StringTable.GetResourceString(241449));
            this.hoursUpDown.Maximum = 14;
            this.hoursUpDown.Minimum = -14;
            this.hoursUpDown.Name = StringTable.GetResourceString(241449);
            this.hoursUpDown.ValueChanged += hoursUpDown_ValueChanged;

            resources.ApplyResources(this.okButton, StringTable.GetResourceString(3945));
            this.okButton.DialogResult = DialogResult.OK;
            this.okButton.Name = StringTable.GetResourceString(3945);
            this.okButton.UseVisualStyleBackColor = true;

            resources.ApplyResources(this.cancelButton, StringTable.GetResourceString(3913));
            this.cancelButton.DialogResult = DialogResult.Cancel;
            this.cancelButton.Name = StringTable.GetResourceString(3913);
            this.cancelButton.UseVisualStyleBackColor = true;

            this.zoneComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.zoneComboBox.FormattingEnabled = true;
            resources.ApplyResources(this.zoneComboBox, StringTable.GetResourceString(241484));
            this.zoneComboBox.Name = StringTable.GetResourceString(241484);
            this.zoneComboBox.SelectedIndexChanged += zoneComboBox_SelectedIndexChanged;
            this.zoneComboBox.Format += zoneComboBox_Format;

            resources.ApplyResources(this.localZoneButton, StringTable.GetResourceString(241507));
            this.localZoneButton.Name = StringTable.GetResourceString(241507);
            this.localZoneButton.UseVisualStyleBackColor = true;
            this.localZoneButton.Click += localZoneButton_Click;

            this.AcceptButton = this.okButton;
            resources.ApplyResources(this, StringTable.GetResourceString(1508));
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.CancelButton = this.cancelButton;
            this.Controls.Add(this.localZoneButton);
            this.Controls.Add(this.zoneComboBox);
            this.Controls.Add(this.cancelButton);
            this.Controls.Add(this.okButton);
            this.Controls.Add(this.offsetLabel);
            this.Controls.Add(this.minutesUpDown);
            this.Controls.Add(this.hoursUpDown);
            this.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.Name = StringTable.GetResourceString(241534);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            ((ISupportInitialize)this.minutesUpDown).EndInit();
            ((ISupportInitialize)this.hoursUpDown).EndInit();
            this.ResumeLayout(false);
        }

        sealed class TimeZoneItem
        {
            readonly TimeZoneInfo zone;

            /// <summary>
            /// Passing null makes the empty entry, whose Id is "" and whose formatted text is
            /// blank.
            /// </summary>
            TimeZoneItem(TimeZoneInfo zone = null)
            {
                this.zone = zone;
            }

            public string Id
            {
                get
                {
                    return zone == null ? "" : zone.Id;
                }
            }

            public TimeZoneInfo Zone
            {
                get
                {
                    return zone;
                }
            }

            public static List<TimeZoneItem> CreateItems(IEnumerable<TimeZoneInfo> zones)
            {
                var items = new List<TimeZoneItem>();
                // The empty entry comes first, so index 0 always means no zone.
                items.Add(new TimeZoneItem(null));
                items.AddRange(zones.Select(zone => new TimeZoneItem(zone)));
                return items;
            }
        }
    }
}
