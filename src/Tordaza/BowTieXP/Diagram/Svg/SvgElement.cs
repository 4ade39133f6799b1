/*
 * Base for every SVG element. It holds id, style, class, custom data and definitions, and writes
 * the common attributes in GetXmlNode, which subclasses extend or replace. Definitions are never
 * written by their owner; the enclosing document or group hoists them.
 */
using System;
using System.Linq;
using System.Xml;
using System.Collections.Generic;
using System.Drawing;
using ActionEnumeration;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    //-----------------------------------
    public abstract class SvgElement
    {
        /// <summary>
        /// Elements the enclosing SvgDoc or SvgGroup moves into its defs block, such as a gradient
        /// that the element refers to by url.
        /// </summary>
        public List<SvgElement> Defs { get; } = new List<SvgElement>();
        protected SvgElement() { }
        //-----------------------------------
        public string Id { get; set; }
        //-----------------------------------
        public string Style { get; set; }
       
        //-----------------------------------
        public string Name { get; protected set; }
        //-----------------------------------
        public string Class { get; set; }
        //-----------------------------------
        public Dictionary<string, string> CustomData = new Dictionary<string, string>();

        //-----------------------------------
        internal virtual XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            // Creates the element in the SVG namespace under Name, which each subclass sets in its
            // constructor.
            XmlElement xmlElement = xmlDoc.CreateElement(this.Name, SvgDoc.xmlns_svg);            
            xmlElement.AppendAttribute("id", this.Id);
            xmlElement.AppendAttribute("style", this.Style);
            xmlElement.AppendAttribute("class", this.Class);
            this.AddCustomDataAttributes(xmlElement);
            


            return xmlElement;
        }
        //-----------------------------------
        public void SetCustomArea(PointF loc, SizeF sz)
        {
            // Each value is rounded up and joined with a pipe; for example, location (10.2, 3) and
            // size (50.5, 20) give 11|3|51|20.
            this.CustomData["custom_area"] =
              Math.Ceiling((double) loc.X).ToStringInv() + "|" + Math.Ceiling((double)loc.Y).ToStringInv() + "|" +
                Math.Ceiling((double)sz.Width).ToStringInv() + "|" + Math.Ceiling((double)sz.Height).ToStringInv();
        }
        //-----------------------------------
        protected void AddCustomDataAttributes(XmlElement el)
        {
            foreach (var key in this.CustomData.Keys)
            {
                var val = this.CustomData[key];
                // Null or empty values write no attribute.
                if (string.IsNullOrEmpty(val))
                    continue;
                // Keys are trimmed and lowercased, so keys that differ only in case map to one
                // name and the later one replaces the earlier. The namespace is read from the
                // root, which must declare the prefix.
                XmlAttribute attribute = el.OwnerDocument.CreateAttribute("ralnono", key.Trim().ToLower(), el.OwnerDocument.DocumentElement.GetNamespaceOfPrefix("ralnono"));
                attribute.Value = val;
                el.Attributes.Append(attribute);
            }
        }

        //-----------------------------------
        protected XmlElement GetDefsXmlElement(XmlDocument xmlDoc)
        {
            var defsElement = xmlDoc.CreateElement("defs", SvgDoc.xmlns_svg);
            return defsElement;

        }
    }
}
