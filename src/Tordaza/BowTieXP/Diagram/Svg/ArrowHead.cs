/*
 * Emits an SVG marker-style element that holds a polygon whose fill and stroke share one color,
 * and hides it from normal rendering. IsEnd mirrors the polygon horizontally and Scale multiplies
 * its size, both through one transform attribute.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Drawing2D;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using ActionEnumeration;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    /// <summary>
    /// Arrow with fixed size and color.
    /// </summary>
    public class ArrowHead : SvgElement
    {
        public bool IsEnd { get; set; } = false; // end is pointing down or right

        public string Color { get; set; } = "#000000";

        public double Scale { get; set; } = 1;

        public ArrowHead()
        {
            Name = "ArrowHead";
            // A fresh GUID suffix gives each instance a distinct id, so several arrowheads can be
            // referenced separately in one document.
            Id = "ArrowHead" + Guid.NewGuid().ToString();
        }

        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            // Set before the base call, which builds the node from Style and the other shared
            // properties.
            Style = "display:none"; // we only show it inside markers for now
            var node = base.GetXmlNode(xmlDoc, textHelper); // flows to styles, attributes, children

            node.AppendAttribute("markerWidth", "2");
            node.AppendAttribute("markerHeight", "1.5");
            node.AppendAttribute("overflow", "visible");
            // Per SVG, auto-start-reverse turns the marker along the path and flips it at the
            // path's start.
            node.AppendAttribute("orient", "auto-start-reverse");
            var polygonNode = xmlDoc.CreateElement("polygon", "http://www.w3.org/2000/svg");
            polygonNode.AppendAttribute("style", "fill:" + Color + ";" + 
                "stroke:" + Color + ";");

            string begin = "";
            if (IsEnd)
                begin = "scale(-1,1)";

            // Scale 2 yields scale(3), and invariant formatting keeps a dot as the decimal
            // separator.
            var scale = (Scale * 1.5).ToStringInv();
            // Transforms apply right to left: the polygon is rotated, shifted up one unit,
            // optionally mirrored, then scaled.
            polygonNode.AppendAttribute("transform", 
                "scale(" + scale + ") " + 
                begin + " " +  "translate(0,-1) rotate(90)");
            polygonNode.AppendAttribute("points", "0,0 10,5 0,10 3,5");
            node.AppendChild(polygonNode);

            return node;
        }
    }
}
