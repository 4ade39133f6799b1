/*
 * Wraps hand-written SVG markup in an svg element. The base node gets a transform, the InnerXml
 * string is parsed into its children, and any Defs are rendered into a defs element placed ahead
 * of that content.
 */
using System;
using System.Xml;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Forms;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using ActionEnumeration;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    /// <summary>
    /// SVG element created from SVG syntax.
    /// </summary>
    public class SvgRaw : SvgElement
    {
        /// <summary>
        /// Transform of the root element.
        /// </summary>
        public string Transform { get; set; } = "";

        /// <summary>
        /// Inner text.
        /// </summary>
        public string InnerXml { get; set; } = "";

        public SvgRaw()
        {
            Name = "svg";
        }

        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            var node = base.GetXmlNode(xmlDoc, textHelper);

            node.AppendAttribute("transform", Transform);
            if (!String.IsNullOrEmpty(InnerXml))
            {
                // Assigning InnerXml parses the string and replaces the node's existing children,
                // and malformed markup throws an XmlException.
                node.InnerXml = InnerXml;
            }

            // ToList evaluates Defs once, so the emptiness check and the loop see the same items.
            var defs = Defs.ToList();
            if (defs.Any()) {
                var defsElem = GetDefsXmlElement(xmlDoc);
                var firstChild = node.FirstChild;
                // Inserting before the first child puts the definitions ahead of the content that
                // refers to them, and a childless node simply receives them.
                if (firstChild != null) {
                    var ignore = node.InsertBefore(defsElem, firstChild);
                } else node.AppendChild(defsElem);

                foreach (var defElem in defs) {
                    var ignore2 = defsElem.AppendChild(defElem.GetXmlNode(xmlDoc, textHelper));
                }
            }
            return node;
        }
    }
}
