/*
 * Builds a complete SVG XmlDocument from a tree of SvgElement children. GetXmlDoc() creates a GDI
 * text measurer and hands it down through every GetXmlNode call. The private overload writes the
 * root attributes and serializes each child in order. It then gathers definitions from the
 * document and from its non-group children into one defs block placed first in the root.
 */
using ActionEnumeration;
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Xml;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    //-----SVG document
    public class SvgDoc : SvgElement
    {
        #region static
        /// <summary>
        /// Namespace used for every element that the base class, the defs builder and the
        /// subclasses create with CreateElement.
        /// </summary>
        public const string xmlns_svg = "http://www.w3.org/2000/svg";
        public const string xmlns_xlink = "http://www.w3.org/1999/xlink";
        public const string xmlns_ralnono = "http://www.vendor.example/svg";

        #endregion
        //-----------------------------------
      #region Properties
        //-----------------------------------
        public string Height { get; set; } = "10mm";
       
        //-----------------------------------
        public string Width { get; set; } = "10mm";

        //-----------------------------------
        public string ViewBox { get; set; } = "0 0 100 50";

        //-----------------------------------
        public  enum ShapeRenderingMode
        {
            Auto,
            OptimizeSpeed,
            CrispEdges,
            GeometricPrecision,
            Inherit
        }

        /// <summary>
        /// Auto writes no shape-rendering attribute; each other value maps to the matching SVG
        /// keyword in SetShapeRenderingMode.
        /// </summary>
        public ShapeRenderingMode ShapeRendering { get; set; } = ShapeRenderingMode.Auto;


        #endregion
        //-----------------------------------
        public List<SvgElement> Children { get; } = new List<SvgElement>();
        //-----------------------------------
        public SvgDoc()
        {
            this.Name = "svg";
        }

        //-----------------------------------
        public void Add(SvgElement el)
        {
            this.Children.Add(el);
        }
        //-----------------------------------
        public void Add(ISvgShape shp)
        {
            // GetSvgElement runs once, here, so changes made to the shape after it is added do not
            // show in the output.
            this.Children.Add(shp.GetSvgElement());
        }
        //-----------------------------------
        public static void SetShapeRenderingMode(ShapeRenderingMode mode, XmlElement el)
        {

            string atName = "shape-rendering";
            // Auto has no case, so the attribute is left off and the renderer's default applies.
            switch (mode)
            {
                case ShapeRenderingMode.OptimizeSpeed:
                    el.AppendAttribute(atName, "optimizeSpeed");
                    break;
                case ShapeRenderingMode.CrispEdges:
                    el.AppendAttribute(atName, "crispEdges");
                    break;
                case ShapeRenderingMode.GeometricPrecision:
                    el.AppendAttribute(atName, "geometricPrecision");
                    break;
                case ShapeRenderingMode.Inherit:
                    el.AppendAttribute(atName, "inherit");
                    break;

            }
        }
        //-----------------------------------
        public XmlDocument GetXmlDoc()
        {            
                // A 1x1 bitmap at 96 DPI exists only to give a Graphics for measuring text. Both
                // are disposed once the document is returned, so the measurer is valid only during
                // the build.
                using (var bmp = new Bitmap(1, 1))
                {
                    bmp.SetResolution(96, 96);
                    using (var graphics32 = System.Drawing.Graphics.FromImage(bmp))
                    {                        
                        var textHelper = new GdiTextMeasurer(graphics32);                        
                        return GetXmlDoc(textHelper);
                    }                    
                }                       
        }                        
      
        //-----------------------------------
        private XmlDocument GetXmlDoc(TextMeasurer textHelper)
        {

          
            XmlDocument xdoc = new XmlDocument();
            // The root declares the ralnono prefix, which AddCustomDataAttributes looks up on the
            // document element to namespace custom data attributes.
            xdoc.LoadXml("<svg xmlns=\"http://www.w3.org/2000/svg\" xmlns:ralnono=\"http://www.cgerisk.com/svg\" xmlns:xlink=\"http://www.w3.org/1999/xlink\"/>");
            XmlElement svgElement = xdoc.DocumentElement;

            svgElement.AppendAttribute("id", Id);
            svgElement.AppendAttribute("width", this.Width);
            svgElement.AppendAttribute("height", this.Height);
            svgElement.AppendAttribute("viewBox", this.ViewBox);
            svgElement.AppendAttribute("style", this.Style);
            SetShapeRenderingMode(this.ShapeRendering, svgElement); 
            this.AddCustomDataAttributes(svgElement);
            // Copying keeps this.Defs unchanged while children's definitions are appended for this
            // build.
            var defsNodes = this.Defs.ToList(); //make copy of defs of this document so that can add more
            foreach (var el in this.Children)
            {
                // Groups put their children's definitions inside their own g element, so only
                // non-group children contribute here.
                if (el as SvgGroup == null)
                {
                    defsNodes.AddRange(el.Defs);
                }
                svgElement.AppendChild(el.GetXmlNode(xdoc, textHelper));
            }
            //Specifying filters or patterns directly in SVG element rather than in each element seems to crash Chrome
            if (defsNodes.Any())
            {
                XmlElement defsElement = this.GetDefsXmlElement(xdoc);
                // Definitions are inserted before the first child so the defs block comes first in
                // the root; with no children it is simply appended.
                var firstChild = svgElement.FirstChild;
                if (firstChild != null)
                    svgElement.InsertBefore(defsElement, firstChild);
                else
                    svgElement.AppendChild(defsElement);

                // Definition nodes are serialized after all children, in the order they were
                // gathered.
                foreach (var child in defsNodes)
                {
                    defsElement.AppendChild(child.GetXmlNode(xdoc, textHelper));
                }
            }
            return xdoc;
        }

        //-----------------------------------
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            // A document serializes only through GetXmlDoc, so it cannot be nested as a child of
            // another element.
            throw new InvalidOperationException("Cannot express SVG document as XML node");

        }

    }

}
