/*
 * Shifts a connected group of incident-diagram events one column right or left in a cell grid, and
 * moves edges vertically to clear blocked paths. LayoutForward and LayoutBackward start a
 * depth-first walk through VisitEvent, ProbeCell, CheckEdgeSpace, VisitEdgeEnds and
 * VisitControlCausations. The walk collects the events that must move with the start event and the
 * edges that must be rerouted. Every call of the walk shares one stack of events in progress and
 * one visited list. After the walk, the callers shift TopologicalX, try to place the diagram, and
 * undo the shift if placement fails. RouteEdge clears an edge's row separately, pushing occupants
 * down or up through the Extricate overloads, which can recurse back into RouteEdge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
namespace ActionEnumeration
{
    /// <summary>
    /// Holds no state apart from the trace flag; every method receives the grid and the walk
    /// collections as arguments.
    /// </summary>
    static class DiagramLayout5
    {
        /// <summary>
        /// Gates the walk's Console trace output; the "No Can Do", "BAILING OUT" and Extricate
        /// messages print regardless of it.
        /// </summary>
        static bool debugTrace = false;
        /// <summary>
        /// Moves the start event, and every event it pushes, one column right. Returns false, with
        /// all X values restored, if the diagram cannot be placed afterwards.
        /// </summary>
        public static bool LayoutForward(CellGrid grid, BaseIncidentEvent startEvent)
        {
            List<BaseIncidentEvent> visitedEvents =
                new List<BaseIncidentEvent>();
            List<BaseIncidentEdge> routedEdges =
                new List<BaseIncidentEdge>();
            // Shift 1 and depth 0 start the walk. The recursion fills visitedEvents with every
            // event that must move, and routedEdges with adjacent-column edges whose far end was
            // not pulled along.
            VisitEvent(grid,
                new Stack<BaseIncidentEvent>(),
                visitedEvents,
                routedEdges, startEvent, 1, 0);
            // Each visited event moves exactly one column here; the shift passed down the walk
            // only decides how far ahead cells are probed.
            foreach (BaseIncidentEvent incidentEvent in visitedEvents)
            {
                incidentEvent.TopologicalX++;
            }
            // The start event's parent is cast to IncidentDiagram, and placement is attempted with
            // the edges collected for rerouting.
            if (!DiagramLayout2.TryPlaceDiagram((IncidentDiagram)startEvent.Parent, grid, routedEdges))
            {
                // Undoing the shift keeps the events' X values matching the grid as it stood
                // before the attempt.
                foreach (BaseIncidentEvent incidentEvent in visitedEvents)
                {
                    incidentEvent.TopologicalX--;
                }
                Console.WriteLine("No Can Do");
                return false;
            }
            else
            {
                // Gives each collected edge a row. A lone outgoing edge takes its source's row,
                // and a lone incoming edge takes its target's row; when both counts are 1 the
                // second assignment wins. Example: a source with 1 outgoing edge at Y=3 and a
                // target with 2 incoming edges at Y=5 give Y=3.
                foreach (BaseIncidentEdge edge in routedEdges)
                {
                    int outgoingCount = edge.FromIncidentEvent.OutgoingEdges.Length;
                    int incomingCount = edge.ToIncidentEvent.IncomingEdges.Length;
                    if (outgoingCount == 1 && incomingCount >= 1)
                        edge.TopologicalY = edge.FromIncidentEvent.TopologicalY;
                    if (outgoingCount >= 1 && incomingCount == 1)
                        edge.TopologicalY = edge.ToIncidentEvent.TopologicalY;
                    TopologicalLayout.PlaceEdge(grid, edge);
                }
                return true;
            }
        }
        /// <summary>
        /// Mirror of LayoutForward with shift -1: visited events move one column left, and move
        /// back right if placement fails.
        /// </summary>
        public static bool LayoutBackward(CellGrid grid, BaseIncidentEvent startEvent)
        {
            List<BaseIncidentEvent> visitedEvents =
                new List<BaseIncidentEvent>();
            List<BaseIncidentEdge> routedEdges =
                new List<BaseIncidentEdge>();
            VisitEvent(grid,
                new Stack<BaseIncidentEvent>(),
                visitedEvents,
                routedEdges, startEvent, -1, 0);
            foreach (BaseIncidentEvent incidentEvent in visitedEvents)
            {
                incidentEvent.TopologicalX--;
            }
            if (!DiagramLayout2.TryPlaceDiagram((IncidentDiagram)startEvent.Parent, grid, routedEdges))
            {
                foreach (BaseIncidentEvent incidentEvent in visitedEvents)
                {
                    incidentEvent.TopologicalX++;
                }
                Console.WriteLine("No Can Do");
                return false;
            }
            else
            {
                // Uses the same row choice as the forward case, applied after the leftward shift.
                foreach (BaseIncidentEdge edge in routedEdges)
                {
                    int outgoingCount = edge.FromIncidentEvent.OutgoingEdges.Length;
                    int incomingCount = edge.ToIncidentEvent.IncomingEdges.Length;
                    if (outgoingCount == 1 && incomingCount >= 1)
                        edge.TopologicalY = edge.FromIncidentEvent.TopologicalY;
                    if (outgoingCount >= 1 && incomingCount == 1)
                        edge.TopologicalY = edge.ToIncidentEvent.TopologicalY;
                    TopologicalLayout.PlaceEdge(grid, edge);
                }
                return true;
            }
        }
        /// <summary>
        /// Builds two spaces per depth level for trace output; depth 0 gives an empty string.
        /// </summary>
        static string Indent(int depth)
        {
            string spaceStr = "";
            for (int n = 0; n < depth; n++) spaceStr += "  ";
            return spaceStr;
        }
        /// <summary>
        /// Entry point of the walk with recurse true, so unvisited neighbours in adjacent columns
        /// can be pulled along.
        /// </summary>
        public static void VisitEvent(CellGrid grid, Stack<BaseIncidentEvent> stack,
            List<BaseIncidentEvent> visited,
            List<BaseIncidentEdge> edges, BaseIncidentEvent incidentEvent, int shift, int depth)
        {
            VisitEvent(grid, stack, visited,
            edges, incidentEvent, shift, depth, true);
        }
        /// <summary>
        /// Depth-first walk that marks an event as moving, follows edges whose far ends its move
        /// would collide with, then probes the cells the event will slide into. A positive shift
        /// means rightward and a negative shift leftward. The magnitude is how many columns of
        /// clearance are checked.
        /// </summary>
        public static void VisitEvent(CellGrid grid, Stack<BaseIncidentEvent> stack,
            List<BaseIncidentEvent> visited,
            List<BaseIncidentEdge> edges, BaseIncidentEvent incidentEvent, int shift, int depth, bool recurse)
        {
            // An event already on the stack is an ancestor in this walk, so returning stops
            // cycles. The visited check below stops repeat work for events already handled.
            if (stack.Contains(incidentEvent))
            {
                return;
            }
            if (visited.Contains(incidentEvent)) return;
            // The event stays on the stack while its leading-side edges are followed, and is
            // popped before the cell probes below.
            stack.Push(incidentEvent);
            visited.Add(incidentEvent);
            if (debugTrace)
                Console.WriteLine("{0}{1}", Indent(depth), incidentEvent.Text);
            if (debugTrace)
                Console.WriteLine("{0}****{1}", Indent(depth), incidentEvent.Text);
            foreach (BaseIncidentEdge edge in incidentEvent.OutgoingEdges)
            {
                if (debugTrace)
                    Console.WriteLine("{0}g{1}", Indent(depth), edge.Text);
                if (grid != null)
                    VisitControlCausations(grid, stack, visited,
                    edges, shift, edge, depth);
                // Only the rightward walk follows outgoing edges ahead; leftward movement is
                // handled by the incoming-edge loop below.
                if (grid != null && shift > 0)
                {
                    // n1 is the shortfall between the columns needed and the edge's FreeSpace.
                    // Example: shift 1 with FreeSpace 0 gives n1 = 1, so the target must move too.
                    // FreeSpace 1 gives n1 = 0, so the target is not walked.
                    int n1 = Math.Abs(shift) - edge.FreeSpace;
                    if (n1 > 0)
                    {
                        if (shift < 0) n1 = -n1;
                        if (debugTrace)
                            Console.WriteLine("{0}fs {1}->{2}", Indent(depth), edge.Text, incidentEvent.Text);
                        // The target is walked with only the shortfall as its shift, so slack in
                        // the edge reduces how far ahead its own cells are probed.
                        VisitEvent(grid, stack, visited,
                        edges, edge.ToIncidentEvent, n1, depth + 1, recurse);
                    }
                }
            }
            // When moving left, incoming edges lead, and the same shortfall rule walks each
            // source, with n1 made negative to keep the direction.
            if (shift < 0)
            {
                foreach (BaseIncidentEdge edge in incidentEvent.IncomingEdges)
                {
                    if (grid != null && shift < 0)
                    {
                        int n1 = Math.Abs(shift) - edge.FreeSpace;
                        if (n1 > 0)
                        {
                            if (shift < 0) n1 = -n1;
                            VisitEvent(grid, stack, visited,
                            edges, edge.FromIncidentEvent, n1, depth + 1, recurse);
                        }
                    }
                }
            }
            // Popping before probing means events reached from here see a stack without this
            // event, which matters for the stack.Count test further down.
            stack.Pop();
            if (grid != null)
            {
                // Probes the cells ahead on the event's own row. Example: shift 2 at X=4 probes
                // X=5 and X=6; shift -1 at X=4 probes X=3.
                for (int n = (shift > 0 ? 1 : -1); (shift > 0 ? n <= shift : n >= shift); n += shift > 0 ? 1 : -1)
                    ProbeCell(grid, stack, visited,
                edges, shift, incidentEvent.TopologicalX + n,
                incidentEvent.TopologicalY, depth);
                if (debugTrace) Console.WriteLine("{0}ok{1}", Indent(depth), incidentEvent.Text);
                // These are the trailing-side edges: incoming edges when moving right, outgoing
                // edges when moving left.
                foreach (BaseIncidentEdge edge in shift > 0 ? incidentEvent.IncomingEdges : incidentEvent.OutgoingEdges)
                {
                    if (debugTrace)
                        Console.WriteLine("{0}u{1}", Indent(depth), edge.Text);
                    if (visited.Contains(shift > 0 ? edge.FromIncidentEvent : edge.ToIncidentEvent))
                    {
                        if (debugTrace)
                            Console.WriteLine("{0}u{1}", Indent(depth), edge.Text);
                        // ch1 is the column this edge would newly need on its row. Example moving
                        // right: an edge ending at X=6 with shift 1 gives ch1 = 6. Example moving
                        // left: a source at X=2 with shift -1 gives ch1 = 2.
                        int ch1 = edge.ToIncidentEvent.TopologicalX - 1 + shift;
                        if (shift < 0)
                            ch1 = edge.FromIncidentEvent.TopologicalX + 1 + shift;
                        int ch2 = edge.TopologicalY;
                        // An edge between adjacent columns has no interior cells in the scan
                        // RouteEdge makes, so nothing is probed for it.
                        if (edge.ToIncidentEvent.TopologicalX - edge.FromIncidentEvent.TopologicalX == 1)
                        {
                            // accros only
                            if (debugTrace)
                                Console.WriteLine("{0}X-ONLY {1}", Indent(depth), edge.Text);
                        }
                        else
                        {
                            if (grid != null)
                            {
                                if (debugTrace)
                                    Console.WriteLine("{0}u {1}", Indent(depth), edge.Text);
                                ProbeCell(grid, stack, visited,
                            edges, shift, ch1, ch2, depth);
                            }
                        }
                    }
                    else
                    {
                        // Here the far end is not in the visited list, so it does not move with
                        // this event.
                        int ch1 = edge.ToIncidentEvent.TopologicalX - 1 + shift;
                        if (shift < 0)
                            ch1 = edge.FromIncidentEvent.TopologicalX + 1 + shift;
                        int ch2 = edge.TopologicalY;
                        if (edge.ToIncidentEvent.TopologicalX - edge.FromIncidentEvent.TopologicalX == 1)
                        {
                            // accros only
                            if (debugTrace)
                                Console.WriteLine("{0}X-ONLY {1}", Indent(depth), edge.Text);
                            // Inside a nested walk with recurse on, the far end is pulled into the
                            // walk as well. Otherwise, including for the start event once popped,
                            // the edge is recorded for rerouting.
                            if ((stack.Count > 0) & recurse)
                            {
                                if (debugTrace)
                                    Console.WriteLine("{0}X-ONLY Recursive!! {1}->{2}", Indent(depth), edge.Text, edge.FromIncidentEvent);
                                VisitEvent(grid, stack, visited,
                                edges, shift > 0 ? edge.FromIncidentEvent : edge.ToIncidentEvent,
                                shift, depth + 1, recurse);
                            }
                            else
                            {
                                if (debugTrace)
                                    Console.WriteLine("{0}X-ONLY Finialising {1}", Indent(depth), edge.Text);
                                // LayoutForward or LayoutBackward later give collected edges a new
                                // row and place them.
                                edges.Add(edge);
                            }
                        }
                        else
                        {
                            if (grid != null)
                            {
                                if (debugTrace)
                                    Console.WriteLine("{0}u {1}", Indent(depth), edge.Text);
                                ProbeCell(grid, stack, visited,
                            edges, shift, ch1, ch2, depth);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Only BbmEdge edges carry controls. Each control sits one column after the previous one,
        /// starting just right of the source, and is probed on the row below the edge once per
        /// causation. Example: source X=3, edge Y=4, shift 1 and two controls probe (5,5) and then
        /// (6,5).
        /// </summary>
        static void VisitControlCausations(CellGrid grid, Stack<BaseIncidentEvent> stack,
                    List<BaseIncidentEvent> visited,
                    List<BaseIncidentEdge> edges, int shift,
                    BaseIncidentEdge edge, int depth)
        {
            if (!(edge is BbmEdge))
                return;
            BbmEdge bbmEdge = (BbmEdge)edge;

            // extra routing
            int x = bbmEdge.FromIncidentEvent.TopologicalX + 1;
            int y = bbmEdge.TopologicalY;
            if (debugTrace) Console.WriteLine("{0}{1} Probing {2}, {3}, then until {4}",
                Indent(depth), bbmEdge.Text, x, y, x + bbmEdge.IncidentControls.Count);
            foreach (IncidentControl control in bbmEdge.IncidentControls)
            {
                foreach (BscatCausation causation in control.BscatCausations)
                {
                    for (int n = shift > 0 ? 1 : -1; (shift > 0 ? n <= shift : n >= shift); n += shift > 0 ? 1 : -1)
                        ProbeCell(grid, stack, visited,
                    edges, shift, x + n, y + 1, depth);
                }
                foreach (BfaCausation causation in control.BfaCausations)
                {
                    for (int n = shift > 0 ? 1 : -1; (shift > 0 ? n <= shift :
                       n >= shift); n += shift > 0 ? 1 : -1)
                        ProbeCell(grid, stack, visited,
                    edges, shift, x + n, y + 1, depth);
                }
                x++;
            }
        }
        /// <summary>
        /// Handles whatever occupies a cell the moving group would enter, and each kind of occupant
        /// the cell holds is handled. An event joins the walk. An edge is checked for slack. A
        /// causation pulls in both ends of the edge reached through its Parent.Parent.
        /// </summary>
        static void ProbeCell(CellGrid grid, Stack<BaseIncidentEvent> stack,
                    List<BaseIncidentEvent> visited,
                    List<BaseIncidentEdge> edges, int shift,
                    int x, int y, int depth)
        {
            if (debugTrace)
                Console.WriteLine("{0}Probing at {1}, {2}",
                Indent(depth), x, y);
            BaseIncidentEvent cellEvent = grid[x, y].IncidentEvent;
            if (cellEvent != null)
            {
                // This overload walks with recurse true.
                VisitEvent(grid, stack, visited,
                                edges, cellEvent, shift, depth + 1);
            }
            if (grid[x, y].Edge != null)
            {
                BaseIncidentEdge cellEdge = grid[x, y].Edge;
                CheckEdgeSpace(grid, stack, visited,
                    edges, shift, cellEdge, depth);
            }
            if (grid[x, y].BscatCause != null)
            {
                BaseIncidentEdge parentEdge = (BaseIncidentEdge)grid[x, y].BscatCause.Parent.Parent;
                // Skipped when the owning edge's source is already in the visited list.
                if (!visited.Contains(parentEdge.FromIncidentEvent))
                    VisitEdgeEnds(grid, stack, visited,
                    edges, shift, parentEdge, depth);
            }
            if (grid[x, y].BfaCause != null)
            {
                BaseIncidentEdge parentEdge = (BaseIncidentEdge)grid[x, y].BfaCause.Parent.Parent;
                if (!visited.Contains(parentEdge.FromIncidentEvent))
                    VisitEdgeEnds(grid, stack, visited,
                    edges, shift, parentEdge, depth);
            }
        }
        /// <summary>
        /// An edge in the way is left alone only when it has at least |shift| free columns and its
        /// moving-side end is already visited. The moving-side end is the source when moving right
        /// and the target when moving left. Otherwise both ends join the walk; for example, shift 1
        /// with FreeSpace 0 always visits both ends.
        /// </summary>
        static void CheckEdgeSpace(CellGrid grid, Stack<BaseIncidentEvent> stack,
                    List<BaseIncidentEvent> visited,
                    List<BaseIncidentEdge> edges, int shift,
                    BaseIncidentEdge edge, int depth)
        {
            if ((edge.FreeSpace >= Math.Abs(shift))
                && visited.Contains(shift > 0 ? edge.FromIncidentEvent : edge.ToIncidentEvent))
                return;
            VisitEdgeEnds(grid, stack, visited,
                    edges, shift, edge, depth);
        }
        /// <summary>
        /// Walks both endpoints with the same shift; the stack and visited checks in VisitEvent
        /// skip ends already being handled.
        /// </summary>
        static void VisitEdgeEnds(CellGrid grid, Stack<BaseIncidentEvent> stack,
                    List<BaseIncidentEvent> visited,
                    List<BaseIncidentEdge> edges, int shift,
                    BaseIncidentEdge edge, int depth)
        {
            if (debugTrace) Console.WriteLine("{0}Not Enough Freespace at {1}", Indent(depth), edge);
            VisitEvent(grid, stack, visited,
                edges, edge.FromIncidentEvent, shift, depth + 1);
            VisitEvent(grid, stack, visited,
                edges, edge.ToIncidentEvent, shift, depth + 1);
        }
        /// <summary>
        /// Public entry point; it pushes displaced items downward.
        /// </summary>
        public static void RouteEdge(IncidentDiagram diagram, CellGrid grid, BaseIncidentEdge edge)
        {
            RouteEdge(diagram, grid, edge, true);
        }
        /// <summary>
        /// Repeatedly tests the edge's row and pushes the first blocking occupant one row down or
        /// up, then places the edge once no blocker is found. After 200 passes, or when an occupant
        /// cannot be moved, it falls back to reapplying the whole layout.
        /// </summary>
        static void RouteEdge(IncidentDiagram diagram, CellGrid grid, BaseIncidentEdge edge, bool moveDown)
        {
            int attempts = 0;
            while (true)
            {
                attempts++;
                // Each pass lifts the edge out and rebuilds the grid, so the test never meets the
                // edge itself and sees positions changed by Extricate.
                GridPlacer.RemoveEdge(grid, edge);
                GridPlacer.RebuildGrid(grid); // sanity check
                // This check comes after the removal, so on the fail-safe path the edge is not in
                // the grid when ApplyLayout runs.
                if (attempts > 200)
                    break;
                if (!GridPlacer.IsEdgePathFree(grid, edge)) // test conflict
                {
                    // Scans the interior columns only. Example: a source at X=2 and a target at
                    // X=6 give x=3 and xmax=3, so columns 3, 4 and 5 on the edge's row.
                    int x, xmax;
                    x = edge.FromIncidentEvent.TopologicalX + 1;
                    xmax = edge.ToIncidentEvent.TopologicalX - x;
                    int y = edge.TopologicalY;
                    bool retry = false;
                    bool bail = false;
                    for (int n = 0; n < xmax; n++)
                    {
                        CellGrid.CellContent cell = grid[x + n, y];
                        if (cell.IsLinked)
                        {
                            // The edge was just removed, so finding it in a cell raises
                            // ApplicationException instead of moving it.
                            if (cell.Edge == edge)
                                throw new ApplicationException();
                            try
                            {
                                // Only the first blocker moves per pass; the next pass re-tests
                                // against a rebuilt grid.
                                Extricate(grid, cell, moveDown);
                            }
                            catch (LayoutException) { bail = true; break; }
                            retry = true;
                            break;
                        }
                        // Controls on a BbmEdge take the first columns after the source. A control
                        // with causations also needs the cell one row below, which is cleared the
                        // same way.
                        if (edge is BbmEdge)
                        {
                            BbmEdge bbmEdge = (BbmEdge)edge;
                            if (n < bbmEdge.IncidentControls.Count)
                            {
                                IncidentControl control = bbmEdge.IncidentControls[n];
                                cell = grid[x + n, y + 1];
                                if ((control.BscatCausations.Count > 0 || control.BfaCausations.Count > 0) && cell.IsLinked)
                                {
                                    if (cell.Edge == bbmEdge)
                                        throw new ApplicationException();
                                    // Meeting the edge itself, or the control's parent, in that
                                    // lower cell raises ApplicationException.
                                    if (cell.Edge == control.Parent)
                                        throw new ApplicationException();
                                    try
                                    {
                                        Extricate(grid, cell, moveDown);
                                    }
                                    catch (LayoutException) { bail = true; break; }
                                    retry = true;
                                    break;
                                }
                            }
                        }
                    }
                    // A LayoutException from Extricate ends routing and goes to the fail-safe
                    // exit.
                    if (bail)
                        break;
                    if (retry)
                        continue;
                }
                // exit PD loop
                GridPlacer.AddEdge(grid, edge); // update diag
                return;
            }
            // fail-safe exit
            Console.WriteLine("BAILING OUT");
            // Reapplies the whole layout as the fallback, passing false as given.
            TopologicalLayout.ApplyLayout(diagram, grid, false); // final reorder
        }

        /// <summary>
        /// Moves the cell's occupant, checking for an edge first, then an event, then causations. A
        /// cell with none of these raises LayoutException, which RouteEdge turns into its fail-safe
        /// exit.
        /// </summary>
        static void Extricate(CellGrid grid, CellGrid.CellContent cell, bool moveDown)
        {
            if (cell.Edge != null) // edge
                Extricate(grid, cell.Edge, moveDown);
            else if (cell.IncidentEvent != null) // event
                Extricate(grid, cell.IncidentEvent, moveDown);

            else if (cell.BscatCause != null) // bscat
                Extricate(grid, cell.BscatCause, moveDown);
            else if (cell.BfaCause != null)
                Extricate(grid, cell.BfaCause, moveDown);
            else
                throw new LayoutException("Should not happen");
        }

        /// <summary>
        /// Causations are never moved: a blocking BscatCausation raises LayoutException, so
        /// RouteEdge gives up on that edge.
        /// </summary>
        static void Extricate(CellGrid grid, BscatCausation causation, bool moveDown)
        {
            throw new LayoutException("Should not happen");
        }
        /// <summary>
        /// Same as the BscatCausation case, for a blocking BfaCausation.
        /// </summary>
        static void Extricate(CellGrid grid, BfaCausation causation, bool moveDown)
        {
            throw new LayoutException("Should not happen");
        }

        /// <summary>
        /// Shifts the blocking edge one row, then routes it again with a nested RouteEdge that has
        /// its own 200-pass cap, so displacement can cascade row by row.
        /// </summary>
        static void Extricate(CellGrid grid, BaseIncidentEdge edge, bool moveDown)
        {
            Console.WriteLine("e=" + edge.Text);
            GridPlacer.RemoveEdge(grid, edge);
            if (moveDown)
            {
                edge.TopologicalY++;
            }
            else
                edge.TopologicalY--;
            RouteEdge((IncidentDiagram)edge.Parent, grid, edge, moveDown);
        }
        /// <summary>
        /// Moves the blocking event one row. If the new cell is occupied, that occupant is pushed
        /// the same way, chaining until a free cell is reached or an Extricate overload throws. The
        /// next RouteEdge pass calls RebuildGrid before testing again.
        /// </summary>
        static void Extricate(CellGrid grid, BaseIncidentEvent incidentEvent, bool moveDown)
        {
            Console.WriteLine("n=" + incidentEvent.Text);
            GridPlacer.RemoveEvent(grid, incidentEvent);
            if (moveDown)
            {
                incidentEvent.TopologicalY++;
            }
            else
                incidentEvent.TopologicalY--;
            // Reads the cell at the event's new position.
            CellGrid.CellContent cell = grid[incidentEvent.TopologicalX, incidentEvent.TopologicalY];
            if (cell.IsLinked)
            Extricate(grid, cell, moveDown);
        }
    }
}
