/*
 * Holds a named, Guid-identified bundle of diagram display options and advanced filter settings,
 * and saves it to and restores it from the case file's XML form, either singly or as a counted
 * list. Writing emits one entry element holding Guid, name and default flag, then the two nested
 * settings objects. Reading consumes them in the same order and skips the Guid or the filter part
 * when the reader's file version predates them. The string helpers write a "Version" value first,
 * so reading can set fileVersion before any profile data is parsed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    public class DiagramDisplayOptionsProfile : XmlPersistableObject
    {
        private DiagramDisplayOptions _DisplayOptions;
        private AdvFilterSettings _AdvFilterSettings;
        /// <summary>
        /// Starts empty, but the constructor always replaces it with a fresh value; ReadFromXml
        /// overwrites it only for files new enough to store one.
        /// </summary>
        private Guid guid = Guid.Empty;
        private string _Name = "";
        private bool _LoadAsFileDefault = false;


        public DiagramDisplayOptionsProfile(BowTieCaseFile owningBowTieCaseFile)
        {
            // Every new profile gets its own Guid, so a clone, or a profile read from a file
            // without a Guid element, keeps this generated value.
            Guid = Guid.NewGuid();
            _DisplayOptions = new DiagramDisplayOptions(owningBowTieCaseFile);
            _AdvFilterSettings = new AdvFilterSettings();
        }

        /// <summary>
        /// Guid of this profile.
        /// </summary>
        public Guid Guid
        {
            get { return guid; }
            // Private, so outside code can change the identity only through SetGuid.
            private set
            {
                if (guid != value)
                    guid = value;
            }
        }

        /// <summary>
        /// This is used during copy and paste of profiles.  Since the pasted profile must be distinct from the
        /// original it needs to a unique Guid.
        /// </summary>
        public void SetGuid(Guid val)
        {
            guid = val;
        }

        public string Name
        {
            get => _Name;
            set
            {
                if (_Name != value)
                {
                    _Name = value;
                }
            }
        }

        public bool LoadAsFileDefault
        {
            get => _LoadAsFileDefault;
            set
            {
                if (_LoadAsFileDefault != value)
                {
                    _LoadAsFileDefault = value;
                }
            }
        }

        public DiagramDisplayOptions DisplayOptions { get => _DisplayOptions; }
        public AdvFilterSettings AdvFilterSettings => _AdvFilterSettings;

        /// <summary>
        /// true if (filter) criteria is set.
        /// </summary>
        public bool HasFilterCriteriaSettings => _AdvFilterSettings.Criteria.Count > 0;

        /// <summary>
        /// Set default values.
        /// </summary>
        public void SetDefaults()
        {
            DisplayOptions.SetDefaults();
            AdvFilterSettings.SetDefaults();
        }

        /// <summary>
        /// The element order here must match ReadFromXml exactly, because the reader consumes
        /// elements in sequence rather than by lookup.
        /// </summary>
        internal override void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("DiagramDisplayOptionsProfileEntry");
            writer.WriteValue("Guid", Guid);
            writer.WriteValue("Name", Name);
            writer.WriteValue("LoadAsFileDefault", LoadAsFileDefault);
            DisplayOptions.WriteToXml(writer);
            AdvFilterSettings.WriteToXml(writer);
            writer.EndElement();
        }

        internal override void ReadFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("DiagramDisplayOptionsProfileEntry");
            // Files older than FirstGuidVersion have no Guid element, so reading it there would
            // misalign every following element; the constructor's Guid is kept instead.
            if (reader.fileVersion >= FileVersion.FirstGuidVersion)
                Guid = reader.ReadGuidElement("Guid");
            _Name = reader.ReadStringElement("Name");
            _LoadAsFileDefault = reader.ReadBoolElement("LoadAsFileDefault");
            _DisplayOptions.ReadFromXml(reader);
            // Files older than FirstAdvFilterVersion have no filter element, so the filter
            // settings keep the state the constructor gave them.
            if (reader.fileVersion >= FileVersion.FirstAdvFilterVersion)
                AdvFilterSettings.ReadFromXml(reader);
            reader.EndElement();
        }


        /// <summary>
        /// The written "Version" value is what FromXmlString parses back into reader.fileVersion,
        /// which drives the version checks in ReadFromXml.
        /// </summary>
        internal static string ToXmlString(List<DiagramDisplayOptionsProfile> list)
        {
            using (Utf8StringWriter stream = new Utf8StringWriter())
            {
                BowTieXmlWriter writer = new BowTieXmlWriter(stream, false);
                writer.WriteValue("Version", FileVersion.Current2.ToString(4));
                WriteDisplayOptionsProfilesToXml(writer, list);
                writer.Finish();
                stream.Flush();
                string xml = stream.ToString();
                return xml;
            }
        }

        public static string ToXmlString(DiagramDisplayOptionsProfile profile)
        {
            using (Utf8StringWriter stream = new Utf8StringWriter())
            {
                BowTieXmlWriter writer = new BowTieXmlWriter(stream, false);
                writer.WriteValue("Version", FileVersion.Current2.ToString(4));
                profile.WriteToXml(writer);
                writer.Finish();
                stream.Flush();
                string xml = stream.ToString();
                return xml;
            }
        }

        internal static void WriteDisplayOptionsProfilesToXml(BowTieXmlWriter writer, List<DiagramDisplayOptionsProfile> list)
        {
            writer.BeginElement("DisplayOptionsProfiles");
            // The count precedes the entries because the reading side loops exactly that many
            // times; a list of three writes count 3 and then three entry elements.
            writer.WriteValue("count", list.Count);
            foreach (DiagramDisplayOptionsProfile profile in list)
                profile.WriteToXml(writer);
            writer.EndElement();
        }



        /// <summary>
        /// Profiles are appended, so entries already in the list stay in front of the ones read
        /// here. A "Version" value that Version cannot parse throws before any profile is read.
        /// </summary>
        internal static void FromXmlString(string s, BowTieCaseFile file, List<DiagramDisplayOptionsProfile> list)
        {
            using (StringReader stream = new StringReader(s))
            {
                XmlCaseReader reader = new XmlCaseReader(stream, file);
                string version = reader.ReadStringElement("Version");
                Version v = new Version(version);
                reader.fileVersion = v;
                ReadDisplayOptionsProfilesFromXml(reader, list);
            }
        }

        /// <summary>
        /// Mirrors the single-profile ToXmlString: it reads the "Version" value, then one entry
        /// element.
        /// </summary>
        public static DiagramDisplayOptionsProfile FromXmlString(string s, BowTieCaseFile file)
        {
            using (StringReader stream = new StringReader(s))
            {
                XmlCaseReader reader = new XmlCaseReader(stream, file);
                string version = reader.ReadStringElement("Version");
                Version v = new Version(version);
                reader.fileVersion = v;
                DiagramDisplayOptionsProfile p = new DiagramDisplayOptionsProfile(reader.CaseFile);
                p.ReadFromXml(reader);
                return p;
            }
        }

        /// <summary>
        /// Each entry is read into a newly constructed profile, so a profile from a pre-Guid file
        /// gets a fresh Guid rather than a shared or empty one.
        /// </summary>
        internal static void ReadDisplayOptionsProfilesFromXml(XmlCaseReader reader, List<DiagramDisplayOptionsProfile> list)
        {
            reader.BeginElement("DisplayOptionsProfiles");
            int count = reader.ReadIntElement("count");
            for (int i = 0; i < count; i++)
            {
                DiagramDisplayOptionsProfile profile = new DiagramDisplayOptionsProfile(reader.CaseFile);
                profile.ReadFromXml(reader);
                list.Add(profile);
            }
            reader.EndElement();
        }

        public object Clone()
        {
            // The copy gets a new Guid from the constructor rather than the source's, so a pasted
            // profile stays distinct from its original; SetGuid exists for callers that need to
            // assign one explicitly.
            DiagramDisplayOptionsProfile p = new DiagramDisplayOptionsProfile(_DisplayOptions.OwningCaseFile);
            p.Name = Name;
            p.LoadAsFileDefault = LoadAsFileDefault;
            p.DisplayOptions.CopyValuesFrom(_DisplayOptions);
            p.AdvFilterSettings.CopyValuesFrom(_AdvFilterSettings);
            return p;
        }

        /// <summary>
        /// The Guid is not copied, so the target keeps its own identity while taking on all other
        /// settings of the source.
        /// </summary>
        public void CopyValuesFrom(DiagramDisplayOptionsProfile src)
        {
            Name = src.Name;
            LoadAsFileDefault = src.LoadAsFileDefault;
            DisplayOptions.CopyValuesFrom(src._DisplayOptions);
            AdvFilterSettings.CopyValuesFrom(src.AdvFilterSettings);
        }


        /// <summary>
        /// The Guid is left out of the comparison, so a clone or a CopyValuesFrom target counts as
        /// equivalent to its source. The cheap name and flag checks run before the nested
        /// comparisons.
        /// </summary>
        public bool IsEquivalent(DiagramDisplayOptionsProfile ddop)
        {
            if (ddop == null)
                return false;
            if (_Name != ddop._Name)
                return false;
            if (_LoadAsFileDefault != ddop._LoadAsFileDefault)
                return false;
            if (!DisplayOptions.IsEquivalent(ddop.DisplayOptions))
                return false;
            if (!AdvFilterSettings.IsEquivalent(ddop.AdvFilterSettings))
                return false;
            return true;
        }
    }
}
