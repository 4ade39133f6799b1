/*
 * Attribute placed on a public property to give its default description text and an optional
 * category. TypeDescription reads it by reflection to build a PropertyDescription entry. At most
 * one is allowed per property, and a null description is rejected at construction with an
 * ArgumentException.
 */
using System;
using Tordaza.BowTieXP.Data;

namespace Tordaza.BowTieXP.Notifications
{
    /// <summary>
    /// Place on a property indicating the description for it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    class PropertyDescriptionAttribute : System.Attribute
        {
        public PropertyDescriptionAttribute(string description, PropertyCategory category = PropertyCategory.None)
        {
            if (description == null)
                throw new System.ArgumentException("description cannot be null", "description");

            this.description = description;
            this.category = category;

        }

        public string Description
        {
            get
            {
                return this.description;
            }
        }

            string description;

            public PropertyCategory Category 
            { get { return category; } }


            PropertyCategory category = PropertyCategory.None;

    }
}
