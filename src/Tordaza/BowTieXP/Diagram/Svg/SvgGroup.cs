/*
 * Writes an SVG g element with a transform and its children in order, and hoists definitions into
 * a defs block at the start of the group. The block holds the group's own Defs plus those of its
 * direct non-group children. A nested group builds its own block, so each definition lands in the
 * innermost group that contains its owner.
 */
using ActionEnumeration;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    public class SvgGroup : SvgElement
    {
        //-----------------------------------
        public string Transform { get; set; } = "";
       
        //-----------------------------------
        public List<SvgElement> Children { get; } = new List<SvgElement>();

        //-----------------------------------
        public SvgGroup()
        {
            this.Name = "g";
        }

        //-----------------------------------
        public void Add(SvgElement el)
        {
            this.Children.Add(el);
        }

        //-----------------------------------
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            XmlElement xmlElement = base.GetXmlNode(xmlDoc, textHelper);
            xmlElement.AppendAttribute("transform", this.Transform);
            //Specifying filters or patterns directly in SVG element rather than in each element seems to crash Chrome            
            var defsNodes = this.Defs.ToList();
            foreach (var child in this.Children)
            {
                if (child as SvgGroup == null)
                {
                    defsNodes.AddRange(child.Defs);
                }
                xmlElement.AppendChild(child.GetXmlNode(xmlDoc, textHelper));
            }
            if (defsNodes.Any())
            {
                var defsElement = this.GetDefsXmlElement(xmlDoc);
                // The defs block goes before the first child; an empty group gets it appended
                // instead.
                var firstChild = xmlElement.FirstChild;
                if (firstChild != null)
                    xmlElement.InsertBefore(defsElement, firstChild);
                else
                    xmlElement.AppendChild(defsElement);

                // Definitions are serialized after the children, in gathered order.
                foreach (var child in defsNodes)
                {
                    defsElement.AppendChild(child.GetXmlNode(xmlDoc, textHelper));
                }
            }           

            return xmlElement;
        }

    }
}
