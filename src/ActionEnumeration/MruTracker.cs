/*
 * Keeps a process-wide most-recently-used list of paths, each with a dictionary of string
 * parameters, grouped first by report type name and then by entity GUID. Callers add, remove and
 * read paths through the single Instance, and reads hand back copies, so the stored tree changes
 * only through these methods. TrimEntries caps the total across all groups by dropping the oldest
 * timestamps and pruning groups left empty. The tree is loaded from the configuration when the
 * instance is first created, and it is written back with the entry cap whenever the configuration
 * raises BeforeSerialize. Each nested entry class writes a count element before its children, so
 * reading can loop a known number of times in the same element order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ActionEnumeration { 
	public sealed class MruTracker
	{
		/// <summary>
		/// Created lazily by Instance on first access and reused for every later call.
		/// </summary>
		static MruTracker instance;
		/// <summary>
		/// Root of the report type, entity and path tree; every public method looks up or changes
		/// entries through it.
		/// </summary>
		ReportStore reportStore = new ReportStore();
		/// <summary>
		/// Cap used by TrimEntries across all groups; LoadSettings replaces it with the stored
		/// value when saved entries exist.
		/// </summary>
		private int maxEntryCount = 1000;
		/// <summary>
		/// Private, so the only way to get an object is through Instance.
		/// </summary>
		MruTracker()
		{
			LoadSettings();
			// Subscribed after loading so that each later configuration save writes this tree and
			// the cap back.
			Tordaza.BowTieXP.Config.BeforeSerialize += OnBeforeSerialize;
		}

		public static MruTracker Instance
		{ 
			get 
			{ 
				if(instance==null)
					instance = new MruTracker();
				return instance; 
			} 
		}


		/// <summary>
		/// Passes only Path and Parms on; the argument's DateTime is ignored and the stored entry
		/// gets the current time.
		/// </summary>
		public bool AddPath(string reportTypeName, System.Guid entityGuid, PathEntry pathEntry)
		{
			return AddPath(reportTypeName, entityGuid, pathEntry.Path, pathEntry.Parms);
		}

		/// <summary>
		/// Returns false only for a null or empty path; otherwise it creates any missing report or
		/// entity group and returns true. parms is enumerated directly, so it must not be null.
		/// </summary>
		public bool AddPath(string reportTypeName, System.Guid entityGuid, string path, System.Collections.Generic.Dictionary<string,string> parms)
		{
            if(string.IsNullOrEmpty(path))
				return false;
			
            // Report type names are matched with ==, which is case-sensitive, unlike the path
            // match below.
            ReportTypeEntry reportEntry=reportStore.ReportEntries.Where((entry)=>entry.ReportTypeName==reportTypeName).FirstOrDefault();
			if (reportEntry==null) 
			{
				reportEntry = new ReportTypeEntry();
				reportEntry.ReportTypeName = reportTypeName;
				reportStore.ReportEntries.Add(reportEntry);
			}

			EntityEntry entityEntry=reportEntry.EntityEntries.Where((entry)=>entry.EntityGuid==entityGuid).FirstOrDefault();
			if (entityEntry==null) 
			{
				entityEntry = new EntityEntry();
				entityEntry.EntityGuid = entityGuid;
				reportEntry.EntityEntries.Add(entityEntry);
			}
			
			// The entry's timestamp comes from its field initializer, so it is the time of this
			// call.
			PathEntry newEntry=new PathEntry {Path = path};
			// Copies the pairs so that later changes to the caller's dictionary do not reach the
			// stored entry.
			foreach (string key in parms.Keys)
				newEntry.Parms[key] = parms[key];
			// Paths match case-insensitively, so "C:\A" and "c:\a" share one entry, and the stored
			// spelling is kept.
			PathEntry existing=entityEntry.MruPathEntries.Where((entry)=>String.Compare(entry.Path,path,true)==0).FirstOrDefault();
			if (existing==null) 
			{
				entityEntry.MruPathEntries.Add(newEntry);
			}
			else
			{
				// Parameters are replaced only when they differ; the existing entry keeps its
				// place in the list either way.
				if (false==existing.MatchesPath(newEntry))
				{
					existing.Parms=newEntry.Parms;
				}
				// Refreshing the timestamp marks the path as recently used, which protects it in
				// TrimEntries.
				existing.DateTime=newEntry.DateTime;
			}
			
			return true;
		}

		/// <summary>
		/// Returns false when the report type, entity or path is not found. Removing the last path
		/// leaves its empty groups in place; only TrimEntries prunes them.
		/// </summary>
		public bool RemovePath(string reportTypeName, System.Guid entityGuid, string path)
		{
            ReportTypeEntry reportEntry=reportStore.ReportEntries.Where((entry)=>entry.ReportTypeName==reportTypeName).FirstOrDefault();
			
			if (reportEntry==null)
				return false;
			

			EntityEntry entityEntry=reportEntry.EntityEntries.Where((entry)=>entry.EntityGuid==entityGuid).FirstOrDefault();
			
			if (entityEntry==null)
				return false;
			
			PathEntry pathEntry=entityEntry.MruPathEntries.Where((entry)=>String.Compare(entry.Path,path,true)==0).FirstOrDefault();
			if (pathEntry==null)
				return false;
			
			entityEntry.MruPathEntries.Remove(pathEntry);
			return true;
		}

		/// <summary>
		/// Returns an empty array, never null, when the group is missing, and entries come back in
		/// insertion order, not by date.
		/// </summary>
		public PathEntry[] GetPaths(string reportTypeName, System.Guid entityGuid)
		{
            ReportTypeEntry reportEntry=reportStore.ReportEntries.Where((entry)=>entry.ReportTypeName==reportTypeName).FirstOrDefault();
			
			if (reportEntry==null)
				return new PathEntry[0];
			

			EntityEntry entityEntry=reportEntry.EntityEntries.Where((entry)=>entry.EntityGuid==entityGuid).FirstOrDefault();
			if (entityEntry==null)
				return new PathEntry[0];
			
			// Clones keep callers from changing stored entries; a clone's DateTime is its own
			// creation time, because CopyFrom copies only Path and Parms.
			return entityEntry.MruPathEntries.Select((entry)=>(PathEntry)entry.Clone()).ToArray();
		}
		
		/// <summary>
		/// Flattens every path entry across all groups and sorts newest first; the list holds the
		/// stored objects themselves, not copies.
		/// </summary>
		List<PathEntry> GetAllPathEntriesByDate()
		{                                                                                       		            
			return reportStore.ReportEntries.SelectMany(reportEntry=>reportEntry.EntityEntries).
				SelectMany(entityEntry=>entityEntry.MruPathEntries).OrderByDescending((entry)=>entry.DateTime).ToList();
		}

		public int MaxEntryCount
		{
			get{ return maxEntryCount; }
			set{ maxEntryCount = value; }
		}

		/// <summary>
		/// Keeps the MaxEntryCount newest entries overall. With 1005 entries and a cap of 1000,
		/// indexes 1000 to 1004 (the five oldest) are removed; a cap of 0 removes everything.
		/// </summary>
		public void TrimEntries()
		
		{
			// A negative cap means no limit.
			if (MaxEntryCount<0)
			{
				return;
			}
			
			System.Collections.Generic.List<PathEntry> allEntries=GetAllPathEntriesByDate();
			if (allEntries.Count<=MaxEntryCount)
				return;
			
			int firstIndex = MaxEntryCount;
			int removeCount = (allEntries.Count - MaxEntryCount);
			System.Collections.Generic.List<PathEntry> toRemove=allEntries.GetRange(firstIndex, removeCount);
			
			System.Collections.Generic.List<ReportTypeEntry> emptyReports=new System.Collections.Generic.List<ReportTypeEntry>();
			foreach(ReportTypeEntry reportEntry in reportStore.ReportEntries)
			{
				System.Collections.Generic.List<EntityEntry> emptyEntities=new System.Collections.Generic.List<EntityEntry>();
				foreach(EntityEntry entityEntry in reportEntry.EntityEntries)
				{
					System.Collections.Generic.List<PathEntry> removed=new System.Collections.Generic.List<PathEntry>();
					// Matches are gathered first and removed after the loop, because removing from
					// a list while a foreach walks it throws InvalidOperationException.
					foreach (PathEntry pathEntry in entityEntry.MruPathEntries)
					{
						// Contains compares references, since PathEntry does not override Equals;
						// removing each match also makes later checks shorter.
						if (toRemove.Contains(pathEntry))
						{
							removed.Add(pathEntry);
							toRemove.Remove(pathEntry);
						}
					}
					
					foreach(PathEntry pathEntry in removed)
					{
						entityEntry.MruPathEntries.Remove(pathEntry);
					}
					
					// Entities left with no paths are collected and removed after the loop, for
					// the same enumeration reason.
					if (entityEntry.MruPathEntries.Count==0)
						emptyEntities.Add(entityEntry);
				}
				
				foreach(EntityEntry entityEntry in emptyEntities)
				{
					reportEntry.EntityEntries.Remove(entityEntry);
				}
				
				if (reportEntry.EntityEntries.Count==0)
					emptyReports.Add(reportEntry);
			}
			
			// Report types whose entities were all removed are dropped last.
			foreach(ReportTypeEntry reportEntry in emptyReports)
			{
				reportStore.ReportEntries.Remove(reportEntry);
			}
		}

		/// <summary>
		/// Stores the cap as a string value and the serialized tree as an XML fragment, under keys
		/// taken from the string table.
		/// </summary>
		void OnBeforeSerialize(object sender,System.EventArgs e)
		{
			Tordaza.BowTieXP.Config.Inst.SetValue(StringTable.GetResourceString(235547), MaxEntryCount.ToString());
	
			// Disposed in the finally block even when WriteXml throws.
			Tordaza.BowTieXP.Config.FragmentWriter writer=Tordaza.BowTieXP.Config.CreateFragmentWriter();
			try
			{
				reportStore.WriteXml(writer.XmlWriter);
				Tordaza.BowTieXP.Config.Inst.XmlFragmentDictionary[StringTable.GetResourceString(235614)] = writer.ToString();
			}
			finally
			{
				if(writer!=null)
					((System.IDisposable)writer).Dispose();
			}
			
		}
		/// <summary>
		/// Runs once, from the constructor. When no stored fragment exists, the default cap and an
		/// empty tree stay in effect.
		/// </summary>
		void LoadSettings()
		{
			string str= Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(235614));
			if(str!=""){
				// The second argument is the default used when no cap is stored. This conversion
				// is outside the try block below.
				MaxEntryCount=Convert.ToInt32(Tordaza.BowTieXP.Config.Inst.GetValue(StringTable.GetResourceString(235547),StringTable.GetResourceString(199756)));
				// Clearing first means the loaded data replaces, rather than merges with, anything
				// in memory.
				reportStore.ReportEntries.Clear();
				try
				{
					System.Xml.XmlReader xmlTextReader=Tordaza.BowTieXP.Config.CreateFragmentReader(str);
					try
					{
						reportStore.ReadXml(xmlTextReader);
						xmlTextReader.Close();
					}
					finally
					{
						if(xmlTextReader!=null)
							((System.IDisposable)xmlTextReader).Dispose();
					}
				}
				catch(Exception ex)
				{
					// A read error is written to the console and not rethrown; any entries added
					// before the error remain in the tree.
					System.Console.Write(StringTable.GetResourceString(235653)+ex.Message);
				}
			}
		}
		/// <summary>
		/// Root of the XML form: a version element, a count element, then that many report type
		/// elements.
		/// </summary>
		sealed class ReportStore
		{
			/// <summary>
			/// Replaced by the version read from the data, which is then passed down to each child
			/// reader.
			/// </summary>
			internal Version FormatVersion = new Version(StringTable.GetResourceString(148315));
			private readonly List<ReportTypeEntry> reportEntries = new List<ReportTypeEntry>();
			public ReportStore()
			{
			}
			public List<ReportTypeEntry> ReportEntries
			{
				get{ return reportEntries; }
			}
			public void WriteXml(System.Xml.XmlWriter writer)
			{
			    writer.WriteStartElement(StringTable.GetResourceString(235837));
				writer.WriteElementString(StringTable.GetResourceString(235844), FormatVersion.ToString());
				writer.WriteElementString(StringTable.GetResourceString(148295), System.Xml.XmlConvert.ToString(ReportEntries.Count));
				foreach (ReportTypeEntry entry in ReportEntries)
				{
					entry.WriteXml(writer);
				}
				writer.WriteEndElement();
			}

			/// <summary>
			/// Reads elements strictly in the order WriteXml writes them, so the two methods must
			/// change together.
			/// </summary>
			public void ReadXml(System.Xml.XmlReader reader)
			{
				reader.ReadStartElement(StringTable.GetResourceString(235837));
				FormatVersion = new System.Version(reader.ReadElementString(StringTable.GetResourceString(235844)));
				int count = System.Xml.XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(148295)));
				for(int i =0;i<count;++i)
				{
					ReportTypeEntry entry=new ReportTypeEntry();
					entry.ReadXml(reader, FormatVersion);
					ReportEntries.Add(entry);
				}
			}
		}
		/// <summary>
		/// Groups entities under one report type name; AddPath and the lookups find it by exact
		/// name.
		/// </summary>
		sealed class ReportTypeEntry
		{
			private string reportTypeName = StringTable.GetResourceString(235869);
			private readonly List<EntityEntry> entityEntries = new List<EntityEntry>();
			public ReportTypeEntry()
			{
			}
			public string ReportTypeName
			{
				get{ return reportTypeName; }
				set{ reportTypeName = value; }
			}
			public List<EntityEntry> EntityEntries
			{
				get{ return entityEntries; }
			}
			public void WriteXml(System.Xml.XmlWriter writer)
			{
			    writer.WriteStartElement(StringTable.GetResourceString(235859));
				writer.WriteElementString(StringTable.GetResourceString(235864), ReportTypeName);
				writer.WriteElementString(StringTable.GetResourceString(148295), System.Xml.XmlConvert.ToString(EntityEntries.Count));
				foreach (EntityEntry entry in EntityEntries)
				{
					entry.WriteXml(writer);
				}
				writer.WriteEndElement();
			}
			/// <summary>
			/// Reads the name, the entity count and that many entity elements, then consumes its
			/// own end tag so the next sibling can be read.
			/// </summary>
			public void ReadXml(System.Xml.XmlReader reader, Version version)
			{
				reader.ReadStartElement(StringTable.GetResourceString(235859));
				ReportTypeName = reader.ReadElementString(StringTable.GetResourceString(235864));
				int count = System.Xml.XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(148295)));
				for(int i =0;i<count;++i)
				{
					EntityEntry entry=new EntityEntry();
					entry.ReadXml(reader, version);
					EntityEntries.Add(entry);
				}
				
				reader.ReadEndElement();
			}
		}
		/// <summary>
		/// Holds the MRU paths for one entity GUID within a report type.
		/// </summary>
		sealed class EntityEntry
		{
			private Guid entityGuid = Guid.Empty;
			private readonly List<PathEntry> mruPathEntries = new List<PathEntry>();
			public EntityEntry()
			{
			}
			public Guid EntityGuid
			{
				get{ return entityGuid; }
				set{ entityGuid = value; }
			}
			public List<PathEntry> MruPathEntries
			{
				get{ return mruPathEntries; }
			}
			public void WriteXml(System.Xml.XmlWriter writer)
			{
			    writer.WriteStartElement(StringTable.GetResourceString(235898));
				writer.WriteElementString(StringTable.GetResourceString(235903), System.Xml.XmlConvert.ToString(EntityGuid));
				writer.WriteElementString(StringTable.GetResourceString(148295), System.Xml.XmlConvert.ToString(MruPathEntries.Count));
				foreach (PathEntry entry in MruPathEntries)
				{
					entry.WriteXml(writer);
				}
				writer.WriteEndElement();
			}
			public void ReadXml(System.Xml.XmlReader reader, Version version)
			{
				reader.ReadStartElement(StringTable.GetResourceString(235898));
				// The GUID is parsed with XmlConvert to match the format WriteXml produces.
				EntityGuid = System.Xml.XmlConvert.ToGuid(reader.ReadElementString(StringTable.GetResourceString(235903)));
				int count = System.Xml.XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(148295)));
				for(int i =0;i<count;++i)
				{
					PathEntry entry=new PathEntry();
					entry.ReadXml(reader, version);
					MruPathEntries.Add(entry);
				}
				
				reader.ReadEndElement();
			}
		}
		/// <summary>
		/// Public because GetPaths returns it; DateTime can be set only inside the assembly.
		/// </summary>
		public sealed class PathEntry : ICloneable
		{
			private DateTime dateTime = DateTime.Now;
			private string path="";
			private Dictionary<string, string> parms = new Dictionary<string, string>();
			public PathEntry()
			{
			}
			public DateTime DateTime
			{
				get{ return dateTime; }
				internal set{ dateTime = value; }
			}
			public string Path
			{
				get{ return path; }
				set{ path = value; }
			}
			public Dictionary<string, string> Parms
			{
				get{ return parms; }
				set{ parms = value; }
			}
			/// <summary>
			/// Gives the target a new dictionary, so the copy and the source share no mutable
			/// state.
			/// </summary>
			public void CopyFrom(PathEntry source)
			{
				Path=source.Path;
				Parms=new Dictionary<string, string>();
				foreach (string key in source.Parms.Keys)
					Parms[key]=source.Parms[key];
			}
			public object Clone()
			{
				PathEntry copy=new PathEntry();
				copy.CopyFrom(this);
				return copy;
			}
			public void WriteXml(System.Xml.XmlWriter writer)
			{
			    writer.WriteStartElement(StringTable.GetResourceString(235908));
				// RoundtripKind keeps the DateTimeKind, so a local timestamp reads back as local.
				writer.WriteElementString(StringTable.GetResourceString(235917), System.Xml.XmlConvert.ToString(DateTime, System.Xml.XmlDateTimeSerializationMode.RoundtripKind)); 
				writer.WriteElementString(StringTable.GetResourceString(235922),Path);
				// Parameters are written as a count followed by alternating key and value
				// elements, which ReadXml reads back in pairs.
				writer.WriteElementString(StringTable.GetResourceString(235925), System.Xml.XmlConvert.ToString(Parms.Keys.Count));
				foreach (string key in Parms.Keys)
				{
					writer.WriteElementString(StringTable.GetResourceString(235938), key);
					writer.WriteElementString(StringTable.GetResourceString(235947), Parms[key]);
				}
				
				writer.WriteEndElement();
			}
			/// <summary>
			/// Adds to the existing Parms rather than replacing it, so it is meant for a fresh
			/// entry.
			/// </summary>
			public void ReadXml(System.Xml.XmlReader reader, Version version)
			{
				reader.ReadStartElement(StringTable.GetResourceString(235908));
				DateTime = System.Xml.XmlConvert.ToDateTime(reader.ReadElementString(StringTable.GetResourceString(235917)), System.Xml.XmlDateTimeSerializationMode.RoundtripKind); 
				Path=reader.ReadElementString(StringTable.GetResourceString(235922),Path);
				int count = System.Xml.XmlConvert.ToInt32(reader.ReadElementString(StringTable.GetResourceString(235925)));
				for(int i=0;i<count;++i)
				{
					string key=reader.ReadElementString(StringTable.GetResourceString(235938));
					string value=reader.ReadElementString(StringTable.GetResourceString(235947));
					Parms[key]=value;
				}
				reader.ReadEndElement();
			}
			/// <summary>
			/// True only when paths are equal ignoring case and both dictionaries hold the same
			/// keys with identical values. For example {a=1} and {a=1} match, but {a=1} and {a=2}
			/// do not.
			/// </summary>
			public bool MatchesPath(PathEntry other)
			{
				if (other==null)
					return false;
				
				if (String.Compare(Path,other.Path,true)!=0)
					return false;
				
				// Equal counts plus every key of this entry being found in the other mean the two
				// key sets are the same.
				if (Parms.Keys.Count!=other.Parms.Keys.Count)
					return false;
				
				foreach (string key in Parms.Keys)
				{
					if (false==other.Parms.ContainsKey(key))
						return false;
					
					// Values are compared with string ==, which is ordinal and case-sensitive,
					// unlike the path.
					if (Parms[key]!=other.Parms[key])
						return false;
				}
				
				return true;
			}
		}
	}
}
