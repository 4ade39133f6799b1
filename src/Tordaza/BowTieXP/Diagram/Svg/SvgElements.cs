/*
 * Defines SVG element classes that each turn their settings into an XmlElement through GetXmlNode.
 * Lines and paths keep arrowhead markers in the inherited Defs collection, adding or removing them
 * as ArrowStart and ArrowEnd change. They copy stroke colour and arrow scale into those markers
 * only when serialized. Paths build their d attribute from relative coordinates and can replace
 * interior corners with cubic curves. Patterns and hyperlinks serialize their child elements
 * recursively. A hyperlink also gathers the Defs of non-group children into a defs element placed
 * before its content.
 */
using Tordaza.BowTieXP.Diagram.Svg.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Xml;

namespace Tordaza.BowTieXP.Diagram.Svg
{
    /// <summary>
    /// A straight segment written as an SVG line, with its style built from Style, StrokeStyle and
    /// optional marker references.
    /// </summary>
    public class SvgLine : SvgElement
    {

        #region public properties
        public double X1 { get; set; } = 0;
        public double Y1 { get; set; } = 0;
        public double X2 { get; set; } = 0;
        public double Y2 { get; set; } = 0;
        /// <summary>
        /// Backing flag that is changed only through ArrowStart, which keeps the marker field and
        /// Defs in step with it.
        /// </summary>
        bool arrowStart = false;
        public double ArrowScale { get; set; } = 1;
        bool arrowEnd = false;
        /// <summary>
        /// Each marker is non-null and present in Defs exactly while its flag is true; GetXmlNode
        /// dereferences a marker only after checking that flag.
        /// </summary>
        ArrowHead arrowStartMarker;
        ArrowHead arrowEndMarker;
        public StrokeStyle StrokeStyle { get; } = new StrokeStyle();
        #endregion

        public SvgLine() : base()
        {
            Name = "line";
        }

        public bool ArrowStart
        {
            get { return arrowStart; }
            set
            {
                // Assigning the current value again does nothing, so setting true twice never adds
                // a second marker to Defs.
                if (arrowStart != value)
                {
                    arrowStart = value;
                    if (arrowStart)
                    {
                        arrowStartMarker = new ArrowHead();
                        Defs.Add(arrowStartMarker);
                    }
                    else
                    {
                        // The stored reference is what identifies the marker in Defs, so it is
                        // removed first and only then cleared.
                        Defs.Remove(arrowStartMarker);
                        arrowStartMarker = null;
                    }
                }
            }
        }
        public bool ArrowEnd
        {
            get { return arrowEnd; }
            set
            {
                if (arrowEnd != value)
                {
                    arrowEnd = value;
                    if (arrowEnd)
                    {
                        arrowEndMarker = new ArrowHead { IsEnd = true };
                        Defs.Add(arrowEndMarker);
                    }
                    else
                    {
                        Defs.Remove(arrowEndMarker);
                        arrowEndMarker = null;
                    }
                }
            }
        }

