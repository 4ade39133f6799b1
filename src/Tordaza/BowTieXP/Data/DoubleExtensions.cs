using System;
using System.Linq;
using System.Globalization;

namespace Tordaza.BowTieXP.Data
{
    public static class DoubleExtensions
    {
        /// <summary>
        /// Converts the value to the correct text displayed, using the supplied format string,
        /// trying to display possibly partly entered value.
        /// </summary>
        /// <param name="val"></param>
        /// <param name="formatString"></param>
        /// <param name="displayValueForZero">If this parameter is non-null,
        /// this text will be returned if the value being formatted is 0; otherwise "0" is returned.
        /// </param>
        /// <param name="invariantCult">If true, the value is formatted using the invariant culture,
        /// otherwise using the current culture.</param>
        /// <remarks>This function will strip any exponent part from the format string if
        /// the value to be displayed is at least 1 and less than 10.</remarks>
        /// <returns></returns>
        public static string ToString(this double val, string formatString, 
                                        string displayValueForZero = null,
                                        bool invariantCult = true)
        {
            // NaN never equals 0, so it skips the placeholder and is formatted below.
            if (val == 0)  // -0 does pass this check
            {
                if (displayValueForZero != null)
                    return displayValueForZero;
                else
                    return "0";
            }
            // Only values in [1, 10) lose the exponent; negatives, NaN and larger values keep it.
            // Example: 3.14159 with "0.000E+00" becomes "0.000", giving "3.142".
            if (val >= 1 && val < 10 && !string.IsNullOrEmpty(formatString))
            {
                string lowerFormat = formatString.ToLowerInvariant();
                // Searching the lower-cased copy lets both E and e match. The cut is at the first
                // marker found, in the order e+, e-, e0.
                int epos = lowerFormat.IndexOf("e+");
                if (epos < 0)
                    epos = lowerFormat.IndexOf("e-");
                if (epos < 0)
                    epos = lowerFormat.IndexOf("e0");  // covers 0.000E0 and "0.000E+0"
                if (epos >= 0)
                {
                    // A format that starts with its exponent, such as "E0", is cut to empty and
                    // falls to default formatting below.
                    formatString = formatString.Substring(0, epos);
                }

            }           
            if (string.IsNullOrEmpty(formatString))
            {
                if (invariantCult)
                    return val.ToString(CultureInfo.InvariantCulture) ?? "";
                else
                    return val.ToString() ?? "";
            }
            if (invariantCult)
                return val.ToString(formatString, CultureInfo.InvariantCulture) ?? "";
            else
                return val.ToString(formatString) ?? "";
        }

    }
}
