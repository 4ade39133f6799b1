using System;

namespace Tordaza.BowTieXP.Notifications
{
    /// <summary>
    /// Display format of a numeric property, as a .NET format string.
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, Inherited = true, AllowMultiple = false)]
    class NumberFormatAttribute : Attribute
    {
        private readonly string formatString;

        public NumberFormatAttribute(string format)
        {
            formatString = format;
        }

        public string FormatString
        {
            get { return formatString; }
        }
    }
}
