/*
 * Models an incident record in a bow-tie case file. It holds text, date, coordinate and plot-plan
 * values behind EnsureWritable setters, links to shared type, category, tier, org unit and plot
 * plan entities, and owned lists of incident diagrams, attachments and actions. The linked-entity
 * setters notify and resubscribe so that both the old and the new target see each change, and the
 * constructor seeds every link with the case file's null-value object. Serialize writes one
 * Incident element, and Deserialize reads it back in the same order, skipping elements that older
 * file versions lack. Files older than SummarySectionsRemoved go through a converter that builds
 * timeline and BSCAT diagrams instead.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
	[ TypeDescription( "Incident", "Incidents", "Inc." ) ]
	public class Incident : Entity,
		IHasCode,
		IHasDescription,
		IHasLongDescription,
		ICanSetReadOnly,
		IHasGeoLocation,
		IHasPlotPlanLocation,
		IHasAttachments
	{
		#region Fields
		/// <summary>
		/// Stays DateTimeOffset.MinValue until set, and FormattedDateAndTime treats that value as
		/// no date and shows an empty string.
		/// </summary>
		private DateTimeOffset m_dateAndTime;
		private IncidentType m_incidentType;
		private IncidentCategory m_incidentCategory;
		private IncidentTier m_incidentTier;
		private OrgUnit m_orgUnit;
		private PlotPlan m_plotPlan;
		private Guid? m_observationIdOrNull;
		private EntityList<IncidentDiagram> m_incidentDiagrams;
		private readonly EntityList<Attachment> m_attachments;
		private EntityList<Action> m_actions;
		/// <summary>
		/// Text fields start empty rather than null, so Validate's comparisons with "" and Text's
		/// call to Code.Trim() work on a fresh incident.
		/// </summary>
		private string m_code = "";
		private string m_description = "";
		private string m_longDescription = "";
		private string m_whatHappened = "";
		/// <summary>
		/// An empty format makes FormattedDateAndTime fall back to the "G" pattern.
		/// </summary>
		private string m_dateAndTimeTimeZoneId = "";
		private string m_dateAndTimeFormat = "";
		private string m_latitude = "";
		private string m_longitude = "";
		private float m_ppLocX = 0f;
		private float m_ppLocY = 0f;
		private float m_ppLocS = 0f;
		private bool m_allowAddDiagrams = true;

		/// <summary>
		/// Public fields outside the saved state: Serialize writes none of these three, so they
		/// last only as long as this object.
		/// </summary>
		public List<IncidentDiagram.MethodologyTypes> DefaultDiagramsAfterCreation = null;
		public Image TempPlotPlanLocationImage = null;
		public Image TempGeoLocationImage = null;
		#endregion

		#region Definition
		/// <summary>
		/// Each link starts as the case file's null-value object rather than null, so the reference
		/// setters can notify and unsubscribe the old value, and CreateListViewItem can test
		/// IsNullValue directly.
		/// </summary>
		public Incident( BowTieCaseFile caseFile ) : base( caseFile )
		{
			m_incidentType = caseFile.IncidentTypeNullValue;
			m_incidentCategory = caseFile.IncidentCategoryNullValue;
			m_incidentTier = caseFile.IncidentTierNullValue;
			m_orgUnit = caseFile.OrgUnitNullValue;
			m_plotPlan = caseFile.PlotPlanNullValue;

			// The lists are created here with this incident as owner and are exposed only through
			// getters, so callers change their contents but not the list objects.
			m_incidentDiagrams = new EntityList<IncidentDiagram>(this, false);
			m_attachments = new EntityList<Attachment>(this, false);
			m_actions = new EntityList<Action>( this, false );
		}

		[ Searchable( UseAutoComplete = true, UseInSpellCheck = false, UseInTextSearch = true ) ]
		[ PropertyDescription( "Code", PropertyCategory.None ) ]
		public string Code
		{
			get { return m_code; }
			set
			{
				// Plain-value setters call EnsureWritable first and then assign, with no equality
				// test and no change notification. The other string, date, coordinate and
				// plot-plan setters below follow the same pattern.
				EnsureWritable();
				m_code = value;
			}
		}

		[ Searchable( UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true ) ]
		[ PropertyDescription( "Name", PropertyCategory.None ) ]
		public string Description
		{
			get { return m_description; }
			set
			{
				EnsureWritable();
				m_description = value;
			}
		}

		[Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
		[PropertyDescription("Description", PropertyCategory.None)]
		public string LongDescription
		{
			get { return m_longDescription; }
			set
			{
				EnsureWritable();
				m_longDescription = value;
			}
		}

		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = true)]
		[PropertyDescription("What Happened", PropertyCategory.None)]
		public string WhatHappened
		{
			get { return m_whatHappened; }
			set
			{
				EnsureWritable();
				m_whatHappened = value;
			}
		}

		[ Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[ PropertyDescription( "Date and Time", PropertyCategory.None ) ]
		public DateTimeOffset DateAndTime
		{
			get { return m_dateAndTime; }
			set
			{
				EnsureWritable();
				m_dateAndTime = value;
			}
		}

		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Time Zone ID", PropertyCategory.None)]
		public string DateAndTimeTimeZoneId
		{
			get { return m_dateAndTimeTimeZoneId; }
			set
			{
				EnsureWritable();
				m_dateAndTimeTimeZoneId = value;
			}
		}

		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		[PropertyDescription("Date and Time Format", PropertyCategory.None)]
		public string DateAndTimeFormat
		{
			get { return m_dateAndTimeFormat; }
			set
			{
				EnsureWritable();
				m_dateAndTimeFormat = value;
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[PropertyDescription("Incident Type", PropertyCategory.None)]
		public IncidentType IncidentType
		{
			get { return m_incidentType; }
			set
			{
				// AssertSetAllowed and the equality test come first, so assigning the current
				// value does nothing further. On a real change, ValidateNewPropertyValue runs, the
				// old target gets the before-notice and is unsubscribed, the field is swapped, and
				// the new target is subscribed and gets the after-notice. This order sends the
				// before-notice through the old entity and the after-notice through the new one.
				AssertSetAllowed( GetType(), value );
				if( value != m_incidentType )
				{
					ValidateNewPropertyValue( value );
					m_incidentType.NotifyBeforePropertyChanged( this, "IncidentType" );
					UnsubscribePropertiesChangedHandler( m_incidentType );
					m_incidentType = value;
					SubscribePropertiesChangedHandler( m_incidentType );
					m_incidentType.NotifyAfterPropertyChanged( this, "IncidentType" );
				}
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[PropertyDescription("Incident Category", PropertyCategory.None)]
		public IncidentCategory IncidentCategory
		{
			get { return m_incidentCategory; }
			set
			{
				AssertSetAllowed( GetType(), value );
				if( value != m_incidentCategory )
				{
					ValidateNewPropertyValue( value );
					m_incidentCategory.NotifyBeforePropertyChanged( this, "IncidentCategory" );
					UnsubscribePropertiesChangedHandler( m_incidentCategory );
					m_incidentCategory = value;
					SubscribePropertiesChangedHandler( m_incidentCategory );
					m_incidentCategory.NotifyAfterPropertyChanged( this, "IncidentCategory" );
				}
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[PropertyDescription("Incident Tier", PropertyCategory.None)]
		public IncidentTier IncidentTier
		{
			get { return m_incidentTier; }
			set
			{
				AssertSetAllowed( GetType(), value );
				if( value != m_incidentTier )
				{
					ValidateNewPropertyValue( value );
					m_incidentTier.NotifyBeforePropertyChanged( this, "IncidentTier" );
					UnsubscribePropertiesChangedHandler( m_incidentTier );
					m_incidentTier = value;
					SubscribePropertiesChangedHandler( m_incidentTier );
					m_incidentTier.NotifyAfterPropertyChanged( this, "IncidentTier" );
				}
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[PropertyDescription("Organizational Unit", PropertyCategory.None)]
		public OrgUnit OrgUnit
		{
			get { return m_orgUnit; }
			set
			{
				// Same sequence as IncidentType. Here the unsubscribe and subscribe go through the
				// OrgUnit property, which returns m_orgUnit, so the effect matches the other
				// setters.
				AssertSetAllowed( GetType(), value );
				if( value != m_orgUnit )
				{
					ValidateNewPropertyValue( value );
					m_orgUnit.NotifyBeforePropertyChanged( this, "OrgUnit" );
					UnsubscribePropertiesChangedHandler( this.OrgUnit );
					m_orgUnit = value;
					SubscribePropertiesChangedHandler( this.OrgUnit );
					m_orgUnit.NotifyAfterPropertyChanged( this, "OrgUnit" );
				}
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[PropertyDescription("Latitude", PropertyCategory.None)]
		public string Latitude
		{
			get { return m_latitude; }
			set
			{
				EnsureWritable();
				m_latitude = value;
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[PropertyDescription("Longitude", PropertyCategory.None)]
		public string Longitude
		{
			get { return m_longitude; }
			set
			{
				EnsureWritable();
				m_longitude = value;
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[PropertyDescription("Plot Plan", PropertyCategory.None)]
		public PlotPlan PlotPlan
		{
			get { return m_plotPlan; }
			set
			{
				// Same sequence as IncidentType. Serialize writes no link element named PlotPlan.
				AssertSetAllowed( GetType(), value );
				if( value != m_plotPlan )
				{
					ValidateNewPropertyValue( value );
					m_plotPlan.NotifyBeforePropertyChanged( this, "PlotPlan" );
					UnsubscribePropertiesChangedHandler( m_plotPlan );
					m_plotPlan = value;
					SubscribePropertiesChangedHandler( m_plotPlan );
					m_plotPlan.NotifyAfterPropertyChanged( this, "PlotPlan" );
				}
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[PropertyDescription("Plot Plan X", PropertyCategory.None)]
		public float PlotPlanX
		{
			get { return m_ppLocX; }
			set
			{
				EnsureWritable();
				m_ppLocX = value;
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false )]
		[PropertyDescription("Plot Plan Y", PropertyCategory.None)]
		public float PlotPlanY
		{
			get { return m_ppLocY; }
			set
			{
				EnsureWritable();
				m_ppLocY = value;
			}
		}

		[Searchable( UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false ) ]
		[PropertyDescription("Plot Plan Scale", PropertyCategory.None)]
		public float PlotPlanScale
		{
			get { return m_ppLocS; }
			set
			{
				EnsureWritable();
				m_ppLocS = value;
			}
		}

		// The plot plan location under the names of IHasPlotPlanLocation.
		float IHasPlotPlanLocation.PPL_X { get { return PlotPlanX; } set { PlotPlanX = value; } }
		float IHasPlotPlanLocation.PPL_Y { get { return PlotPlanY; } set { PlotPlanY = value; } }
		float IHasPlotPlanLocation.PPL_S { get { return PlotPlanScale; } set { PlotPlanScale = value; } }

		/// <summary>
		/// Null when the incident has no observation id. Deserialize reads it only from files at
		/// ObservationIdAdded or later, so it stays null for older files.
		/// </summary>
		public Guid? ObservationId
		{
			get { return m_observationIdOrNull; }
			set { m_observationIdOrNull = value; }
		}

		[ CollectionType( typeof( IncidentDiagram ) ) ]
		[ PropertyDescription( "#ItemType@m#", PropertyCategory.None ) ]
		public EntityList<IncidentDiagram> IncidentDiagrams
		{
			get { return m_incidentDiagrams; }
		}

		[CollectionType( typeof( Attachment ) ) ]
		[PropertyDescription("#ItemType@m#", PropertyCategory.None)]
		public EntityList<Attachment> Attachments
		{
			get { return m_attachments; }
		}

		[CollectionType( typeof( Action ) ) ]
		[PropertyDescription( "#ItemType@m#", PropertyCategory.None ) ]
		public EntityList<Action> Actions
		{
			get { return m_actions; }
		}
		#endregion


		#region Overrides
		/// <summary>
		/// Collects every problem instead of stopping at the first, so an incident with no
		/// description and a bad latitude returns two errors.
		/// </summary>
		public override ValidationError[] Validate()
		{
			System.Collections.Generic.List<ValidationError> validationErrors = new List<ValidationError>();

			if( Description == null || Description.Length == 0 )
				validationErrors.Add(
					new ValidationError( this, "Description", LocalizedStrings.Validation_CannotBeEmpty ) );

			double parsed;
			// An empty coordinate is allowed. Otherwise only an optional leading sign, digits and
			// one decimal point parse, in invariant culture: "52.1243" and "-4.5" pass, while
			// "52,1243", " 52.1" with a leading space and "5e1" are reported. No range is checked,
			// so "200" passes.
			if( Latitude != "" && !Double.TryParse( Latitude, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out parsed ) )
				validationErrors.Add(
					new ValidationError( this, "Latitude", "Must be empty or in decimal format (e.g. 52.1243)" ) );
			if( Longitude != "" && !Double.TryParse( Longitude, NumberStyles.AllowLeadingSign | NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out parsed ) )
				validationErrors.Add(
					new ValidationError( this, "Longitude", "Must be empty or in decimal format (e.g. 52.1243)" ) );

			return validationErrors.ToArray();
		}

		public override string Text
		{
			get
			{
				// Code "A1" with Description "Leak" gives "A1 Leak", and a code of only spaces
				// counts as empty and gives "Leak". The untrimmed Code goes into the output, so "
				// A1" gives " A1 Leak".
				return Code.Trim().Length > 0 ? Code + " " + Description : Description;
			}
		}

		public string FormattedDateAndTime
		{
			get
			{
				string text = "";
				// MinValue marks an unset date and yields an empty string.
				if( DateAndTime != DateTimeOffset.MinValue )
				{
					string format = "G";
					// A stored custom format replaces the general "G" pattern. Either one is
					// applied with the current culture's date names and separators.
					if (!String.IsNullOrEmpty(DateAndTimeFormat)) format = DateAndTimeFormat;
					try
					{
						text = DateAndTime.ToString(format, CultureInfo.CurrentCulture.DateTimeFormat);
					}
					catch(FormatException)
					{
						// the saved time format is no longer valid (mainly because of the verbose t and tt)
						text = DateAndTime.ToString("G", CultureInfo.CurrentCulture.DateTimeFormat);
					}

				}
				return text;
			}
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			// Seven headers in the same order as the seven cells CreateListViewItem builds, so a
			// change to one list needs the same change in the other. The date column sorts as a
			// date even though its cell holds formatted text.
			return new AbstractListViewColumn[]{
				new AbstractListViewColumn() {Text = GetPropertyDescription("Code")},
				new AbstractListViewColumn() {Text = GetPropertyDescription("Description")},
				new AbstractListViewColumn() {Text = GetPropertyDescription("DateAndTime"), SortDataType = AbstractListViewColumn.Sort.Date },
				new AbstractListViewColumn() {Text = GetPropertyDescription("OrgUnit")},
				new AbstractListViewColumn() {Text = GetPropertyDescription("IncidentType")},
				new AbstractListViewColumn() {Text = GetPropertyDescription("IncidentCategory")},
				new AbstractListViewColumn() {Text = GetPropertyDescription("IncidentTier")}
		   };
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			// Code fills the first cell, and linked entities that are their case file's null value
			// show as empty text.
			AbstractListViewItem item = new AbstractListViewItem(Code);
			item.SubItems.Add(new AbstractListViewSubItem(Description));
			item.SubItems.Add(new AbstractListViewSubItem(FormattedDateAndTime));
			item.SubItems.Add(new AbstractListViewSubItem(!OrgUnit.IsNullValue ? OrgUnit.Description : ""));
			item.SubItems.Add(new AbstractListViewSubItem(IncidentType.IsNullValue ? "" : IncidentType.Description));
			item.SubItems.Add(new AbstractListViewSubItem(IncidentCategory.IsNullValue ? "" : IncidentCategory.Description));
			item.SubItems.Add(new AbstractListViewSubItem(IncidentTier.IsNullValue ? "" : IncidentTier.Description));
			// Tag carries this incident so that a selected row leads back to it.
			item.Tag = this;
			return item;
		}

		#region BowTieEntity
		internal override void Serialize( BowTieXmlWriter writer )
		{
			// Elements are written in the order Deserialize reads them, so a new value has to go
			// in at the same point in both methods and be gated by a file version on the read
			// side.
			writer.BeginElement( "Incident" );
			base.Serialize( writer );

			writer.WriteValue( "Code", Code );
			writer.WriteValue( "Description", Description );
			writer.WriteValue( "LongDescription", LongDescription);
			writer.WriteValue( "WhatHappened", WhatHappened);

			writer.WriteValue( "DateAndTime", DateAndTime );
			writer.WriteValue( "DateAndTimeTimeZoneId", DateAndTimeTimeZoneId );
			writer.WriteValue( "DateAndTimeFormat", DateAndTimeFormat );

			writer.WriteValue( "Latitude", Latitude );
			writer.WriteValue( "Longitude", Longitude );

			writer.WriteLink( "IncidentType", IncidentType );
			writer.WriteLink( "IncidentCategory", IncidentCategory );
			writer.WriteLink( "IncidentTier", IncidentTier );
			writer.WriteLink( "OrgUnit", OrgUnit );

			writer.WritePlotPlanLocation( this );
			
			writer.WriteValue( "ObservationId", ObservationId );

			writer.WriteEntityList( IncidentDiagrams, "IncidentDiagrams" );
			writer.WriteEntityList( Attachments, "Attachments" );
			writer.WriteEntityList(Actions, "Actions");

			writer.WriteValue("AllowAddDiagrams", AllowAddDiagrams);

			writer.EndElement();
		}

		internal override void Deserialize( XmlCaseReader reader )
		{
			// Files older than SummarySectionsRemoved hold a "BscatIncident" element instead;
			// ReadDataProvidersDBCAT converts it, and this read ends there.
			if( reader.fileVersion < FileVersion.SummarySectionsRemoved )
			{
				ReadDataProvidersDBCAT( reader );
				return;
			}
			reader.BeginElement( "Incident" );
			base.Deserialize( reader );

			// Each version test skips an element that files of that age do not contain and leaves
			// the field at its constructor default. For example, Code stays empty before
			// PositionsAdded, and WhatHappened stays empty before WhatHappenedAdded.
			if( reader.fileVersion >= FileVersion.PositionsAdded ) Code = reader.ReadStringElement( "Code" );
			Description = reader.ReadStringElement( "Description" );
			LongDescription = reader.ReadStringElement("LongDescription");
			if (reader.fileVersion >= FileVersion.WhatHappenedAdded) WhatHappened = reader.ReadStringElement("WhatHappened");

			if (reader.fileVersion < FileVersion.TimeZoneAdded)
			{
				// Before TimeZoneAdded the date was stored as a plain DateTime under "Date". It is
				// read with a zero offset, so a stored 10:00 becomes 10:00 +00:00. Such files also
				// carry no time zone id, format or coordinates.
				DateAndTime = new DateTimeOffset(reader.ReadDateTimeElement("Date"), TimeSpan.Zero);
			}
			else
			{
				DateAndTime = reader.ReadDateTimeOffsetElement("DateAndTime");
				DateAndTimeTimeZoneId = reader.ReadStringElement("DateAndTimeTimeZoneId");
				// DateAndTimeFormat exists only from WhatHappenedAdded on. Earlier files with time
				// zones leave it empty, which selects the "G" format.
				if (reader.fileVersion >= FileVersion.WhatHappenedAdded)
					DateAndTimeFormat = reader.ReadStringElement("DateAndTimeFormat");
			}

			if (reader.fileVersion >= FileVersion.TimeZoneAdded)
			{
				Latitude = reader.ReadStringElement("Latitude");
				Longitude = reader.ReadStringElement("Longitude");
			}

			// Files between ReporterAdded and WhatHappenedAdded carry a Reporter element, which is
			// read and discarded so that the reader moves past it.
			if (reader.fileVersion >= FileVersion.ReporterAdded && reader.fileVersion < FileVersion.WhatHappenedAdded )
			{
				reader.ReadStringElement("Reporter");
			}

			// Links go through the property setters, so each loaded value passes through the same
			// assert, validation and subscription sequence as an edit.
			IncidentType = (IncidentType) reader.ReadLinkedEntity("IncidentType", typeof(IncidentType));
			IncidentCategory = (IncidentCategory) reader.ReadLinkedEntity("IncidentCategory", typeof(IncidentCategory));
			IncidentTier = (IncidentTier) reader.ReadLinkedEntity("IncidentTier", typeof(IncidentTier));
			// OrgUnit links exist only from TimeZoneAdded on, so older incidents keep the
			// null-value OrgUnit.
			if (reader.fileVersion >= FileVersion.TimeZoneAdded)
				OrgUnit = (OrgUnit) reader.ReadLinkedEntity("OrgUnit", typeof (OrgUnit));

			if (reader.fileVersion >= FileVersion.PositionsAdded) reader.ReadPlotPlanLocation(this);

			if (reader.fileVersion >= FileVersion.ObservationIdAdded) ObservationId  = reader.ReadNullableGuidElement("ObservationId");

			// IncidentDiagrams is read for every version handled here, while Attachments depends
			// on PositionsAdded and Actions on WhatHappenedAdded.
			reader.ReadEntityList( IncidentDiagrams, "IncidentDiagrams");
			if (reader.fileVersion >= FileVersion.PositionsAdded) reader.ReadEntityList(Attachments, "Attachments");
			if (reader.fileVersion >= FileVersion.WhatHappenedAdded) reader.ReadEntityList(Actions, "Actions");

			// AllowAddDiagrams keeps its default of true for files older than TimeZoneAdded.
			if (reader.fileVersion >= FileVersion.TimeZoneAdded) AllowAddDiagrams = reader.ReadBoolElement("AllowAddDiagrams");

			reader.EndElement();
		}

		/// <summary>	Provides upgrade for DBCAT version. </summary>
		/// <param name="reader">	The reader. </param>
		private void ReadDataProvidersDBCAT(XmlCaseReader reader)
		{
			// Reads the older layout into this incident plus up to two new diagrams: a timeline
			// diagram and a diagram whose methodology starts as Bscat. Neither diagram is added
			// until its content is known.
			reader.BeginElement("BscatIncident");
			base.Deserialize(reader);
			Description = reader.ReadStringElement("Description");
			LongDescription = reader.ReadStringElement("LongDescription");
			DateAndTime = new DateTimeOffset(reader.ReadDateTimeElement("Date"), TimeSpan.Zero);

			// Both an incident diagram and a BSCAT diagram will exist in this DBCAT source file
			IncidentDiagram incidentDiagram = new IncidentDiagram(reader.CaseFile);
			IncidentDiagram bscat = new IncidentDiagram(reader.CaseFile);
			// Events on bscat stay suppressed while it is filled and are turned back on near the
			// end, after it has been added.
			bscat.SuppressEvents = true;
			incidentDiagram.MethodologyType = IncidentDiagram.MethodologyTypes.Timeline;
			incidentDiagram.Name = incidentDiagram.FriendlyMethodologyType;
			incidentDiagram.UseTopologicalLayout = true;
			bscat.MethodologyType = IncidentDiagram.MethodologyTypes.Bscat;
			// From MethodologyTypeAdded on, the stored name replaces the Bscat default. Enum.Parse
			// throws if the name matches no MethodologyTypes member.
			if (reader.fileVersion >= FileVersion.MethodologyTypeAdded) bscat.MethodologyType = (IncidentDiagram.MethodologyTypes) Enum.Parse(typeof(IncidentDiagram.MethodologyTypes), reader.ReadStringElement("MethodologyType"));
			bscat.Name = bscat.FriendlyMethodologyType;
			bscat.UseTopologicalLayout = true;
			// The reader keeps bscat as its current diagram until all the entity lists are read,
			// and the field is set back to null before bscat is added.
			reader.diagram = bscat;

			// Same link handling as Deserialize; this layout has no OrgUnit link.
			IncidentType = (IncidentType) reader.ReadLinkedEntity("IncidentType", typeof (IncidentType));
			IncidentCategory = (IncidentCategory) reader.ReadLinkedEntity("IncidentCategory", typeof (IncidentCategory));
			IncidentTier = (IncidentTier) reader.ReadLinkedEntity("IncidentTier", typeof (IncidentTier));

			// Also a summary text and a set of event sections
			if (reader.fileVersion >= FileVersion.SummarySectionsAdded)
			{
				if (reader.fileVersion <= FileVersion.SummarySectionsRemoved)
				{
					reader.SkipElement("TimelineSections");
				}

				// Actors and locations go straight into the timeline diagram's own lists.
				reader.ReadEntityList(incidentDiagram.TimelineActors, "TimelineActors");
				reader.ReadEntityList(incidentDiagram.TimelineLocations, "TimelineLocations");
			}
			if (reader.fileVersion >= FileVersion.TimelineEventSectionsAdded &&
				 reader.fileVersion < FileVersion.SummarySectionsRemoved)
			{
				EntityList<TimelineEvent> timelineEvents = new EntityList<TimelineEvent>();
				// Events are read into a temporary list and turned into columns by
				// CreateTimelineColumnsFromEvents, and the events themselves are not kept. Once
				// the columns are in place, each actor gets InitializeDefaults.
				reader.ReadEntityList(timelineEvents, "TimelineEvents");
				List<TimelineColumn> columns = IncidentDiagram.CreateTimelineColumnsFromEvents(reader.CaseFile, timelineEvents); 
				foreach (TimelineColumn column in columns)
				{
                    TimelineColumn copy = column;
                    incidentDiagram.TimelineColumns.Add(copy);
                }

				foreach (TimelineActor act in incidentDiagram.TimelineActors) act.InitializeDefaults();
			}
			// insert the timeline columns after the row information is available
			if (reader.fileVersion >= FileVersion.SummarySectionsRemoved)
			{
				reader.ReadEntityList(incidentDiagram.TimelineColumns, "TimelineColumns");
			}

			// The BSCAT reads both Event format and BSCAT format (e.g. controls in its structure.
			reader.ReadEntityList(bscat.BbmEvents, "BscatEvents");
			reader.ReadEntityList(bscat.BbmEdges, "BscatEdges");
			// BscatControls are read only from MethodologyTypeAdded on.
			if (reader.fileVersion >= FileVersion.MethodologyTypeAdded) reader.ReadEntityList(bscat.IncidentControls, "BscatControls");
			
			// Old versions of DBCAT had event times associated with both summarycolumn/swimlanes AND bbmevents/chains
			if (reader.fileVersion < FileVersion.TimelineEventSectionsAdded)
			{
				// Same event-to-column conversion as above, for files before
				// TimelineEventSectionsAdded, reading TimelineEvents after the BSCAT lists.
				EntityList<TimelineEvent> timelineEvents = new EntityList<TimelineEvent>();
				reader.ReadEntityList(timelineEvents, "TimelineEvents");
				List<TimelineColumn> columns = IncidentDiagram.CreateTimelineColumnsFromEvents(reader.CaseFile, timelineEvents);
				foreach (TimelineColumn column in columns) incidentDiagram.TimelineColumns.Add(column);
			}
			// Special case: assumes that the dbcat file does not have bbms and categorisers intermingled (e.g. same as generated dbcat)
			if (reader.fileVersion < FileVersion.SummarySectionsAdded)
			{
				// Numbering is first derived from the barrier categories and then extended with
				// any categories not yet used.
				IncidentDiagram.UpdateNumberingFromBarrierCategories(incidentDiagram); 
				IncidentDiagram.AddUnusedBarrierCategoriesToBarrierNumbering(incidentDiagram);
			}

			// The timeline diagram is added only if it received actors, locations or columns, and
			// bscat only if it has at least one event, so an empty source adds no diagrams.
			if (incidentDiagram.TimelineActors.Count > 0 || incidentDiagram.TimelineLocations.Count > 0 ||
				 incidentDiagram.TimelineColumns.Count > 0)
				IncidentDiagrams.Add(incidentDiagram);

			reader.diagram = null;
			if (bscat.BbmEvents.Count > 0) IncidentDiagrams.Add(bscat);

			bscat.SuppressEvents = false;
			// The swimlane spacing pass runs only for the Tripod methodology with topological
			// layout, after events are turned back on.
			if (bscat.MethodologyType == IncidentDiagram.MethodologyTypes.Tripod && bscat.UseTopologicalLayout) 
				bscat.ApplyMinimumDistancePossibleOverSwimlanes();

			reader.EndElement();
		}
		#endregion

		#endregion

		#region ICanSetReadOnly Members

		/// <summary>
		/// The override is nullable, so a switch between any two of null, true and false counts as
		/// a change. Setting the current value raises no OnReadOnlyChanged.
		/// </summary>
		public void SetReadOnly( bool? value )
		{
			if( value != readOnlyOverride )
			{
				readOnlyOverride = value;
				OwningBowTieCaseFile.OnReadOnlyChanged( this, new EventArgs() );
			}
		}

		#endregion

		#region Incident properties

		/// <summary>
		/// Read by AllowAddChildren. Serialize saves it, and Deserialize restores it for files from
		/// TimeZoneAdded on.
		/// </summary>
		public bool AllowAddDiagrams
		{
			get { return m_allowAddDiagrams; }
			set
			{
				if (value != m_allowAddDiagrams)
				{
					m_allowAddDiagrams = value;
				}
			}
		}

		public override bool AllowAddChildren
		{
			// A writable incident always allows children, and a read-only one allows them only
			// while AllowAddDiagrams is true. For example, a read-only incident with
			// AllowAddDiagrams false gives false.
			get { return !IsReadOnly || AllowAddDiagrams; }
		}
		#endregion


		#region Methods

		/// <summary>
		/// Returns highest classification assessment for any bowtie contained in this incident
		/// used to determine the overall Very High, High, Medium, Low status
		/// </summary>
		public int[,] GetRiskAssessmentClassification()
		{
			// Eight rows of three values each, all starting at -1, so a row that no diagram
			// replaces stays at -1.
			int[,] highest = new int[,] { { -1, -1, -1 }, 
												 { -1, -1, -1 }, 
												 { -1, -1, -1 }, 
												 { -1, -1, -1 }, 
												 { -1, -1, -1 }, 
												 { -1, -1, -1 }, 
												 { -1, -1, -1 }, 
												 { -1, -1, -1 } };

			// For each diagram and each row, the comparer gets the row index, the kept second and
			// third values and the candidate's second and third values. Only when it returns -1
			// does the candidate's whole row, first value included, replace the kept one. The
			// first value is copied but never passed to the comparer.
			foreach (IncidentDiagram bt in IncidentDiagrams)
			{
				// Each diagram's array is indexed for rows 0 to 7 and columns 0 to 2, so it needs
				// at least that shape.
				int[,] classes = bt.GetRiskAssessmentClassification();
				for (int j = 0; j < 8; j++)
				{
					int row = j;
					int med = highest[row, 1];
					int low = highest[row, 2];

					int highCand = classes[row, 0];
					int medCand = classes[row, 1];
					int lowCand = classes[row, 2];
					if (OwningBowTieCaseFile.RiskAssessmentClassComparer(row, med, low, medCand, lowCand) == -1)
					{
						highest[row, 0] = highCand;
						highest[row, 1] = medCand;
						highest[row, 2] = lowCand;
					}
				}
			}
			// With no diagrams, every value in the result is -1.
			return highest;
		}
		#endregion
	}
}
