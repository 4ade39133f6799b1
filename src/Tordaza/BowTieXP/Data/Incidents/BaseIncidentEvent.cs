using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
	/// <summary>
	/// A node of an incident diagram (barrier-based or root-cause). Its edges are the diagram's
	/// edges that start or end at it.
	/// </summary>
	public abstract class BaseIncidentEvent : GraphableEntity
	{
		private string name = "";
		private string description = "";
		private DateTimeOffset dateAndTime = DateTimeOffset.MinValue;
		private string qualitativeDateAndTime = "";
		private readonly EntityList<Entity> noChildren = new EntityList<Entity>();

		// Scratch values of the topological layout; not saved.
		public bool placed;
		public int length_to;
		public BaseIncidentEdge predecessor;
		public int SubGraphColor;

		protected BaseIncidentEvent(BowTieCaseFile owningBowTieCaseFile)
			: base(owningBowTieCaseFile)
		{
		}

		[PropertyDescription("Name", PropertyCategory.None)]
		[Searchable(UseAutoComplete = true, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Name
		{
			get { return name; }
			set
			{
				EnsureWritable();
				name = value;
			}
		}

		[PropertyDescription("Description", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
		public string Description
		{
			get { return description; }
			set
			{
				EnsureWritable();
				description = value;
			}
		}

		[PropertyDescription("Date and Time", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public DateTimeOffset DateAndTime
		{
			get { return dateAndTime; }
			set
			{
				EnsureWritable();
				dateAndTime = value;
			}
		}

		[PropertyDescription("Qualitative Date and Time", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = true, UseInTextSearch = true)]
		public string QualitativeDateAndTime
		{
			get { return qualitativeDateAndTime; }
			set
			{
				EnsureWritable();
				qualitativeDateAndTime = value;
			}
		}

		/// <summary>
		/// The description of the event's current appearance (its role in the diagram).
		/// </summary>
		public abstract string CurrentAppearanceDescription { get; }

		/// <summary>
		/// The diagram holding the event, or null.
		/// </summary>
		public IncidentDiagram Incident
		{
			get { return Parent as IncidentDiagram; }
		}

		/// <summary>
		/// The diagram's edges that end at this event, in diagram order.
		/// </summary>
		public BaseIncidentEdge[] IncomingEdges
		{
			get
			{
				IncidentDiagram diagram = Incident;
				if (diagram == null)
					return new BaseIncidentEdge[0];
				return diagram.BaseIncidentEdges.Where(e => e.ToIncidentEvent == this).ToArray();
			}
		}

		/// <summary>
		/// The diagram's edges that start at this event, in diagram order.
		/// </summary>
		public BaseIncidentEdge[] OutgoingEdges
		{
			get
			{
				IncidentDiagram diagram = Incident;
				if (diagram == null)
					return new BaseIncidentEdge[0];
				return diagram.BaseIncidentEdges.Where(e => e.FromIncidentEvent == this).ToArray();
			}
		}

		public override string Text
		{
			get { return Name; }
		}

		public override ImageIndex TreeViewImageIndex
		{
			get { return ImageIndex.BallBlue; }
		}

		public override bool LeftToRight
		{
			get { return true; }
		}

		public override IBowTieList Children
		{
			get { return noChildren; }
		}

		public override ValidationError[] Validate()
		{
			List<ValidationError> list = new List<ValidationError>();
			if (name == null || name.Length == 0)
				list.Add(new ValidationError(this, "Name", LocalizedStrings.Validation_CannotBeEmpty));
			return list.ToArray();
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			return new AbstractListViewColumn[]{
				new AbstractListViewColumn() { Text = GetPropertyDescription("Name") },
				new AbstractListViewColumn() { Text = GetPropertyDescription("Description") }};
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem listViewItem = new AbstractListViewItem(Name);
			listViewItem.SubItems.Add(new AbstractListViewSubItem(Description));
			listViewItem.Tag = this;
			return listViewItem;
		}

		/// <summary>
		/// The fields every event has; each subclass writes its own element around them. Element
		/// order here must match Deserialize.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter w)
		{
			base.Serialize(w);
			w.WriteValue("Name", Name);
			w.WriteValue("Description", Description);
			w.WriteValue("DateAndTime", DateAndTime);
			w.WriteValue("QualitativeDateAndTime", QualitativeDateAndTime);
			w.WriteValue("TopologicalX", TopologicalX);
			w.WriteValue("TopologicalY", TopologicalY);
			w.WriteValue("PositionX", (double)PositionX);
			w.WriteValue("PositionY", (double)PositionY);
			w.WriteEntityList(Actions, "Actions");
			w.WriteNonEmptyList(DocumentLinks, "DocumentLinks");
		}

		/// <summary>
		/// Files older than 10.1 hold these fields in the subclass's own older layout, which reads
		/// them itself.
		/// </summary>
		internal override void Deserialize(XmlCaseReader r)
		{
			base.Deserialize(r);
			if (r.fileVersion < FileVersion.FileVersion_10_1)
				return;
			Name = r.ReadStringElement("Name");
			Description = r.ReadStringElement("Description");
			DateAndTime = r.ReadDateTimeOffsetElement("DateAndTime");
			QualitativeDateAndTime = r.ReadStringElement("QualitativeDateAndTime");
			TopologicalX = r.ReadIntElement("TopologicalX");
			TopologicalY = r.ReadIntElement("TopologicalY");
			PositionX = (float)r.ReadDoubleElement("PositionX");
			PositionY = (float)r.ReadDoubleElement("PositionY");
			r.ReadEntityList(Actions, "Actions");
			r.ReadEntityReferences(DocumentLinks, "DocumentLinks");
		}
	}
}
