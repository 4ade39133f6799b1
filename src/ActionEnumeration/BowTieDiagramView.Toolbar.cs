/*
 * Sets up the toolbar drop-downs, fills and highlights the org-unit tree, filters fill-outs and
 * incident diagrams by date, and handles the toolbar buttons. The export drop-down hosts the date
 * range control, and its text follows the range's label. The settings drop-down hosts
 * connectorStyle, which gets the org units from LoadOrgUnits and the highlights from
 * SelectOrgUnitIds. Most button handlers log an analytics event first and then run the matching
 * Execute method. The session field makes sure only one settings dialog is open at a time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Northwoods.Go;

using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
	public sealed partial class BowTieDiagramView : BaseDiagramForm
	{
		#region Action buttons
		private void InitializeDropDown()
		{
			exportDropDown.Text = dateRange.SelectedLabel;
			ControlTools.CompactDropDownMenu(exportDropDown, false);
			// Cancelling the close on ItemClicked keeps the menu open while the user works in the
			// hosted date range control.
			exportDropDown.DropDown.Closing += delegate (object sender, ToolStripDropDownClosingEventArgs e)
			{
				if (e.CloseReason == ToolStripDropDownCloseReason.ItemClicked) e.Cancel = true;
			};

			dateRange.RangeChanged += delegate (object sender, EventArgs e)
			{
				exportDropDown.Text = dateRange.SelectedLabel;
			};

			// AutoSize is off, so the host would keep its first size; the SizeChanged handler
			// below keeps it matched to the control.
			ToolStripControlHost dateRangeHost =
			new ToolStripControlHost(dateRange)
			{
				AutoSize = false
			};

			dateRange.SizeChanged += delegate (object sender, EventArgs e)
			{
				dateRangeHost.Size = dateRange.Size;
			};
			exportDropDown.DropDownItems.Add(dateRangeHost);
		}

		private void BindSettingsEvents()
		{
			ControlTools.CreateDropDownHost(settingsDropDown, connectorStyle, true);
			connectorStyle.SelectionChanged += new EventHandler(_radialPalette_IndentTextChanged);
			connectorStyle.CheckStateChanged += new EventHandler(_radialPalette_StackSelectionChanged);
		}
		#endregion

		private List<OrgUnit> GetOrgUnits(Hazard zeroEvent)
		{
			// A null hazard, or one outside the case file tree, gives an empty list. Otherwise the
			// parent is cast to BowTieGroup, so that cast relies on the parent being of that type.
			if (zeroEvent == null || !zeroEvent.IsPartOfCaseFileTree) return new List<OrgUnit>();

			var bowTieGroup = (BowTieGroup)zeroEvent.Parent;
			return bowTieGroup.OrgUnits.ToList();
		}

		private void LoadOrgUnits()
		{
			var orgUnits = new List<OrgUnit>();

			if (ActiveBowTieCaseFile != null)
			{
				// The null-value org unit goes in first, so it is the first root of the tree. With
				// no active case file the tree is loaded empty.
				orgUnits.Add(ActiveBowTieCaseFile.OrgUnitNullValue);
				orgUnits.AddRange(ActiveBowTieCaseFile.GetTopLevelCollectionForType(typeof(OrgUnit)).Cast<OrgUnit>());
				connectorStyle.CaptureState();
			}

			// Builds the tree from the top-level units, using Text for labels and OrgUnits for
			// children.
			List<TreeNode2<OrgUnit>> data = TreeNode2<OrgUnit>.BuildNestedTree<OrgUnit>(orgUnits, x => x.Text, x => x.OrgUnits);
			connectorStyle.LoadNodes(data);
		}

		private void SelectOrgUnitIds()
		{
			List<OrgUnit> orgUnits = GetOrgUnits(hazard);
			// Highlights the Guids of the org units on the current hazard's group; an empty list
			// clears all highlights.
			connectorStyle.ApplyHighlight(orgUnits.Select(x => x.Guid));
		}

		private static IEnumerable<FillOut> FilterByDate(IEnumerable<FillOut> fillOuts, DateTime from, DateTime to, bool latestOnly)
		{
			// Without latestOnly, both bounds are inclusive and are converted to UTC before
			// comparing with f.Date.
			if (!latestOnly)
			{
				DateTime fromUtc = from.ToUniversalTime();
				DateTime toUtc = to.ToUniversalTime();
				return fillOuts.Where(f => f.Date >= fromUtc && f.Date <= toUtc);
			}

			// With latestOnly, from and to are ignored. Each questionnaire keeps only its newest
			// fill-out; on equal dates the stable sort keeps the one found first.
			ILookup<Questionnaire, FillOut> byQuestionnaire = fillOuts.ToLookup(f => f.GetNearestParent<Questionnaire>());
			var latest = new List<FillOut>();
			foreach (IGrouping<Questionnaire, FillOut> group in byQuestionnaire)
			{
				latest.Add(group.OrderByDescending(f => f.Date).First());
			}
			return latest;
		}

		private static IEnumerable<IncidentDiagram> FilterByDate(IEnumerable<IncidentDiagram> diagrams, DateTime from, DateTime to, bool latestOnly)
		{
			if (!latestOnly)
			{
				DateTime fromUtc = from.ToUniversalTime();
				DateTime toUtc = to.ToUniversalTime();

				// MinValue and MaxValue act as open bounds. The checks use the raw values, not the
				// converted ones, so an open side is never compared at all.
				if (from == DateTime.MinValue && to == DateTime.MaxValue)
					return diagrams;
				if (from != DateTime.MinValue && to == DateTime.MaxValue)
					return diagrams.Where(d => d.Incident.DateAndTime >= fromUtc);
				if (from == DateTime.MinValue && to != DateTime.MaxValue)
					return diagrams.Where(d => d.Incident.DateAndTime <= toUtc);
				return diagrams.Where(d => d.Incident.DateAndTime >= fromUtc && d.Incident.DateAndTime <= toUtc);
			}

			// Incidents are sorted newest first and then grouped by OrgUnit, and a lookup keeps
			// that order, so First() is each unit's newest incident. For example, unit X with
			// incidents on day 1 and day 3 and unit Y with one on day 2 gives the diagrams of the
			// day-3 and day-2 incidents, with every diagram of each.
			ILookup<Entity, IncidentDiagram> byIncident = diagrams.ToLookup<IncidentDiagram, Entity>(d => d.Incident);
			IOrderedEnumerable<Incident> incidents = diagrams.Select(d => d.Incident).Distinct().OrderByDescending(i => i.DateAndTime);
			var result = new List<IncidentDiagram>();
			foreach (IGrouping<OrgUnit, Incident> group in incidents.ToLookup(i => i.OrgUnit))
			{
				Incident latest = group.First();
				result.AddRange(byIncident[latest]);
			}
			return result;
		}

		private void OnEntityRegisterRebuilt(object sender, EntityRegisterRebuiltEventArgs e)
		{
			// Only rebuilds of the control or action registers refresh the context; other types
			// are ignored.
			if (e.Type == typeof(BowTieControl) || e.Type == typeof(Tordaza.BowTieXP.Data.Action))
				SetContext();
		}

		private Entity SelectedEntity
		{
			get
			{
				var rtn = SelectedDiagramNode;
				return (rtn == null) ? null : rtn.Entity;
			}
		}

		private DiagramItem SelectedDiagramNode
		{
			get
			{
				// Returns null unless exactly one object is selected and it is a DiagramItem.
				if (View.Selection.Count != 1 || !(View.Selection.First is DiagramItem selectedNode))
					return null;

				return selectedNode;
			}
		}

		private void OnUndoClicked(object sender, EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247409));
			ExecuteUndo();
		}

		private void OnRedoClicked(object sender, EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247422));
			ExecuteRedo();
		}

		private void OnAddThreatClicked(object sender, EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247437));
			ExecuteAddThreat();
		}

		private void OnAddThreatBarrierClicked(object sender, EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247450));
			ExecuteAddThreatBarrier();
		}

		private void OnInsertBarrierClicked(object sender, EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247463));
			ExecuteInsertBarrier();
		}

		private void OnAddConsequenceBarrierClicked(object sender, EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247478));
			ExecuteAddConsequenceBarrier();
			// Once the barrier is added, the first DiagramItem in the selection is revealed, and
			// the loop stops there.
			foreach (GoObject obj in View.Selection)
			{
				if (obj is DiagramItem item)
				{
					RevealEntity(item.Entity);
					break;
				}
			}
		}

		private void OnAddEscalationFactorClicked(object sender, EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247493));
			ExecuteAddEscalationFactor();
		}

		private void OnEditCommandClicked(object sender, EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247512));
			// The event is logged even when editing is not allowed.
			if (CanEdit)
				EditSelectedItem();
		}

		private void OnCopyDescriptionClicked(object sender, EventArgs e)
		{
			Analytics.Instance.TrackEvent(StringTable.GetResourceString(246799), StringTable.GetResourceString(247543));
			// Puts the hazard's type description, code, name and top event together with
			// resource-string separators.
			string text = CurrentHazard.GetTypeDescription() + StringTable.GetResourceString(3451) + CurrentHazard.Code + StringTable.GetResourceString(33685) + CurrentHazard.Name + StringTable.GetResourceString(33685) + CurrentHazard.TopEvent + StringTable.GetResourceString(244792);
			CopyToClipboard(text);
		}

		private void OnEntityActionsClicked(object sender, EventArgs e)
		{
			// Any edit in progress is ended before adding. The selected entity is cast to
			// GraphableEntity to reach its Actions.
			EndCurrentEdit();
			Entity entity = SelectedEntity;
			EntityEditor2.Instance.AddNewEntity(((GraphableEntity)entity).Actions, null);
		}

		public void Refresh()
		{
			// Refresh only opens or activates the settings dialog.
			ShowSettings(null, null);
		}

		private void ShowSettings(object sender, EventArgs e)
		{
			// One dialog per form: a new one is created only when session is null, and otherwise
			// the open one is brought forward.
			if (session == null)
			{
				session = new DisplayOptionsDialog();
				session.FormClosed += OnSettingsFormClosed;
				session.Show(this);
			}
			else
			{
				session.Activate();
			}
		}

		private void OnOpenSettingsClicked(object sender, EventArgs e)
		{
			OpenSettings(this);
		}

		/// <summary>
		/// Unsubscribing and clearing session lets the next ShowSettings call create a fresh
		/// dialog.
		/// </summary>
		private void OnSettingsFormClosed(object sender, FormClosedEventArgs e)
		{
			((DisplayOptionsDialog)sender).FormClosed -= OnSettingsFormClosed;
			session = null;
		}

		public event EventHandler Changed
		{
			add { changedHandler += value; }
			remove { changedHandler -= value; }
		}

		private void RaiseChanged(object sender, EventArgs e)
		{
			// Subscribers always get this form as sender and empty args, whatever was passed in.
			if (changedHandler != null) changedHandler(this, EventArgs.Empty);
		}

		private void ResetLayout(object sender, EventArgs e)
		{
			// The diagram is reset before the context is set again, so SetContext works on the
			// reset layout.
			ResetDiagram(true);
			SetContext();
		}

		private void ApplyToolStripTheme()
		{
			// Each strip is registered under the form's Name, in this order.
			toolStrips = new ToolStrip[] { helpToolStrip, editToolStrip, filterToolStrip };
			foreach (ToolStrip toolStrip in toolStrips)
				ToolStripRegistry.Instance.RegisterToolStrip(Name, toolStrip);
		}

		protected override ToolStripComboBox SelectorComboBox
		{
			get
			{
				return layoutComboBox;
			}
		}
	}
}
