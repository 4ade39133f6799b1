/*
 * Holds a case file's incident list and writes it to, or reads it from, a "BscatIncidents" XML
 * element. ReadControlStates parses a "BscatControlStates" block into a map from control-state ID
 * to appearance, and ReadControlState fills that map one entry at a time. The reader must already
 * be positioned at each element these methods open. A read-only override can be set, and an
 * override change notifies the case file.
 */
using System;
using System.Xml;
using Northwoods.Go;
using Tordaza.BowTieXP.Notifications;
using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data.Incidents
{
    [TypeDescriptionAttribute("Incidents", "Incidents", "Incidents")]
    public class IncidentContainer : ContainerEntity, ICanSetReadOnly
    {
        private EntityList<Incident> incidents;
        /// <summary>
        /// Maps control-state IDs to appearances; it stays null until the first ReadControlState
        /// call creates it.
        /// </summary>
        internal Dictionary<int, IncidentControl.Appearances> appearanceLookup;

        public IncidentContainer(BowTieCaseFile bowTieCaseFile) : base(bowTieCaseFile)
        {
            this.incidents = new EntityList<Incident>(this, false);
        }

        [
       PropertyDescriptionAttribute("#ItemType@m#", PropertyCategory.None),
       CollectionTypeAttribute(typeof(Incident))
       ]
        public EntityList<Incident> Incidents
        {
            get { return incidents; }
        }

        internal override void Serialize(BowTieXmlWriter writer)
        {
            writer.BeginElement("BscatIncidents");
            base.Serialize(writer);
            writer.WriteEntityList(this.Incidents, "Entries");
            writer.EndElement();
        }

        internal override void Deserialize(XmlCaseReader reader)
        {
            reader.BeginElement("BscatIncidents");
            base.Deserialize(reader);
            reader.ReadEntityList(this.Incidents, "Entries");
            // Incident lists from files older than IncidentUpgradeVersion are rebound by the case
            // file after reading.
            if (reader.fileVersion < FileVersion.IncidentUpgradeVersion)
                OwningBowTieCaseFile.RebindEntityList(this.Incidents, reader);
            reader.EndElement();
        }

        public override ImageIndex TreeViewImageIndex
        {
            get { return ImageIndex.ArrowRightGreen; }
        }

        internal void ReadControlStates(XmlCaseReader reader)
        {
            reader.BeginElement("BscatControlStates");
            reader.ReadOptionalInt("ID");
            if (reader.fileVersion >= FileVersion.UserDataVersion)
                UserData.Deserialize(reader);
            reader.MoveToContentElement();
            if (reader.Reader.Name == "Entries")
            {
                // Count gives how many BscatControlState children follow, and the loop reads
                // exactly that many.
                var entriesCount = XmlConvert.ToInt32(reader.Reader.GetAttribute("Count"));
                reader.Reader.MoveToElement();
                reader.Reader.ReadStartElement("Entries");
                // The closing Entries tag is read here only after a nonzero count.
                if (entriesCount > 0)
                {
                    for (int i = 0; i < entriesCount; i++)
                        ReadControlState(reader);
                    reader.Reader.ReadEndElement();
                }
            }
            reader.EndElement();
        }

        internal void ReadControlState(XmlCaseReader reader)
        {
            if (null == this.appearanceLookup)
                this.appearanceLookup = new Dictionary<int, IncidentControl.Appearances>();
            reader.BeginElement("BscatControlState");
            // The ID becomes the dictionary key, so a repeated ID makes Add throw.
            var id = reader.ReadOptionalInt("ID");
            if (reader.fileVersion >= FileVersion.UserDataVersion)
                UserData.Deserialize(reader);
            // These fields are read only to advance the reader; their values are discarded.
            reader.ReadStringElement("Description");
            reader.ReadStringElement("Color");
            reader.ReadStringElement("TextColor");
            reader.ReadStringElement("PatternColor");
            reader.ReadStringElement("Pattern");
            reader.ReadStringElement("LongDescription");
            string appearance = reader.ReadStringElement("Appearance");
            // "Inadequate" is renamed to "Unreliable" before a case-sensitive Enum.Parse, which
            // throws on any other unknown name.
            if (appearance == "Inadequate")
                appearance = "Unreliable";
            appearanceLookup.Add(id, ((IncidentControl.Appearances)Enum.Parse(typeof(IncidentControl.Appearances), appearance, false)));
            reader.EndElement();
        }

        public void SetReadOnly(bool? value)
        {
            // Nullable comparison, so the event fires only on a real change, including to or from
            // null.
            if (value != this.readOnlyOverride)
            {
                this.readOnlyOverride = value;
                this.OwningBowTieCaseFile.OnReadOnlyChanged(this, new EventArgs());
            }
        }

        public override bool AllowAddChildren
        {
            get
            {
                // A writable container always accepts children; a read-only one defers to the case
                // file's AllowAddIncidents.
                if (!this.IsReadOnly)
                    return true;
                else
                    return this.OwningBowTieCaseFile.AllowAddIncidents;
            }
        }
    }
}
