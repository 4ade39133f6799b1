/*
 * Shows aggregated questionnaire answer profiles for a selection of objectives, activities or
 * bow-tie controls, filtered from a toolbar of drop-down filters and a value range panel. Each
 * SetSelection overload records the activities and bow ties. LoadFilterTrees then fills the
 * questionnaire and org-unit trees, and RestoreFilterState reapplies filter choices kept in static
 * fields. RefreshProfile filters the fill-outs and passes the resulting profiles to the
 * AnswerProfileView. Filter handlers are detached around these programmatic updates and attached
 * again afterwards. The stored filter state is static, so every instance shares it and it carries
 * over from one selection to the next.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;

using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data;

using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
	public sealed class QuestionnaireResultsViewControl : UserControl
	{
		private AnswerProfileView answerProfileView;
		private System.Windows.Forms.ToolTip toolTip;
		private System.Windows.Forms.ToolStrip toolStrip;
		private System.Windows.Forms.ToolStripDropDownButton questionnairesDropDown;
		private System.Windows.Forms.ToolStripDropDownButton orgUnitsDropDown;
		private System.Windows.Forms.ToolStripDropDownButton dateRangeDropDown;
		private System.Windows.Forms.ToolStripButton resetFilterButton;
		private System.Windows.Forms.ToolStripButton showAggregationsButton;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;

		/// <summary>
		/// At most one of these lists is non-null after an Activity or BowTieControl selection.
		/// Both are null after Clear, and both can be set after an Objective selection.
		/// </summary>
		private List<Activity> activities = null;
		private List<BowTieControl> bowTieControls = null;

		/// <summary>
		/// The selected range starts at -1 to 1. The width of 200 holds only until
		/// Control_SizeChanged matches it to the profile view's last column.
		/// </summary>
		private readonly RangeFilterPanel rangeFilterPanel =
			new RangeFilterPanel {
				BackColor = System.Drawing.Color.Transparent,
				SelectedMinimum = -1,
				SelectedMaximum = 1,
				Width = 200,
				AutoSizeMode = AutoSizeMode.GrowAndShrink
			};

		private readonly TreeSelectorControl questionnaireSelector = new TreeSelectorControl();
		private readonly TreeSelectorControl orgUnitSelector = new TreeSelectorControl();
		/// <summary>
		/// The picker starts with the widest possible range, so no fill-out is excluded by date
		/// until the user picks a preset or a custom range.
		/// </summary>
		private readonly DateRangePicker dateRangePicker = new DateRangePicker(DateTime.MinValue, DateTime.MaxValue);

		/// <summary>
		/// Mirrors the toolbar button and is copied into the profile view on every RefreshProfile.
		/// </summary>
		private bool showAggregateDetails = true;
		private ToolStripControlHost rangeFilterHost = null;

		private System.ComponentModel.IContainer components = null;

		public QuestionnaireResultsViewControl()
		{
			InitializeComponent();

			// The button starts from the view's own setting, so the two agree before the first
			// click.
			showAggregationsButton.Checked = answerProfileView.ShowAggregateDetails;
			showAggregationsButton.Click += new EventHandler(ShowAggregationsButton_Click);

			ToolStripControlHost questionnaireHost = ControlTools.CreateDropDownHost(questionnairesDropDown, questionnaireSelector, true);
			ControlTools.CreateDropDownHost(orgUnitsDropDown, orgUnitSelector, true);
			
			InitializeDateRangeDropDown();

			// The range panel is right-aligned on the toolbar, apart from the left-aligned filter
			// drop-downs.
			rangeFilterHost = new ToolStripControlHost(rangeFilterPanel) { Alignment = ToolStripItemAlignment.Right };
			int itemIndex = toolStrip.Items.Add(rangeFilterHost);

			// Handlers are attached only after every filter control is built and hosted.
			AttachFilterHandlers();
			UpdateTexts();

			Config.Inst.CurrentFileChanged += new EventHandler(Config_CurrentFileChanged);

			SizeChanged += new EventHandler(Control_SizeChanged);

			VisibleChanged += new EventHandler(Control_VisibleChanged);
			// Icons are rendered once now. Control_VisibleChanged renders them again the first
			// time the control is shown.
			UpdateDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
		}

		/// <summary>
		/// Static filter memory shared by all instances. Null ids mean no stored choice, and
		/// start/end dates are only meaningful when the preset is Custom.
		/// </summary>
		static Guid[] storedQuestionnaireIds = null;
		static Guid[] storedOrgUnitIds = null;
		static DateTime storedStartDate = DateTime.MinValue;
		static DateTime storedEndDate = DateTime.MaxValue;
		static DateRangePicker.RangePreset storedPreset = DateRangePicker.RangePreset.Unspecified;

		/// <summary>
		/// Unsubscribes after the first time the control becomes visible, so this re-render happens
		/// once. Later DPI changes go through RescaleConstantsForDpi.
		/// </summary>
		private void Control_VisibleChanged(object sender, EventArgs e)
		{
			if (Visible)
			{
				UpdateDpi(this.GetDeviceDpi(), this.GetDeviceDpi());
				VisibleChanged -= new EventHandler(Control_VisibleChanged);
			}
		}

		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			UpdateDpi(deviceDpiOld, deviceDpiNew);
		}

		private void UpdateDpi(int oldDpi, int newDpi)
		{
			DpiTools.RenderToolStripIcons(toolStrip);
		}

		/// <summary>
		/// Toggles the button by hand and refreshes with the handlers detached, so the refresh does
		/// not also fire the filter handlers.
		/// </summary>
		private void ShowAggregationsButton_Click(object sender, EventArgs e)
		{
			showAggregationsButton.Checked = !showAggregationsButton.Checked;
			showAggregateDetails = showAggregationsButton.Checked;
			DetachFilterHandlers();
			RefreshProfile();
			AttachFilterHandlers();
		}

		private void Control_SizeChanged(object sender, EventArgs e)
		{
			// Keeps the range panel as wide as the profile view's last column, with a floor of
			// 100. For example, a column of 80 gives a panel of 100.
			int width = answerProfileView.LastColumnWidth;
			if (width < 100) width = 100;

			rangeFilterPanel.Width = width;
		}

		/// <summary>
		/// Each handler is added once per call, so calls must alternate with DetachFilterHandlers.
		/// Two attaches in a row would run each handler twice per event.
		/// </summary>
		private void AttachFilterHandlers()
		{
			questionnaireSelector.SelectionChanged += new EventHandler(TreeSelector_SelectionChanged);
			orgUnitSelector.SelectionChanged += new EventHandler(TreeSelector_SelectionChanged);
			dateRangePicker.RangeChanged += new EventHandler(DateRange_RangeChanged);
			rangeFilterPanel.SelectionChanged += new EventHandler(RangeFilter_SelectionChanged);
		}

		private void DetachFilterHandlers()
		{
			questionnaireSelector.SelectionChanged -= new EventHandler(TreeSelector_SelectionChanged);
			orgUnitSelector.SelectionChanged -= new EventHandler(TreeSelector_SelectionChanged);
			dateRangePicker.RangeChanged -= new EventHandler(DateRange_RangeChanged);
			rangeFilterPanel.SelectionChanged -= new EventHandler(RangeFilter_SelectionChanged);
		}

		/// <summary>
		/// The date picker's host is created with false, unlike the two tree selectors. The
		/// drop-down label shows the picker's current selection label.
		/// </summary>
		private void InitializeDateRangeDropDown()
		{
			ToolStripControlHost dateRangeHost = ControlTools.CreateDropDownHost(dateRangeDropDown, dateRangePicker, false);
			dateRangeDropDown.Text = dateRangePicker.SelectedLabel;
			dateRangeDropDown.DropDown.Closing += new ToolStripDropDownClosingEventHandler(DateRangeDropDown_Closing);
		}

		/// <summary>
		/// An objective can be reached through activities or directly through bow-tie controls.
		/// Links on the clipboard or outside the case file tree are skipped. Bow ties linked from
		/// the found activities are also collected. They are appended after the directly linked
		/// ones, and each bow tie or activity is kept once.
		/// </summary>
		public void SetSelection(IEnumerable<Objective> objectives)
		{
			activities = new List<Activity>();

			var linkedBowTies = new List<BowTieControl>();
			bowTieControls = new List<BowTieControl>();

			foreach (Objective objective in objectives)
			{
				foreach (BackLink link in objective.BackLinks)
				{
					if (link.IsOnClipboard) continue;
					if (!link.Parent.IsPartOfCaseFileTree) continue;

					if (link.Parent is Activity)
					{
						var activity = (Activity)link.Parent;

						if (!activities.Contains(activity)) activities.Add(activity);

						// Find the BowTieControl with the same location
						foreach (BackLink activityLink in activity.BackLinks)
						{
							if (activityLink.IsOnClipboard) continue;
							if (!activityLink.Parent.IsPartOfCaseFileTree) continue;

							var bowTie = activityLink.Parent as BowTieControl;
							if (bowTie != null && !linkedBowTies.Contains(bowTie)) linkedBowTies.Add(bowTie);
						}
					}
					else if (link.Parent is BowTieControl)
					{
						var bowTie = (BowTieControl)link.Parent;
						if (!bowTieControls.Contains(bowTie)) bowTieControls.Add(bowTie);
					}
				}
			}

			foreach (var bowTie in linkedBowTies)
				if (!bowTieControls.Contains(bowTie)) bowTieControls.Add(bowTie);

			// The trees are reloaded and the stored state is reapplied with handlers detached.
			// Otherwise those changes could run TreeSelector_SelectionChanged, which would
			// overwrite the static state midway and refresh repeatedly.
			DetachFilterHandlers();
			LoadFilterTrees();
			RestoreFilterState();
			RefreshProfile();
			AttachFilterHandlers();
		}

		/// <summary>
		/// Clears selections and the profile but leaves handlers detached. A later SetSelection
		/// attaches them again. The static filter state is kept.
		/// </summary>
		public void Clear()
		{
			DetachFilterHandlers();

			orgUnitSelector.ClearSelection();
			questionnaireSelector.ClearSelection();
			answerProfileView.ClearProfile();

			activities = null;
			bowTieControls = null;
		}

		public void SetSelection(IEnumerable<Activity> items)
		{
			activities = new List<Activity>(items);
			bowTieControls = null;
			DetachFilterHandlers();
			LoadFilterTrees();
			RestoreFilterState();
			RefreshProfile();
			AttachFilterHandlers();
		}

		public void SetSelection(IEnumerable<BowTieControl> items)
		{
			bowTieControls = new List<BowTieControl>(items);
			activities = null;
			DetachFilterHandlers();
			LoadFilterTrees();
			RestoreFilterState();
			RefreshProfile();
			AttachFilterHandlers();
		}

		/// <summary>
		/// Gathers the questions of the selected bow ties and activities without duplicates. It
		/// finds their questionnaires and loads their fill-outs into the questionnaire tree. The
		/// distinct org units of those fill-outs go into the org-unit tree, with top-level nodes
		/// expanded.
		/// </summary>
		private void LoadFilterTrees()
		{
			var questions = new List<Question>();

			if (bowTieControls != null) questions = BowTieControl.GetAllQuestions(bowTieControls);

			if (activities != null)
			{
				var activityQuestions = Activity.GetAllQuestions(activities);
				if (questions.Count < 1) questions.AddRange(activityQuestions);
				else
				{
					foreach (Question question in activityQuestions)
						if (!questions.Contains(question)) questions.Add(question);
				}
			}

			List<Questionnaire> questionnaires = Questionnaire.GetQuestionnairesFromQuestions(questions, true);
			IEnumerable<FillOut> fillOuts = questionnaires.SelectMany(x => x.FillOuts);

			var fillOutItems = EntityUtility.Inst.BuildExcerptTree(fillOuts.ToList<Entity>());
			var fillOutNodes = TreeNode2<Entity>.BuildEntityTree(fillOutItems, null);
			foreach (var node in fillOutNodes) node.InitiallyExpanded = true;

			questionnaireSelector.LoadNodes(fillOutNodes);

			var orgUnits = fillOuts.Select(x => x.OrgUnit).Distinct().ToList();
			var orgUnitItems = EntityUtility.Inst.BuildExcerptTree(orgUnits.Cast<Entity>().ToList());
			var orgUnitNodes = TreeNode2<Entity>.BuildEntityTree(orgUnitItems, null);
			foreach (var node in orgUnitNodes) node.InitiallyExpanded = true;

			orgUnitSelector.LoadNodes(orgUnitNodes);
		}

		private void RefreshProfile()
		{
			// Only checked fill-outs whose org unit is checked and whose date lies within the
			// picker range, both ends inclusive, are kept. The picker dates are converted to UTC
			// before comparison.
			var selectedOrgUnits = new HashSet<OrgUnit>(orgUnitSelector.GetCheckedNodesOfType<OrgUnit>());
			var startDate = dateRangePicker.StartDate.ToUniversalTime();
			var endDate = dateRangePicker.EndDate.ToUniversalTime();

			var fillOuts = questionnaireSelector.GetCheckedNodesOfType<FillOut>().Where(x => (selectedOrgUnits.Contains(x.OrgUnit) && (x.Date >= startDate && x.Date <= endDate)));

			// Keeps the latest fill-out per org unit. Fill-outs are sorted newest first, grouped
			// by org unit, and the first of each group is taken. For example, unit A with
			// fill-outs on day 3 and day 7 keeps only day 7.
			if (dateRangePicker.ShowMostRecentOnly)
			{
				var byDateDescending = fillOuts.OrderByDescending(x => x.Date);
				var byOrgUnit = byDateDescending.ToLookup(x => x.OrgUnit);
				var mostRecent = new List<FillOut>();
				foreach (var group in byOrgUnit) mostRecent.Add(group.First());
				fillOuts = mostRecent;
			}

			// The query is materialized here. The questionnaires are the distinct nearest
			// Questionnaire parents of the remaining fill-outs.
			FillOut[] fillOutArray = fillOuts.ToArray();
			Questionnaire[] questionnaires = fillOutArray.Select(x => x.GetNearestParent<Questionnaire>()).Distinct<Questionnaire>().ToArray();

			var bowTies = bowTieControls != null ? bowTieControls : new List<BowTieControl>();
			var allActivities = activities != null ? activities : new List<Activity>();
			foreach (BowTieControl bowTie in bowTies)
				foreach (Activity activity in bowTie.Activities)
					if (!allActivities.Contains(activity)) allActivities.Add(activity);

			// Profiles cover the questions of the bow ties and of all collected activities,
			// including activities reached through the bow ties. These questions are also
			// highlighted in the view.
			var questions = bowTies.SelectMany(x => x.Questions).Union(allActivities.SelectMany(x => x.Questions)).Distinct<Question>();

			IQuestionAnswerProfileData[] profiles = AggregatedQuestionAnswerProfileData.GetAnswerProfilesDescend(questionnaires, fillOutArray, questions);
			
			var profileEntities = new List<Entity>();
			answerProfileView.ShowAggregateDetails = showAggregateDetails;
			answerProfileView.SetHighlightedEntities(questions.ToList<Entity>());
			answerProfileView.SetProfile(profiles, profileEntities);

			// The range filter and reset button are reapplied after every new profile, because
			// SetProfile replaces what the view shows.
			ApplyRangeFilter();
			UpdateResetButton();
		}

		private void ApplyRangeFilter()
		{
			var minimum = rangeFilterPanel.SelectedMinimum;
			var maximum = rangeFilterPanel.SelectedMaximum;
			answerProfileView.SetFilterRange(minimum, maximum);
			answerProfileView.Enabled = Enabled;
		}

		/// <summary>
		/// A range change only re-filters the shown profile. It neither refreshes the profile nor
		/// stores the range in the static state.
		/// </summary>
		private void RangeFilter_SelectionChanged(object sender, EventArgs e)
		{
			ApplyRangeFilter();
			UpdateResetButton();
		}

		private void Config_CurrentFileChanged(object sender, EventArgs e)
		{
			BowTieCaseFile currentFile = Config.Inst.CurrentFile;
			UpdateTexts();
		}

		/// <summary>
		/// When no case file is open, the empty case file supplies the plural type names used as
		/// drop-down labels.
		/// </summary>
		private void UpdateTexts()
		{
			showAggregationsButton.ToolTipText = UiText.QuestionnaireResultsViewControl_ShowAggregations;
			resetFilterButton.ToolTipText = UiText.QuestionnaireResultsViewControl_ResetFilter;

			BowTieCaseFile caseFile =
				Config.Inst.CurrentFile ?? Config.Inst.EmptyCaseFile;

			questionnairesDropDown.Text = caseFile.GetPluralTypeDescription(typeof(Questionnaire));
			orgUnitsDropDown.Text = caseFile.GetPluralTypeDescription(typeof(OrgUnit));
		}

		private void TreeSelector_SelectionChanged(object sender, EventArgs e)
		{
			StoreFilterState();
			RefreshProfile();
		}

		private void DateRange_RangeChanged(object sender, EventArgs e)
		{
			StoreFilterState();
			dateRangeDropDown.Text = dateRangePicker.SelectedLabel;
			RefreshProfile();
		}

		private void AnswerProfile_GoToDefinitionRequested(object sender, RequestGoToDefinitionEventArgs e)
		{
			EntityEditorForm.RaiseRequestGoToDefinition(sender, e);
		}

		/// <summary>
		/// Saves the checked ids and the date preset. Explicit start and end dates are saved only
		/// for a Custom preset. Otherwise they fall back to the full MinValue to MaxValue span, and
		/// the preset alone is restored.
		/// </summary>
		private void StoreFilterState()
		{
			storedQuestionnaireIds = questionnaireSelector.GetCheckedNodesOfType<Entity>().Select(x => x.Guid).ToArray();
			storedOrgUnitIds = orgUnitSelector.GetCheckedNodesOfType<OrgUnit>().Select(x => x.Guid).ToArray();
			storedPreset = dateRangePicker.GetPreset();

			storedStartDate = DateTime.MinValue;
			storedEndDate = DateTime.MaxValue;

			if (storedPreset == DateRangePicker.RangePreset.Custom)
			{
				dateRangePicker.GetDateRange(
					out storedStartDate, out storedEndDate);
			}
		}

		private void ClearStoredFilterState()
		{
			storedQuestionnaireIds = null;
			storedOrgUnitIds = null;

			storedStartDate = DateTime.MinValue;
			storedEndDate = DateTime.MaxValue;
			storedPreset = DateRangePicker.RangePreset.Unspecified;
		}

		/// <summary>
		/// Null stored ids reset the tree instead of checking nothing. The date range comes from
		/// the preset unless it was Custom, in which case the saved dates are applied.
		/// </summary>
		private void RestoreFilterState()
		{
			if (storedQuestionnaireIds != null)
				questionnaireSelector.SetCheckedIds(storedQuestionnaireIds, false, false, true);
			else questionnaireSelector.ResetImageIndexes();

			if (storedOrgUnitIds != null)
				orgUnitSelector.SetCheckedIds(storedOrgUnitIds, false, false, true);
			else orgUnitSelector.ResetImageIndexes();

			if (storedPreset != DateRangePicker.RangePreset.Custom)
			{
				dateRangePicker.SetPreset(storedPreset);
			}
			else
			{
				dateRangePicker.SetDateRange(storedStartDate, storedEndDate);
			}

			dateRangeDropDown.Text = dateRangePicker.SelectedLabel;
		}

		/// <summary>
		/// The reset button is enabled if any of four filters is active: the value range, a date
		/// range other than all time, an unchecked org unit, or an unchecked questionnaire.
		/// </summary>
		private void UpdateResetButton()
		{
			bool filtered = false;

			if (rangeFilterPanel.IsRangeFiltered) filtered = true;
			else if (!dateRangePicker.IsAllTime) filtered = true;
			else if (!orgUnitSelector.AreAllChecked()) filtered = true;
			else if (!questionnaireSelector.AreAllChecked()) filtered = true;

			UpdateFilterButtonColors();
			resetFilterButton.Enabled = filtered;
		}

		/// <summary>
		/// Active date, org-unit and questionnaire filters are shown in IndianRed. The value range
		/// panel gets no colour.
		/// </summary>
		private void UpdateFilterButtonColors()
		{
			if (!dateRangePicker.IsAllTime)
				dateRangeDropDown.ForeColor = System.Drawing.Color.IndianRed;
			else dateRangeDropDown.ForeColor = System.Drawing.SystemColors.WindowText;

			if (!orgUnitSelector.AreAllChecked())
				orgUnitsDropDown.ForeColor = System.Drawing.Color.IndianRed;
			else orgUnitsDropDown.ForeColor = System.Drawing.SystemColors.WindowText;

			if (!questionnaireSelector.AreAllChecked())
				questionnairesDropDown.ForeColor = System.Drawing.Color.IndianRed;
			else questionnairesDropDown.ForeColor = System.Drawing.SystemColors.WindowText;
		}

		/// <summary>
		/// Clearing the static state makes the next SetSelection start unfiltered. Handlers are
		/// attached again before the refresh so later user changes are tracked.
		/// </summary>
		private void ResetFilterButton_Click(object sender, EventArgs e)
		{
			DetachFilterHandlers();

			questionnaireSelector.ResetImageIndexes();
			orgUnitSelector.ResetImageIndexes();
			dateRangePicker.ResetToAllTime();
			dateRangeDropDown.Text = dateRangePicker.SelectedLabel;

			rangeFilterPanel.ResetRange();

			ClearStoredFilterState();
			AttachFilterHandlers();
			UpdateResetButton();
			RefreshProfile();
		}

		/// <summary>
		/// The handler on Config.Inst is removed here. Otherwise that object would keep referencing
		/// this control after disposal.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				if (components != null) components.Dispose();
				Config.Inst.CurrentFileChanged -= new EventHandler(Config_CurrentFileChanged);
			}
			base.Dispose(disposing);
		}

		/// <summary>
		/// Creates the profile view and toolbar items and lays them out. Names, tooltips and texts
		/// come from StringTable lookups, and UpdateTexts later replaces the tooltips and drop-down
		/// labels.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(QuestionnaireResultsViewControl));
			answerProfileView = new AnswerProfileView();
			toolTip = new System.Windows.Forms.ToolTip(components);
			toolStrip = new System.Windows.Forms.ToolStrip();
			showAggregationsButton = new System.Windows.Forms.ToolStripButton();
			toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			resetFilterButton = new System.Windows.Forms.ToolStripButton();
			questionnairesDropDown = new System.Windows.Forms.ToolStripDropDownButton();
			orgUnitsDropDown = new System.Windows.Forms.ToolStripDropDownButton();
			dateRangeDropDown = new System.Windows.Forms.ToolStripDropDownButton();
			toolStrip.SuspendLayout();
			SuspendLayout();

			answerProfileView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			answerProfileView.AutoScroll = true;
			answerProfileView.AutoScrollMinSize = new System.Drawing.Size(17, 10);
			answerProfileView.BackColor = System.Drawing.SystemColors.ButtonHighlight;
			answerProfileView.Location = new System.Drawing.Point(3, 35);
			answerProfileView.Name = StringTable.GetResourceString(349414);
			answerProfileView.ShowAggregateDetails = true;
			answerProfileView.Size = new System.Drawing.Size(516, 386);
			answerProfileView.TabIndex = 2;
			answerProfileView.GoToDefinitionRequested += new RequestGoToDefinitionEventHandler(AnswerProfile_GoToDefinitionRequested);

			toolStrip.GripStyle = ToolStripGripStyle.Hidden;
			toolStrip.Items.AddRange(new ToolStripItem[] {
				showAggregationsButton,
				toolStripSeparator1,
				resetFilterButton,
				questionnairesDropDown,
				orgUnitsDropDown,
				dateRangeDropDown});
			toolStrip.Location = new System.Drawing.Point(0, 0);
			toolStrip.Name = StringTable.GetResourceString(337758);
			toolStrip.Size = new System.Drawing.Size(522, 25);
			toolStrip.TabIndex = 4;

			showAggregationsButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			showAggregationsButton.Image = (System.Drawing.Image)resources.GetObject(StringTable.GetResourceString(337777));
			showAggregationsButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			showAggregationsButton.Name = StringTable.GetResourceString(337838);
			showAggregationsButton.Size = new System.Drawing.Size(23, 22);
			showAggregationsButton.Tag = StringTable.GetResourceString(337887);
			showAggregationsButton.ToolTipText = StringTable.GetResourceString(337906);

			toolStripSeparator1.Name = StringTable.GetResourceString(3171);
			toolStripSeparator1.Size = new System.Drawing.Size(6, 25);

			resetFilterButton.DisplayStyle = ToolStripItemDisplayStyle.Image;
			resetFilterButton.Image = (System.Drawing.Image)resources.GetObject(StringTable.GetResourceString(337941));
			resetFilterButton.ImageTransparentColor = System.Drawing.Color.Magenta;
			resetFilterButton.Name = StringTable.GetResourceString(157182);
			resetFilterButton.Size = new System.Drawing.Size(23, 22);
			resetFilterButton.Tag = StringTable.GetResourceString(157211);
			resetFilterButton.Text = StringTable.GetResourceString(337982);
			resetFilterButton.Click += new EventHandler(ResetFilterButton_Click);

			questionnairesDropDown.DisplayStyle = ToolStripItemDisplayStyle.Text;
			questionnairesDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			questionnairesDropDown.Name = StringTable.GetResourceString(349451);
			questionnairesDropDown.Size = new System.Drawing.Size(60, 22);
			questionnairesDropDown.Text = StringTable.GetResourceString(349476);

			orgUnitsDropDown.DisplayStyle = ToolStripItemDisplayStyle.Text;
			orgUnitsDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			orgUnitsDropDown.Name = StringTable.GetResourceString(3210);
			orgUnitsDropDown.Size = new System.Drawing.Size(118, 22);
			orgUnitsDropDown.Text = StringTable.GetResourceString(338051);

			dateRangeDropDown.DisplayStyle = ToolStripItemDisplayStyle.Text;
			dateRangeDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			dateRangeDropDown.Name = StringTable.GetResourceString(338088);
			dateRangeDropDown.Size = new System.Drawing.Size(77, 22);
			dateRangeDropDown.Text = StringTable.GetResourceString(338117);

			AutoScaleMode = AutoScaleMode.Inherit;
			Controls.Add(toolStrip);
			Controls.Add(answerProfileView);
			Name = StringTable.GetResourceString(349491);
			Size = new System.Drawing.Size(522, 424);
			toolStrip.ResumeLayout(false);
			toolStrip.PerformLayout();
			ResumeLayout(false);
			PerformLayout();
		}

		/// <summary>
		/// Keeps the date drop-down open while the picker reports that a custom range is being
		/// edited.
		/// </summary>
		private void DateRangeDropDown_Closing(object sender, ToolStripDropDownClosingEventArgs e)
		{
			e.Cancel = !dateRangePicker.IsNotEditingCustomRange;
		}
	}
}
