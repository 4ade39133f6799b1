/*
 * A dialog for choosing a time zone and a UTC offset for a given moment. The combo box lists a
 * blank entry followed by the system time zones, each shown with its offset at the stored date.
 * Picking a zone copies its offset into the hours and minutes spinners. Editing the spinners runs
 * UpdateGui, which sets the minutes range, refreshes the offset label, switches back to the blank
 * entry when the zone's offset no longer matches, and enables Reset unless the local zone is
 * selected. While Offset writes both spinners, the _updating flag holds UpdateGui off.
 */
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Collections;
using System.ComponentModel.Design;
using System.Resources;
using System.Security.Permissions;
using Tordaza.BowTieXP.Data.UI;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	public sealed class TimeZonePickerForm2 : Form
	{
        /// <summary>
        /// The moment at which each zone's offset is evaluated, so daylight saving time shows in
        /// both the list text and the copied offset.
        /// </summary>
        private DateTime _dateTime;

		private readonly IEnumerable<TimeZoneInfo> _timeZones = TimeZoneInfo.GetSystemTimeZones();

		/// <summary>
		/// Lets the spinner ValueChanged handlers skip UpdateGui until both values are written;
		/// otherwise the hours change alone could mismatch the zone and reset the selection.
		/// </summary>
		private bool _updating = false;

		private IContainer components = null;

		private Button _buttonOk;

		private Button _buttonCancel;

		private ComboBox _comboBoxTimeZone;

		private NumericUpDown _numericMinutes;

		private NumericUpDown _numericHours;

		private Button _buttonReset;

		private Label _labelUtcOffset;


		public TimeSpan Offset
		{
			get
			{
				// Both parts share a sign because of the ranges from AdjustMinutesMinMax; for
				// example, -5 and -30 give -05:30.
				int hours = (int)_numericHours.Value;
				int minutes = (int)_numericMinutes.Value;
				return new TimeSpan(hours, minutes, 0);
			}
			set
			{
				_updating = true;
				_numericHours.Value = value.Hours;
                // The range must follow the new hours before minutes is written. Going from +2 to
                // -5:30, the old 0..59 range would reject -30 with an exception.
                AdjustMinutesMinMax();
                _numericMinutes.Value = value.Minutes;
                _updating = false;
                UpdateGui();
			}
		}

		public string SelectedZoneId
		{
			get
			{
				// Returns the zone Id through ValueMember, and an empty string for the blank
				// entry.
				return (string)this._comboBoxTimeZone.SelectedValue;
			}
		}

		private TimeZoneInfo SelectedTimeZone
		{
			get
			{
				return ((TimeZonePickerForm2.TimeZoneItem)this._comboBoxTimeZone.SelectedItem).TimeZone;
			}
		}

		public TimeZonePickerForm2(DateTime dateTime, TimeSpan offset, string selectedTimeZoneId)
		{
            DpiTools.PatchDpi(this);
            InitializeComponent();
			_comboBoxTimeZone.DataSource = TimeZonePickerForm2.TimeZoneItem.ToItemList(this._timeZones);
			this._comboBoxTimeZone.ValueMember = "Id";
			this._dateTime = dateTime;
			// Written first, then overwritten when SelectTimeZone picks a zone, so the passed
			// offset only stands if the id is empty or unknown.
			this.Offset = offset;
			this.SelectTimeZone(selectedTimeZoneId);
            UpdateGui();
		}

		private void SelectTimeZone(string timeZoneId)
		{
			TimeZonePickerForm2.ZoneIdFilter tmp = new TimeZonePickerForm2.ZoneIdFilter();
			tmp.ZoneId = timeZoneId;
			// Empty or unlisted ids leave the current selection unchanged.
			if (string.IsNullOrEmpty(tmp.ZoneId) || !this._timeZones.Any(new Func<TimeZoneInfo, bool>(tmp.MatchesId)))
			{
				return;
			}
			this._comboBoxTimeZone.SelectedValue = tmp.ZoneId;
		}

		private void comboBox1_Format(object sender, ListControlConvertEventArgs e)
		{
			TimeZoneInfo timeZone = ((TimeZonePickerForm2.TimeZoneItem)e.ListItem).TimeZone;
			if (timeZone == null)
			{
				e.Value = "";
				return;
			}
			TimeSpan utcOffset = timeZone.GetUtcOffset(this._dateTime);
			// Shows the offset text followed by the zone name, both for _dateTime. The blank entry
			// is shown as empty text.
			e.Value = string.Format("({0}) {1}", DateTimeUtils.GetUtcOffsetText(utcOffset), DateTimeUtils.GetTimeZoneName(timeZone, this._dateTime));
		}

		private void comboBox1_SelectedValueChanged(object sender, EventArgs e)
		{
			if (this.SelectedTimeZone != null)
			{
				// Writing Offset runs UpdateGui, and its UpdateTimeZoneSelection finds a matching
				// offset, so this zone stays selected.
				this.Offset = this.SelectedTimeZone.GetUtcOffset(this._dateTime);
			}
		}

		private void numericHours_ValueChanged(object sender, EventArgs e)
		{
			this.UpdateGui();
		}

		private void numericMinutes_ValueChanged(object sender, EventArgs e)
		{
			this.UpdateGui();
		}

		private void UpdateGui()
		{
			if (this._updating)
			{
				return;
			}
            AdjustMinutesMinMax();
            UpdateUtcOffsetLabel();
            UpdateTimeZoneSelection();
            UpdateResetButton();
        }

        private void AdjustMinutesMinMax()
        {
            var hours = (int)_numericHours.Value;
            decimal minMinutes, maxMinutes;

            if (hours == 14 || hours == -14)
            {
                // Utc offset will always be exactly 14 hours in either direction.
                // Allow only setting to "00".
                minMinutes = maxMinutes = 0;
            }
            else if (hours > 0)
            {
                minMinutes = 0;
                maxMinutes = 59;
            }
            else if (hours == 0)
            {
                // At zero hours, the minutes alone carry the sign, so both directions are allowed,
                // for example -00:30.
                minMinutes = -59;
                maxMinutes = 59;
            }
            else
            {
                // Negative hours allow only negative minutes, so both parts share a sign.
                minMinutes = -59;
                maxMinutes = 0;
            }

            // Narrowing the range clamps the current value; for example, going from 3:45 to -3
            // hours brings minutes to 0.
            _numericMinutes.Minimum = minMinutes;
            _numericMinutes.Maximum = maxMinutes;
        }

        private void UpdateTimeZoneSelection()
		{
			if (this.SelectedTimeZone == null)
			{
				return;
			}
			TimeSpan utcOffset = this.SelectedTimeZone.GetUtcOffset(this._dateTime);
			if (utcOffset != this.Offset)
			{
				// Index 0 is the blank entry from ToItemList and marks a custom offset. Selecting
				// it changes no offset, because its TimeZone is null.
				this._comboBoxTimeZone.SelectedIndex = 0;
			}
		}

		private void UpdateUtcOffsetLabel()
		{
			this._labelUtcOffset.Text = DateTimeUtils.GetUtcOffsetText(this.Offset);
		}

		private void UpdateResetButton()
		{
			// Compares ids, so Reset stays available while the blank entry or any non-local zone
			// is selected.
			this._buttonReset.Enabled = DateTimeUtils.GetLocalTimeZoneId() != this.SelectedZoneId;
		}

		private void buttonReset_Click(object sender, EventArgs e)
		{
			// Selecting the local zone fires SelectedIndexChanged, which copies that zone's offset
			// into the spinners.
			this.SelectTimeZone(DateTimeUtils.GetLocalTimeZoneId());
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (this.components != null))
			{
				this.components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager componentResourceManager = new ComponentResourceManager(typeof(TimeZonePickerForm2));
			this._labelUtcOffset = new Label();
			this._numericMinutes = new NumericUpDown();
			this._numericHours = new NumericUpDown();
			this._buttonOk = new Button();
			this._buttonCancel = new Button();
			this._comboBoxTimeZone = new ComboBox();
			this._buttonReset = new Button();
			((ISupportInitialize)this._numericMinutes).BeginInit();
			((ISupportInitialize)this._numericHours).BeginInit();
			base.SuspendLayout();
			componentResourceManager.ApplyResources(this._labelUtcOffset, "label3");
			this._labelUtcOffset.Name = "label3";
			componentResourceManager.ApplyResources(this._numericMinutes, "numericUpDown2");
			this._numericMinutes.Maximum = new decimal(new int[]
			{
				59,
				0,
				0,
				0
			});
			this._numericMinutes.Minimum = new decimal(new int[]
			{
				59,
				0,
				0,
				-2147483648
			});
			this._numericMinutes.Name = "numericUpDown2";
			this._numericMinutes.ValueChanged += new EventHandler(this.numericMinutes_ValueChanged);
			componentResourceManager.ApplyResources(this._numericHours, "numericUpDown1");
			this._numericHours.Maximum = new decimal(new int[]
			{
				14,
				0,
				0,
				0
			});
			this._numericHours.Minimum = new decimal(new int[]
			{
				14,
				0,
				0,
				-2147483648
			});
			this._numericHours.Name = "numericUpDown1";
			this._numericHours.ValueChanged += new EventHandler(this.numericHours_ValueChanged);
			componentResourceManager.ApplyResources(this._buttonOk, "button1");
			this._buttonOk.DialogResult = DialogResult.OK;
			this._buttonOk.Name = "button1";
			this._buttonOk.UseVisualStyleBackColor = true;
			componentResourceManager.ApplyResources(this._buttonCancel, "button2");
			this._buttonCancel.DialogResult = DialogResult.Cancel;
			this._buttonCancel.Name = "button2";
			this._buttonCancel.UseVisualStyleBackColor = true;
			this._comboBoxTimeZone.DropDownStyle = ComboBoxStyle.DropDownList;
			this._comboBoxTimeZone.FormattingEnabled = true;
			componentResourceManager.ApplyResources(this._comboBoxTimeZone, "comboBox1");
			this._comboBoxTimeZone.Name = "comboBox1";
			this._comboBoxTimeZone.SelectedIndexChanged += new EventHandler(this.comboBox1_SelectedValueChanged);
			this._comboBoxTimeZone.Format += new ListControlConvertEventHandler(this.comboBox1_Format);
			componentResourceManager.ApplyResources(this._buttonReset, "_c1c03e8b7eabffb8");
			this._buttonReset.Name = "_c1c03e8b7eabffb8";
			this._buttonReset.UseVisualStyleBackColor = true;
			this._buttonReset.Click += new EventHandler(this.buttonReset_Click);
			base.AcceptButton = this._buttonOk;
			componentResourceManager.ApplyResources(this, "$this");
			this.AutoScaleMode = AutoScaleMode.Dpi;
			base.CancelButton = this._buttonCancel;
			base.Controls.Add(this._buttonReset);
			base.Controls.Add(this._comboBoxTimeZone);
			base.Controls.Add(this._buttonCancel);
			base.Controls.Add(this._buttonOk);
			base.Controls.Add(this._labelUtcOffset);
			base.Controls.Add(this._numericMinutes);
			base.Controls.Add(this._numericHours);
			base.FormBorderStyle = FormBorderStyle.FixedToolWindow;
			base.Name = "_dbe4bde3428504407b8373a049d32f29f";
			base.ShowIcon = false;
			base.ShowInTaskbar = false;
			((ISupportInitialize)this._numericMinutes).EndInit();
			((ISupportInitialize)this._numericHours).EndInit();
			base.ResumeLayout(false);
		}

        /// <summary>
        /// Wraps one zone for the combo box. A null zone is the blank entry, and its Id is empty so
        /// SelectedValue stays a string.
        /// </summary>
        private sealed class TimeZoneItem
        {
            private readonly TimeZoneInfo _timeZone;

            public string Id
            {
                get
                {
                    return _timeZone != null ? _timeZone.Id : "";
                }
            }

            public TimeZoneInfo TimeZone
            {
                get
                {
                    return _timeZone;
                }
            }

            private TimeZoneItem(TimeZoneInfo timeZone = null)
            {
                _timeZone = timeZone;
            }

            public static List<TimeZonePickerForm2.TimeZoneItem> ToItemList
            (IEnumerable<TimeZoneInfo> timeZones)
            {
                List<TimeZonePickerForm2.TimeZoneItem> list = new List<TimeZonePickerForm2.TimeZoneItem>();
                // The null entry sits at index 0, which UpdateTimeZoneSelection relies on.
                list.Add(new TimeZonePickerForm2.TimeZoneItem(null));
                list.AddRange(
                        from timeZone in timeZones
                        select new TimeZonePickerForm2.TimeZoneItem(
                        timeZone));
                return list;
            }
        }

        /// <summary>
        /// Holds the wanted id so MatchesId can serve as the Any predicate. The == comparison is
        /// ordinal and case-sensitive.
        /// </summary>
        private sealed class ZoneIdFilter
        {
            public string ZoneId;

            internal bool MatchesId(TimeZoneInfo timeZone)
            {
                return timeZone.Id == this.ZoneId;
            }
        }
    }
}
