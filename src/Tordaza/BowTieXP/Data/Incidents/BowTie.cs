/*
 * Defines three entities of an incident diagram: an edge that holds a list of incident controls,
 * an event with an appearance kind and links to equivalent bow-tie items, and a container of
 * incident tiers. Each class builds its EntityList fields in its constructor with itself as owner.
 * Serialize and Deserialize open the same XML element, call the base class, then write or read the
 * lists in matching order. An event can be built from a bow-tie template entity, which picks its
 * appearance from the template's type and the diagram's methodology.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Notifications;
using Northwoods.Go;
using SpreadsheetGear;

namespace Tordaza.BowTieXP.Data.Incidents
{
	/// <summary>
	/// A connector in an incident diagram that carries an ordered list of incident controls, each
	/// checked against the parent diagram as it is added.
	/// </summary>
	[TypeDescription("Connector", "Connectors", "Conn.")]
	public class BbmEdge : BaseIncidentEdge
	{
		/// <summary>
		/// Control names must be unique within one edge, since the list is built with duplicate
		/// names disallowed.
		/// </summary>
		private EntityList<IncidentControl> m_incidentControls = null;

		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		[CollectionType(typeof(IncidentControl))]
		public EntityList<IncidentControl> IncidentControls => m_incidentControls;

		/// <summary>
		/// The minimum length equals the number of controls, so an edge with three controls reports
		/// 3 and one with none reports 0.
		/// </summary>
		public override int MinLength => IncidentControls.Count;

		public BbmEdge(BowTieCaseFile btf)
			: base(btf)
		{
			m_incidentControls = new EntityList<IncidentControl>(this, allowDuplicateNames: false);
			// The handler is attached right after the list is built, so every later Add runs the
			// causation check first.
			m_incidentControls.BeforeItemAdded += m_incidentControls_BeforeItemAdded;
		}

		private void m_incidentControls_BeforeItemAdded(object sender, CollectionModifiedEventArgs ea)
		{
			// Uses "as", so idgram is null when the edge's parent is not an IncidentDiagram, and
			// that null goes on to ValidateCausations.
			IncidentDiagram idgram = base.Parent as IncidentDiagram;
			IncidentControl c = (IncidentControl)ea.Item;
			IncidentControl.ValidateCausations(idgram, c.Appearance, c.BscatCausations, c.BfaCausations);
		}

		/// <summary>
		/// Runs the same causation check as the add handler on every control already in the list,
		/// against the diagram passed in rather than the edge's parent.
		/// </summary>
		internal void ApplyAppearances(IncidentDiagram ic)
		{
			foreach (IncidentControl incidentControl in IncidentControls)
			{
				IncidentControl.ValidateCausations(ic, incidentControl.Appearance, incidentControl.BscatCausations, incidentControl.BfaCausations);
			}
		}

		/// <summary>
		/// Writes the element as "BscatEdge" with the controls under "BscatControls"; Deserialize
		/// expects these exact names in this order.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter p)
		{
			p.BeginElement("BscatEdge");
			base.Serialize(p);
			p.WriteEntityList(IncidentControls, "BscatControls");
			p.EndElement();
		}

		internal override void Deserialize(XmlCaseReader up)
		{
			up.BeginElement("BscatEdge");
			base.Deserialize(up);
			up.ReadEntityList(IncidentControls, "BscatControls");
			up.EndElement();
		}
	}
	/// <summary>
	/// An incident-diagram event whose Appearance selects its kind and label, with links to
	/// equivalent bow-tie hazards, threats, consequences and escalation factors.
	/// </summary>
	[TypeDescription("Event", "Events", "Evt.")]
	public class BbmEvent : BaseIncidentEvent, IHasDescription
	{
		/// <summary>
		/// Serialize writes the member name and Deserialize parses it case-sensitively, so renaming
		/// a member breaks reading files that hold the old name.
		/// </summary>
		public enum Appearances
		{
			BscatEvent,
			Threat,
			Consequence,
			TopEvent,
			Potential,
			Hazard,
			Object,
			Event,
			EventHazard,
			EventObject
		}

		private EntityList<Hazard> m_hazards = null;

		private EntityList<Threat> m_threats = null;

		private EntityList<Consequence> m_cons = null;

		private EntityList<EscalationFactor> m_doms = null;

		private EntityList<TimelineEvent> m_timelineEvents = null;

		/// <summary>
		/// New events start as Threat until the Appearance setter, a template or a file sets them
		/// otherwise.
		/// </summary>
		private Appearances m_appear = Appearances.Threat;

		[PropertyDescription("Potential but not reached", PropertyCategory.None)]
		public string AppearancePotentialDescription => base.GetPropertyDescription("AppearancePotentialDescription");

		[PropertyDescription("Agent", PropertyCategory.None)]
		public string AppearanceHazardDescription => base.GetPropertyDescription("AppearanceHazardDescription");

		[PropertyDescription("Event", PropertyCategory.None)]
		public string AppearanceEventDescription => base.GetPropertyDescription("AppearanceEventDescription");

		[PropertyDescription("Object", PropertyCategory.None)]
		public string AppearanceObjectDescription => base.GetPropertyDescription("AppearanceObjectDescription");

		[PropertyDescription("Event-Agent", PropertyCategory.None)]
		public string AppearanceEventHazardDescription => base.GetPropertyDescription("AppearanceEventHazardDescription");

		[PropertyDescription("Event-Object", PropertyCategory.None)]
		public string AppearanceEventObjectDescription => base.GetPropertyDescription("AppearanceEventObjectDescription");

		[PropertyDescription("#BbmEvent@s#", PropertyCategory.None)]
		public string AppearanceBscatEventDescription => base.GetPropertyDescription("AppearanceBscatEventDescription");

		[PropertyDescription("#Threat@s#", PropertyCategory.None)]
		public string AppearanceThreatDescription => base.GetPropertyDescription("AppearanceThreatDescription");

		[PropertyDescription("#Consequence@s#", PropertyCategory.None)]
		public string AppearanceConsequenceDescription => base.GetPropertyDescription("AppearanceConsequenceDescription");

		[PropertyDescription("#Hazard@p:TopEvent#", PropertyCategory.None)]
		public string AppearanceTopEventDescription => base.GetPropertyDescription("AppearanceTopEventDescription");

		/// <summary>
		/// Maps each of the ten appearances to the case file's description for the matching
		/// Appearance...Description property, so the string keys must match those property names; a
		/// value outside the enum throws.
		/// </summary>
		public static string GetAppearanceDescription(BowTieCaseFile btf, Appearances appearance)
		{
			return appearance switch
			{
				Appearances.Consequence => btf.GetPropertyDescription(typeof(BbmEvent), "AppearanceConsequenceDescription"), 
				Appearances.Event => btf.GetPropertyDescription(typeof(BbmEvent), "AppearanceEventDescription"), 
				Appearances.EventHazard => btf.GetPropertyDescription(typeof(BbmEvent), "AppearanceEventHazardDescription"), 
				Appearances.EventObject => btf.GetPropertyDescription(typeof(BbmEvent), "AppearanceEventObjectDescription"), 
				Appearances.Hazard => btf.GetPropertyDescription(typeof(BbmEvent), "AppearanceHazardDescription"), 
				Appearances.Object => btf.GetPropertyDescription(typeof(BbmEvent), "AppearanceObjectDescription"), 
				Appearances.Potential => btf.GetPropertyDescription(typeof(BbmEvent), "AppearancePotentialDescription"), 
				Appearances.Threat => btf.GetPropertyDescription(typeof(BbmEvent), "AppearanceThreatDescription"), 
				Appearances.TopEvent => btf.GetPropertyDescription(typeof(BbmEvent), "AppearanceTopEventDescription"), 
				Appearances.BscatEvent => btf.GetPropertyDescription(typeof(BbmEvent), "AppearanceBscatEventDescription"), 
				_ => throw new ApplicationException("Event appearance enum value not supported"), 
			};
		}

		public override string CurrentAppearanceDescription => GetAppearanceDescription(base.OwningBowTieCaseFile, Appearance);

		[PropertyDescription("Appearance of this event", PropertyCategory.None)]
		[Searchable]
		public Appearances Appearance
		{
			get
			{
				return m_appear;
			}
			set
			{
				// EnsureWritable runs before the field changes, so the value is not stored if that
				// call throws.
				EnsureWritable();
				m_appear = value;
			}
		}

		[PropertyDescription("Equivalent BowTie #ItemType@m#", PropertyCategory.None)]
		[CollectionType(true, typeof(Hazard))]
		public EntityList<Hazard> EquivalentHazards => m_hazards;

		[PropertyDescription("Equivalent BowTie #ItemType@m#", PropertyCategory.None)]
		[CollectionType(true, typeof(Threat))]
		public EntityList<Threat> EquivalentThreats => m_threats;

		[PropertyDescription("Equivalent BowTie #ItemType@m#", PropertyCategory.None)]
		[CollectionType(true, typeof(Consequence))]
		public EntityList<Consequence> EquivalentConsequences => m_cons;

		[PropertyDescription("Equivalent BowTie #ItemType@m#", PropertyCategory.None)]
		[CollectionType(true, typeof(EscalationFactor))]
		public EntityList<EscalationFactor> EquivalentEscalationFactors => m_doms;

		/// <summary>
		/// Private, and written by Serialize and read by Deserialize.
		/// </summary>
		private EntityList<TimelineEvent> SupportingTimelineEvents => m_timelineEvents;

		/// <summary>
		/// The equivalent lists allow duplicate names, unlike the edge's control list.
		/// </summary>
		public BbmEvent(BowTieCaseFile btf)
			: base(btf)
		{
			m_hazards = new EntityList<Hazard>(this, allowDuplicateNames: true);
			m_threats = new EntityList<Threat>(this, allowDuplicateNames: true);
			m_cons = new EntityList<Consequence>(this, allowDuplicateNames: true);
			m_doms = new EntityList<EscalationFactor>(this, allowDuplicateNames: true);
			m_timelineEvents = new EntityList<TimelineEvent>(this, allowDuplicateNames: true);
		}

		/// <summary>
		/// Copies name and description from the template and links it in the matching Equivalent
		/// list, except for a BowTieControl, which gets no link; any other entity type throws
		/// InvalidOperationException.
		/// </summary>
		public static BbmEvent CreateEventFromTemplate(IncidentDiagram targetdiagram, Entity template)
		{
			BbmEvent bbmEvent = new BbmEvent(template.OwningBowTieCaseFile);
			if (template is Threat)
			{
				Threat threat = (Threat)template;
				bbmEvent.Appearance = Appearances.Threat;
				// Under Tripod a threat template becomes Hazard; under other methodologies it
				// stays Threat.
				if (targetdiagram.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod)
				{
					bbmEvent.Appearance = Appearances.Hazard;
				}
				bbmEvent.Name = threat.Name;
				bbmEvent.Description = threat.Description;
				bbmEvent.EquivalentThreats.Add(threat);
			}
			else if (template is Consequence)
			{
				Consequence consequence = (Consequence)template;
				bbmEvent.Appearance = Appearances.Consequence;
				bbmEvent.Name = consequence.Name;
				bbmEvent.Description = consequence.Description;
				bbmEvent.EquivalentConsequences.Add(consequence);
			}
			else if (template is Hazard)
			{
				Hazard hazard = (Hazard)template;
				bbmEvent.Appearance = Appearances.TopEvent;
				if (targetdiagram.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod)
				{
					bbmEvent.Appearance = Appearances.EventHazard;
				}
				// Joins hazard name and top event with " / ", so name "Driving" and top event
				// "Loss of control" give "Driving / Loss of control", while an empty name gives
				// just "Loss of control".
				bbmEvent.Name = hazard.Name + ((hazard.Name.Length > 0) ? " / " : "") + hazard.TopEvent;
				bbmEvent.Description = hazard.Description;
				bbmEvent.EquivalentHazards.Add(hazard);
			}
			else if (template is EscalationFactor)
			{
				EscalationFactor escalationFactor = (EscalationFactor)template;
				bbmEvent.Appearance = Appearances.Threat;
				bbmEvent.Name = escalationFactor.Name;
				bbmEvent.Description = escalationFactor.Description;
				bbmEvent.EquivalentEscalationFactors.Add(escalationFactor);
			}
			else
			{
				// Escalation factors map to Threat and controls to Consequence, under every
				// methodology.
				if (!(template is BowTieControl))
				{
					throw new InvalidOperationException();
				}
				BowTieControl bowTieControl = (BowTieControl)template;
				bbmEvent.Appearance = Appearances.Consequence;
				// A control named "Gas detection" gives the event name "Failure of Gas detection".
				bbmEvent.Name = "Failure of " + bowTieControl.Text;
				bbmEvent.Description = bowTieControl.Description;
			}
			// Only Bscat, Bfa and Tripod pass; any other methodology throws after the event is
			// already built, so the caller receives no event.
			switch (targetdiagram.MethodologyType)
			{
			case IncidentDiagram.MethodologyTypes.Bscat:
			case IncidentDiagram.MethodologyTypes.Bfa:
			case IncidentDiagram.MethodologyTypes.Tripod:
				break;
			default:
				throw new ApplicationException("Unknown methodology");
			}
			return bbmEvent;
		}

		internal override void Serialize(BowTieXmlWriter p)
		{
			p.BeginElement("BscatEvent");
			base.Serialize(p);
			// Stored by name through ToString, which the Enum.Parse calls in both readers turn
			// back into the value.
			p.WriteValue("Appearance", Appearance.ToString());
			p.WriteNonEmptyList(EquivalentHazards, "EquivalentHazards");
			p.WriteNonEmptyList(EquivalentThreats, "EquivalentThreats");
			p.WriteNonEmptyList(EquivalentConsequences, "EquivalentConsequences");
			p.WriteNonEmptyList(EquivalentEscalationFactors, "EquivalentEscalationFactors");
			p.WriteNonEmptyList(SupportingTimelineEvents, "SupportingTimelineEvents");
			p.EndElement();
		}

		internal override void Deserialize(XmlCaseReader up)
		{
			// Files older than FileVersion_10_1 use the older layout, where the base data is
			// followed by fields read explicitly.
			if (up.fileVersion < FileVersion.FileVersion_10_1)
			{
				ParseV400XmlElement(up);
				return;
			}
			up.BeginElement("BscatEvent");
			base.Deserialize(up);
			// Enum.Parse throws when the stored text is not an exact member name.
			Appearance = (Appearances)Enum.Parse(typeof(Appearances), up.ReadStringElement("Appearance"), ignoreCase: false);
			up.ReadLinkList(EquivalentHazards, "EquivalentHazards");
			up.ReadLinkList(EquivalentThreats, "EquivalentThreats");
			up.ReadLinkList(EquivalentConsequences, "EquivalentConsequences");
			up.ReadLinkList(EquivalentEscalationFactors, "EquivalentEscalationFactors");
			up.ReadEntityReferences(SupportingTimelineEvents, "SupportingTimelineEvents");
			up.EndElement();
		}

		/// <summary>
		/// Reads the older event layout, whose fields must stay in this order, with two version
		/// gates inside it.
		/// </summary>
		private void ParseV400XmlElement(XmlCaseReader up)
		{
			up.BeginElement("BscatEvent");
			base.Deserialize(up);
			Name = up.ReadStringElement("Name");
			Description = up.ReadStringElement("Description");
			// Keeps the stored date's ticks and sets the offset to zero, so the time is read as
			// UTC whatever kind the read value carried.
			base.DateAndTime = new DateTimeOffset(up.ReadDateTimeElement("DateAndTime").Ticks, TimeSpan.Zero);
			base.QualitativeDateAndTime = up.ReadStringElement("QualitativeDateAndTime");
			Appearance = (Appearances)Enum.Parse(typeof(Appearances), up.ReadStringElement("Appearance"), ignoreCase: false);
			TopologicalX = up.ReadIntElement("TopologicalX");
			TopologicalY = up.ReadIntElement("TopologicalY");
			// Files before FileVersion_402_27Feb2015 get their Y position doubled on load, so a
			// stored 5 becomes 10.
			if (up.fileVersion < FileVersion.FileVersion_402_27Feb2015)
			{
				TopologicalY *= 2;
			}
			ExtraInfoFont = up.ReadFontElement("ExtraInfoFont");
			ExtraInfoFontColor = up.ReadColorElement("ExtraInfoFontColor");
			up.ReadEntityList(Actions, "Actions");
			up.ReadLinkList(EquivalentHazards, "EquivalentHazards");
			up.ReadLinkList(EquivalentThreats, "EquivalentThreats");
			up.ReadLinkList(EquivalentConsequences, "EquivalentConsequences");
			up.ReadLinkList(EquivalentEscalationFactors, "EquivalentEscalationFactors");
			// Supporting timeline events are read only from FileVersion_422_3Apr2015 onward, so
			// older files leave that list empty.
			if (up.fileVersion >= FileVersion.FileVersion_422_3Apr2015)
			{
				up.ReadEntityReferences(SupportingTimelineEvents, "SupportingTimelineEvents");
			}
			up.ReadEntityReferences(DocumentLinks, "DocumentLinks");
			up.EndElement();
		}
	}
	/// <summary>
	/// Holds the case file's incident tiers as one list whose names must be unique; its read-only
	/// state follows the lookup table container.
	/// </summary>
	[TypeDescription("Incident Tiers", "Incident Tier Containers", "Tier. cont.")]
	public class IncidentTierContainer : ContainerEntity
	{
		private EntityList<IncidentTier> m_tiers = null;

		[CollectionType(typeof(IncidentTier))]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public EntityList<IncidentTier> IncidentTiers => m_tiers;

		public IncidentTierContainer(BowTieCaseFile btf)
			: base(btf)
		{
			m_tiers = new EntityList<IncidentTier>(this, allowDuplicateNames: false);
		}

		internal override void Serialize(BowTieXmlWriter p)
		{
			p.BeginElement("IncidentTiers");
			base.Serialize(p);
			p.WriteEntityList(IncidentTiers, "Entries");
			p.EndElement();
		}

		internal override void Deserialize(XmlCaseReader up)
		{
			up.BeginElement("IncidentTiers");
			base.Deserialize(up);
			up.ReadEntityList(IncidentTiers, "Entries");
			up.EndElement();
		}

		/// <summary>
		/// With no owning case file it is always writable; otherwise it reports the case file's
		/// LookupTableContainer.IsReadOnly.
		/// </summary>
		public override bool IsReadOnly
		{
			get
			{
				if (base.OwningBowTieCaseFile == null)
				{
					return false;
				}
				return base.OwningBowTieCaseFile.LookupTableContainer.IsReadOnly;
			}
		}
	}
}
