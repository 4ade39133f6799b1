using System;
using Tordaza.BowTieXP.Notifications;

namespace Tordaza.BowTieXP.Data
{
    /// <summary>
    /// One condition of an advanced diagram filter: entities of EntityType whose Property (their
    /// text when empty) compares to Value by Operator.
    /// </summary>
    public class AdvFilterCriterium : ICloneable
    {
        public enum OperatorType
        {
            Equals,
            NotEqual,
            Like,
            NotLike,
            GreaterThan,
            LessThan,
            GreaterOrEqual,
            LessOrEqual,
        }

        /// <summary>
        /// Whether the criterium judges the shapes of a diagram or the linked elements shown in
        /// them.
        /// </summary>
        public enum FilterTarget
        {
            DiagramShapes,
            LinkedElements,
        }

        private Type entityType;
        private string property = "";
        private OperatorType @operator;
        private string value = "";

        public event EventHandler Changed;

        public Type EntityType
        {
            get { return entityType; }
            set
            {
                // Each setter compares before storing, so Changed fires only on a real change and
                // never for a repeated assignment.
                if (entityType == value) return;
                entityType = value;
                OnChanged();
            }
        }

        public string Property
        {
            get { return property; }
            set
            {
                if (property == value) return;
                property = value;
                OnChanged();
            }
        }

        public OperatorType Operator
        {
            get { return @operator; }
            set
            {
                if (@operator == value) return;
                @operator = value;
                OnChanged();
            }
        }

        public string Value
        {
            get { return value; }
            set
            {
                // The field needs the this qualifier because the setter's implicit parameter is
                // also named value.
                if (this.value == value) return;
                this.value = value;
                OnChanged();
            }
        }

        public FilterTarget Target
        {
            get
            {
                // Target is derived from the entity type and never stored. A type listed in
                // AdvFilterSettings.LinkableTypes judges linked elements; any other type, or none,
                // judges diagram shapes.
                return entityType != null && Array.IndexOf(AdvFilterSettings.LinkableTypes, entityType) != -1
                    ? FilterTarget.LinkedElements
                    : FilterTarget.DiagramShapes;
            }
        }

        /// <summary>
        /// A criterium without an entity type, property or value cannot be evaluated.
        /// </summary>
        public bool IsValid
        {
            get { return entityType != null && property != null && value != null; }
        }

        public bool IsEquivalent(AdvFilterCriterium other)
        {
            // Compares the four settings only, types by reference and strings by ordinal value;
            // Changed subscribers play no part.
            return other != null
                && entityType == other.entityType
                && property == other.property
                && @operator == other.@operator
                && value == other.value;
        }

        public object Clone()
        {
            // Fields are assigned directly, so the copy raises no Changed event and starts with no
            // subscribers.
            return new AdvFilterCriterium { entityType = entityType, property = property, @operator = @operator, value = value };
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void WriteToXml(BowTieXmlWriter writer)
        {
            writer.BeginElement("AdvFilterCriterium");
            // A criterium without a type is written with an empty type name.
            writer.WriteValue("EntityType", entityType == null ? "" : entityType.FullName);
            writer.WriteValue("Property", property);
            // The operator is stored by member name, not by number.
            writer.WriteValue("Operator", @operator.ToString());
            writer.WriteValue("Value", value);
            writer.EndElement();
        }

        /// <summary>
        /// A type that no longer exists reads as none, which leaves the criterium invalid.
        /// </summary>
        internal void ReadFromXml(XmlCaseReader reader)
        {
            reader.BeginElement("AdvFilterCriterium");
            // Reading assigns the fields directly and raises no Changed event.
            entityType = BowTieCaseFile.AllEntityTypes.GetTypeByFullName(reader.ReadStringElement("EntityType"));
            property = reader.ReadStringElement("Property");
            @operator = (OperatorType)reader.ReadEnumElement("Operator", typeof(OperatorType));
            value = reader.ReadStringElement("Value");
            reader.EndElement();
        }
    }
}
