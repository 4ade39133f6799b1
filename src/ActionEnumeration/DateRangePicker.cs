/*
 * A WinForms user control for picking a date range, either from twelve radio buttons in one panel
 * or from two date pickers, each with a checkbox. The radio buttons cover preset months, quarters
 * and years, all time, a flagged all-time mode and a custom range. Checking a button runs
 * DateRangeChange_Commit, which sets startDate and endDate and raises RangeChanged. Editing a
 * picker overwrites both fields from the pickers instead. SetDateRange, SetPreset and the second
 * constructor set the invoking flag while they change controls, so their changes raise no
 * RangeChanged. An open end is stored as DateTime.MinValue or DateTime.MaxValue.
 */
using Tordaza.Windows.Forms;
using Tordaza.BowTieXP.Data;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ActionEnumeration {
	public sealed class DateRangePicker : UserControl {
		/// <summary>
		/// Each value except Unspecified maps to exactly one radio button through SetPreset and
		/// GetPreset. Unspecified and any unlisted value select rbAll, and rbAll reads back as
		/// Unspecified.
		/// </summary>
		public enum RangePreset {
			Unspecified,
			MostRecent,
			Today,
			LastMonth,
			TwoMonthsAgo,
			CurrentQuarter,
			PreviousQuarter,
			TwoQuartersAgo,
			ThreeQuartersAgo,
			CurrentYear,
			PreviousYear,
			Custom,
		}

		private System.Windows.Forms.Label lblInitialDate;
		private System.Windows.Forms.Label lblDateRange;
		private System.Windows.Forms.DateTimePicker customStart;
		private System.Windows.Forms.DateTimePicker customEnd;
		private System.Windows.Forms.Panel bar;
		/// <summary>
		/// All twelve radio buttons sit in the same panel, bar, so checking one unchecks the
		/// others.
		/// </summary>
		private System.Windows.Forms.RadioButton rbToday;
		private System.Windows.Forms.RadioButton rbThisWeek;
		private System.Windows.Forms.RadioButton rb3months;
		private System.Windows.Forms.RadioButton rbTaskRange;
		private System.Windows.Forms.RadioButton rbThisYear;
		private System.Windows.Forms.RadioButton rbLast9Months;
		private System.Windows.Forms.RadioButton rbLast6Months;
		private System.Windows.Forms.RadioButton rbLast3Months;
		private System.Windows.Forms.RadioButton rbLastMonth;
		private System.Windows.Forms.RadioButton rbThisMonth;
		private System.Windows.Forms.RadioButton rbAll;
		private System.Windows.Forms.RadioButton rbLastYear;
		/// <summary>
		/// groupBox2 holds customEnd and its label, and groupBox holds customStart and its label.
		/// </summary>
		private System.Windows.Forms.Panel groupBox2;
		private System.Windows.Forms.Panel groupBox;

		/// <summary>
		/// Holds a date at midnight, or MinValue for the start and MaxValue for the end when that
		/// side is open.
		/// </summary>
		private DateTime startDate = DateTime.Now;
		private DateTime endDate = DateTime.Now;

		private System.ComponentModel.IContainer components = null;

		/// <summary>
		/// Selects no preset and shows no button texts. It only aligns the picker limits and scales
		/// the layout, then rescales again when the control is shown at a new DPI.
		/// </summary>
		public DateRangePicker() {
			InitializeComponent();
			ShowMostRecentOnly = false;
			TryUpdateDateRange();
			RescalePerSize(this.GetDeviceDpi(), this.GetDeviceDpi());
			this.VisibleChanged += new EventHandler(UserControl1_VisibleChanged);
		}

		/// <summary>
		/// Applies the given range, which checks rbTaskRange or rbAll. It then fills the preset
		/// button texts while invoking is set, so no event is raised during construction.
		/// </summary>
		public DateRangePicker(DateTime startDate, DateTime endDate) {
			InitializeComponent();
			ShowMostRecentOnly = false;
			SetDateRange(startDate, endDate);
			invoking = true;
			UpdateDatesDisplay();
			invoking = false;
			RescalePerSize(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		/// <summary>
		/// While true, the picker ValueChanged handler returns at once and RaiseDateRangeChanged
		/// stays silent. Radio commits still update the date fields.
		/// </summary>
		private bool invoking;

		/// <summary>
		/// Single needs exactly one checked radio button in bar; with none checked it throws
		/// InvalidOperationException.
		/// </summary>
		public string SelectedLabel {
			get {
				return (from c in this.bar.Controls.OfType<RadioButton>()
						where c.Checked
						select c).Single().Text;
			}
		}


		public DateTime StartDate {
			get {
				if (startDate == DateTime.MinValue || startDate == DateTime.MaxValue)
					return startDate;

				return startDate;
			}
		}

		/// <summary>
		/// The stored end is midnight, so this returns its last tick: a stored 31st at 00:00 reads
		/// as 23:59:59.9999999 on the 31st. The sentinels are returned as they are, because adding
		/// a day to MaxValue would throw.
		/// </summary>
		public DateTime EndDate {
			get {
				if (endDate == DateTime.MinValue || endDate == DateTime.MaxValue)
					return endDate;

				return endDate.Date.AddDays(1d) - new TimeSpan(1L);
			}
		}


		/// <summary>
		/// True only after rbLastYear is committed, which also sets both sentinels; IsAllTime
		/// therefore tells that mode apart from rbAll.
		/// </summary>
		public bool ShowMostRecentOnly { get; private set; }

		/// <summary>
		/// -1 means no DPI has been recorded yet, so the first visible DPI that differs triggers a
		/// rescale.
		/// </summary>
		private int dpi = -1;

		private void UserControl1_VisibleChanged(object sender, EventArgs e) {
			if (this.Visible && dpi != this.GetDeviceDpi()) {
				dpi = this.GetDeviceDpi();

				RescalePerSize(this.GetDeviceDpi(), this.GetDeviceDpi());
			}
		}

		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew) {
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			RescalePerSize(deviceDpiOld, deviceDpiNew);
		}

		/// <summary>
		/// Every size and position here is a 96-DPI design value passed through From96Dpi. The
		/// layout is suspended so the control lays out once at the end.
		/// </summary>
		void RescalePerSize(int deviceDpiOld, int deviceDpiNew) {
			this.SuspendLayout();

			this.Size = DpiControlExtensions.From96Dpi(this, new Size(214, 371));

			var buttonHeight = DpiControlExtensions.From96Dpi(this, 23);
			rbTaskRange.Height = buttonHeight;
			rbAll.Height = buttonHeight;
			rbToday.Height = buttonHeight;
			rbThisWeek.Height = buttonHeight;
			rbThisMonth.Height = buttonHeight;
			rb3months.Height = buttonHeight;
			rbThisYear.Height = buttonHeight;
			rbLastMonth.Height = buttonHeight;
			rbLast3Months.Height = buttonHeight;
			rbLast6Months.Height = buttonHeight;
			rbLast9Months.Height = buttonHeight;
			rbLastYear.Height = buttonHeight;
			
			groupBox.Height = DpiControlExtensions.From96Dpi(this, 28);
			groupBox2.Height = DpiControlExtensions.From96Dpi(this, 28);

			lblInitialDate.Location = DpiControlExtensions.From96Dpi(this, new Point(3, 3));
			lblInitialDate.Size = DpiControlExtensions.From96Dpi(this, new Size(54, 23));

			lblDateRange.Location = DpiControlExtensions.From96Dpi(this, new Point(3, 3));
			lblDateRange.Size = DpiControlExtensions.From96Dpi(this, new Size(113, 20));

			customStart.Location = DpiControlExtensions.From96Dpi(this, new Point(68, 4));
			customStart.Size = DpiControlExtensions.From96Dpi(this, new Size(114, 20));

			customEnd.Location = DpiControlExtensions.From96Dpi(this, new Point(68, 4));
			customEnd.Size = DpiControlExtensions.From96Dpi(this, new Size(114, 20));
			
			this.ResumeLayout();
		}


		/// <summary>
		/// Throws if the start is after the end. When both sides are sentinels, it checks rbAll.
		/// Otherwise it loads the pickers, leaving a side unchecked when it is a sentinel, and
		/// checks rbTaskRange.
		/// </summary>
		public void SetDateRange(DateTime startDate, DateTime endDate) {
			if (startDate > endDate)
				throw new ArgumentException("startDate");
			// Keeps the pickers' ValueChanged handler from overwriting the fields while this
			// method writes them.
			invoking = true;

			// Strip the time.
			if (startDate != DateTime.MinValue)
				startDate = Entity.StripTime(startDate);

			if (endDate != DateTime.MaxValue)
				endDate = Entity.StripTime(endDate);

			if (startDate == DateTime.MinValue && endDate == DateTime.MaxValue) {
				this.startDate = startDate;
				this.endDate = endDate;
				this.rbAll.Checked = true;
			}
			else {
				// Widens the limits set by an earlier TryUpdateDateRange, so the new Values below
				// are not rejected by the old range.
				customStart.MaxDate = Entity.StripTime(DateTimePicker.MaximumDateTime);
				customEnd.MinDate = Entity.StripTime(DateTimePicker.MinimumDateTime);
				if (startDate != DateTime.MinValue) {
					// Pickers cannot hold dates outside their own min and max, so the stored value
					// is clamped to match what the picker shows.
					this.startDate = ClampDate(startDate);
					customStart.Checked = true;
					customStart.Value = this.startDate;
				}
				else {
					this.startDate = startDate;
					this.customStart.Checked = false;
				}

				if (endDate != DateTime.MaxValue) {
					this.endDate = ClampDate(endDate);
					customEnd.Checked = true;
					customEnd.Value = this.endDate;
				}
				else {
					this.endDate = endDate;
					this.customEnd.Checked = false;
				}

				// Checking rbTaskRange commits through DateRangeChange_Commit, which rereads the
				// pickers. An unchecked picker therefore yields the sentinel again.
				rbTaskRange.Checked = true;

				// Tightens the limits again to the new values once both pickers are loaded.
				TryUpdateDateRange();
			}
			invoking = false;
		}

		/// <summary>
		/// A date past the picker maximum becomes that maximum's day, and one before the minimum
		/// becomes the minimum's day. Any date in between is returned unchanged.
		/// </summary>
		private static DateTime ClampDate(DateTime date) {
			if (date > DateTimePicker.MaximumDateTime)
				return Entity.StripTime(DateTimePicker.MaximumDateTime);
			else if (date < DateTimePicker.MinimumDateTime)
				return Entity.StripTime(DateTimePicker.MinimumDateTime);
			else
				return date;
		}


		/// <summary>
		/// Reads the pickers directly, not the stored fields, so it reports the custom range even
		/// when a preset is selected. An unchecked picker gives MinValue or MaxValue.
		/// </summary>
		public void GetDateRange(out DateTime dtp1, out DateTime dtp2) {
			dtp1 = DateTime.MinValue;
			if (customStart.Checked) {
				dtp1 = Entity.StripTime(customStart.Value);
			}
			dtp2 = DateTime.MaxValue;
			if (customEnd.Checked) {
				dtp2 = Entity.StripTime(customEnd.Value);
			}
		}


		/// <summary>
		/// The button is checked while invoking is set. DateRangeChange_Commit still updates the
		/// dates and enables or disables the pickers, but RangeChanged is not raised.
		/// </summary>
		public void SetPreset(RangePreset drt) {
			invoking = true;
			switch (drt) {
				case RangePreset.Today:
					rbToday.Checked = true;
					break;
				case RangePreset.MostRecent:
					rbLastYear.Checked = true;
					break;
				case RangePreset.LastMonth:
					rbThisWeek.Checked = true;
					break;
				case RangePreset.TwoMonthsAgo:
					rb3months.Checked = true;
					break;
				case RangePreset.CurrentQuarter:
					rbThisMonth.Checked = true;
					break;
				case RangePreset.PreviousQuarter:
					rbLastMonth.Checked = true;
					break;
				case RangePreset.TwoQuartersAgo:
					rbLast3Months.Checked = true;
					break;
				case RangePreset.ThreeQuartersAgo:
					rbLast6Months.Checked = true;
					break;
				case RangePreset.CurrentYear:
					rbLast9Months.Checked = true;
					break;
				case RangePreset.PreviousYear:
					rbThisYear.Checked = true;
					break;
				case RangePreset.Custom:
					rbTaskRange.Checked = true;
					break;
				default:
					rbAll.Checked = true;
					break;
			}
			invoking = false;
		}

		public RangePreset GetPreset() {
			if (rbToday.Checked)
				return RangePreset.Today;
			if (rbThisWeek.Checked)
				return RangePreset.LastMonth;
			if (rb3months.Checked)
				return RangePreset.TwoMonthsAgo;
			if (rbThisMonth.Checked)
				return RangePreset.CurrentQuarter;
			if (rbLastMonth.Checked)
				return RangePreset.PreviousQuarter;
			if (rbLast3Months.Checked)
				return RangePreset.TwoQuartersAgo;
			if (rbLast6Months.Checked)
				return RangePreset.ThreeQuartersAgo;
			if (rbLast9Months.Checked)
				return RangePreset.CurrentYear;
			if (rbThisYear.Checked)
				return RangePreset.PreviousYear;
			if (rbTaskRange.Checked)
				return RangePreset.Custom;
			if (rbLastYear.Checked)
				return RangePreset.MostRecent;

			return RangePreset.Unspecified;
		}

		/// <summary>
		/// Labels each month, quarter and year button with the period it selects. For a current
		/// month of May, rbThisMonth shows quarter 2 with May, and rbLastMonth shows quarter 1 with
		/// February.
		/// </summary>
		private void UpdateDatesDisplay() {
			var now = Entity.StripTime(DateTime.Now);

			rbToday.Text = now.ToShortDateString();
			rbThisWeek.Text = now.AddMonths(-1).ToShortDateString();
			rb3months.Text = now.AddMonths(-2).ToShortDateString();

			var quarter = GetQuarterFor(now);
			rbThisMonth.Text = string.Format("{0} ({1})", quarter, now.ToString("MMM-yyyy"));
			rbLastMonth.Text = MakeQuarterString(now, -1);
			rbLast3Months.Text = MakeQuarterString(now, -2);
			rbLast6Months.Text = MakeQuarterString(now, -3);
			rbLast9Months.Text = now.ToString("MMM-yyyy");
			rbThisYear.Text = now.AddYears(-1).ToString("MMM-yyyy");
		}

		/// <summary>
		/// The offset counts quarters, so it is multiplied by 3 months. An offset of -2 from May
		/// lands in November of the previous year, which gives quarter 4.
		/// </summary>
		private static string MakeQuarterString(DateTime start, int monthOffset) {
			var target = start.AddMonths(monthOffset * 3);
			var quarter = GetQuarterFor(target);
			var monthName = target.ToString("MMM-yyyy");
			return string.Format("{0} ({1})", quarter, monthName);
		}


		public event EventHandler RangeChanged;

		private void RaiseDateRangeChanged() {
			if (!invoking && RangeChanged != null)
				RangeChanged(this, EventArgs.Empty);
		}


		/// <summary>
		/// The pickers are enabled only while rbTaskRange is selected, so this runs only for custom
		/// edits. An unchecked picker opens that side of the range.
		/// </summary>
		private void DateRangeSelected_ValueChanged(object sender, EventArgs e) {
			if (invoking)
				return;
			startDate = DateTime.MinValue;
			if (customStart.Checked) {
				startDate = Entity.StripTime(customStart.Value);
			}

			endDate = DateTime.MaxValue;
			if (customEnd.Checked) {
				endDate = Entity.StripTime(customEnd.Value);
			}

			TryUpdateDateRange();
			RaiseDateRangeChanged();
		}

		/// <summary>
		/// Limits the start to no later than the end and the end to no earlier than the start. A
		/// side left open falls back to the picker's full range. The Checked states are saved first
		/// and written back after the limits change.
		/// </summary>
		private void TryUpdateDateRange() {
			var startChecked = customStart.Checked;
			var endChecked = customEnd.Checked;

			customStart.MaxDate = endChecked ? customEnd.Value : Entity.StripTime(DateTimePicker.MaximumDateTime);
			customEnd.MinDate = startChecked ? customStart.Value : Entity.StripTime(DateTimePicker.MinimumDateTime);

			customStart.Checked = startChecked;
			customEnd.Checked = endChecked;
		}

		/// <summary>
		/// CheckedChanged fires on the button being unchecked as well as on the one being checked.
		/// Only the checked button commits, so one switch gives one commit.
		/// </summary>
		private void SelectedDateRangeChanged(object sender, EventArgs e) {
			var ctrl = (RadioButton)sender;
			if (ctrl.Checked)
				DateRangeChange_Commit(ctrl);
		}

		public bool IsAllTime {
			get {
				return this.startDate == DateTime.MinValue && this.endDate == DateTime.MaxValue && !this.ShowMostRecentOnly;
			}
		}

		/// <summary>
		/// Checking rbAll commits the sentinels, clears ShowMostRecentOnly and raises RangeChanged,
		/// unless invoking is set. If the range is already all time, nothing happens.
		/// </summary>
		public void ResetToAllTime() {
			if (!this.IsAllTime) {
				this.ShowMostRecentOnly = false;
				this.rbAll.Checked = true;
			}
		}

		/// <summary>
		/// Maps the checked button to stored dates. Month buttons take the month of today shifted
		/// back 0, 1 or 2 months. Quarter buttons shift back 0, 3, 6 or 9 months, and year buttons
		/// take this year or last year. Throws for a control not in this set.
		/// </summary>
		void DateRangeChange_Commit(RadioButton ctrl) {
			var fourweeks = false;

			// These dates are used later on, when we want to know whether something
			// is visible or not.
			if (ctrl == rbAll) {
				this.startDate = DateTime.MinValue;
				this.endDate = DateTime.MaxValue;
			}
			else if (ctrl == rbLastYear) {
				// Stores the same open range as rbAll and marks it with ShowMostRecentOnly.
				fourweeks = true;
				this.startDate = DateTime.MinValue;
				this.endDate = DateTime.MaxValue;
			}
			else if (ctrl == rbToday) {
				SetDatesToMonthOf(Entity.StripTime(DateTime.Now));
			}
			else if (ctrl == rbThisWeek) {
				SetDatesToMonthOf(Entity.StripTime(DateTime.Now.AddMonths(-1)));
			}
			else if (ctrl == rb3months) {
				SetDatesToMonthOf(Entity.StripTime(DateTime.Now.AddMonths(-2)));
			}
			else if (ctrl == rbThisMonth) {
				SetDatesToQuarterOf(Entity.StripTime(DateTime.Now));
			}
			else if (ctrl == rbLastMonth) {
				SetDatesToQuarterOf(Entity.StripTime(DateTime.Now.AddMonths(-3)));
			}
			else if (ctrl == rbLast3Months) {
				SetDatesToQuarterOf(Entity.StripTime(DateTime.Now.AddMonths(-6)));
			}
			else if (ctrl == rbLast6Months) {
				SetDatesToQuarterOf(Entity.StripTime(DateTime.Now.AddMonths(-9)));
			}
			else if (ctrl == rbLast9Months) {
				SetDatesToYearOf(Entity.StripTime(DateTime.Now));
			}
			else if (ctrl == rbThisYear) {
				SetDatesToYearOf(Entity.StripTime(DateTime.Now.AddYears(-1)));
			}
			else if (ctrl == rbTaskRange) {
				startDate = customStart.Checked ? Entity.StripTime(customStart.Value) : DateTime.MinValue;
				endDate = customEnd.Checked ? Entity.StripTime(customEnd.Value) : DateTime.MaxValue;
			}
			else
				throw new ArgumentException("ctrl");

			ShowMostRecentOnly = fourweeks;
			// Only the custom range lets the user edit the pickers.
			customEnd.Enabled = customStart.Enabled = (ctrl == rbTaskRange);

			RaiseDateRangeChanged();
		}

		/// <summary>
		/// DaysInMonth gives the last day, so a leap-year February ends on the 29th. Both dates
		/// have Kind Utc.
		/// </summary>
		private void SetDatesToMonthOf(DateTime date) {
			var daysInMonth = DateTime.DaysInMonth(date.Year, date.Month);
			this.startDate = new DateTime(date.Year, date.Month, 1, 0, 0, 0, DateTimeKind.Utc);
			this.endDate = new DateTime(date.Year, date.Month, daysInMonth, 0, 0, 0, DateTimeKind.Utc);
		}

		private void SetDatesToYearOf(DateTime date) {
			var year = date.Year;
			startDate = new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
			endDate = new DateTime(year, 12, 31, 0, 0, 0, DateTimeKind.Utc);
		}

		/// <summary>
		/// With today in May, the quarter is 2, so the range is the 1st of April to the 30th of
		/// June.
		/// </summary>
		private void SetDatesToQuarterOf(DateTime date) {
			int quarter = GetQuarterFor(date);
			this.startDate = GetQuarterStart(date.Year, quarter);
			this.endDate = GetQuarterEnd(date.Year, quarter);
		}

		public bool IsNotEditingCustomRange {
			get {
				return !customStart.Focused && !customEnd.Focused;
			}
		}

		/// <summary>
		/// Months 1–3 give 1, 4–6 give 2, 7–9 give 3 and 10–12 give 4, so the result is always 1 to
		/// 4.
		/// </summary>
		private static int GetQuarterFor(DateTime date) {
			int month = date.Month;

			if (month < 4)
				return 1;
			else if (month < 7)
				return 2;
			else if (month < 10)
				return 3;
			else
				return 4;
		}

		/// <summary>
		/// Accepts only quarters 1 to 4 and throws for any other value.
		/// </summary>
		private static DateTime GetQuarterStart(int year, int quarter) {
			switch (quarter) {
				case 1:
					return new DateTime(year, 1, 1, 0, 0, 0, DateTimeKind.Utc);
				case 2:
					return new DateTime(year, 4, 1, 0, 0, 0, DateTimeKind.Utc);
				case 3:
					return new DateTime(year, 7, 1, 0, 0, 0, DateTimeKind.Utc);
				case 4:
					return new DateTime(year, 10, 1, 0, 0, 0, DateTimeKind.Utc);
				default:
					throw new ArgumentException("quarter");
			}
		}

		private static DateTime GetQuarterEnd(int year, int quarter) {
			switch (quarter) {
				case 1:
					return new DateTime(year, 3, 31, 0, 0, 0, DateTimeKind.Utc);
				case 2:
					return new DateTime(year, 6, 30, 0, 0, 0, DateTimeKind.Utc);
				case 3:
					return new DateTime(year, 9, 30, 0, 0, 0, DateTimeKind.Utc);
				case 4:
					return new DateTime(year, 12, 31, 0, 0, 0, DateTimeKind.Utc);
				default:
					throw new ArgumentException("quarter");
			}
		}

		protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls and applies their layout from resources. Both pickers start
        /// unchecked and show checkboxes. The twelve buttons are wired to SelectedDateRangeChanged
        /// and both pickers to DateRangeSelected_ValueChanged.
        /// </summary>
        private void InitializeComponent() {
			var resources = new System.ComponentModel.ComponentResourceManager(typeof(DateRangePicker));
			this.lblDateRange = new System.Windows.Forms.Label();
			this.customStart = new System.Windows.Forms.DateTimePicker();
			this.customEnd = new System.Windows.Forms.DateTimePicker();
			this.lblInitialDate = new System.Windows.Forms.Label();
			this.bar = new System.Windows.Forms.Panel();
			this.groupBox2 = new System.Windows.Forms.Panel();
			this.groupBox = new System.Windows.Forms.Panel();
			rbThisYear = new System.Windows.Forms.RadioButton();
			rbLastYear = new System.Windows.Forms.RadioButton();
			rbLast9Months = new System.Windows.Forms.RadioButton();
			rbLast6Months = new System.Windows.Forms.RadioButton();
			rbLast3Months = new System.Windows.Forms.RadioButton();
			rb3months = new System.Windows.Forms.RadioButton();
			rbThisMonth = new System.Windows.Forms.RadioButton();
			rbLastMonth = new System.Windows.Forms.RadioButton();
			rbTaskRange = new System.Windows.Forms.RadioButton();
			rbThisWeek = new System.Windows.Forms.RadioButton();
			rbToday = new System.Windows.Forms.RadioButton();
			rbAll = new System.Windows.Forms.RadioButton();
			this.bar.SuspendLayout();

			this.groupBox2.SuspendLayout();
			this.groupBox.SuspendLayout();
			this.SuspendLayout();

			// 
			// lblInitialDate
			// 
			resources.ApplyResources(this.lblInitialDate, "lblInitialDate");
			this.lblInitialDate.Name = "lblInitialDate";

			// 
			// customStart
			// 
			this.customStart.Checked = false;
			resources.ApplyResources(this.customStart, "customStart");
			this.customStart.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.customStart.Name = "customStart";
			this.customStart.ShowCheckBox = true;
			this.customStart.Value = new System.DateTime(2013, 10, 4, 0, 0, 0, 0);
			this.customStart.ValueChanged += new System.EventHandler(this.DateRangeSelected_ValueChanged);	

			// 
			// customEnd
			// 
			this.customEnd.Checked = false;
			resources.ApplyResources(this.customEnd, "customEnd");
			this.customEnd.Format = System.Windows.Forms.DateTimePickerFormat.Short;
			this.customEnd.Name = "customEnd";
			this.customEnd.ShowCheckBox = true;
			this.customEnd.ValueChanged += new System.EventHandler(this.DateRangeSelected_ValueChanged);

			// 
			// lblDateRange
			// 
			resources.ApplyResources(this.lblDateRange, "lblDateRange");
			this.lblDateRange.Name = "lblDateRange";
			
			// 
			// bar
			// 
			this.bar.Controls.Add(this.groupBox2);
			this.bar.Controls.Add(this.groupBox);
			this.bar.Controls.Add(this.rbTaskRange);
			this.bar.Controls.Add(this.rbThisYear);
			this.bar.Controls.Add(this.rbLast9Months);
			this.bar.Controls.Add(this.rbLast6Months);
			this.bar.Controls.Add(this.rbLast3Months);
			this.bar.Controls.Add(this.rbLastMonth);
			this.bar.Controls.Add(this.rbThisMonth);
			this.bar.Controls.Add(this.rb3months);
			this.bar.Controls.Add(this.rbToday);
			this.bar.Controls.Add(this.rbThisWeek);
			this.bar.Controls.Add(this.rbLastYear);
			this.bar.Controls.Add(this.rbAll);
			resources.ApplyResources(this.bar, "bar");
			this.bar.Name = "bar";
			
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.customEnd);
			this.groupBox2.Controls.Add(this.lblDateRange);
			resources.ApplyResources(this.groupBox2, "groupBox2");
			this.groupBox2.Name = "groupBox2";
			
			// 
			// groupBox
			// 
			this.groupBox.Controls.Add(this.lblInitialDate);
			this.groupBox.Controls.Add(this.customStart);
			resources.ApplyResources(this.groupBox, "groupBox");
			this.groupBox.Name = "groupBox";
			
			// 
			// rbTaskRange
			// 
			resources.ApplyResources(this.rbTaskRange, "rbTaskRange");
			this.rbTaskRange.Name = "rbTaskRange";
			this.rbTaskRange.TabStop = true;
			this.rbTaskRange.UseVisualStyleBackColor = true;
			rbTaskRange.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbThisYear
			// 
			resources.ApplyResources(this.rbThisYear, "rbThisYear");
			this.rbThisYear.Name = "rbThisYear";
			this.rbThisYear.TabStop = true;
			this.rbThisYear.UseVisualStyleBackColor = true;
			rbThisYear.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbLast9Months
			// 
			resources.ApplyResources(this.rbLast9Months, "rbLast9Months");
			this.rbLast9Months.Name = "rbLast9Months";
			this.rbLast9Months.TabStop = true;
			this.rbLast9Months.UseVisualStyleBackColor = true;
			rbLast9Months.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbLast6Months
			// 
			resources.ApplyResources(this.rbLast6Months, "rbLast6Months");
			this.rbLast6Months.Name = "rbLast6Months";
			this.rbLast6Months.TabStop = true;
			this.rbLast6Months.UseVisualStyleBackColor = true;
			rbLast6Months.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbLast3Months
			// 
			resources.ApplyResources(this.rbLast3Months, "rbLast3Months");
			this.rbLast3Months.Name = "rbLast3Months";
			this.rbLast3Months.TabStop = true;
			this.rbLast3Months.UseVisualStyleBackColor = true;
			rbLast3Months.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rb3months
			// 
			resources.ApplyResources(this.rb3months, "rb3months");
			this.rb3months.Name = "rb3months";
			this.rb3months.TabStop = true;
			this.rb3months.UseVisualStyleBackColor = true;
			rb3months.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbThisMonth
			// 
			resources.ApplyResources(this.rbThisMonth, "rbThisMonth");
			this.rbThisMonth.Name = "rbThisMonth";
			this.rbThisMonth.TabStop = true;
			this.rbThisMonth.UseVisualStyleBackColor = true;
			rbThisMonth.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbLastMonth
			// 
			resources.ApplyResources(this.rbLastMonth, "rbLastMonth");
			this.rbLastMonth.Name = "rbLastMonth";
			this.rbLastMonth.TabStop = true;
			this.rbLastMonth.UseVisualStyleBackColor = true;
			rbLastMonth.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbThisWeek
			// 
			resources.ApplyResources(this.rbThisWeek, "rbThisWeek");
			this.rbThisWeek.Name = "rbThisWeek";
			this.rbThisWeek.TabStop = true;
			this.rbThisWeek.UseVisualStyleBackColor = true;
			rbThisWeek.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbToday
			// 
			resources.ApplyResources(this.rbToday, "rbToday");
			this.rbToday.Name = "rbToday";
			this.rbToday.TabStop = true;
			this.rbToday.UseVisualStyleBackColor = true;
			rbToday.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbLastYear
			// 
			resources.ApplyResources(this.rbLastYear, "rbLastYear");
			this.rbLastYear.Name = "rbLastYear";
			this.rbLastYear.TabStop = true;
			this.rbLastYear.UseVisualStyleBackColor = true;
			rbLastYear.CheckedChanged += SelectedDateRangeChanged;

			// 
			// rbAll
			// 
			resources.ApplyResources(this.rbAll, "rbAll");
			this.rbAll.Name = "rbAll";
			this.rbAll.TabStop = true;
			this.rbAll.UseVisualStyleBackColor = true;
			rbAll.CheckedChanged += SelectedDateRangeChanged;
			
			this.Name = "DateRangePicker";
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
			resources.ApplyResources(this, "$this");
			this.BackColor = System.Drawing.Color.Transparent;
			this.Controls.Add(this.bar);
			
			this.bar.ResumeLayout(false);

			this.groupBox2.ResumeLayout(false);
			this.groupBox.ResumeLayout(false);
			this.ResumeLayout(false);
		}
	}
}
