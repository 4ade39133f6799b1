/*
 * Writes an SVG stop element for a gradient, carrying its offset, color and opacity.
 */
using ActionEnumeration;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using System.Xml;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    //-----------------------------------
    public class SvgStop : SvgElement
    {
        //-----------------------------------
        public SvgStop() { this.Name = "stop"; }
      
        //-----------------------------------
        public double Offset { get; set; } = 0;
        //-----------------------------------
        public string Color { get; set; } = "black";
        //-----------------------------------
        public double Opacity { get; set; } = 1;
        //-----------------------------------
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            // Style is rebuilt from Color and Opacity before the base call writes it, so any Style
            // assigned earlier is overwritten on every build.
            this.Style = "stop-color:" + this.Color + ";stop-opacity:" + this.Opacity.ToStringInv();
            XmlElement xmlElement = base.GetXmlNode(xmlDoc, textHelper);
            // Offset is the position along the gradient vector, 0 at the start and 1 at the end.
            xmlElement.AppendAttribute("offset", this.Offset, false);
            return xmlElement;
        }
    }
}
