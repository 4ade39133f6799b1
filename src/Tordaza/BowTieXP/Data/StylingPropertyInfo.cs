using System;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// Which property of an entity a diagram shows as a line of extra information or uses to
    /// colour its shape, and in what form. Two infos naming the same property the same way are
    /// equal.
    /// </summary>
    public class StylingPropertyInfo : ICloneable
    {
        /// <summary>
        /// Where the value comes from: an editable property (Simple, or PropertyLookUp when it
        /// holds an entity), a calculated property, a linked child collection, a user data key,
        /// or a value the diagram computes itself (Custom).
        /// </summary>
        public enum PropertyKindEnum
        {
            None,
            Simple,
            Calculated,
            PropertyLookUp,
            LinkedChildCollection,
            UserDataKey,
            Custom,
            InheritedFromOptions,
        }

        public enum FormatEnum
        {
            None,
            Short,
            Long,
        }

        /// <summary>
        /// Same values as TextAlignment.
        /// </summary>
        public enum TextAlignEnum
        {
            Left,
            Right,
            Center,
        }

        /// <summary>
        /// The property types a Simple info can show.
        /// </summary>
        public static readonly Type[] SupportedSimpleTypes = new Type[]
        {
            typeof(string), typeof(int), typeof(short), typeof(double), typeof(float), typeof(decimal),
            typeof(bool), typeof(DateTime), typeof(DateTimeOffset),
        };

        private string propertyName;
        private PropertyKindEnum propertyKind;
        private Type propertyItemType;

        public StylingPropertyInfo()
            : this("", PropertyKindEnum.None, null, FormatEnum.None)
        {
        }

        public StylingPropertyInfo(string propertyName, PropertyKindEnum propertyKind, Type propertyItemType, FormatEnum format)
        {
            this.propertyName = propertyName;
            this.propertyKind = propertyKind;
            this.propertyItemType = propertyItemType;
            Format = format;
            IsValid = true;
        }

        /// <summary>
        /// The info that shows or colours nothing.
        /// </summary>
        public static StylingPropertyInfo Empty
        {
            get { return new StylingPropertyInfo(); }
        }

        public string PropertyName
        {
            get { return propertyName; }
        }

        public PropertyKindEnum PropertyKind
        {
            get { return propertyKind; }
        }

        /// <summary>
        /// The property's type; for a linked child collection the type of its items; null for a
        /// user data key.
        /// </summary>
        public Type PropertyItemType
        {
            get { return propertyItemType; }
        }

        public FormatEnum Format { get; set; }

        /// <summary>
        /// Text shown in long form is aligned left, other values are centred.
        /// </summary>
        public TextAlignEnum TextAlign
        {
            get { return Format == FormatEnum.Long && propertyItemType == typeof(string) ? TextAlignEnum.Left : TextAlignEnum.Center; }
        }

        /// <summary>
        /// False when the property it names is not (or no longer) there.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// The entity's editable property this Simple info names, or null.
        /// </summary>
        public EntityPropertyInfo GetEntitySimplePropertyInfo(Entity entity)
        {
            return Find(entity.GetEditableEntityPropertyInfos());
        }

        /// <summary>
        /// The entity's editable, entity-valued property this PropertyLookUp info names, or null.
        /// </summary>
        public EntityPropertyInfo GetEntityLookUpPropertyInfo(Entity entity)
        {
            return Find(entity.GetEditableEntityPropertyInfos());
        }

        /// <summary>
        /// The entity's calculated property this Calculated info names, or null.
        /// </summary>
        public EntityPropertyInfo GetEntityCalculatedDataPropertyInfo(Entity entity)
        {
            return Find(entity.GetCalculatedDataPropertyInfos());
        }

        /// <summary>
        /// The entity's child collection this LinkedChildCollection info names, or null.
        /// </summary>
        public EntityChildCollectionInfo GetEntityChildCollectionInfo(Entity entity)
        {
            foreach (EntityChildCollectionInfo info in entity.GetChildCollectionInfos())
                if (info.PropertyInfo.Name == propertyName)
                    return info;
            return null;
        }

        private EntityPropertyInfo Find(EntityPropertyInfo[] infos)
        {
            foreach (EntityPropertyInfo info in infos)
                if (info.PropertyName == propertyName)
                    return info;
            return null;
        }

        public object Clone()
        {
            StylingPropertyInfo clone = new StylingPropertyInfo(propertyName, propertyKind, propertyItemType, Format);
            clone.IsValid = IsValid;
            return clone;
        }

        public override bool Equals(object obj)
        {
            StylingPropertyInfo other = obj as StylingPropertyInfo;
            return other != null
                && other.propertyName == propertyName
                && other.propertyKind == propertyKind
                && other.propertyItemType == propertyItemType
                && other.Format == Format;
        }

        public override int GetHashCode()
        {
            return (propertyName ?? "").GetHashCode() ^ (int)propertyKind;
        }

        public static bool operator ==(StylingPropertyInfo left, StylingPropertyInfo right)
        {
            return ReferenceEquals(left, null) ? ReferenceEquals(right, null) : left.Equals(right);
        }

        public static bool operator !=(StylingPropertyInfo left, StylingPropertyInfo right)
        {
            return !(left == right);
        }

        internal void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("StylingPropertyInfo");
            writer.WriteValue("PropertyName", propertyName);
            writer.WriteValue("PropertyKind", propertyKind.ToString());
            writer.WriteValue("PropertyItemType", propertyItemType == null ? "null" : propertyItemType.FullName);
            writer.WriteValue("Format", Format.ToString());
            writer.EndElement();
        }

        /// <summary>
        /// An item type that no longer exists leaves the info invalid.
        /// </summary>
        internal void ReadFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("StylingPropertyInfo");
            propertyName = reader.ReadStringElement("PropertyName");
            propertyKind = (PropertyKindEnum)reader.ReadEnumElement("PropertyKind", typeof(PropertyKindEnum));
            string typeName = reader.ReadStringElement("PropertyItemType");
            Format = (FormatEnum)reader.ReadEnumElement("Format", typeof(FormatEnum));
            reader.EndElement();
            propertyItemType = typeName == "null" ? null : typeof(StylingPropertyInfo).Assembly.GetType(typeName) ?? Type.GetType(typeName);
            IsValid = typeName == "null" || propertyItemType != null;
        }
    }
}
