/*
 * Class attribute giving a data type's default singular, plural and abbreviated descriptions.
 * TypeDescription requires exactly one on each described type, searching base classes too, and
 * throws an InvalidOperationException when it is missing.
 */
using System;

namespace Tordaza.BowTieXP.Notifications
{
    [AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
    class TypeDescriptionAttribute : System.Attribute
        {
        /// <summary>
        /// Each argument is checked in order, and the first null one throws an ArgumentException
        /// naming that parameter; empty strings are accepted.
        /// </summary>
        public TypeDescriptionAttribute(string description, string pluralDescription, string abbreviatedDescription)
        {
            if (description == null)
                throw new System.ArgumentException("description cannot be null", "description");

            this.description = description;

            if (pluralDescription == null)
                throw new System.ArgumentException("pluralDescription cannot be null", "pluralDescription");

            this.pluralDescription = pluralDescription;

            if (abbreviatedDescription == null)
                throw new System.ArgumentException("abbreviatedDescription cannot be null", "abbreviatedDescription");

            this.abbreviatedDescription = abbreviatedDescription;
        }

        public string Description
        {
            get
            {
                return this.description;
            }
        }

        public string PluralDescription
        {
            get
            {
                return this.pluralDescription;
            }
        }

        public string AbbreviatedDescription
        {
            get
            {
                return this.abbreviatedDescription;
            }
        }

        private string description;
        private string pluralDescription;
        private string abbreviatedDescription;
    }
}
