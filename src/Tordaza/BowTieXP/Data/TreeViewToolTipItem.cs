using System;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// The tool tip the case file tree shows for the items of an entity type (no property name)
    /// or for one of its child collections.
    /// </summary>
    public class TreeViewToolTipItem : XmlPersistableObject, ICloneable
    {
        private Type entityType;
        private string propertyName;

        public TreeViewToolTipItem()
        {
        }

        public TreeViewToolTipItem(Type entityType, string propertyName, string toolTip)
        {
            this.entityType = entityType;
            this.propertyName = propertyName;
            ToolTip = toolTip;
        }

        /// <summary>
        /// Null after reading an item whose type no longer exists.
        /// </summary>
        public Type EntityType
        {
            get { return entityType; }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        public string ToolTip { get; set; }

        public object Clone()
        {
            return new TreeViewToolTipItem(entityType, propertyName, ToolTip);
        }

        internal override void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("TreeViewToolTipItem");
            writer.WriteValue("EntityType", entityType.FullName);
            writer.WriteValue("PropertyName", propertyName ?? "");
            writer.WriteValue("ToolTip", ToolTip);
            writer.EndElement();
        }

        internal override void ReadFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("TreeViewToolTipItem");
            entityType = BowTieCaseFile.AllEntityTypes.GetTypeByFullName(reader.ReadStringElement("EntityType"));
            string name = reader.ReadStringElement("PropertyName");
            propertyName = name == "" ? null : name;
            ToolTip = reader.ReadStringElement("ToolTip");
            reader.EndElement();
        }
    }
}
