using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data.Incidents
{
	/// <summary>
	/// A connector of an incident diagram from one event to another. An end that is not set holds
	/// the case file's null event.
	/// </summary>
	public abstract class BaseIncidentEdge : GraphableEntity
	{
		private BaseIncidentEvent fromIncidentEvent;
		private BaseIncidentEvent toIncidentEvent;
		private readonly EntityList<Entity> noChildren = new EntityList<Entity>();

		// Scratch value of the topological layout; not saved.
		public bool placed;

		protected BaseIncidentEdge(BowTieCaseFile owningBowTieCaseFile)
			: base(owningBowTieCaseFile)
		{
			fromIncidentEvent = owningBowTieCaseFile.IncidentEventNullValue;
			toIncidentEvent = owningBowTieCaseFile.IncidentEventNullValue;
		}

		[PropertyDescription("From", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public BaseIncidentEvent FromIncidentEvent
		{
			get { return fromIncidentEvent; }
			set
			{
				AssertSetAllowed(GetType(), value);
				if (value != fromIncidentEvent)
				{
					ValidateNewPropertyValue(value);
					fromIncidentEvent.NotifyBeforePropertyChanged(this, "FromIncidentEvent");
					UnsubscribePropertiesChangedHandler(fromIncidentEvent);
					fromIncidentEvent = value;
					SubscribePropertiesChangedHandler(fromIncidentEvent);
					fromIncidentEvent.NotifyAfterPropertyChanged(this, "FromIncidentEvent");
				}
			}
		}

		[PropertyDescription("To", PropertyCategory.None)]
		[Searchable(UseAutoComplete = false, UseInSpellCheck = false, UseInTextSearch = false)]
		public BaseIncidentEvent ToIncidentEvent
		{
			get { return toIncidentEvent; }
			set
			{
				AssertSetAllowed(GetType(), value);
				if (value != toIncidentEvent)
				{
					ValidateNewPropertyValue(value);
					toIncidentEvent.NotifyBeforePropertyChanged(this, "ToIncidentEvent");
					UnsubscribePropertiesChangedHandler(toIncidentEvent);
					toIncidentEvent = value;
					SubscribePropertiesChangedHandler(toIncidentEvent);
					toIncidentEvent.NotifyAfterPropertyChanged(this, "ToIncidentEvent");
				}
			}
		}

		/// <summary>
		/// True when both ends are real events.
		/// </summary>
		public bool IsFullyConnected
		{
			get { return !fromIncidentEvent.IsNullValue && !toIncidentEvent.IsNullValue; }
		}

		/// <summary>
		/// The number of columns the edge spans between its events (0 for adjacent columns).
		/// </summary>
		public int Length
		{
			get { return toIncidentEvent.TopologicalX - fromIncidentEvent.TopologicalX - 1; }
		}

		/// <summary>
		/// The fewest columns the edge must span.
		/// </summary>
		public virtual int MinLength
		{
			get { return 0; }
		}

		/// <summary>
		/// The columns the edge spans beyond its minimum.
		/// </summary>
		public int FreeSpace
		{
			get { return Length - MinLength; }
		}

		/// <summary>
		/// The diagram holding the edge, or null.
		/// </summary>
		public IncidentDiagram Incident
		{
			get { return Parent as IncidentDiagram; }
		}

		public override string Text
		{
			get { return fromIncidentEvent.Text + " -> " + toIncidentEvent.Text; }
		}

		public override bool LeftToRight
		{
			get { return true; }
		}

		public override IBowTieList Children
		{
			get { return noChildren; }
		}

		public override AbstractListViewColumn[] CreateColumnHeaders()
		{
			return new AbstractListViewColumn[]{
				new AbstractListViewColumn() { Text = GetPropertyDescription("FromIncidentEvent") },
				new AbstractListViewColumn() { Text = GetPropertyDescription("ToIncidentEvent") }};
		}

		public override AbstractListViewItem CreateListViewItem()
		{
			AbstractListViewItem listViewItem = new AbstractListViewItem(fromIncidentEvent.Text);
			listViewItem.SubItems.Add(new AbstractListViewSubItem(toIncidentEvent.Text));
			listViewItem.Tag = this;
			return listViewItem;
		}

		/// <summary>
		/// The fields every edge has; each subclass writes its own element around them. The ends
		/// are read as pending links, since an end may come later in the file.
		/// </summary>
		internal override void Serialize(BowTieXmlWriter w)
		{
			base.Serialize(w);
			w.WriteLink("FromIncidentEvent", FromIncidentEvent);
			w.WriteLink("ToIncidentEvent", ToIncidentEvent);
			w.WriteValue("TopologicalY", TopologicalY);
			w.WriteValue("PositionY", (double)PositionY);
		}

		internal override void Deserialize(XmlCaseReader r)
		{
			base.Deserialize(r);
			r.ReadLink("FromIncidentEvent", typeof(BaseIncidentEvent), "FromIncidentEvent", this);
			r.ReadLink("ToIncidentEvent", typeof(BaseIncidentEvent), "ToIncidentEvent", this);
			TopologicalY = r.ReadIntElement("TopologicalY");
			PositionY = (float)r.ReadDoubleElement("PositionY");
		}
	}
}
