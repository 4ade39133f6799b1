/*
 * Adjusts incident edge rows after a layout. Edges between two events on the same row are pulled
 * onto that row when the grid has room, and zero-length edges are snapped to a row of one of their
 * events. Each edge move removes the edge from the CellGrid, changes TopologicalY and adds it
 * back, so the grid and the model stay in step. The logging methods print through StringTable and
 * also rewrite the rows of zero-length incoming edges.
 */
using System;
using Northwoods.Go;
using Tordaza.BowTieXP.Data.Incidents;
namespace ActionEnumeration
{
    static class LayoutHelpers
    {
        public static void FixEdgesOfEvent(CellGrid grid, BaseIncidentEvent incidentEvent)
        {
            foreach (BaseIncidentEdge incoming in incidentEvent.IncomingEdges)
                FixEdgeOffset(grid, incidentEvent, incoming);

            foreach (BaseIncidentEdge outgoing in incidentEvent.OutgoingEdges)
                FixEdgeOffset(grid, incidentEvent, outgoing);
        }

        public static void FixEdgeOffset(CellGrid grid, BaseIncidentEvent incidentEvent, BaseIncidentEdge edge)
        {
            // Only edges whose two events share a row, but which sit on some other row, are
            // candidates for straightening.
            if (edge.ToIncidentEvent.TopologicalY == edge.FromIncidentEvent.TopologicalY)
                if (edge.TopologicalY != edge.ToIncidentEvent.TopologicalY)
                {
                    if (GridPlacer.IsEdgePathFree(grid, edge, edge.FromIncidentEvent.BowTieTopologicalX + 1, edge.FromIncidentEvent.TopologicalY, edge.ToIncidentEvent.TopologicalX - edge.FromIncidentEvent.BowTieTopologicalX + 1))
                    {
                        // Removing before changing TopologicalY and re-adding afterwards keeps the
                        // grid's occupied cells matching the edge's row; changing the row alone
                        // would leave the old cells reserved.
                        GridPlacer.RemoveEdge(grid, edge);
                        edge.TopologicalY = edge.FromIncidentEvent.TopologicalY;
                        GridPlacer.AddEdge(grid, edge);
                    }
                }

            // Runs whether or not the edge moved, so a zero-length edge always ends on its
            // target's row.
            AlignZeroLengthEdge(edge);
        }
        
        public static void AlignZeroLengthEdges(IncidentDiagram diagram)
        {
            foreach (BaseIncidentEdge edge in diagram.FullyConnectedEdges)
                if (edge.Length == 0)
                    edge.TopologicalY = edge.ToIncidentEvent.TopologicalY;
        }
        public static void AlignZeroLengthEdge(BaseIncidentEdge edge)
        {
            if (edge.Length == 0)
                edge.TopologicalY = edge.ToIncidentEvent.TopologicalY;
        }
        public static void LogEventEdges(BaseIncidentEvent incidentEvent)
        {
            Console.WriteLine(StringTable.GetResourceString(309892), incidentEvent.Text);
            int alignedCount = 0;
            // Counts incoming edges that already meet the event: zero-length ones plus those on
            // the event's own row.
            foreach (BaseIncidentEdge incoming in incidentEvent.IncomingEdges)
                if (incoming.Length == 0)
                    alignedCount++;
                else if (incoming.TopologicalY == incidentEvent.TopologicalY)
                    alignedCount++;
            // With two or more such edges, zero-length edges move to their source's row so they
            // don't all join the event's row; otherwise they take the target's row.
            if (alignedCount > 1)
            {
                foreach (BaseIncidentEdge incoming in incidentEvent.IncomingEdges)
                    if (incoming.Length == 0)
                    {
                        incoming.TopologicalY = incoming.FromIncidentEvent.TopologicalY;
                        Console.WriteLine(StringTable.GetResourceString(310019), incoming.Text, incoming.TopologicalY);
                    }
            }
            else
            {
                foreach (BaseIncidentEdge incoming in incidentEvent.IncomingEdges)
                    if (incoming.Length == 0)
                    {
                        incoming.TopologicalY = incoming.ToIncidentEvent.TopologicalY;
                        Console.WriteLine(StringTable.GetResourceString(310070), incoming.Text, incoming.TopologicalY);
                    }
            }
        }
        public static void LogOutgoingPaths(BaseIncidentEvent incidentEvent)
        {
            Console.WriteLine(StringTable.GetResourceString(310121), incidentEvent.Text);
            // Applies LogEventEdges, including its row changes, to each direct successor.
            foreach (BaseIncidentEdge outgoing in incidentEvent.OutgoingEdges)
                LogEventEdges(outgoing.ToIncidentEvent);
        }
    }
}
