/*
 * Draws a hazard node: a shape sized from the case file's top-event diameter, a marker showing
 * whether the hazard is local or linked to a global one, and a caption built from optional
 * location and code prefixes. When the diagram filter carries a TraversalState, the node also adds
 * extra-info lines for linked incidents, event-diagram usage and per-appearance counts.
 * GetExtraInfoCount refreshes the cached incident, diagram and appearance collections and reports
 * how many lines are needed. ApplyCauseText then fills the trailing extra-info items backwards
 * from those same caches, so the count has to be computed before the text is applied.
 */
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP;
using Tordaza.BowTieXP.Data.Incidents;
using Northwoods.Go;
using Data = Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
	internal sealed class HazardNode4 : RiskAssessmentNodeBase
	{
		#region Fields

		private MarkerShape2 hazardMarker;

		/// <summary>
		/// This field and the three below cache the output of CountBbmAppearances from the latest
		/// GetExtraInfoCount call; ApplyCauseText reads them back.
		/// </summary>
		private List<Tordaza.BowTieXP.Data.Incidents.Incident> linkedIncidents = new List<Data.Incidents.Incident>();
		private List<Data.Incidents.IncidentDiagram> incidentDiagrams = new List<Data.Incidents.IncidentDiagram>();
		/// <summary>
		/// Each key is one appearance kind with its count, and each key becomes one extra-info
		/// line.
		/// </summary>
		private Data.OrderedDictionary<Data.Incidents.BbmEvent.Appearances, int> appearanceCounts = new Data.OrderedDictionary<Data.Incidents.BbmEvent.Appearances, int>();
		private int eventDiagramCount = 0;

		#endregion Fields

		#region Constructors

		public HazardNode4(string nodeText)
			: base(nodeText)
		{
		}

		public HazardNode4(Data.GraphableEntity nodeObject, Data.IBowTieList bowTieList, ActionCollector parentNode)
			: base(nodeObject, bowTieList, parentNode)
		{
		}

		#endregion Constructors

		#region DefaultColors

		protected override Tordaza.BowTieXP.Data.ColorsAndPattern DefaultColors
		{
			get
			{
				return new Data.ColorsAndPattern(System.Drawing.Color.Yellow, (HatchStyle)(-100), System.Drawing.Color.Black);
			}
		}

		#endregion DefaultColors

		#region EventWidth

		internal override float EventWidth
		{
			get
			{
				// Without an entity there is no case file to read display options from, so the
				// default diameter is used.
				if (Entity == null)
					return Data.DiagramDisplayOptions.TopEventDiameterDefault;

				return Entity.OwningBowTieCaseFile.DisplayOptions.TopEventDiameter;
			}
		}

		#endregion EventWidth

		#region InitializeShape

		protected override void InitializeShape()
		{
			base.InitializeShape();

			hazardMarker = new MarkerShape2();
			this.ShapeGroup.Add(hazardMarker);

			BodyFrame.CornerSize = new System.Drawing.SizeF(1f, 1f);
		}

		#endregion InitializeShape

		#region ExctractedMethod

		#region AlwaysShowLabels

		protected override bool AlwaysShowLabels
		{
			get
			{
				// False when there is no entity or no owning case file, since the option lives on
				// the case file's display options.
				if (Entity == null || Entity.OwningBowTieCaseFile == null)
					return false;

				Data.DiagramDisplayOptions displayOptions = Entity.OwningBowTieCaseFile.DisplayOptions;
				return displayOptions.ShowEmptyRiskAssessmentsOnHaz;
			}
		}

		#endregion AlwaysShowLabels

		#region HasCollapseHandle

		protected override bool HasCollapseHandle
		{
			get
			{
				// Hazard nodes never offer a collapse handle.
				return false;
			}
		}

		#endregion HasCollapseHandle

		#region RefreshAll

		public override void RefreshAll()
		{
			base.RefreshAll();

			if (Entity == null)
				return;

			Data.Hazard hazard = (Data.Hazard)Entity;
			Data.BowTieCaseFile caseFile = hazard.OwningBowTieCaseFile;

			// Reset first so a hazard with neither a local nor a global link shows no marker; a
			// local hazard wins over a global one, giving Simple, otherwise Detailed when
			// GlobalHazard is not a null value.
			hazardMarker.Mode = MarkerShape2.MarkerMode.None;

			if (hazard.HasLocalHazard)
			{
				hazardMarker.Mode = MarkerShape2.MarkerMode.Simple;
			}
			else
			{
				if (!hazard.GlobalHazard.IsNullValue)
				{
					hazardMarker.Mode = MarkerShape2.MarkerMode.Detailed;
				}
			}

			// Caption takes the form "[location: ][code: ]name"; with parent "Site A", code "H01",
			// name "Fire" and both options on it becomes "Site A: H01: Fire", while an empty
			// location or code adds no prefix.
			string preTitle = "";

			if (caseFile.DisplayOptions.BowTieGroupNameDisplayOption == Data.DiagramDisplayOptions.LocationNameDisplayOptionEnum.ShowOnHazardShape)
			{
				string locationName = Entity.Parent != null ? Entity.Parent.Text : "";
				if (locationName != "")
					preTitle += locationName + ": ";
			}

			if (caseFile.DisplayOptions.HazardCodeDisplayOption == Data.DiagramDisplayOptions.HazardCodeDisplayOptionEnum.ShowOnHazardShape)
			{
				if (hazard.Code != "")
					preTitle += hazard.Code + ": ";
			}

			preTitle += hazard.Name;
			Caption = preTitle;
		}

		#endregion RefreshAll

		private bool ShowLinkedIncidents
		{
			get
			{
				// Each of the three Show properties is false whenever the filter has no
				// TraversalState.
				return DiagramFilter.Has<TraversalState>() && DiagramFilter.Get<TraversalState>().ShowIncidentDetails;
			}
		}

		private bool ShowEventDiagramUsage
		{
			get
			{
				return DiagramFilter.Has<TraversalState>() && DiagramFilter.Get<TraversalState>().ShowActions;
			}
		}

		private bool ShowAppearanceUsage
		{
			get
			{
				return DiagramFilter.Has<TraversalState>() && DiagramFilter.Get<TraversalState>().ShowLatentFailures;
			}
		}

		protected override bool ShowsExtraInfo
		{
			get
			{
				return base.ShowsExtraInfo || ShowLinkedIncidents || ShowEventDiagramUsage || ShowAppearanceUsage;
			}
		}

		protected override int GetExtraInfoCount()
		{
			// Starts from the base count and adds this node's own lines; every early return keeps
			// just the base count.
			int count = base.GetExtraInfoCount();

			if (Entity == null)
				return count;

			if (DiagramView == null) return count;

			TraversalState erProp = DiagramFilter.Get<TraversalState>();
			if (erProp == null) return count;

			// Recounts on every call, overwriting the cached lists and eventDiagramCount.
			DiagramItem.CountBbmAppearances(erProp, Entity, this.linkedIncidents, this.incidentDiagrams,
				this.appearanceCounts, out this.eventDiagramCount);

			if (ShowLinkedIncidents && this.linkedIncidents.Count > 0)
				count++;

			if (ShowEventDiagramUsage && this.eventDiagramCount > 0)
				count++;

			// Appearance lines count only when some event diagram exists, one per key; e.g. with
			// all options on, no linked incidents, 3 event diagrams and 2 appearance kinds, base +
			// 1 + 2 is returned.
			if (ShowAppearanceUsage && this.eventDiagramCount > 0)
				count += this.appearanceCounts.Keys.Count;

			return count;
		}

		protected override void ApplyCauseText()
		{
			base.ApplyCauseText();
			// Starts past the last item and decrements, so this node's lines take the final slots
			// after the base lines, filled in reverse: appearances last, then event-diagram usage,
			// then linked incidents.
			int itemIndex = this.ExtraInfoItems.Count;

			if (ShowAppearanceUsage && this.appearanceCounts.Keys.Count > 0)
			{
				foreach (Data.Incidents.BbmEvent.Appearances appearance in this.appearanceCounts.Keys)
				{
					string line = string.Format(DiagramStrings.BowTieGoNode_UsedOn, Data.Incidents.BbmEvent.GetAppearanceDescription(this.Entity.OwningBowTieCaseFile, appearance), this.appearanceCounts[appearance]);
					this.ExtraInfoItems[--itemIndex].Attach(this.Entity, line, this.WashOutColors, this.Emphasized, 1);
				}
			}

			if (ShowEventDiagramUsage && this.eventDiagramCount > 0)
			{
				// Picks the singular or plural wording from the count and passes the formatted
				// text through ToTerm.
				string eventDiagMsg = DiagramStrings.BowTieGoControl_UsedOn + this.Entity.OwningBowTieCaseFile.ToTerm(
					string.Format(DiagramStrings.BowTieGoNode_UsedOnEventDiagramCount, this.eventDiagramCount, this.eventDiagramCount == 1 ? DiagramStrings.BowTieGoNode_UsedOnEventDiagram : DiagramStrings.BowTieGoNode_UsedOnEventDiagrams));
				this.ExtraInfoItems[--itemIndex].Attach(this.Entity, eventDiagMsg, this.WashOutColors, this.Emphasized, 1);
			}

			int ivoLinkCount = this.linkedIncidents.Count;
			if (ShowLinkedIncidents && ivoLinkCount > 0)
			{
				string ivoLinkedMsg = DiagramStrings.BowTieGoControl_UsedOn + this.Entity.OwningBowTieCaseFile.ToTerm(
					string.Format(DiagramStrings.BowTieGoNode_UsedOnLinkedToTheIVO, ivoLinkCount, ivoLinkCount == 1 ? DiagramStrings.BowTieGoNode_UsedOnEventDiagram : DiagramStrings.BowTieGoNode_UsedOnEventDiagrams));
				this.ExtraInfoItems[--itemIndex].Attach(this.Entity, ivoLinkedMsg, this.WashOutColors, this.Emphasized, 1);
			}
		}

		protected override void ApplyLayout()
		{
			base.ApplyLayout();

			// Marker sits 4 units right of the node's right edge, level with its top.
			System.Drawing.PointF lefBottomLoc = new System.Drawing.PointF(Position.X + Width + 4, Position.Y);
			hazardMarker.Position = lefBottomLoc;
		}

		#endregion ExctractedMethod
	}
}
