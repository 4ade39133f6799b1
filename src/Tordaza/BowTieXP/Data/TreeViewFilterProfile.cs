using System;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// A named tree view filter the user can pick. The factory built-in profile is made on every
    /// load and never written to the case file.
    /// </summary>
    public class TreeViewFilterProfile : XmlPersistableObject, ICloneable
    {
        /// <summary>
        /// Each profile owns its filter. Clone and CopyValuesFrom copy values into it and never
        /// share the source's filter object.
        /// </summary>
        private readonly TreeViewFilter filter = new TreeViewFilter();

        /// <summary>
        /// Name and description start as empty strings, not null.
        /// </summary>
        public TreeViewFilterProfile()
            : this("", "")
        {
        }

        public TreeViewFilterProfile(string name, string description)
        {
            Name = name;
            Description = description;
        }

        public string Name { get; set; }

        public string Description { get; set; }

        public TreeViewFilter Filter
        {
            get { return filter; }
        }

        public bool IsDefaultFilter { get; set; }

        public bool IsFactoryBuiltInDefaultProfile { get; set; }

        public object Clone()
        {
            TreeViewFilterProfile clone = new TreeViewFilterProfile();
            clone.CopyValuesFrom(this);
            return clone;
        }

        public void CopyValuesFrom(TreeViewFilterProfile source)
        {
            Name = source.Name;
            Description = source.Description;
            IsDefaultFilter = source.IsDefaultFilter;
            IsFactoryBuiltInDefaultProfile = source.IsFactoryBuiltInDefaultProfile;
            filter.CopyValuesFrom(source.filter);
        }

        /// <summary>
        /// Returns false for null. Strings compare ordinally, and the factory flag and the filter
        /// values also count.
        /// </summary>
        public bool IsEquivalent(TreeViewFilterProfile other)
        {
            return other != null
                && Name == other.Name
                && Description == other.Description
                && IsDefaultFilter == other.IsDefaultFilter
                && IsFactoryBuiltInDefaultProfile == other.IsFactoryBuiltInDefaultProfile
                && filter.IsEquivalent(other.filter);
        }

        internal override void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("TreeViewFilterProfile");
            writer.WriteValue("Name", Name);
            writer.WriteValue("Description", Description);
            // IsFactoryBuiltInDefaultProfile is not written. A profile read from XML keeps its
            // constructed value, false.
            writer.WriteValue("IsDefaultFilter", IsDefaultFilter);
            filter.WriteToXml(writer);
            writer.EndElement();
        }

        internal override void ReadFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("TreeViewFilterProfile");
            Name = reader.ReadStringElement("Name");
            Description = reader.ReadStringElement("Description");
            IsDefaultFilter = reader.ReadBoolElement("IsDefaultFilter");
            filter.ReadFromXml(reader);
            reader.EndElement();
        }
    }
}
