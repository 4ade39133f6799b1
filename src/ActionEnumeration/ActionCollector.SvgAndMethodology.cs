using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Xml;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Diagram.Svg;

namespace ActionEnumeration
{
    internal sealed partial class ActionCollector : BowTieGraphBase, ICollapsibleDiagramView, IXmlExportable
    {
        /// <summary>
        /// The bow tie's shapes as an SVG drawing of the document's size, as the incident diagram
        /// draws its own: the top event as its circle, every other node as a box with its caption.
        /// </summary>
        public XmlDocument ToXml()
        {
            if (currentHazard == null) return null;
            RectangleF bounds = document.ComputeBounds();
            SvgDoc svg = new SvgDoc();
            svg.Width = bounds.Width.ToString(System.Globalization.CultureInfo.InvariantCulture);
            svg.Height = bounds.Height.ToString(System.Globalization.CultureInfo.InvariantCulture);
            svg.ViewBox = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0} {1} {2} {3}", bounds.X, bounds.Y, bounds.Width, bounds.Height);
            svg.Defs.Add(SvgTopEvent.TopEventGradient);
            BowTieCaseFile file = currentHazard.OwningBowTieCaseFile;
            foreach (DiagramItem item in document.OfType<DiagramItem>().Where(i => i.Entity != null))
            {
                ISvgShape shape = item is HazardNode3 ? (ISvgShape)new SvgTopEvent(file) : new SvgDefaultShape(file);
                shape.Location = item.Location;
                shape.Size = item.Size;
                shape.Text = item.Caption;
                shape.Id = item.Entity.Guid.ToString();
                svg.Add(shape);
            }
            return svg.GetXmlDoc();
        }

        /// <summary>The incident diagrams in which the barrier is linked (clipboard links left out).</summary>
        private static IEnumerable<IncidentDiagram> GetLinkingDiagrams(BowTieControl control)
        {
            return control.BackLinks
                .Where(backLink => !backLink.IsOnClipboard && backLink.Parent != null)
                .Select(backLink => backLink.Parent.GetNearestParent<IncidentDiagram>())
                .Where(diagram => diagram != null);
        }

        /// <summary>A barrier no incident diagram links to is laid out the bow tie's own way.</summary>
        private static bool IsDefaultMethodology(BowTieControl control)
        {
            return !GetLinkingDiagrams(control).Any();
        }

        /// <summary>Whether an incident diagram of the methodology links to the barrier.</summary>
        private static bool HasMethodology(BowTieControl control, IncidentDiagram.MethodologyTypes methodology)
        {
            return GetLinkingDiagrams(control).Any(diagram => diagram.MethodologyType == methodology);
        }
    }
}