        public void SetCoords(double x1, double y1, double x2, double y2)
        {
            this.X1 = x1;
            this.Y1 = y1;
            this.X2 = x2;
            this.Y2 = y2;
        }

        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            // Colour and scale are copied at serialization time, so changes to StrokeStyle.Stroke
            // or ArrowScale made after the arrow was enabled still reach the marker.
            if (ArrowStart)
            {
                arrowStartMarker.Color = this.StrokeStyle.Stroke;
                arrowStartMarker.Scale = ArrowScale;
            }
            if (ArrowEnd)
            {
                arrowEndMarker.Color = this.StrokeStyle.Stroke;
                arrowEndMarker.Scale = ArrowScale;
            }
            var node = xmlDoc.CreateElement(Name, SvgDoc.xmlns_svg);
            node.AppendAttribute("id", Id);
            node.AppendAttribute("class", Class);
            AddCustomDataAttributes(node);
            StringBuilder sb = new StringBuilder("");
            // The caller's Style comes first and is closed with ';' so that the appended
            // declarations stay separate; for example, "opacity:0.5" becomes "opacity:0.5;" before
            // the stroke declarations.
            if (!string.IsNullOrEmpty(Style))
            {
                sb.Append(this.Style);
                if (!this.Style.EndsWith(";")) sb.Append(";");
            }
            sb.Append(this.StrokeStyle.GetStyleString());
            if (ArrowStart)
            {
                // marker-start refers to the marker by its Id, so the ArrowHead held in Defs must
                // be written out with that same Id for the arrow to render.
                sb.Append("marker-start:" + arrowStartMarker.Id.ToSvgUrl() + ";");
            }
            if (ArrowEnd)
            {
                sb.Append("marker-end:" + arrowEndMarker.Id.ToSvgUrl() + ";");
            }
            node.AppendAttribute("style", sb.ToString());
            // add double values specifically, to avoid string invariant issues.
            node.AppendAttribute("x1", this.X1, false);
            node.AppendAttribute("y1", this.Y1, false);
            node.AppendAttribute("x2", this.X2, false);
            node.AppendAttribute("y2", this.Y2, false);
            return node;
        }
    }

    /// <summary>
    /// A polyline or polygon written as an SVG path, built from Points with optional rounded
    /// interior corners and arrow markers.
    /// </summary>
    public class SvgPath : SvgElement
    {
        #region public properties
        public StrokeStyle StrokeStyle { get; } = new StrokeStyle();
        public FillStyle FillStyle { get; } = new FillStyle();
        public List<PointF> Points { get; } = new List<PointF>();
        /// <summary>
        /// Closed appends Z to the path data. Rounding is a corner radius in user units, and zero
        /// or a negative value gives only straight segments.
        /// </summary>
        public bool Closed { get; set; } = false;
        public int Rounding { get; set; } = 0;
        bool arrowStart = false;
        bool arrowEnd = false;
        public double ArrowScale { get; set; } = 1;
        ArrowHead arrowStartMarker;
        ArrowHead arrowEndMarker;
        #endregion

        #region constructor
        public SvgPath() : base()
        {
            Name = "path";
        }
        #endregion

        #region public members
        public bool ArrowStart
        {
            get { return arrowStart; }
            set
            {
                if (arrowStart != value)
                {
                    arrowStart = value;
                    if (arrowStart)
                    {
                        arrowStartMarker = new ArrowHead();
                        Defs.Add(arrowStartMarker);
                    }
                    else
                    {
                        Defs.Remove(arrowStartMarker);
                        arrowStartMarker = null;
                    }
                }
            }
        }
        public bool ArrowEnd
        {
            get { return arrowEnd; }
            set
            {
                if (arrowEnd != value)
                {
                    arrowEnd = value;
                    if (arrowEnd)
                    {
                        arrowEndMarker = new ArrowHead { IsEnd = true };
                        Defs.Add(arrowEndMarker);
                    }
                    else
                    {
                        // The result of Remove is discarded, so this branch behaves like the
                        // ArrowStart branch.
                        var _ = Defs.Remove(arrowEndMarker);
                        arrowEndMarker = null;
                    }
                }
            }
        }
        #endregion

        #region Xml creation
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            // As in SvgLine, markers take the current stroke colour and ArrowScale only here, just
            // before the node is built.
            if (ArrowStart)
            {
                arrowStartMarker.Color = this.StrokeStyle.Stroke;
                arrowStartMarker.Scale = ArrowScale;
            }
            if (ArrowEnd)
            {
                arrowEndMarker.Color = this.StrokeStyle.Stroke;
                arrowEndMarker.Scale = ArrowScale;
            }
            XmlElement node = xmlDoc.CreateElement(Name, SvgDoc.xmlns_svg);
            AddCustomDataAttributes(node);
            node.AppendAttribute("id", Id);
            node.AppendAttribute("class", Class);
            StringBuilder sb = new StringBuilder("");
            if (!string.IsNullOrEmpty(Style))
            {
                sb.Append(this.Style);
                if (!this.Style.EndsWith(";")) sb.Append(";");
            }
            // Fill declarations come before stroke declarations, after any caller Style.
            sb.Append(this.FillStyle.GetStyleString());
            sb.Append(this.StrokeStyle.GetStyleString());
            if (this.ArrowStart)
            {
                sb.Append("marker-start:" + arrowStartMarker.Id.ToSvgUrl() + ";");
            }
            if (this.ArrowEnd)
            {
                sb.Append("marker-end:" + arrowEndMarker.Id.ToSvgUrl() + ";");
            }
            node.AppendAttribute("style", sb.ToString());
            // The d value is recomputed from Points on every call, so edits to Points after
            // construction are reflected.
            node.AppendAttribute("d", GetDValue(Points, Closed, Rounding));
            return node;
        }
        #endregion

        /// <summary>
        /// Returns "" for no points. Without rounding, the first point is absolute after M and each
        /// later point is a delta from the previous one, with a single l written before the second
        /// point because further coordinate pairs after l are implicit line-tos. For example,
        /// (0,0),(10,0),(10,5) gives M 0,0 l 10,0 0,5 apart from spacing. The first and last points
        /// are never rounded, so with two points both modes give straight lines.
        /// </summary>
        public static string GetDValue(IEnumerable<PointF> points, bool closed, int rounding)
        {
            if (!(points.Any())) return "";
            StringBuilder sb = new StringBuilder();
            var pointArray = points.ToArray();
            PointF lastPoint = PointF.Empty; // for deltas
            if (rounding <= 0)
            {
                for (int i = 0; i < pointArray.Length; i++)
                {
                    var point = pointArray[i];
                    var x = point.X;
                    var y = point.Y;
                    if (i > 0)
                    {
                        x = x - lastPoint.X;
                        y = y - lastPoint.Y;
                        if (i == 1) sb.Append(" l ");
                    }
                    else
                    {
                        sb.Append("M");
                    }
                    var xstr = x.ToStringInv();
                    var ystr = y.ToStringInv();
                    sb.Append(" " + xstr + "," + ystr);
                    lastPoint = point;
                }
            }
            else
            {
                // For each interior corner, draw a line to a point Rounding units before the
                // corner, then a cubic curve to a point Rounding units past it, with control
                // points halfway between those points and the corner. With (0,0),(100,0),(100,100)
                // and rounding 10 this gives " M 0,0 l 90,0 c 5,0 10,5 10,10 l 0,90".
                for (int i = 0; i < pointArray.Length; i++)
                {
                    var point = pointArray[i];
                    if (i > 0)
                    {
                        //we need to relative the points.
                        float x = point.X - lastPoint.X;
                        float y = point.Y - lastPoint.Y;
                        // The last point gets a plain line from lastPoint, which after a curve is
                        // the curve's end point rather than the previous input point.
                        if (i == pointArray.Length - 1)
                        {
                            // last item - do ending path.
                            var xstr = x.ToStringInv();
                            var ystr = y.ToStringInv();
                            sb.Append(" l " + xstr + "," + ystr);
                            lastPoint = point;
                        }
                        else
                        {
                            var pointPlus1 = pointArray[i + 1];
                            // lower1 lies on the incoming segment, Rounding units short of the
                            // corner, or on the corner itself when that segment is shorter than
                            // Rounding.
                            var fract1 = GetRoundingFraction(pointArray[i - 1], point, rounding);
                            var lower1 = DeltaFract(pointArray[i - 1], point, fract1);
                            // lower2 is computed the same way on the outgoing segment, measured
                            // from the next point, so it lies Rounding units past the corner.
                            fract1 = GetRoundingFraction(pointPlus1, point, rounding);
                            var lower2 = DeltaFract(pointPlus1, point, fract1);
                            var mid1 = DeltaFract(lower1, point, 0.5f);
                            var mid2 = DeltaFract(point, lower2, 0.5f);
                            // The curve's control points and end are written relative to lower1,
                            // the curve's start point, as the lowercase c command requires.
                            var midRelative1 = mid1.RelativeTo(lower1);
                            var midRelative2 = mid2.RelativeTo(lower1);
                            var lower2Relative = lower2.RelativeTo(lower1);
                            // The line segment is relative to the end of the previous output
                            // segment, not to the previous input point.
                            lower1 = lower1.RelativeTo(lastPoint);
                            sb.Append(" l " + lower1.X.ToStringInv() + "," + lower1.Y.ToStringInv());
                            sb.Append(" c " +
                                midRelative1.X.ToStringInv() + "," + midRelative1.Y.ToStringInv() + " " +
                                midRelative2.X.ToStringInv() + "," + midRelative2.Y.ToStringInv() + " " +
                                lower2Relative.X.ToStringInv() + "," + lower2Relative.Y.ToStringInv());
                            // The next segment starts where this curve ends, so lastPoint becomes
                            // lower2.
                            lastPoint = lower2;
                        }

                    }
                    else
                    {
                        // first point.
                        var xstr = point.X.ToStringInv();
                        var ystr = point.Y.ToStringInv();
                        sb.Append(" M " + xstr + "," + ystr);
                        lastPoint = point;
                    }
                }
            }
            // Z closes the path with a straight segment, so the corner at the first point is never
            // rounded.
            if (closed) sb.Append(" Z");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the point a fraction fract of the way from dest back toward src: 0 gives dest, 1
        /// gives src and 0.5 gives the midpoint.
        /// </summary>
        private static PointF DeltaFract(PointF src, PointF dest, float fract)
        {
            return new PointF { X = src.X + ((dest.X - src.X) * (1 - fract)), Y = src.Y + ((dest.Y - src.Y) * (1 - fract)) };
        }

        /// <summary>
        /// Returns radius/dist, the share of the segment to cut back from the corner. It returns 0
        /// when the segment is shorter than the radius or has zero length, which leaves that side
        /// unrounded and avoids dividing by zero.
        /// </summary>
        private static float GetRoundingFraction(PointF src, PointF dest, int radius)
        {
            float dist = Distance(src, dest);
            if (dist < radius || dist == 0) return 0;
            return radius / dist;
        }

        /// <summary>
        /// Euclidean distance, with results below 0.00001 snapped to 0 so that near-coincident
        /// points count as zero-length in GetRoundingFraction.
        /// </summary>
        private static float Distance(PointF src, PointF dest)
        {
            float xs = dest.X - src.X;
            float ys = dest.Y - src.Y;
            double result = Math.Sqrt((xs * xs) + (ys * ys));
            if (result < 0.00001) result = 0;
            return System.Convert.ToSingle(result);
        }
    }

    /// <summary>
    /// An SVG Pattern element, used for hatching and textures.
    /// </summary>
    public class SvgPattern : SvgElement
    {
        #region public properties
        /// <summary>
        /// Pattern tile position and size in user units, because patternUnits is always written as
        /// userSpaceOnUse.
        /// </summary>
        public double X { get; set; } = 0;
        public double Y { get; set; } = 0;
        public double Width { get; set; } = 0;
        public double Height { get; set; } = 0;
        public List<SvgElement> Children { get; } = new List<SvgElement>();
        public string PatternTransform { get; set; } = "";
        #endregion
        #region constructors
        public SvgPattern() : base()
        {
            Name = "pattern";
        }
        #endregion

        public void Add(SvgElement child)
        {
            Children.Add(child);
        }

        /// <summary>
        /// Extends the node built by the base class with geometry and unit attributes.
        /// patternTransform is written even when empty, and children are appended in list order.
        /// </summary>
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            XmlElement node = base.GetXmlNode(xmlDoc, textHelper);
            node.AppendAttribute("x", X, false);
            node.AppendAttribute("y", Y, false);
            node.AppendAttribute("height", Height, false);
            node.AppendAttribute("width", Width, false);
            node.AppendAttribute("patternUnits", "userSpaceOnUse");
            node.AppendAttribute("patternTransform", PatternTransform);
            foreach (var child in Children)
            {
                node.AppendChild(child.GetXmlNode(xmlDoc, textHelper));
            }
            return node;
        }
    }

    /// <summary>
    /// A hyperlink element, which can contain anything.
    /// </summary>
    public class SvgA : SvgElement
    {
        #region public properties
        /// <summary>
        /// Elements shown inside the link, serialized in list order.
        /// </summary>
        public List<SvgElement> Children { get; } = new List<SvgElement>();
        public string Href { get; set; } = "";
        public bool ShowInNew { get; set; } = true;

        #endregion

        #region constructor
        public SvgA() : base()
        {
            Name = "a";
        }
        #endregion

        public void Add(SvgElement el)
        {
            Children.Add(el);
        }

        /// <summary>
        /// target and xlink:href are written only when Href is non-empty, and target="_blank" is
        /// added only when ShowInNew is also true.
        /// </summary>
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            XmlElement node = base.GetXmlNode(xmlDoc, textHelper);
            if (!string.IsNullOrEmpty(this.Href))
            {
                if (ShowInNew)
                {
                    XmlAttribute xa_target = xmlDoc.CreateAttribute("target", "");
                    var target = "_blank";
                    xa_target.Value = target;
                    node.Attributes.Append(xa_target);
                }
                XmlAttribute xa = xmlDoc.CreateAttribute("xlink:href", "");
                xa.Value = Href;
                node.Attributes.Append(xa);
            }
            // ToList copies this element's Defs, so adding the children's defs below does not
            // change the Defs collection itself.
            var defs = Defs.ToList();
            foreach (var child in Children)
            {
                // Defs of SvgGroup children are not gathered here; all other children contribute
                // theirs.
                if (child is SvgGroup == false)
                {
                    defs.AddRange(child.Defs);
                }
                // Each child is serialized before the defs are, which matters because SvgLine and
                // SvgPath copy colour and scale into their markers inside their own GetXmlNode.
                node.AppendChild(child.GetXmlNode(xmlDoc, textHelper));
            }
            if (defs.Any())
            {
                // The defs element is placed before the first existing child so that the
                // definitions precede the content that references them, or it is appended when the
                // node has no children.
                var defsNode = GetDefsXmlElement(xmlDoc);
                var firstChild = node.FirstChild;
                if (firstChild != null)
                {
                    node.InsertBefore(defsNode, firstChild);
                }
                else
                {
                    node.AppendChild(defsNode);
                }
                foreach (var def in defs)
                {
                    defsNode.AppendChild(def.GetXmlNode(xmlDoc, textHelper));
                }
            }
            return node;
        }
    }

    /// <summary>
    /// An axis-aligned rectangle with optional rounded corners, written as an SVG rect.
    /// </summary>
    public class SvgRect : SvgElement
    {
        #region public properties
        public double Y { get; set; } = 0; // y Top left corner in current user space
        public double X { get; set; } = 0; // x Top left corner in current user space
        public double Height { get; set; } = 0; // height	Рectangle height in current user space
        public double Width { get; set; } = 0; // width	Рectangle width in current user space
        public double Rx { get; set; } = 0; // rx	Outer radius of rounded corners. Values of rx that exceed half the element's width are clamped to half the width of the element. Value of zero results in no rounding
        public double Ry { get; set; } = 0; // ry	Outer radius of rounded corners. Values of ry that exceed half the element's height are clamped to half the height of the element. Value of zero results in no rounding.
        public StrokeStyle StrokeStyle { get; } = new StrokeStyle();
        public FillStyle FillStyle { get; } = new FillStyle();
        #endregion

        #region constructor
        public SvgRect() : base()
        {
            Name = "rect";
        }
        #endregion

        #region Xml creation
        /// <summary>
        /// The style is built from caller Style, then fill, then stroke, as in SvgPath. Position,
        /// corner radii and size are then added as separate numeric attributes.
        /// </summary>
        internal override XmlElement GetXmlNode(XmlDocument xmlDoc, TextMeasurer textHelper)
        {
            XmlElement node = xmlDoc.CreateElement(Name, SvgDoc.xmlns_svg);
            AddCustomDataAttributes(node);
            node.AppendAttribute("id", Id);
            node.AppendAttribute("class", Class);
            StringBuilder sb = new StringBuilder("");
            if (!string.IsNullOrEmpty(Style))
            {
                sb.Append(this.Style);
                if (!this.Style.EndsWith(";")) sb.Append(";");
            }
            sb.Append(this.FillStyle.GetStyleString());
            sb.Append(this.StrokeStyle.GetStyleString());
            node.AppendAttribute("style", sb.ToString());
            node.AppendAttribute("y", this.Y, false);
            node.AppendAttribute("x", this.X, false);
            node.AppendAttribute("ry", this.Ry, true);
            node.AppendAttribute("rx", this.Rx, true);
            node.AppendAttribute("height", this.Height, false);
            node.AppendAttribute("width", this.Width, false);
            return node;
        }
        #endregion
    }
}
