/*
 * Splits an incident diagram at one edge into connected parts and places one part against the
 * other on a cell grid. ColorSubGraphs must run first: it gives every event a SubGraphColor per
 * connected part, ignoring the chosen edge, and the other methods read those colors.
 * ChooseEdgeColor picks which side of the edge moves, BuildSubGraph copies everything outside one
 * color into a new grid, and PlaceSubGraph shifts one color's events and internal edges by a
 * horizontal amount and a searched vertical offset before writing them into a shared layout grid.
 * A LayoutException type is also declared.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Tordaza.BowTieXP.Data.Incidents;

namespace BowTieReports
{
    /// <summary>
    /// Stateless helpers; all state lives in the events' SubGraphColor and Topological fields and
    /// in the CellGrid passed in.
    /// </summary>
    internal static class DiagramLayout4
    {

        /// <summary>Returns the color of the subgraph that will be placed against the other one.</summary>
        static public int ChooseEdgeColor(IncidentDiagram incidents, BaseIncidentEdge link)
        {
            int fromColor = link.FromIncidentEvent.SubGraphColor;
            // If fromColor equals toColor, every event of that color is counted here and iL stays
            // 0, so toColor is returned.
            int iR = 0;         //  events in the subgraph of the link's source
            int toColor = link.ToIncidentEvent.SubGraphColor;
            int iL = 0;         //  events in the subgraph of the link's target

            foreach (BaseIncidentEvent incidentEvent in incidents.BaseIncidentEvents) {
                if (incidentEvent.SubGraphColor == fromColor) iR++;
                else if (incidentEvent.SubGraphColor == toColor) iL++;
            }
            // Two single-event parts: the one whose event sits at the origin (0,0) is returned; if
            // neither does, the tie below returns toColor.
            if (iR == 1 && iL == 1) {
                if (link.FromIncidentEvent.TopologicalX == 0 && link.FromIncidentEvent.TopologicalY == 0)
                    return fromColor;
                if (link.ToIncidentEvent.TopologicalX == 0 && link.ToIncidentEvent.TopologicalY == 0)
                    return toColor;
            }
            // The smaller part is returned, and ties go to toColor; for example 3 source events
            // against 5 target events returns fromColor.
            return (iR < iL ? fromColor : toColor);
        }
        /// <summary>
        /// Each matching event adds "//" plus its text, so events "A" and "B" give "//A//B"; no
        /// match gives an empty string.
        /// </summary>
        static public string JoinEventTexts(IncidentDiagram incidents, int iBowColor)
        {
            StringBuilder builder = new StringBuilder();
            foreach (BaseIncidentEvent incidentEvent in incidents.BaseIncidentEvents) {
                if (incidentEvent.SubGraphColor == iBowColor)
                    builder.AppendFormat("//{0}", incidentEvent.Text);
            }
            return builder.ToString();
        }
        /// <summary>
        /// Colors start at 1, so 0 marks an event not yet reached. If edge is the only link between
        /// two parts, they get separate colors; otherwise both ends share one.
        /// </summary>
        static public void ColorSubGraphs(IncidentDiagram incidents, BaseIncidentEdge edge)
        {
            foreach (BaseIncidentEvent incidentEvent in incidents.BaseIncidentEvents) {
                // The reset is needed because the recursive fill only enters events still colored
                // 0.
                incidentEvent.SubGraphColor = 0;
            }
            int iColor = 1;
            List<BaseIncidentEvent> leftNodes = new List<BaseIncidentEvent>(incidents.BaseIncidentEvents);
            // Each call removes a whole connected part from leftNodes, so the next color begins at
            // the first event not yet reached.
            while (leftNodes.Count > 0)
                ColorSubGraphs(edge, leftNodes[0], leftNodes, iColor++);
        }

        /// <summary>
        /// Depth-first fill that follows edges in both directions and skips the excluded edge;
        /// recursion depth grows with the size of the part.
        /// </summary>
        static private void ColorSubGraphs(BaseIncidentEdge edge, BaseIncidentEvent incidentEvent, List<BaseIncidentEvent> leftNodes, int iColor)
        {
            incidentEvent.SubGraphColor = iColor;
            leftNodes.Remove(incidentEvent);
            foreach (BaseIncidentEdge outEdge in incidentEvent.OutgoingEdges) {
                if (outEdge == edge)
                    continue;
                if (outEdge.ToIncidentEvent.SubGraphColor == 0)
                    ColorSubGraphs(edge, outEdge.ToIncidentEvent, leftNodes, iColor);
            }
            foreach (BaseIncidentEdge inEdge in incidentEvent.IncomingEdges) {
                if (inEdge == edge)
                    continue;
                if (inEdge.FromIncidentEvent.SubGraphColor == 0)
                    ColorSubGraphs(edge, inEdge.FromIncidentEvent, leftNodes, iColor);
            }
        }
        /// <summary>
        /// Only edges with neither end in iMainColor are added, so edges that join the main part to
        /// the rest are left out.
        /// </summary>
        static public CellGrid BuildSubGraph(IncidentDiagram incidents, int iMainColor)
        {
            CellGrid subGraphGrid = new CellGrid();

            foreach (BaseIncidentEdge edge in incidents.FullyConnectedEdges) {
                if (edge.FromIncidentEvent.SubGraphColor != iMainColor && edge.ToIncidentEvent.SubGraphColor != iMainColor)
                    GridPlacer.AddEdge(subGraphGrid, edge);
            }
            foreach (BaseIncidentEvent incidentEvent in incidents.BaseIncidentEvents) {
                if (incidentEvent.SubGraphColor != iMainColor)
                    GridPlacer.AddEvent(subGraphGrid, incidentEvent);
            }
            return subGraphGrid;
        }
        static public void PlaceSubGraph(IncidentDiagram incidents, BaseIncidentEdge edge, int iColor, int iToX, CellGrid layout)
        {
            int iVer;
            // iVer is the Y gap from the moved part's end of the edge to the other end, so an
            // offset of iVer lines them up horizontally.
            if (iColor == edge.FromIncidentEvent.SubGraphColor)
                iVer = edge.ToIncidentEvent.TopologicalY - edge.FromIncidentEvent.TopologicalY;
            else if (iColor == edge.ToIncidentEvent.SubGraphColor)
                    iVer = edge.FromIncidentEvent.TopologicalY - edge.ToIncidentEvent.TopologicalY;
            else
                throw new ApplicationException("TrimSubGraphColor: Wrong SubGraph Nodes Colors");

            Console.WriteLine("HorDif={0}, iVer={1}", iToX, iVer);
            int iCountVer = 0;
            int sign = 1;
            // Offsets are tried in the order iVer, iVer+1, iVer-1, iVer+2, iVer-2 and so on,
            // because sign flips each pass and iCountVer grows after every negative pass.
            do {
                if (sign < 0) iCountVer++;
                sign *= (-1);

                // Each attempt works on a new Clone of layout; layout itself is only changed after
                // an offset is found.
                CellGrid subGraphGrid2 = layout.Clone();
                bool fits = true;
                foreach (BaseIncidentEdge edge2 in incidents.FullyConnectedEdges) {
                    // Only edges with both ends in the moved part are checked, and they are
                    // checked before its events.
                    if (edge2.FromIncidentEvent.SubGraphColor == iColor && edge2.ToIncidentEvent.SubGraphColor == iColor)
                    {
                        Console.WriteLine("Added code: {0}, {1} + {2}", edge2.Text, iToX, iVer + iCountVer*sign);
                        if (!GridPlacer.IsEdgePathFree(subGraphGrid2, edge2, iToX, iVer + iCountVer*sign))
                        {
                            Console.WriteLine("Failure!");
                            fits = false;
                            break;
                        }
                    }
                }
                // In a do-while, continue jumps to the true condition and starts the next offset.
                if (!fits)
                    continue;
                foreach (BaseIncidentEvent node2 in incidents.BaseIncidentEvents) {
                    if (node2.SubGraphColor == iColor) {
                        Console.WriteLine("Added node: {0}, {1} + {2}", node2.Text, iToX, iVer + iCountVer * sign);
                        if (!GridPlacer.IsEventSlotFree(subGraphGrid2, node2, iToX, iVer + iCountVer*sign))
                        {
                            Console.WriteLine("Failure!");
                            fits = false;
                            break;
                        }
                    }
                }
                if (!fits)
                    continue;
                // all nodes and edges were added without collisions
                break;
            } while (true);
            Console.WriteLine("Total offset: {0}", (iVer + iCountVer * sign));
            foreach (BaseIncidentEdge edge1 in incidents.FullyConnectedEdges) {
                BaseIncidentEdge edge2 = edge1;
                if (edge2.FromIncidentEvent.SubGraphColor == iColor && edge2.ToIncidentEvent.SubGraphColor == iColor) {
                    // Edges move only vertically, while events below also move by iToX.
                    edge2.TopologicalY += (iVer + iCountVer * sign);
                }
            }
            foreach (BaseIncidentEvent node1 in incidents.BaseIncidentEvents) {
                if (node1.SubGraphColor == iColor) {
                    node1.TopologicalX += iToX;
                    node1.TopologicalY += (iVer + iCountVer * sign);
                }
            }
            // The moved items go into layout only after their coordinates are updated, so the grid
            // receives their final positions.
            foreach (BaseIncidentEdge edge1 in incidents.FullyConnectedEdges) {
                BaseIncidentEdge edge2 = edge1;
                if (edge2.FromIncidentEvent.SubGraphColor == iColor && edge2.ToIncidentEvent.SubGraphColor == iColor) {
                    GridPlacer.AddEdge(layout, edge2);
                }
            }
            foreach (BaseIncidentEvent node1 in incidents.BaseIncidentEvents) {
                if (node1.SubGraphColor == iColor) {
                    GridPlacer.AddEvent(layout, node1);
                }
            }
        }
    }
    /// <summary>Exception of the diagram layout.</summary>
    sealed internal class LayoutException : ApplicationException
    {
        /// <summary>
        /// Passes the message unchanged to ApplicationException.
        /// </summary>
        public LayoutException(string message) : base(message)
        {
        }
    }

}
