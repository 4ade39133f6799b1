/*
 * Decorates a threat node in the diagram with extra-info rows and an add-control button. The
 * visible row kinds depend on TraversalState flags in the collector's filter stack.
 * GetExtraInfoCount recomputes the incident list, the per-appearance counts and the
 * failed-safeguard count into fields, and returns how many rows are needed. ApplyCauseText reads
 * those same fields to fill the rows, so it relies on the count having run first. An optional
 * edit-group indicator is added and positioned only when edit groups are enabled.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;
using Tordaza.BowTieXP.Data.Incidents;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace ActionEnumeration
{
	/// <summary>Decorations for threat</summary>
	internal sealed class ThreatIncidentBadge : DiagramItem
	{
		/// <summary>Collector that supplies the filters</summary>
		private readonly ActionCollector mCollector;
		/// <summary>Button to add a control</summary>
		protected ActionHandle incidentLabel;
		/// <summary>Edit group indicator</summary>
		protected EditGroupIndicator expandButton;
		/// <summary>List of incidents using this object</summary>
		private List<Incident> mIncidents = new List<Incident>();
		/// <summary>List of incident diagrams using this object</summary>
		private List<IncidentDiagram> mIncidentDiagrams = new List<IncidentDiagram>();
		/// <summary>Number of appearances per event type</summary>
		private OrderedDictionary<BbmEvent.Appearances, int> mVariableEvents = new OrderedDictionary<BbmEvent.Appearances, int>();
		/// <summary>
		/// Set by the out parameter of CountBbmAppearances. It gates both the used-on-threats row
		/// and the per-appearance rows.
		/// </summary>
		private int mSafeguardsFailed = 0;

		public ThreatIncidentBadge(string namePrefix) : base(namePrefix) { }

		public ThreatIncidentBadge(GraphableEntity node, IBowTieList bowTieList, ActionCollector parent) : base(node, bowTieList, parent)
		{
			mCollector = parent;
		}

		/// <summary>
		/// A badge built with only a name prefix has no collector, so the empty stack is used and
		/// every Show flag below is false.
		/// </summary>
		private FilterStack Filters => mCollector != null ? mCollector.DiagramFilter : FilterStack.EmptyStack; 

		protected override ColorsAndPattern DefaultColors => new ColorsAndPattern(Color.Blue, (HatchStyle)(-1), Color.White); 

		private bool ShowVariableEvents => Filters.Has<TraversalState>() && Filters.Get<TraversalState>().ShowIncidentDetails;
		private bool ShowSafeguardsUsed => Filters.Has<TraversalState>() && Filters.Get<TraversalState>().ShowActions;
		private bool ShowActivatedSafeguards => Filters.Has<TraversalState>() && Filters.Get<TraversalState>().ShowLatentFailures;

		protected override bool ShowsExtraInfo => 
			base.ShowsExtraInfo || ShowVariableEvents || ShowSafeguardsUsed || ShowActivatedSafeguards;

		/// <summary>
		/// How many extra-info rows are there?
		/// </summary>
		protected override int GetExtraInfoCount()
		{
			int itemCount = base.GetExtraInfoCount();

			if (Entity == null) return itemCount;
			if (DiagramView == null) return itemCount;

			TraversalState state = Filters.Get<TraversalState>();
			if (state == null) return itemCount;

			// Refills the incident, diagram and appearance collections and the failed count, which
			// ApplyCauseText later reads.
			DiagramItem.CountBbmAppearances(state, Entity, mIncidents, mIncidentDiagrams, mVariableEvents, out mSafeguardsFailed);

			if (ShowVariableEvents && (mIncidents.Count > 0)) itemCount++;
			if (ShowSafeguardsUsed && (mSafeguardsFailed > 0)) itemCount++;
			// Adds one row per appearance key, so two appearance kinds add two rows.
			if (ShowActivatedSafeguards && (mSafeguardsFailed > 0)) itemCount += mVariableEvents.Keys.Count;

			return itemCount;
		}

		/// <summary>
		/// Refresh the extra info rows
		/// </summary>
		protected override void ApplyCauseText()
		{
			base.ApplyCauseText();

			// Rows are filled from the end of the list backwards through the pre-decrement below.
			// With one base row, two appearance keys, failures and incidents, there are five rows:
			// appearances take indices 4 and 3, safeguards 2, incidents 1, and index 0 stays with
			// the base.
			int row = ExtraInfoItems.Count;

			if (ShowActivatedSafeguards && mVariableEvents.Keys.Count > 0)
			{
				foreach (BbmEvent.Appearances appearance in mVariableEvents.Keys)
				{
					string mess = string.Format("{0}: {1}",
						BbmEvent.GetAppearanceDescription(Entity.OwningBowTieCaseFile, appearance),
						mVariableEvents[appearance]);

					ExtraInfoItems[--row].Attach(Entity, mess, WashOutColors, Emphasized, 1);
				}
			}

			if (ShowSafeguardsUsed && (mSafeguardsFailed > 0))
			{
				// The noun is singular only when the count is exactly 1, so 0 or 3 gives the
				// plural.
				string mess = DiagramStrings.BowTieGoControl_UsedOn + Entity.OwningBowTieCaseFile.ToTerm(
					string.Format("{0} {1}", mSafeguardsFailed, mSafeguardsFailed == 1 ? DiagramStrings.BowTieGoControl_Threat : DiagramStrings.BowTieGoControl_Threats));

				ExtraInfoItems[--row].Attach(Entity, mess, WashOutColors, Emphasized, 1);
			}

			int count = mIncidents.Count;
			if (ShowVariableEvents && (count > 0))
			{
				string mess = DiagramStrings.BowTieGoControl_UsedOn +
					Entity.OwningBowTieCaseFile.ToTerm(string.Format("{0} {1}", count,
					count == 1 ? DiagramStrings.BowTieGoControl_Incident : DiagramStrings.BowTieGoControl_Incidents));

				ExtraInfoItems[--row].Attach(Entity, mess, WashOutColors, Emphasized, 1);
			}
		}

		/// <summary>
		/// Initialize this object
		/// </summary>
		protected override void CreateAdornments()
		{
			base.CreateAdornments();

			// Clicking the handle runs AddControlClicked.
			incidentLabel = new ActionHandle(DiagramView, Entity, new System.Action(this.AddControlClicked), typeof(BowTieControl));
			adornments.Add(incidentLabel);

			if (FeatureFlags.Options.EditGroupsEnabled)
			{
				expandButton = new EditGroupIndicator(DiagramView, this);
				// The indicator only displays state and does not react to clicks.
				expandButton.IsInteractive = false;
				adornments.Add(expandButton);
			}
		}

		/// <summary>
		/// Reposition child objects after the node changes size or location
		/// </summary>
		protected override void LayoutAdornments()
		{
			// Adornments depend on Entity, so layout is skipped until one is attached.
			if (Entity == null) return;

			base.LayoutAdornments();

			// Centres the handle 26 units right of the node's right edge and 26 units below its
			// top.
			incidentLabel.Location = new PointF(Location.X + this.Width + 26 - incidentLabel.Width / 2, Location.Y + 26 - incidentLabel.Height / 2);

			if (FeatureFlags.Options.EditGroupsEnabled)
			{
				float left = TextFrame.Position.X + 4;
				// Places the indicator's bottom edge one unit above the text frame's bottom, 4
				// units in from its left.
				float top = TextFrame.Position.Y + TextFrame.Height - 1 - expandButton.Height;
				expandButton.Location = new PointF(left, top);
				expandButton.RefreshVisibility();
			}
		}

		/// <summary>
		/// Update node appearance
		/// </summary>
		protected override void UpdateAdornmentVisibility()
		{
			if (Entity == null) return;
			// The handle is shown only while it is near the probe point.
			incidentLabel.Visible = IsNearProbePoint(incidentLabel);
			if (FeatureFlags.Options.EditGroupsEnabled) expandButton.RefreshVisibility();
			base.UpdateAdornmentVisibility();
		}

		/// <summary>
		/// Callback function for the add control button
		/// </summary>
		private void AddControlClicked()
		{
			// Entity must be a Threat for the cast to succeed; the result becomes null if the
			// returned entity is not a GraphableEntity.
			GraphableEntity node = EntityEditor2.Instance.AddBowTieControl((Threat)Entity, Tordaza.BowTieXP.Config.Inst.UseInPlaceEditing) as GraphableEntity;
			if (node != null) node.ExpandParents();
			BowTieDiagramView.Instance.SelectEntity(node);
			if (Tordaza.BowTieXP.Config.Inst.UseInPlaceEditing) BowTieDiagramView.Instance.BeginInPlaceEditing(node, true);
		}
	}
}
