/*
 * Writes fonts, colors and enums as the text of named XML elements and reads them back. A font is
 * stored as its FontString and rebuilt through a process-wide cache keyed by that string, with
 * "null" for a null font. A color is stored as "#" plus eight lowercase ARGB hex digits, or
 * "empty" for Color.Empty. Utf8StringWriter reports UTF-8, so an XmlWriter over it declares that
 * encoding.
 */
using System;
using System.Xml;
using System.Drawing;
using Microsoft.Win32;
using System.Collections.Concurrent;
using System.Globalization;
using System.Text;
using Tordaza.BowTieXP.Data;
using System.Web.Management;

namespace Tordaza.BowTieXP.Notifications {
    internal class Utf8StringWriter : System.IO.StringWriter {
        public override System.Text.Encoding Encoding => System.Text.Encoding.UTF8;
    }
    internal class FontSerializer {
        static ConcurrentDictionary<string, BowTieFont> fonts = new ConcurrentDictionary<string, BowTieFont>();

        public static string GetFontString(BowTieFont value) {
            return value.FontString;
        }

        /// <summary>
        /// The lookup and the add are separate steps, so concurrent callers with a new string may
        /// each build a font, and the one stored is whichever AddOrUpdate runs last.
        /// </summary>
        public static BowTieFont GetCachedFont(string s) {
            if (fonts.ContainsKey(s))
                return fonts[s];
            else {
                var font = new BowTieFont(s);
                fonts.AddOrUpdate(s, font, (key, existing) => font);
                return font;
            }
        }


        public static string ColorToHexString(Color value) {
            if (value == Color.Empty)
                return "";
            else {
                var hex = "#";
                var hexPart = value.ToArgb();
                // Alpha is included, so opaque red becomes "#ffff0000".
                hex += hexPart.ToString("x8", CultureInfo.InvariantCulture);

                return hex;
            }
        }

        public static Color HexStringToColor(string s) {
            // An empty string maps back to Color.Empty, matching what ColorToHexString returns for
            // it.
            if (s.Length == 0)
                return Color.Empty;

            // Substring(1) drops the "#". A hex parse into int accepts all eight digits, so
            // "ffff0000" becomes -65536, which FromArgb reads back as opaque red.
            var color = Color.FromArgb(int.Parse(s.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture));

            return color;
        }

        public static BowTieFont ReadFont(System.Xml.XmlReader reader, string elementName) {
            var text = reader.ReadElementString(elementName);
            if (text == "null")
                return null;
            else
                return GetCachedFont(text);
        }

        public static void WriteFont(System.Xml.XmlWriter writer, string elementName, BowTieFont value) {
            if (value == null)
                writer.WriteElementString(elementName, "null");
            else
                writer.WriteElementString(elementName, GetFontString(value));
        }
        public static Color ReadColor(System.Xml.XmlReader reader, string elementName) {
            var text = reader.ReadElementString(elementName);
            // "empty" is the marker WriteColor writes for Color.Empty.
            if (text == "empty")
                return Color.Empty;
            else
                return HexStringToColor(text);
        }

        public static void WriteColor(System.Xml.XmlWriter writer, string elementName, Color value) {
            if (value == Color.Empty)
                writer.WriteElementString(elementName, "empty");
            else
                writer.WriteElementString(elementName, ColorToHexString(value));
        }

        public object ReadEnum(System.Xml.XmlReader reader, string elementName, Type enumType) {
            string text = reader.ReadElementString(elementName);
            // The match on names is case-sensitive, and Enum.Parse throws if the text names no
            // member.
            return Enum.Parse(enumType, text, false);
        }
    }
}
