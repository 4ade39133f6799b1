/*
 * Represents a named, expandable group of clip entities that is saved and loaded as one Group XML
 * element inside a clip entity file. WriteToXml and ReadFromXml use a fixed element order: Name,
 * IsExpanded, then the entity collection's own XML. IsEquivalent compares two groups field by
 * field and then entity by entity in order.
 */
using System;
using System.Xml;
using System.Diagnostics;

namespace Tordaza.BowTieXP.Data
{
#region ClipEntityGroup class
    public class ClipEntityGroup
    {
        /// <summary>
        /// Each group creates its own ClipEntity and passes it to its collection's constructor;
        /// nothing else in this class reads it.
        /// </summary>
        private readonly ClipEntity _cec = new ClipEntity();

        public ClipEntityGroup()
            :
            this("")
        {
        }

        public ClipEntityGroup(string name)
        {
            // A null name is rejected; the parameterless constructor passes an empty name instead.
            if(name == null) throw new ArgumentNullException("name");
            Name          = name;
            ClipEntities = new ClipEntityCollection(_cec);
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private string _name = null;
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private bool _isExpanded = false;
        public bool IsExpanded
        {
            get { return _isExpanded; }
            set { _isExpanded = value; }
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private ClipEntityCollection _clipEntities = null;
        /// <summary>
        /// Set once in the constructor, so a group never has a null collection.
        /// </summary>
        public ClipEntityCollection ClipEntities
        {
            get { return _clipEntities; }
            private set { _clipEntities = value; }
        }

        public void WriteToXml(System.Xml.XmlWriter writer)
        {
            writer.WriteStartElement("Group");
            writer.WriteElementString("Name", this.Name);
            writer.WriteElementString("IsExpanded", XmlConvert.ToString(this.IsExpanded));
            this.ClipEntities.WriteToXml(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Builds a group with an empty name first, then overwrites its fields from the XML. The
        /// reader must be positioned at the Group start tag.
        /// </summary>
        public static ClipEntityGroup ReadFromXml(System.Xml.XmlReader reader, Version readingVersion)
        {
            ClipEntityGroup result = new ClipEntityGroup();
            reader.ReadStartElement("Group");
            result.Name = reader.ReadElementString("Name");
            result.IsExpanded = XmlConvert.ToBoolean(reader.ReadElementString("IsExpanded"));
            result.ClipEntities.ReadFromXml(reader, readingVersion);
            reader.ReadEndElement();
            return result;
        }
        public bool IsEquivalent(object obj)
        {
            ClipEntityGroup ceg = obj as ClipEntityGroup;
            if(ceg == null) return false;
            else if(ceg.Name != this.Name) return false;
            else if(ceg.IsExpanded != this.IsExpanded) return false;
            else if(ceg.ClipEntities.Count != this.ClipEntities.Count) return false;
            else
            {
                // Entities are compared by position, so the same entities in a different order are
                // not equivalent.
                for(int i = 0; i < ceg.ClipEntities.Count; i++) if(!this.ClipEntities[i].IsEquivalent(ceg.ClipEntities[i])) return false;
                return true;
            }
        }
    }
#endregion ClipEntityGroup class
}
