/*
 * Small helpers for writing SVG XML: attribute appenders that skip empty strings and, by default,
 * zeros, culture-invariant number formatting, point offsets, and SVG url() and rgb() strings.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Xml;

namespace Tordaza.BowTieXP.Diagram.Svg.Extensions {
    public static class Extensions {
        public static void AppendAttribute(this XmlElement el, string name, string value) 
        {
            // A null or empty value adds no attribute at all; the attribute is created by the
            // element's own document so it can be appended.
            if(!string.IsNullOrEmpty(value)) {
                XmlAttribute attr = el.OwnerDocument.CreateAttribute(name);
                attr.Value = value;
                el.Attributes.Append(attr);
            }
        }

        public static void AppendAttribute(this XmlElement el, string name, double value, bool addOnlyIfNotZero = true)
        {
            // Zero is skipped unless addOnlyIfNotZero is false, which is how an x of 0 still gets
            // written. Invariant formatting writes 1.5, never "1,5".
            if(value == 0 && addOnlyIfNotZero) return;
            AppendAttribute(el, name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static void AppendAttribute(this XmlElement el, string name, int value, bool addOnlyIfNotZero = true)
        {
            if (value == 0 && addOnlyIfNotZero) return;
            AppendAttribute(el, name, value.ToString(CultureInfo.InvariantCulture));
        }

        public static string ToStringInv(this float val)
        {
            return val.ToString(CultureInfo.InvariantCulture);
        }

        public static string ToStringInv(this double val)
        {
            return val.ToString(CultureInfo.InvariantCulture);
        }

        public static PointF RelativeTo(this PointF p, PointF src)
        {
            // For example, (10,5) relative to (4,2) gives (6,3).
            return new PointF(p.X - src.X, p.Y - src.Y);
        }

        public static String ToSvgUrl(this string id) {
            // "clip1" becomes "url(#clip1)", a reference to the element with that id.
            return "url(#" + id + ")";
        }

        public static string ToSvgRgb(this Color c) {
            // Alpha is dropped, so Color.Red gives "rgb(255, 0, 0)".
            return string.Format("rgb({0}, {1}, {2})", c.R, c.G, c.B);
        }
    }
}
