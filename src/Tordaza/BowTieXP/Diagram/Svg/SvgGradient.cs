/*
 * Writes an SVG linearGradient whose stops become child stop elements, with the gradient vector
 * set by X1, Y1, X2 and Y2. The defaults run from (0.5, 0) to (0.5, 1), top to bottom. With SVG's
 * default bounding-box units, this spans the full height of the filled shape.
 */
using ActionEnumeration;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    //-----------------------------------
    public class SvgGradient : SvgElement
    {
        //-----------------------------------
        public List<SvgStop> Stops { get; } = new List<SvgStop>();
        //-----------------------------------
        public double X1 { get; set; } = 0.5;
        //-----------------------------------
        public double Y1 { get; set; } = 0;
        //-----------------------------------
        public double X2 { get; set; } = 0.5;
        //-----------------------------------
        public double Y2 { get; set; } = 1;

        //-----------------------------------
        public SvgGradient()
        {
            this.Name = "linearGradient";
        }

        //-----------------------------------
        public void SetCoords(double x1, double y1, double x2, double y2)
        {
            this.X1 = x1;
            this.Y1 = y1;
            this.X2 = x2;
            this.Y2 = y2;
        }

        //-----------------------------------
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            // The base call supplies id, style, class and custom data.
            XmlElement xmlElement = base.GetXmlNode(xmlDoc, textHelper);
            xmlElement.AppendAttribute("x1", X1,false);
            xmlElement.AppendAttribute("y1", Y1, false);
            xmlElement.AppendAttribute("x2", X2, false);
            xmlElement.AppendAttribute("y2", Y2, false);


            // With no stops, a black opaque stop at offset 0 and a black transparent stop at
            // offset 1 are added, giving a fade to transparent. They remain in Stops, so later
            // builds reuse them.
            if(!this.Stops.Any())
            {
                this.Stops.Add(new SvgStop());
                this.Stops.Add(new SvgStop { Offset = 1, Opacity = 0 });
            }

            foreach (var sub in this.Stops)
            {
                XmlElement stopElement = sub.GetXmlNode(xmlDoc, textHelper);
             
                xmlElement.AppendChild(stopElement);
            }
            return xmlElement;
        }

    }
}
