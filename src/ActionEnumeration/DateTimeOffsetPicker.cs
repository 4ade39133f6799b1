/*
 * A WinForms user control that pairs a checkable DateTimePicker with a UTC-offset link label and a
 * format button, and exposes the result as a DateTimeOffset. An unchecked picker stands for
 * DateTimeOffset.MinValue. The picker holds only the clock time, so the offset and zone id live in
 * fields beside it. Each change to the value, zone or format runs through OnValueChanged, which
 * refreshes enablement, tooltip and display format before raising ValueChanged. The link and the
 * button open dialogs that write back into these fields only on OK.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Tordaza.BowTieXP.Data.UI;

namespace ActionEnumeration {
	public sealed class DateTimeOffsetPicker : UserControl {
		/// <summary>
		/// Kept apart from the picker, which stores no offset; reset to zero whenever the picker is
		/// unchecked.
		/// </summary>
		TimeSpan offset;
		bool _readOnly;
		DateTimePicker _dateTimePicker;
		LinkLabel linkTimeZone;
		ToolTip _tooltip;
		Button dropDownButton;
		string tzid = "";
		string pattern = "";
		IContainer components = null;

		public DateTimeOffsetPicker() {
			InitializeComponent();
			RescaleConstantsForDpi2(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		public DateTimeOffset Value {
			get {
				if (!_dateTimePicker.Checked)
					return DateTimeOffset.MinValue;
				return ValueWithOffset;
			}
			set {
				if (value == DateTimeOffset.MinValue) {
					_dateTimePicker.Checked = false;
					offset = TimeSpan.Zero;
				} else {
					// Set before the picker is touched, so any change handler the picker fires
					// already sees the new offset.
					offset = value.Offset;
					_dateTimePicker.Checked  = true;
					_dateTimePicker.Value = value.DateTime;
				}
				OnValueChanged();
			}
		}

		public string TimeZoneId {
			get {
				return tzid;
			}
			set {
				tzid = value;
				OnValueChanged();
			}
		}

		public string Format {
			get {
				return pattern;
			}
			set {
				pattern = value;
				OnValueChanged();
			}
		}

		public bool ReadOnly {
			get {
				return _readOnly;
			}
			set {
				if (_readOnly != value) {
					_readOnly = value;
					UpdateUI();
					UpdateFormat();
				}
			}
		}

		public DateTimeOffset ValueWithOffset {
			get {
				// Rebuilding from ticks drops the DateTime Kind, since DateTimeOffset rejects a
				// Local or Utc DateTime whose offset differs from the one given.
				var dt = new DateTime(_dateTimePicker.Value.Ticks);
				return new DateTimeOffset(dt, offset);
			}
		}

		public event EventHandler ValueChanged;

		void OnValueChanged() {
			UpdateUI();
			UpdateFormat();
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}
		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			RescaleConstantsForDpi2(deviceDpiOld, deviceDpiNew);
		}
		void RescaleConstantsForDpi2(int deviceDpiOld, int deviceDpiNew) {
		}

		void UpdateUI() {
			linkTimeZone.Enabled = Value != DateTimeOffset.MinValue && !_readOnly;
			linkTimeZone.Text = DateTimeUtils.GetUtcOffsetText(offset);
			_dateTimePicker.Enabled = !ReadOnly;
			UpdateTimeZoneTooltip();
		}

		void UpdateTimeZoneTooltip() {
			var tip = "";
			// An empty id gives an empty tooltip; an id the system does not know is shown as it
			// stands.
			if (!string.IsNullOrEmpty(tzid)) {
				try {
					var tz = TimeZoneInfo.FindSystemTimeZoneById(tzid);
					tip = DateTimeUtils.GetTimeZoneName(tz, _dateTimePicker.Value);
				} catch (TimeZoneNotFoundException) {
					tip = tzid;
				}
			}
			_tooltip.SetToolTip(linkTimeZone, tip);
		}
		void UpdateFormat() {
			// Only null hides the button and uses the Long format; an empty string falls through
			// to the default pattern.
			if (Format == null) {
				dropDownButton.Enabled = false;
				dropDownButton.Visible = false;
				_dateTimePicker.Format = DateTimePickerFormat.Long;
				return;
			}

			dropDownButton.Enabled = Value != DateTimeOffset.MinValue && !_readOnly;
			dropDownButton.Visible = true;
			var fmt = Format;
			// A one-letter standard specifier such as "g" is expanded to the current culture's
			// first matching pattern; an invalid letter leaves fmt unchanged.
			if (fmt.Length == 1) {
				var nfi = System.Globalization.DateTimeFormatInfo.CurrentInfo;
				try {
					fmt = nfi.GetAllDateTimePatterns(fmt[0]).FirstOrDefault() ?? "";
				} catch{}
			}

			// Offset tokens become literal text, longest first, so "zzz" with +05:30 yields
			// "+05:30" and "zz" yields "+05" before single z is handled.
			try {
				if (fmt.Contains("zzz"))
					fmt = fmt.Replace("zzz", Value.ToString("zzz"));
				if (fmt.Contains("zz"))
					fmt = fmt.Replace("zz", Value.ToString("zz"));
				if (fmt.Contains("z"))
					fmt = fmt.Replace("z", Value.ToString("zz").Trim());
			} catch{}

			if (fmt == "") {
				fmt = GetDefaultFormat();
			}

			try {
				_dateTimePicker.Format = DateTimePickerFormat.Custom;
				_dateTimePicker.CustomFormat = fmt;
			} catch {
				_dateTimePicker.Format = DateTimePickerFormat.Custom;
				_dateTimePicker.CustomFormat = GetDefaultFormat();
			}
		}

		string GetDefaultFormat() {
			var nfi = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat;
			return nfi.ShortDatePattern + " " + nfi.LongTimePattern;
		}

		void OnDateTimePickerValueChanged(object sender, EventArgs e) {
			// Unchecking drops offset and zone, so the next checked value starts at +00:00 with no
			// zone.
			if (!_dateTimePicker.Checked) {
				offset = TimeSpan.Zero;
				tzid = "";
			}
			OnValueChanged();
		}

		void OnEditLinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// The dialog starts from the current time, offset and zone, and the fields change only
			// when it returns OK.
			using (var f = new TimeZonePickerForm2(_dateTimePicker.Value, offset, tzid)) {
				f.StartPosition = FormStartPosition.CenterParent;
				if (f.ShowDialog(this) == DialogResult.OK) {
					offset = f.Offset;
					tzid = f.SelectedZoneId;
					OnValueChanged();
				}
			}
		}

		void OnDropDownClicked(object sender, EventArgs e) {
			if (_readOnly) {
				return;
			}
			using (var fmt = new DateTimeFormatForm(this.ValueWithOffset, this.pattern)) {
				fmt.StartPosition = FormStartPosition.CenterParent;
				if (fmt.ShowDialog(this) == DialogResult.OK) {
					pattern = fmt.CustomFormat;
					OnValueChanged();
				}
			}
		}

		public Rectangle PickerBounds {
			get {
				return new Rectangle(_dateTimePicker.Location, _dateTimePicker.Size);
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// The picker is added first and so is docked last, filling the width the right-docked
		/// button and link leave.
		/// </summary>
		void InitializeComponent() {
			this.components = new System.ComponentModel.Container();
			this._dateTimePicker = new System.Windows.Forms.DateTimePicker();
			this.linkTimeZone = new System.Windows.Forms.LinkLabel();
			this._tooltip = new System.Windows.Forms.ToolTip(this.components);
			this.dropDownButton = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// _dateTimePicker
			// 
			this._dateTimePicker.Checked = false;
			this._dateTimePicker.CustomFormat = "MMM d, yyyy h:mm:ss.fffffff tt";
			this._dateTimePicker.Dock = System.Windows.Forms.DockStyle.Fill;
			this._dateTimePicker.Location = new System.Drawing.Point(0, 0);
			this._dateTimePicker.Margin = new System.Windows.Forms.Padding(0);
			this._dateTimePicker.MinimumSize = new System.Drawing.Size(4, 20);
			this._dateTimePicker.Name = "_dateTimePicker";
			this._dateTimePicker.ShowCheckBox = true;
			this._dateTimePicker.Size = new System.Drawing.Size(264, 20);
			this._dateTimePicker.TabIndex = 0;
			this._dateTimePicker.ValueChanged += new System.EventHandler(this.OnDateTimePickerValueChanged);
			// 
			// linkTimeZone
			// 
			this.linkTimeZone.Dock = System.Windows.Forms.DockStyle.Right;
			this.linkTimeZone.Location = new System.Drawing.Point(284, 0);
			this.linkTimeZone.Margin = new System.Windows.Forms.Padding(0);
			this.linkTimeZone.Name = "linkTimeZone";
			this.linkTimeZone.Size = new System.Drawing.Size(80, 20);
			this.linkTimeZone.TabIndex = 1;
			this.linkTimeZone.TabStop = true;
			this.linkTimeZone.Text = "+00:00";
			this.linkTimeZone.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.linkTimeZone.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.OnEditLinkClicked);
			// 
			// dropDownButton
			// 
			this.dropDownButton.Dock = System.Windows.Forms.DockStyle.Right;
			this.dropDownButton.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.dropDownButton.Location = new System.Drawing.Point(264, 0);
			this.dropDownButton.Name = "dropDownButton";
			this.dropDownButton.Size = new System.Drawing.Size(20, 20);
			this.dropDownButton.TabIndex = 2;
			this.dropDownButton.Text = "v";
			this.dropDownButton.UseVisualStyleBackColor = true;
			this.dropDownButton.Click += new System.EventHandler(this.OnDropDownClicked);
			// 
			// DateTimeOffsetPicker
			// 
			this.AutoScaleMode = AutoScaleMode.Inherit;
			this.Controls.Add(this._dateTimePicker);
			this.Controls.Add(this.dropDownButton);
			this.Controls.Add(this.linkTimeZone);
			this.Name = "DateTimeOffsetPicker";
			this.Size = new System.Drawing.Size(364, 20);
			this.ResumeLayout(false);
		}
	}
}
