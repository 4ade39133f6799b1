/*
 * Handlers for the diagram view's filter toolbar. They turn button, slider and tree events into
 * changes on the shared FilterRegistry.Instance filters, then refresh the diagram. The fill-out
 * tree comes from the audit context's fill-outs, narrowed by the current hazard's group org units.
 * The fill-outs checked in that tree are narrowed again by org unit and date before they reach the
 * AuditFilter. The view fields isEditing, isInitialized and hasQuestionMatch carry state between
 * these steps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using SpreadsheetGear.Windows.Forms;
using Northwoods.Go;
using Tordaza.BowTieXP.Diagram;
using SGF = SpreadsheetGear.Windows.Forms;
using SG = SpreadsheetGear;

namespace ActionEnumeration
{
	public sealed partial class BowTieDiagramView : BaseDiagramForm
	{
		private void OnExpandCheckChanged(object sender, System.EventArgs e)
		{
			// Stores the value in the shared settings singleton only; no redraw happens here.
			ApplicationSettings.Instance.ExpandAll = expandCheckBox.Checked;
		}

		private void OnResetFiltersClicked(object sender, System.EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(246928));
			// Clears the advanced filter before the refresh, so the redraw uses the cleared
			// criteria.
			FilterRegistry.Instance.AdvancedFilter.Reset();
			RefreshDiagram();
		}

		private void OnExpandAllClicked(object sender, System.EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(246967));
			ExpandAllNodes();
		}

		/// <summary>
		/// Makes redoButton, cutButton and showNoneButton act as a radio group. If the sender is
		/// already checked it returns false, and the caller skips re-applying the same mode.
		/// Otherwise only the sender ends up checked: clicking cutButton while redoButton is
		/// checked leaves redo false, cut true and showNone false, and returns true.
		/// </summary>
		private bool UpdateModeButtons(object sender)
		{
			ToolStripButton toolStripButton = (ToolStripButton)sender;
			bool result;
			if (toolStripButton.Checked) {
				result = false;
			} else {
				redoButton.Checked = (sender == redoButton);
				cutButton.Checked = (sender == cutButton);
				showNoneButton.Checked = (sender == showNoneButton);
				result = true;
			}
			return result;
		}

		private void OnShowAllModeChecked(object sender, System.EventArgs e)
		{
			if (UpdateModeButtons(sender)) {
				Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247004));
				// Each mode handler sets Mode first and then calls HoldSelectiveVisibilityFilter,
				// so that call sees the new mode.
				FilterRegistry.Instance.SelectiveVisibilityFilter.Mode = SelectiveVisibilityFilter.SelectiveVisibilityMode.Off;
				HoldSelectiveVisibilityFilter();
			}
		}

		private void OnShowSelectedModeChecked(object sender, System.EventArgs e)
		{
			if (UpdateModeButtons(sender)) {
				Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247049));
				FilterRegistry.Instance.SelectiveVisibilityFilter.Mode = SelectiveVisibilityFilter.SelectiveVisibilityMode.Standard;
				HoldSelectiveVisibilityFilter();
			}
		}

		private void OnShowNoneModeChecked(object sender, System.EventArgs e)
		{
			if (UpdateModeButtons(sender)) {
				Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247104));
				FilterRegistry.Instance.SelectiveVisibilityFilter.Mode = SelectiveVisibilityFilter.SelectiveVisibilityMode.SelectiveOnly;
				HoldSelectiveVisibilityFilter();
			}
		}

		private void OnResetVisibilityClicked(object sender, System.EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247159));
			ResetVisibility();
		}

		/// <summary>
		/// Clears the flag on the entity and on its actions, then recurses through Children, so the
		/// whole subtree below a threat or consequence is reset.
		/// </summary>
		private void ResetEntityVisibility(GraphableEntity entity) {
			entity.SelectiveVisibility = false;
			foreach (Tordaza.BowTieXP.Data.Action action in entity.Actions) {
				action.SelectiveVisibility = false;
			}
			foreach (GraphableEntity child in entity.Children) {
				ResetEntityVisibility(child);
			}
		}

		/// <summary>
		/// Recurses through nested Activities to clear every descendant activity.
		/// </summary>
		private void ResetActivityVisibility(Activity activity) {
			activity.SelectiveVisibility = false;
			foreach (Activity child in activity.Activities) {
				ResetActivityVisibility(child);
			}
		}

		public void ResetVisibility() {
			// Leaves all flags untouched when editing is not allowed. When editing is allowed,
			// CurrentHazard is dereferenced directly, so it must be set.
			if (!CanEdit)
				return;
			Hazard hazard = CurrentHazard;
			hazard.SelectiveVisibility = false;
			foreach (Threat threat in hazard.Threats) {
				ResetEntityVisibility(threat);
			}
			foreach (Consequence consequence in hazard.Consequences) {
				ResetEntityVisibility(consequence);
			}
			// Activities of every management system in the audit context are cleared, not only
			// those linked to the current hazard.
			foreach (ManagementSystem managementSystem in AuditContext.ManagementSystemContainer.ManagementSystems) {
				foreach (Activity current in managementSystem.Activities) {
					ResetActivityVisibility(current);
				}
			}
			// Refreshes once, after all flags are cleared, rather than once per entity.
			RefreshDiagram();
		}

		private void OnRedrawPreservingView(object sender, System.EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247226));
			// Saves the viewport first, because the refreshes and layout below can move and
			// rescale the view.
			System.Drawing.PointF docPosition = View.DocPosition;
			float docScale = View.DocScale;
			SelectiveVisibilityFilter.SelectiveVisibilityMode previousMode = FilterRegistry.Instance.SelectiveVisibilityFilter.Mode;
			// Switches to SelectiveOnly so that RedrawLayout runs on the selectively shown items.
			// The saved mode is restored afterwards and a second refresh shows the diagram again
			// under the user's own mode.
			FilterRegistry.Instance.SelectiveVisibilityFilter.Mode = SelectiveVisibilityFilter.SelectiveVisibilityMode.SelectiveOnly;
			RefreshDiagram();
			RedrawLayout();
			FilterRegistry.Instance.SelectiveVisibilityFilter.Mode = previousMode;
			RefreshDiagram();
			// The viewport is restored last, after both refreshes, so the user keeps the same
			// position and zoom.
			View.DocPosition = docPosition;
			View.DocScale = docScale;
		}

		private void AddRangeSlider() {
			// AutoSize is off, so the hosted slider keeps a fixed width of 250 in the toolstrip.
			barrierToolStrip.Items.Add(new System.Windows.Forms.ToolStripControlHost(rangeSlider) {
				AutoSize = false,
				Width = 250
			});
			rangeSlider.SelectionChanged += new System.EventHandler(this.OnRangeSliderChanged);
		}

		private void OnRangeSliderChanged(object sender, System.EventArgs e)
		{
			// Ignores changes while a drag is in progress, so intermediate positions do not reach
			// the audit filter's range.
			if (rangeSlider.IsSliding) {
				return;
			}
			FilterRegistry.Instance.AuditFilter.SetRangeFilter(rangeSlider.SelectedMinimum, rangeSlider.SelectedMaximum);
		}

		private void InitializeFillOutTree() {
			ControlTools.CreateDropDownHost(exportImageDropDown, fillOutTree, true);
			// The tree's check state is synced from the AuditFilter without raising events.
			// Subscribing afterwards keeps this first sync from reaching
			// OnFillOutSelectionChanged.
			ApplyFillOutSelection(false);
			fillOutTree.SelectionChanged += new System.EventHandler(this.OnFillOutSelectionChanged);
		}

		private void RebuildEntityTree() {
			var context = new TreeBuildContext();
			var entitiesForUpdate = new List<FillOut>();
			context.VisibleOrgUnits = new List<OrgUnit>();

			var visibleOrgUnitsCurGroup = new List<OrgUnit>();
			// The side legend always begins with the null org unit, followed by the org units of
			// the hazard's parent group when that parent is a BowTieGroup.
			context.OrgUnitsForSideLegend = new List<OrgUnit>();
			BowTieGroup group = null;
			if (AuditContext != null) {
				context.OrgUnitsForSideLegend.Add(AuditContext.OrgUnitNullValue);
				if (CurrentHazard != null) {
					group = CurrentHazard.Parent as BowTieGroup;
				}
				if (group != null) {
					visibleOrgUnitsCurGroup = group.OrgUnits.ToList();
					context.OrgUnitsForSideLegend.AddRange(group.OrgUnits);
				}
				// VisibleOrgUnits stays empty unless some connectorStyle nodes are unchecked. In
				// that case it becomes the group's org units that are still checked.
				if (!connectorStyle.AreAllChecked()) {
					IEnumerable<OrgUnit> checkedOrgUnits = connectorStyle.GetCheckedNodesOfType<OrgUnit>();
					context.VisibleOrgUnits = visibleOrgUnitsCurGroup.Intersect(checkedOrgUnits).ToList();
				}
				IEnumerable<FillOut> allFillOuts = AuditContext.Audits.Audits
					.SelectMany<Audit, Questionnaire>(Selectors.Projections.GetQuestionnaires)
					.SelectMany<Questionnaire, FillOut>(Selectors.Projections.GetFillOuts);
				// If the legend holds only the null org unit (no group, or a group without org
				// units), every fill-out is kept; otherwise only those passing MatchesOrgUnits.
				// Without an audit context the list stays empty and the tree is loaded empty.
				if (context.OrgUnitsForSideLegend.Count == 1 && context.OrgUnitsForSideLegend.First() == AuditContext.OrgUnitNullValue) {
					entitiesForUpdate.AddRange(allFillOuts);
				} else {
					entitiesForUpdate.AddRange(allFillOuts.Where(context.MatchesOrgUnits));
				}
				fillOutTree.CaptureState();
			}

			var excerptItems = EntityUtility.Inst.BuildExcerptTree(entitiesForUpdate.Cast<Entity>().ToList());

			// Skips wrapper levels that have a single child. With one audit holding one
			// questionnaire, the tree starts directly at the fill-outs. The loop stops at a
			// FillOut tag or when a level has zero or several items.
			while (excerptItems.Count == 1 && excerptItems[0].Tag?.GetType() != typeof(FillOut)) {
				excerptItems = excerptItems[0].Items;
			}
			var fillOutNodes = TreeNode2<Entity>.BuildEntityTree(excerptItems, Selectors.Projections.GetEntityName);
			fillOutTree.LoadNodes(fillOutNodes);
			// Highlights only when some but not all group org units are visible. For example, 2 of
			// 3 checked highlights the fill-outs that IsHighlighted accepts; 0 or 3 checked
			// highlights none.
			if (context.VisibleOrgUnits.Any() && context.VisibleOrgUnits.Count < visibleOrgUnitsCurGroup.Count) {
				IEnumerable<Guid> list = entitiesForUpdate
					.Where(context.IsHighlighted)
					.Select<FillOut, Guid>(Selectors.Projections.GetFillOutId);
				fillOutTree.ApplyHighlight(list);
			}
		}

		private void OnEntityDeleted(object sender, EntityDeletedEventArgs e)
		{
			HandleEntityChange(e.DeletedEntity);
		}

		private void OnEntityChanged(object sender, System.EventArgs e)
		{
			HandleEntityChange((Entity)sender);
		}

		private void OnEntityInserted(object sender, EntityInsertedEventArgs e)
		{
			HandleEntityChange(e.InsertedEntity);
		}

		private void HandleEntityChange(Entity entity)
		{
			Type type = entity.GetType();
			// Compares exact runtime types, so only Question and QuestionAnswer changes re-run the
			// filter; all other entity events are ignored.
			if (type.Equals(typeof(QuestionAnswer)) || type.Equals(typeof(Question))) {
				RefreshFromCurrentFilter();
			}
		}

		private void ApplyFillOutSelection(bool raiseEvents) {
			AuditFilter auditFilter = FilterRegistry.Instance.AuditFilter;
			var array = auditFilter.FillOuts.Select(ca => ca.Guid).ToArray<Guid>();
			fillOutTree.SetCheckedIds(array, raiseEvents, true, false);
		}

		private void RefreshFromCurrentFilter() {
			// Does nothing when the current filter holds no AuditFilter.
			AuditFilter item = FilterRegistry.Instance.CurrentFilter.Get<AuditFilter>();
			if (item != null) {
				ApplyAuditFilter(item);
			}
		}

		private void ApplyAuditFilter(AuditFilter auditFilter) {
			// While editing, only isInitialized is set and the filter's entity context is left
			// unchanged.
			if (this.isEditing)
				isInitialized = true;
			else
			{
				var filterState = new QuestionFilterState();
				Console.WriteLine(StringTable.GetResourceString(247295));
				this.hasQuestionMatch = false;
				filterState.SelectedOrgUnits = this.connectorStyle.GetCheckedNodesOfType<OrgUnit>().ToArray<OrgUnit>();
				// Starts from the fill-outs checked in the tree that fall inside the org units
				// checked in connectorStyle.
				IEnumerable<FillOut> enumerable = from ca in fillOutTree.GetCheckedNodesOfType<FillOut>()
				where filterState.IsInSelectedOrgUnits(ca)
				select ca;
				filterState.HazardOrgUnits = this.GetOrgUnits(this.CurrentHazard);
				if (filterState.HazardOrgUnits.Any<OrgUnit>()) {
					// The null org unit is added so that fill-outs without an org unit still count
					// as inside the hazard's org units.
					filterState.HazardOrgUnits.Add(AuditContext.OrgUnitNullValue);
					IEnumerable<FillOut> enumerable2 = from ca in enumerable
					where filterState.IsInHazardOrgUnits(ca)
					select ca;
					// Fill-outs outside the hazard's org units are dropped from the result. Before
					// that, hasQuestionMatch records whether any of their questions also belong to
					// a BowTieControl in the current hazard.
					FillOut[] array = enumerable.Where(ca => filterState.IsOutsideHazardOrgUnits(ca)).ToArray<FillOut>();
					if (array.Length != 0)
					{
						IEnumerable<Question> source = array.SelectMany<FillOut, Question>(Selectors.Projections.GetQuestions).Distinct<Question>();
						List<BowTieControl> shownControls = this.CurrentHazard.GetAllContainedOfType<BowTieControl>().ToList<BowTieControl>();
						List<Question> allQuestions = BowTieControl.GetAllQuestions(shownControls);
						bool flag = allQuestions.Intersect(source).Any<Question>();
						this.hasQuestionMatch = flag;
					}
					enumerable = enumerable2;
				}
				// The date range, and the option to keep only the most recent fill-outs, are
				// applied last, to the org-unit-filtered set.
				enumerable = FilterByDate(enumerable, this.dateRange.StartDate, this.dateRange.EndDate, this.dateRange.ShowMostRecentOnly);
				auditFilter.SetEntityContext(enumerable);
				this.isInitialized = false;
				Console.WriteLine(string.Format(StringTable.GetResourceString(247338), this.hasQuestionMatch));
			}
		}
	}
}
