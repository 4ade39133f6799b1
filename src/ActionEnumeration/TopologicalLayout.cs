/*
 * Lays out an incident diagram as integer columns (TopologicalX) and rows (TopologicalY) and fills
 * a CellGrid with the result. Barrier-based diagrams get columns by longest distance from events
 * without incoming edges. The longest chain of unplaced edges is then laid out along one row,
 * again and again, with each edge and event sliding to the nearest free row. Other diagrams are
 * laid out by DiagramLayout3 and the grid is rebuilt from their positions. The placed, length_to
 * and predecessor fields are scratch state reset before each use, and the change can be recorded
 * as one command holding start and end states.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using Tordaza.BowTieXP.Data.Incidents;
namespace ActionEnumeration
{
    public static class TopologicalLayout
    {
        public static void ApplyLayout(IncidentDiagram diagram, CellGrid grid)
        {
            ApplyLayout(diagram, grid, true);
        }
        public static void ApplyLayout(IncidentDiagram diagram, CellGrid grid, bool recordCommand)
        {
            // Stays null when recordCommand is false; the closing block checks the same flag
            // before using it.
            Tordaza.BowTieXP.LayoutChangedCommand command = null;
            if (recordCommand)
            {
                command = new Tordaza.BowTieXP.LayoutChangedCommand(diagram, DiagramStrings.BscatRenderer_AutomaticLayout);
                command.RecordStartState();
            }

            if (diagram.IsBarrierBasedMethodology)
            {
                List<BaseIncidentEvent> orderedEvents = ComputeTopologicalOrder(diagram);
                LayoutBarrierBased(diagram, grid, orderedEvents);
            }
            else
            {
                DiagramLayout3.ApplyLayout(diagram);
                RebuildGrid(diagram, grid);
            }
            LayoutHelpers.AlignZeroLengthEdges(diagram);

            if (recordCommand)
            {
                command.RecordEndState();
                Tordaza.BowTieXP.CommandManager.Inst.AddCommand(command);
            }
        }

        private static List<BaseIncidentEvent> ComputeTopologicalOrder(IncidentDiagram diagram)
        {
            // Reset first because AssignColumns only ever raises TopologicalX.
            foreach (BaseIncidentEvent incidentEvent in diagram.BaseIncidentEvents)
                incidentEvent.TopologicalX = 0;

            List<BaseIncidentEvent> roots = new List<BaseIncidentEvent>();
            foreach (BaseIncidentEvent candidate in diagram.BaseIncidentEvents)
                if (candidate.IncomingEdges.Length == 0)
                    roots.Add(candidate);

            Stack<BaseIncidentEvent> visiting = new Stack<BaseIncidentEvent>();
            List<Int32> columnCounts = new List<Int32>();
            // Roots start in column 1, and each event ends in the largest column reached over all
            // paths from any root.
            foreach (BaseIncidentEvent root in roots)
                AssignColumns(visiting, columnCounts, root, 1);

            List<BaseIncidentEvent> sortedEvents = new List<BaseIncidentEvent>();
            foreach (BaseIncidentEvent incidentEvent in diagram.BaseIncidentEvents)
                sortedEvents.Add(incidentEvent);

            // FindLongestPath relies on this column order. Roots are moved afterwards, so their
            // place in the list reflects their column before the move.
            sortedEvents.Sort((left, right) => left.TopologicalX.CompareTo(right.TopologicalX));

            foreach (BaseIncidentEvent root in roots)
            {
                int column = root.TopologicalX;

                if (root.OutgoingEdges.Length > 0)
                {
                    BaseIncidentEdge firstEdge = root.OutgoingEdges[0];
                    // A root is moved to just before its nearest successor, leaving MinLength free
                    // columns. Example: successors in column 5 (MinLength 0) and column 4
                    // (MinLength 1) give candidates 4 and 2, so the root goes to column 2.
                    column = firstEdge.ToIncidentEvent.TopologicalX - 1 - firstEdge.MinLength;
                }
                foreach (BaseIncidentEdge outgoing in root.OutgoingEdges)
                {
                    int candidateColumn = outgoing.ToIncidentEvent.TopologicalX - 1 - outgoing.MinLength;
                    if (candidateColumn < column)
                        column = candidateColumn;
                }
                root.TopologicalX = column;
            }
            return sortedEvents;
        }

        private static void AssignColumns(Stack<BaseIncidentEvent> visiting, List<Int32> columnCounts, BaseIncidentEvent incidentEvent, int column)
        {
            // Skipping events already on the current recursion path stops endless recursion around
            // a cycle.
            if (visiting.Contains(incidentEvent)) return;

            if (incidentEvent.TopologicalX < column)
            {
                incidentEvent.TopologicalX = column;
                // columnCounts holds the last row handed out per column, and the event takes the
                // incremented count. When the list must grow to reach the column, the event gets
                // row 0 and the entry stays 0, so the next event raised into that column gets row
                // 1.
                if (columnCounts.Count > column)
                {
                    columnCounts[column]++;
                    incidentEvent.TopologicalY = columnCounts[column];
                }
                else
                {
                    while (columnCounts.Count <= column)
                        columnCounts.Add(0);
                    incidentEvent.TopologicalY = 0;
                }
            }

            visiting.Push(incidentEvent);
            foreach (BaseIncidentEdge outgoing in incidentEvent.OutgoingEdges)
            {
                // Successors are visited even when this event was not raised, using the passed-in
                // column plus MinLength plus one.
                AssignColumns(visiting, columnCounts, outgoing.ToIncidentEvent, column + outgoing.MinLength + 1);
            }
            visiting.Pop();
        }
        
        private static void RebuildGrid(IncidentDiagram diagram, CellGrid grid)
        {
            foreach (BaseIncidentEvent incidentEvent in diagram.BaseIncidentEvents)
            {
                incidentEvent.placed = false;
            }

            foreach (BaseIncidentEdge edge in diagram.BaseIncidentEdges)
            {
                edge.placed = false;
            }

            // Filled with every event, then every edge, at the positions DiagramLayout3 produced.
            // It is passed to CopyFrom because reassigning the parameter would not reach the
            // caller's grid.
            CellGrid newGrid = new CellGrid();

            foreach (BaseIncidentEvent incidentEvent in diagram.BaseIncidentEvents)
                GridPlacer.AddEvent(newGrid, incidentEvent);

            foreach (BaseIncidentEdge edge in diagram.BaseIncidentEdges)
                GridPlacer.AddEdge(newGrid, edge);

            grid.CopyFrom(newGrid);
        }

        private static void LayoutBarrierBased(IncidentDiagram diagram, CellGrid grid, List<BaseIncidentEvent> orderedEvents)
        {
            LayoutByLongestPaths(diagram, grid, orderedEvents);
        }

        private static void LayoutByLongestPaths(IncidentDiagram diagram, CellGrid grid, List<BaseIncidentEvent> orderedEvents)
        {
            // All rows restart at 0, so only the columns from AssignColumns carry into placement.
            foreach (BaseIncidentEdge edge in diagram.BaseIncidentEdges)
            {
                edge.placed = false;
                edge.TopologicalY = 0;
            }

            foreach (BaseIncidentEvent incidentEvent in diagram.BaseIncidentEvents)
            {
                incidentEvent.placed = false;
                incidentEvent.TopologicalY = 0;
            }

            // we will build a new layout in raster form and write the x and y positions into the model
            CellGrid newGrid = new CellGrid();

            // as long as we are not done...
            while (orderedEvents.Count > 0)
            {
                // find the longest path along edges not yet placed
                List<BaseIncidentEdge> path = FindLongestPath(orderedEvents);
                // PlaceEdge marks each edge it handles as placed, so every pass consumes at least
                // one edge. orderedEvents never shrinks, so an empty path, meaning no unplaced
                // edge remains, is the only exit.
                if (path.Count > 0)
                    PlacePath(newGrid, path);
                else
                {
                    break;
                }
            }

            // Events on no path, such as ones with no edges, are placed in their column starting
            // from row 0.
            foreach (BaseIncidentEvent incidentEvent in orderedEvents)
                if (!incidentEvent.placed)
                    PlaceEvent(newGrid, incidentEvent, incidentEvent.TopologicalX, 0);

            grid.CopyFrom(newGrid);

        }

        private static List<BaseIncidentEdge> FindLongestPath(List<BaseIncidentEvent> orderedEvents)
        {
            // reset all events
            foreach (BaseIncidentEvent incidentEvent in orderedEvents)
            {
                // -1 marks an event not yet reached by any unplaced edge.
                incidentEvent.length_to = -1;
                incidentEvent.predecessor = null;
            }

            // update length_to along long edges
            foreach (BaseIncidentEvent incidentEvent in orderedEvents)
            {
                foreach (BaseIncidentEdge edge in incidentEvent.OutgoingEdges)
                {
                    if (edge.placed)
                        continue;
                    // Going in column order settles each source before its edges are relaxed, as
                    // long as edges lead to later columns. Each edge adds MinLength plus one: from
                    // a fresh source at -1, MinLength 0 gives 0, then MinLength 2 gives 3. The <=
                    // lets a later equal-length edge become the predecessor.
                    if (edge.ToIncidentEvent.length_to <= incidentEvent.length_to + 1 + edge.MinLength)
                    {
                        edge.ToIncidentEvent.length_to = incidentEvent.length_to + 1 + edge.MinLength;
                        edge.ToIncidentEvent.predecessor = edge;
                    }
                }
            }

            // take last one with least layout cost

            int maxLength = 0;
            BaseIncidentEdge lastEdge = null;

            foreach (BaseIncidentEvent incidentEvent in orderedEvents)
            {
                // Ties go to the later event and events at -1 are never chosen; if none reaches 0,
                // lastEdge stays null and the path is empty.
                if (incidentEvent.length_to >= maxLength)
                {
                    maxLength = incidentEvent.length_to;
                    lastEdge = incidentEvent.predecessor;
                }
            }

            // walk back from there to build sequence

            List<BaseIncidentEdge> path = new List<BaseIncidentEdge>();

            // The walk stops at an event with no predecessor, or when an edge would repeat.
            while (lastEdge != null && !path.Contains(lastEdge))
            {
                path.Insert(0, lastEdge);
                lastEdge = lastEdge.FromIncidentEvent.predecessor;
            }

            return path;
        }

        private static void PlacePath(CellGrid grid, List<BaseIncidentEdge> path)
        {
            // The chain starts on row 0 and each later edge tries the row where the previous edge
            // landed, keeping the chain straight where the grid allows.
            int row = 0;
            foreach (BaseIncidentEdge edge in path)
            {
                PlaceEdge(grid, edge, edge.FromIncidentEvent.TopologicalX + 1, edge.ToIncidentEvent.TopologicalX, row);
                row = edge.TopologicalY;
                // The source is placed after its outgoing edge, on that edge's row; events placed
                // by an earlier path keep their row.
                if (!edge.FromIncidentEvent.placed)
                    PlaceEvent(grid, edge.FromIncidentEvent, edge.FromIncidentEvent.TopologicalX, row);
            }
            // Callers pass only non-empty paths, so this index is valid.
            BaseIncidentEvent lastEvent = path[path.Count - 1].ToIncidentEvent;
            if (!lastEvent.placed)
                PlaceEvent(grid, lastEvent, lastEvent.TopologicalX, row);
        }

        public static void PlaceEvent(CellGrid grid, BaseIncidentEvent incidentEvent)
        {
            PlaceEvent(grid, incidentEvent, incidentEvent.TopologicalX, incidentEvent.TopologicalY);
        }

        private static void PlaceEvent(CellGrid grid, BaseIncidentEvent incidentEvent, int column, int row)
        {
            // Flagged before the search so the final pass in LayoutByLongestPaths skips it.
            incidentEvent.placed = true;
            int offset = 0;
            int direction = 1;
            // Tries rows in the order row, row-1, row+1, row-2, row+2 and so on until a slot is
            // free.
            while (!GridPlacer.IsEventSlotFree(grid, column, row + direction * offset))
            {
                direction = -1 * direction;
                if (direction < 0)
                    offset++;
            }
            incidentEvent.TopologicalX = column;
            incidentEvent.TopologicalY = row + direction * offset;
            GridPlacer.AddEvent(grid, incidentEvent);
        }
        
        public static void PlaceEdge(CellGrid grid, BaseIncidentEdge edge)
        {
            PlaceEdge(grid, edge, edge.FromIncidentEvent.TopologicalX + 1, edge.ToIncidentEvent.TopologicalX, edge.TopologicalY);
        }

        private static void PlaceEdge(CellGrid grid, BaseIncidentEdge edge, int startColumn, int endColumn, int row)
        {
            edge.placed = true;
            int offset = 0;
            int direction = 1;
            // Covers the columns between the events: source in column 2 and target in column 6
            // give start 3 and length 3.
            int length = endColumn - startColumn;
            if (length > 0)
            {
                while (!GridPlacer.IsEdgePathFree(grid, edge, startColumn, row + direction * offset, length))
                {
                    direction = -1 * direction;
                    if (direction < 0)
                        offset++;
                }
                edge.TopologicalY = row + direction * offset;

                GridPlacer.AddEdge(grid, edge);
            }
            else
            {
                // No cells are reserved and the edge takes its target's row; inside PlacePath the
                // target may not be placed yet, so this reads whatever row it holds then.
                edge.TopologicalY = edge.ToIncidentEvent.TopologicalY;
            }
        }
    }
}
