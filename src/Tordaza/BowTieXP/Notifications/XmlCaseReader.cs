/*
 * Reads a case file from XML into entities, keeping those passed to AddEntity in a list indexed by
 * UniqueID so that links stored as numeric IDs can be turned back into objects. Construction
 * leaves the reader just inside the BowTieCaseFile root, and callers then pull elements in
 * document order through the typed Read methods. A link is either looked up at once in the cache,
 * which needs its target already cached, or queued as a pending link that ResolvePendingLinks
 * applies once every entity is in place. Several readers take the literal text "null" or "empty"
 * as an absent value.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;

namespace Tordaza.BowTieXP.Notifications
{
	internal class XmlCaseReader : IEntityReader
	{
		public XmlReader reader;
		public BowTieCaseFile caseFile;
		protected List<Entity> entities;
		public Version fileVersion = null;
		public IncidentDiagram diagram = null;
		/// <summary>
		/// Block size of the ID cache: its capacity grows in whole multiples of this value.
		/// </summary>
		private int Div = 4096;
		/// <summary>
		/// Links queued by ReadLink and ReadLinkList, applied in reading order by
		/// ResolvePendingLinks.
		/// </summary>
		private List<PendingLink> m_links = new List<PendingLink>();

		///<summary>Create from file reader</summary>
		public XmlCaseReader(Stream sr, BowTieCaseFile file)
		{
			// With CheckCharacters off, characters outside the XML character range do not raise an
			// error while reading.
			var settings = new XmlReaderSettings() { CheckCharacters = false };
			this.reader = XmlReader.Create(sr, settings);
			this.caseFile = file;
			ReadHeader();
		}

		///<summary>Create from string</summary>
		public XmlCaseReader(StringReader sr)
		{
			var settings = new XmlReaderSettings() { CheckCharacters = false };
			this.reader = XmlReader.Create(sr, settings);
			this.caseFile = null;
			ReadHeader();
		}

		///<summary>Create from string, with a target case file</summary>
		public XmlCaseReader(StringReader sr, BowTieCaseFile targetCaseFile)
		{
			var settings = new XmlReaderSettings() { CheckCharacters = false };
			this.reader = XmlReader.Create(sr, settings);
			this.caseFile = targetCaseFile;
			ReadHeader();
		}

		///<summary>XML stream</summary>
		public virtual XmlReader Reader { get { return reader; } }

		///<summary>BowTieCaseFile</summary>
		public virtual BowTieCaseFile CaseFile { get { return this.caseFile; } }

		///<summary>Initialize cache and move to container start element.</summary>
		protected virtual void ReadHeader()
		{
			entities = new List<Entity>();
			entities.Capacity = Div;
			// MoveToContent skips the declaration, whitespace and comments; ReadStartElement then
			// throws if the root is not BowTieCaseFile.
			Reader.MoveToContent();
			Reader.ReadStartElement("BowTieCaseFile");
		}

		internal virtual bool IsLegacyFormat { get { return false; } }

		internal virtual void OnLoadWarning(string message) { }

		public virtual Entity GetEntity(int id)
		{
			// The cache is padded with nulls up to its capacity, so an ID below Count that was
			// never cached fails with the empty-entry error, not the bounds error.
			if (id < 0)
				throw new ApplicationException("Request for cache entry out of bounds!");
			if (!(id < entities.Count))
				throw new ApplicationException("Request for cache entry out of bounds!");
			if (entities[id] == null)
				throw new ApplicationException("Request for empty cache entry!");
			return entities[id];
		}

		///<summary>Cache object in its cache entry.</summary>
		protected virtual void AddToCache(Entity ent)
		{
			// Grows capacity to the next multiple of Div strictly above the ID. With capacity 4096
			// and UniqueID 5000, 4095 < 5000 and factor = (5000+1+4096)/4096 = 2, giving 8192;
			// UniqueID 4095 fits already and causes no growth.
			if (entities.Capacity - 1 < ent.UniqueID)
			{
				int factor = (ent.UniqueID + 1 + Div) / Div;
				entities.Capacity = Div * factor;
			}
			// Padding with nulls makes every index below capacity assignable, which is what lets
			// IDs arrive in any order.
			while (entities.Count < entities.Capacity)
				entities.Add(null);

			// Two entities with the same UniqueID are rejected rather than overwritten.
			if (entities[ent.UniqueID] != null)
				throw new ApplicationException("Cache clash for id " + ent.UniqueID.ToString(CultureInfo.InvariantCulture));
			entities[ent.UniqueID] = ent;
		}

		///<summary>Store entity</summary>
		internal void ReplaceEntity(int id, Entity ent)
		{
			if ((this.entities.Count <= id) || (this.entities[id] == null))
				throw new ApplicationException("Cannot replace link value - id not in cache");
			// The runtime types must match exactly, so a subclass of the old value's type is also
			// refused.
			if (this.entities[id].GetType() != ent.GetType())
				throw new ApplicationException("Cannot replace link value - old value not of same type as new value");
			this.entities[id] = ent;
		}

		///<summary>Execute all link actions.</summary>
		public virtual void ResolvePendingLinks()
		{
			// Runs only after every target is cached; the first link whose ID is missing throws
			// and leaves the rest unapplied. List links skip entries already present, so a second
			// call adds no duplicates there.
			foreach (PendingLink x in m_links)
				x.Resolve(this);
		}

		#region stream reading methods

		#region Links

		public virtual void ReadLink(string elementName, Type t, string propertyName, Entity obj)
		{
			//<owner>
			//	<Link><ID></ID></Link>
			//</owner>
			Reader.ReadStartElement(elementName);
			Reader.ReadStartElement("Link");
			int id = XmlConvert.ToInt32(Reader.ReadElementString("ID"));
			Reader.ReadEndElement();
			Reader.ReadEndElement();
			// The ID is only queued here, so the target may appear later in the file.
			m_links.Add(new PendingLink(id, propertyName, obj));
		}

		///<summary>Read a link to another object. Cannot be null</summary>
		protected virtual void ReadLink(Type t, IBowTieList list)
		{
			//<Link><ID></ID></Link>
			Reader.ReadStartElement("Link");
			int id = XmlConvert.ToInt32(Reader.ReadElementString("ID"));
			Reader.ReadEndElement();
			m_links.Add(new PendingLink(id, list));
		}

		///<summary>Read a link to another object. Cannot be null.</summary>
		public virtual Entity ReadLinkedEntity(string elementName, Type t)
		{
			//<owner><Link><ID></ID></Link></owner>
			Reader.ReadStartElement(elementName);
			// Looks up the cache immediately, so the target must have been read and cached earlier
			// in the file or GetEntity throws.
			Entity value = ReadLinkedEntity(t);
			Reader.ReadEndElement();
			return value;
		}

		///<summary>Read int from element, internally force name <Link><ID>1</ID></Link>.</summary>
		public int ReadLinkId(string element)
		{
			//<owner><Link><ID></ID></Link></owner>
			Reader.ReadStartElement(element);
			Reader.ReadStartElement("Link");
			int id = XmlConvert.ToInt32(Reader.ReadElementString("ID"));
			Reader.ReadEndElement();
			Reader.ReadEndElement();
			// Returns the raw ID with no cache lookup, leaving resolution to the caller.
			return id;
		}

		///<summary>
		///	<Link><ID>1</ID></Link>
		/// </summary>
		protected virtual Entity ReadLinkedEntity(Type t)
		{
			Reader.ReadStartElement("Link");
			int id = XmlConvert.ToInt32(Reader.ReadElementString("ID"));
			Reader.ReadEndElement();
			return GetEntity(id);
		}

		#endregion

		#region Entities

		/// <summary>
		/// Cache the Entity given into the cache list under its UniqueID.
		/// </summary>
		public virtual void AddEntity(Entity ent)
		{
			AddToCache(ent);
		}

		public virtual void ReadEntityList(IBowTieList list, string element)
		{
			ReadEntityList(list, element, false);
		}

		public virtual void ReadEntityListPrepend(IBowTieList list, string element)
		{
			ReadEntityList(list, element, true);
		}

		protected virtual void ReadEntityList(IBowTieList list, string element, bool toFront)
		{
			// If the current element is not the requested one, nothing is consumed and the list is
			// left unchanged, which lets callers treat the list as optional.
			MoveToContentElement();
			if (Reader.Name == element)
			{
				// The Count attribute fixes how many items are read; it must be present and
				// numeric.
				int count = XmlConvert.ToInt32(Reader.GetAttribute("Count"));
				Reader.MoveToElement();
				Reader.ReadStartElement(element);
				// With a count of zero the element is expected to be empty, and ReadStartElement
				// has already consumed it, so there is no end tag to read.
				if (count > 0)
				{
					for (int i = 0; i < count; ++i)
					{
						// The item type needs a public constructor taking the case file, which may
						// be null when the reader was built from a string without a target.
						Entity e = (Entity)Activator.CreateInstance(list.ItemType, new object[] { this.CaseFile });
						// Only a subclass that overrides IsLegacyFormat makes new items report
						// being in the case file.
						e.IsInCaseFile = this.IsLegacyFormat;
						e.ReadEntity(this);
						e.AfterRead();
						if (!toFront)
							list.Add(e);
						else list.Insert(0, e);
					}
					Reader.ReadEndElement();
				}

			}
		}

		public virtual void ReadPersistableList(System.Collections.IList collectionType, System.Type t, string element)
		{
			MoveToContentElement();
			if (Reader.Name == element)
			{
				//<list Count="2">
				//  <-- objects are serialized in here -->
				//</list>
				int count = XmlConvert.ToInt32(Reader.GetAttribute("Count"));
				Reader.MoveToElement();
				Reader.ReadStartElement(element);
				if (count > 0)
				{
					for (int i = 0; i < count; ++i)
					{
						// The persistable type needs a parameterless constructor.
						XmlPersistableObject e = (XmlPersistableObject)Activator.CreateInstance(t);
						e.ReadFromXml(this);
						collectionType.Add(e);
					}
					Reader.ReadEndElement();
				}

			}
		}

		public void ReadEntityReferences(IBowTieList list, string element)
		{
			MoveToContentElement();
			if (Reader.Name == element)
			{
				int count = XmlConvert.ToInt32(Reader.GetAttribute("Count"));
				Reader.MoveToElement();
				Reader.ReadStartElement(element);
				if (count > 0)
				{
					for (int i = 0; i < count; ++i)
					{
						Entity e = ReadLinkedEntity(list.ItemType);
						// Null-value entities and entities already in the list are skipped, so the
						// list can end up shorter than Count.
						if (e != null && !e.IsNullValue)
							if (!list.Contains(e))
								list.Add(e);
					}
					Reader.ReadEndElement();
				}

			}
		}

		public void ReadLinkList(IBowTieList collectionType, string element)
		{
			MoveToContentElement();
			if (Reader.Name == element)
			{
				//<List Count="2"><Link><ID>2</ID></Link><Link><ID>1</ID></Link></List>
				int count = XmlConvert.ToInt32(Reader.GetAttribute("Count"));
				Reader.MoveToElement();
				Reader.ReadStartElement(element);
				if (count > 0)
				{
					for (int i = 0; i < count; ++i)
						ReadLink(collectionType.ItemType, collectionType);
					Reader.ReadEndElement();
				}

			}
		}

		#endregion

		#region Generic

		public void SkipElement(string element)
		{
			MoveToContentElement();
			if (reader.Name == element)
				reader.Skip();
		}

		public string ReadRawElement(string element)
		{
			MoveToContentElement();
			if (reader.Name != element)
				throw new ApplicationException();
			// Returns the child markup as text and leaves the reader after the element's end tag.
			string content = reader.ReadInnerXml();
			return content;
		}

		/// <summary>
		/// Keep reading until we find an element, or we reach the end of the current enclosing element.
		/// Also skip over processing statements, comments, and other junk
		/// </summary>
		public virtual void MoveToContentElement()
		{
			// Stops on an element, on the end tag of the enclosing element, or on None at end of
			// input. At an end tag Name is the enclosing element's name, so optional readers fall
			// back to their defaults.
			while (Reader.NodeType != XmlNodeType.Element && Reader.NodeType != XmlNodeType.None
				&& Reader.NodeType != XmlNodeType.EndElement)
			{
				Reader.Read();
			}

		}

		public virtual void BeginElement(string element)
		{
			Reader.ReadStartElement(element);
		}


		public virtual void EndElement()
		{
			Reader.ReadEndElement();
		}


		public int ReadIntElement(string element)
		{
			return XmlConvert.ToInt32(Reader.ReadElementString(element));
		}

		public double ReadDoubleElement(string element)
		{
			string raw = Reader.ReadElementString(element);
			// XmlConvert parses the XML Schema format independent of the current culture, so "1.5"
			// reads the same everywhere.
			return XmlConvert.ToDouble(raw);
		}

		public void ReadPlotPlanLocation(IHasPlotPlanLocation plot)
		{
			Reader.ReadStartElement("PlotPlanLocation");
			// The three coordinates and the plot plan link must appear in exactly this order.
			plot.PPL_X = (Single)ReadDoubleElement("PPL_X");
			plot.PPL_Y = (Single)ReadDoubleElement("PPL_Y");
			plot.PPL_S = (Single)ReadDoubleElement("PPL_S");
			// Resolved immediately, so the plot plan has to be cached before this location is
			// read.
			plot.PlotPlan = (PlotPlan)ReadLinkedEntity("PlotPlan", typeof(Tordaza.BowTieXP.Data.PlotPlan));
			Reader.ReadEndElement();
		}

		public decimal ReadDecimalElement(string element)
		{
			return XmlConvert.ToDecimal(Reader.ReadElementString(element));
		}


		public byte[] ReadBytesElement(string element)
		{
			// The element text is base64 and becomes the raw bytes.
			return Convert.FromBase64String(Reader.ReadElementString(element));
		}

		/// <summary>Ignore element if it is not there.</summary>
		public int ReadOptionalInt(string element)
		{
			MoveToContentElement();
			if (Reader.Name == element)
			{
				return XmlConvert.ToInt32(Reader.ReadElementString(element));
			}
			// -1 marks an absent element, so a stored -1 cannot be told apart from a missing one.
			return -1;
		}

		/// <summary>Read string from element.</summary>
		public string ReadStringElement(string element)
		{
			return Reader.ReadElementString(element);
		}

		/// <summary>Read GUID from element.</summary>
		public Guid ReadGuidElement(string element)
		{
			return XmlConvert.ToGuid(Reader.ReadElementString(element));
		}

		public Guid? ReadNullableGuidElement(string element)
		{
			string val = Reader.ReadElementString(element);
			// The literal text "null" marks a missing GUID; any other text must be a valid GUID.
			if (val == "null")
				return null;
			else
				return XmlConvert.ToGuid(val);
		}

		/// <summary>Read boolean from element.</summary>
		public bool ReadBoolElement(string element)
		{
			return XmlConvert.ToBoolean(Reader.ReadElementString(element));
		}

		/// <summary>Ignore element if it is not there.</summary>
		public bool ReadOptionalBool(string element)
		{
			MoveToContentElement();
			if (Reader.Name == element)
			{
				return XmlConvert.ToBoolean(Reader.ReadElementString(element));
			}
			return false;
		}

		public bool? ReadNullableBoolElement(string element)
		{
			string val = Reader.ReadElementString(element);
			if (val == "null")
				return null;
			else
				return XmlConvert.ToBoolean(val);
		}

		public BowTieFont ReadFontElement(string element)
		{
			string val = Reader.ReadElementString(element);
			// Fonts are rebuilt through the serializer's cache from their text form.
			return (val == "null") ? null : FontSerializer.GetCachedFont(val);
		}

		public Color ReadColorElement(string element)
		{
			string val = Reader.ReadElementString(element);
			// The text "empty" maps to Color.Empty; anything else is parsed as a hex colour.
			return (val == "empty") ? Color.Empty : FontSerializer.HexStringToColor(val);
		}

		/// <summary>Read date/time from element.</summary>
		public DateTime ReadDateTimeElement(string element)
		{
			// Type xs:dateTime represented by the DateTime value type. 
			// The format of the string must conform to a subset of the W3C XML Schema 
			//Part 2: Datatypes recommendation. For details, see section 3.2.7 of Section Structures. 
			string raw = Reader.ReadElementString(element);
			if (raw == "null")
			{
				// A stored "null" becomes DateTime.MinValue, so callers cannot tell it apart from
				// a real minimum date.
				return DateTime.MinValue;
			}
			else
			{
				// Utc mode converts the parsed time to UTC whatever offset the text carries.
				return XmlConvert.ToDateTime(raw, XmlDateTimeSerializationMode.Utc);
			}
		}

		public HatchStyle ReadHatchStyleElement(string element)
		{
			return (HatchStyle)(ReadEnumElement(element, typeof(HatchStyle)));
		}

		/// <summary>Read date/time offset from element.</summary>
		public DateTimeOffset ReadDateTimeOffsetElement(string element)
		{
			// Type xs:dateTime represented by the DateTime value type. 
			// The format of the string must conform to a subset of the W3C XML Schema 
			//Part 2: Datatypes recommendation. For details, see section 3.2.7 of Section Structures. 
			string raw = Reader.ReadElementString(element);
			// "null" maps to DateTimeOffset.MinValue, matching the DateTime reader above.
			if (raw == "null")
				return DateTimeOffset.MinValue;
			else
				return XmlConvert.ToDateTimeOffset(raw);
		}

		#region reading object state
		/// <summary>Read enumeration from element as string.</summary>
		public object ReadEnumElement(string element, Type t)
		{
			string raw = Reader.ReadElementString(element);
			// Parsing is case-sensitive, and a name that is not a member of the enum throws.
			return Enum.Parse(t, raw, false);
		}

		public void ReadDictionary(Dictionary<string, string> dictionary)
		{
			// Existing entries are cleared first, so the result holds only what the element
			// contains.
			dictionary.Clear();
			Reader.ReadStartElement("Dictionary");

			// Layout is a Count element followed by that many e elements, each holding k then v.
			int count = Convert.ToInt32(Reader.ReadElementString("Count"));
			if (count > 0)
			{
				for (int i = 0; i < count; ++i)
				{
					Reader.ReadStartElement("e");
					string key = Reader.ReadElementString("k");
					string val = Reader.ReadElementString("v");
					Reader.ReadEndElement();
					// A key that appears twice makes Dictionary.Add throw.
					dictionary.Add(key, val);
				}

			}
			// Because Count is always a child, the element is never empty and its end tag is
			// always read here.
			Reader.ReadEndElement();
		}

		internal void ReadStringList(List<string> list)
		{
			list.Clear();
			Reader.ReadStartElement("List");

			// Layout is a Count element followed by that many val elements.
			int count = Convert.ToInt32(Reader.ReadElementString("Count"));
			if (count > 0)
			{
				for (int i = 0; i < count; ++i)
				{
					string val = Reader.ReadElementString("val");
					list.Add(val);
				}

			}
			Reader.ReadEndElement();
		}


		#endregion

		/// <summary>Pass the reader and the file version to the given action.</summary>
		internal void InvokeWithVersion(Action<System.Xml.XmlReader, Version> action)
		{
			// Passes fileVersion, which stays null unless assigned elsewhere.
			action.Invoke(Reader, fileVersion);
		}

		#endregion

		#endregion

		/// <summary>
		/// One deferred link: either a property on an owner entity or an entry in a list, told
		/// apart by which fields are set.
		/// </summary>
		private class PendingLink
		{
			private int id;
			private string propertyName = null;
			private Entity owner = null;
			private IBowTieList list = null;

			public PendingLink(int id, string propertyName, Entity owner)
			{
				this.id = id;
				this.propertyName = propertyName;
				this.owner = owner;
			}

			public PendingLink(int id, IBowTieList list)
			{
				this.id = id;
				this.list = list;
			}

			public void Resolve(XmlCaseReader context)
			{
				// The target is fetched first, so an uncached ID throws before either form is
				// applied.
				Entity value = context.GetEntity(id);
				if (owner != null && propertyName != null && list == null)
				{
					owner.SetLinkedProperty(propertyName, value);
				}
				else if (owner == null && propertyName == null && list != null)
				{
					// List links skip targets already present, keeping list entries unique.
					if (!list.Contains(value))
						list.Add(value);
				}
				else
				{
					// Reached only when the fields match neither constructor's pattern.
					throw new ApplicationException("Invalid object state");
				}
			}
		}
	}
}
