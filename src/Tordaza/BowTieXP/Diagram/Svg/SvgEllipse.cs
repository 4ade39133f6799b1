/*
 * Writes an SVG ellipse whose style attribute merges the free-form Style with the fill and stroke
 * style strings. It builds the element itself instead of calling the base GetXmlNode, so it adds
 * class, id and custom data on its own.
 */
using ActionEnumeration;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using System.Linq;
using System.Text;
using System.Xml;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    //-----------------------------------
    public class SvgEllipse : SvgElement
    {
        //-----------------------------------
        public double Cy { get; set; } = 0.0;
        //-----------------------------------
        public double Cx { get; set; } = 0.0;
        //-----------------------------------
        public double Rx { get; set; } = 100.0;
        //-----------------------------------
        public double Ry { get; set; } = 100.0;
        //-----------------------------------
        public StrokeStyle StrokeStyle { get; } = new StrokeStyle();
        //-----------------------------------
        public FillStyle FillStyle { get; } = new FillStyle();

        //-----------------------------------
        public SvgEllipse()
        {
            this.Name = "ellipse";
        }
        //-----------------------------------
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            // The ellipse's own Defs are not written here; the parent document or group hoists
            // them.
            XmlElement xmlElement = xmlDoc.CreateElement(this.Name, SvgDoc.xmlns_svg);            
            xmlElement.AppendAttribute("class", this.Class);
            xmlElement.AppendAttribute("id", this.Id);
            this.AddCustomDataAttributes(xmlElement);
            StringBuilder sb = new StringBuilder("");
            // A Style without a trailing semicolon gets one so the declarations stay separate; for
            // example, opacity:0.5 becomes opacity:0.5; before the fill and stroke strings.
            if (!string.IsNullOrEmpty(this.Style))
            {
                    sb.Append(this.Style);
                    if (!this.Style.EndsWith(";"))
                    {
                       sb.Append(";");
                    }
            }
            // Fill comes before stroke, and both are appended even when Style is empty.
            sb.Append(this.FillStyle.GetStyleString());
            sb.Append(this.StrokeStyle.GetStyleString());

            xmlElement.AppendAttribute("style", sb.ToString());


            xmlElement.AppendAttribute("cy", Cy, false);
            xmlElement.AppendAttribute("cx", Cx, false);
            xmlElement.AppendAttribute("ry", Ry,false);
            xmlElement.AppendAttribute("rx", Rx, false);

           
            return xmlElement;
        }
    }

}
