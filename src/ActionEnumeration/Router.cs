/*
 * Plans routes across a GridLayout and then spreads routes that share cells onto parallel tracks.
 * RouteBetweenAgents picks the closest pair of cells belonging to two agents and hands them to
 * FindRoute. FindRoute runs a best-first search over open and closed lists of CellLayout nodes,
 * walks parent links back from the goal into PathSteps, and tags each step with the
 * ValidationState that GetDirection computes for its move. The route is then trimmed at occupied
 * ends and its first jog straightened. ResolveConflicts groups route segments by the cells they
 * start or end on, separately for horizontal and vertical moves, and AssignTracks gives each group
 * of overlapping segments its own track indices.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ActionEnumeration
{
    /// <summary>
    /// Holds no state, so one instance can plan and resolve any number of routes.
    /// </summary>
    public sealed class Router
    {
        public Router() {}
        /// <summary>
        /// Returns null when either agent is missing from grid.Nodes or has no cells. Otherwise it
        /// returns whatever FindRoute builds, which has no steps if no path exists.
        /// </summary>
        public TrackRoute RouteBetweenAgents(GridLayout grid, Agent2 source, Agent2 target)
        {
            Agent2[] agents = grid.Nodes.ToArray();
            int sourceIndex = Array.IndexOf(agents, source);
            int targetIndex = Array.IndexOf(agents, target);
            if(sourceIndex < 0 || targetIndex < 0) return null;
            GridCell[] sourceCells = grid.GetCellsFor(source);
            GridCell[] targetCells = grid.GetCellsFor(target);
            GridCell startCell = null;
            GridCell goalCell = null;
            // With exactly one cell on each side there is nothing to compare, so the Manhattan
            // scan is skipped.
            if(sourceCells.Length == 1 && targetCells.Length == 1)
            {
                startCell = sourceCells[0];
                goalCell = targetCells[0];
            }
            else
            {
                int shortestDistance = int.MaxValue;
                foreach(var sourceCell in sourceCells)
                {
                    foreach(var targetCell in targetCells)
                    {
                        int distance = GridCell.ManhattanDistance(sourceCell, targetCell);
                        // Strict less-than keeps the first pair found on ties. For example, source
                        // cells (0,0) and (1,0) with target (4,0) give distances 4 and 3, so the
                        // route starts at (1,0).
                        if(distance < shortestDistance)
                        {
                            startCell = sourceCell;
                            goalCell = targetCell;
                            shortestDistance = distance;
                        }
                    }
                }
            }
            // Both agents are passed as passable, so the search may cross their own cells;
            // TrimOccupiedEnds later drops those extra steps.
            return this.FindRoute(startCell, goalCell, new List<Agent2>() { source, target });
        }
        
        /// <summary>
        /// Returns true and the cell only when (column, row) lies inside the grid and that cell's
        /// OccupiedBy equals occupant; a null occupant therefore matches an empty cell.
        /// </summary>
        private bool TryGetOccupiedCell(GridLayout grid, int column, int row, Agent2 occupant, out GridCell target)
        {
            target = null;
            if(column < 0 || column >= grid.ColumnCount) return false;
            if(row < 0 || row >= grid.RowCount) return false;
            GridCell cell = grid[column, row];
            if(cell.OccupiedBy == occupant)
            {
                target = cell;
                return true;
            }
            return false;
        }
        
        /// <summary>
        /// Passes no passable agents, so apart from the goal, only unoccupied cells can be entered.
        /// </summary>
        public TrackRoute FindRoute(GridCell start, GridCell goal)
        {
            return this.FindRoute(start, goal, new List<Agent2>());
        }
        
        /// <summary>
        /// Returns null only for a null start or goal; when the goal cannot be reached it returns a
        /// route with no steps.
        /// </summary>
        private TrackRoute FindRoute(GridCell start, GridCell goal, List<Agent2> passableAgents)
        {
            if(start == null || goal == null) return null;
            GridLayout grid = start.Grid;
            List<CellLayout> closedList = new List<CellLayout>();
            List<CellLayout> openList = new List<CellLayout>();
            CellLayout startLayout = new CellLayout(start);
            openList.Add(startLayout);
            CellLayout current = startLayout;
            while(current != null)
            {
                // closedCells is a lazy Select over closedList, so every call sees the closed set
                // as it stands now. The start cell itself is never checked for passability.
                GridCell[] neighbours = GetNeighbours(grid, current, goal, closedList.Select(layout => layout.Cell), passableAgents);
                foreach(var neighbour in neighbours)
                {
                    CellLayout existing = openList.FirstOrDefault(layout => layout.Cell == neighbour);
                    CellLayout candidate = new CellLayout(neighbour);
                    candidate.Parent = current;
                    // A cell already in the open list is not added again; it only takes current as
                    // its parent when the candidate's RowOffset is lower.
                    if(existing != null)
                    {
                        if(candidate.RowOffset < existing.RowOffset)
                        {
                            existing.Parent = current;
                        }
                        continue;
                    }
                    // Level is the heuristic: ten per grid step of Manhattan distance to the goal,
                    // so a cell 3 columns and 2 rows away gets 50.
                    candidate.Level = GridCell.ManhattanDistance(candidate.Cell, goal) * 10;
                    openList.Add(candidate);
                }
                // Current moves from open to closed before the next pick, so it is never chosen
                // again and GetNeighbours no longer offers it.
                openList.Remove(current);
                closedList.Add(current);
                if(current.Cell != goal)
                {
                    current = null;
                    // An empty open list means the goal is unreachable; current stays null and the
                    // loop ends.
                    if(openList.Any())
                    {
                        int lowestKey = int.MaxValue;
                        List<CellLayout> bestLayouts = new List<CellLayout>();
                        foreach(CellLayout layout in openList)
                        {
                            int sortKey = layout.SortKey;
                            if(sortKey < lowestKey)
                            {
                                lowestKey = sortKey;
                                bestLayouts.Clear();
                            }
                            // Ties on SortKey are collected in open-list order, and Last() then
                            // takes the tied node added most recently.
                            if(sortKey == lowestKey) bestLayouts.Add(layout);
                        }
                        if(bestLayouts.Count >= 0)
                        {
                            current = bestLayouts.Last();
                        }
                    }
                    continue;
                }
                // Reaching the goal ends the loop. The goal is the last node moved to the closed
                // list, which is what the check below relies on.
                current = null;
            }
            List<PathStep> steps = new List<PathStep>();
            int closedCount = closedList.Count;
            bool reachedGoal = false;
            if(closedCount > 0)
            {
                GridCell lastCell = closedList.Last().Cell;
                reachedGoal = lastCell == goal;
            }
            if(reachedGoal)
            {
                CellLayout layout = closedList[closedCount - 1];
                // Following Parent links from the goal ends at the start layout, whose Parent is
                // unset. Inserting at index 0 puts the steps in start-to-goal order.
                while(layout != null)
                {
                    PathStep step = new PathStep(layout.Cell);
                    steps.Insert(0, step);
                    layout = layout.Parent;
                }
                if(steps.Count > 1)
                {
                    // Each step except the last gets the direction of its move to the next step;
                    // TrimOccupiedEnds sets the last one.
                    for(int index = 0; index < steps.Count - 1; index++)
                    {
                        ValidationState direction = GetDirection(steps[index].Cell, steps[index + 1].Cell);
                        steps[index].MoveDirection = direction;
                    }
                }
            }
            // Trimming must come before straightening, because StraightenFirstTurn looks at the
            // first three steps of the trimmed route.
            TrimOccupiedEnds(steps);
            this.StraightenFirstTurn(steps);
            return new TrackRoute(steps);
        }
        
        /// <summary>
        /// Turns a jog such as right, down, right into down, right when the cells allow it. With
        /// first at (0,0) moving right, second at (1,0) moving down and third at (1,1), the first
        /// step takes the second step's direction to the adjacent cell (0,1). A new step there
        /// takes the first step's old direction, which leads into (1,1).
        /// </summary>
        private void StraightenFirstTurn(List<PathStep> steps) 
        {
            if(steps.Count < 3) return;
            PathStep first = steps[0];
            GridLayout grid = first.Cell.Grid;
            PathStep second = steps[1];
            PathStep third = steps[2];
            // A jog is only rewritten when the second and third cells are free; the replacement
            // cell is checked below.
            if(second.Cell.OccupiedBy != null || third.Cell.OccupiedBy != null) return;
            if(first.MoveDirection == second.MoveDirection || first.MoveDirection != third.MoveDirection) return;
            GridCell adjacent = grid.GetAdjacentCell(first.Cell, second.MoveDirection);
            if(adjacent.OccupiedBy == null) 
            {
                ValidationState firstDirection = first.MoveDirection;
                first.MoveDirection = second.MoveDirection;
                steps[1] = new PathStep(adjacent) { MoveDirection = firstDirection };
            }
        }
        
        /// <summary>
        /// Leading steps are dropped while the next step is occupied by the same occupant as the
        /// first. A route starting on an agent's cells c1, c2 then free c3 keeps c2, c3. The tail
        /// is cut the same way, and at least one step always remains.
        /// </summary>
        private void TrimOccupiedEnds(List<PathStep> steps) 
        {
            if(steps.Any())
            {
                Agent2 firstOccupant = steps[0].Cell.OccupiedBy;
                if(firstOccupant != null)
                {
                    while(steps.Count > 1)
                    {
                        Agent2 nextOccupant = steps[1].Cell.OccupiedBy;
                        if(nextOccupant == firstOccupant)
                        {
                            steps.Remove(steps[0]);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            if(steps.Any())
            {
                Agent2 lastOccupant = steps.Last().Cell.OccupiedBy;
                if(lastOccupant != null)
                {
                    while(steps.Count > 1)
                    {
                        Agent2 previousOccupant = steps[steps.Count - 2].Cell.OccupiedBy;
                        if(previousOccupant == lastOccupant)
                        {
                            steps.Remove(steps.Last());
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }
            // The final step has no move, so it is marked Invalid. This overwrites whatever
            // direction a trimmed route left on its new last step.
            if(steps.Any()) steps.Last().MoveDirection = ValidationState.Invalid;
        }

        /// <summary>
        /// Returns the in-grid neighbours in the order right, down, left, up. That order decides
        /// which nodes end up last in the open list, and so how SortKey ties are broken.
        /// </summary>
        private GridCell[] GetNeighbours(GridLayout grid, CellLayout layout, GridCell goal, IEnumerable<GridCell> closedCells, IList<Agent2> passableAgents) 
        {
            GridCell up = null;
            GridCell right = null;
            GridCell left = null;
            GridCell down = null;
            List<GridCell> neighbours = new List<GridCell>();
            GridCell cell = layout.Cell;
            int column = cell.Column;
            int row = cell.Row;
            int columnCount = grid.ColumnCount;
            int rowCount = grid.RowCount;
            if(column > 0) left = grid[column - 1, row];
            if(column < columnCount - 1) right = grid[column + 1, row];
            if(row > 0) up = grid[column, row - 1];
            if(row < rowCount - 1) down = grid[column, row + 1];
            // A neighbour qualifies if it is not closed and is either empty, held by a passable
            // agent, or the goal itself; the goal is accepted even when occupied.
            Func<GridCell, bool> isPassable = neighbour => neighbour != null && (neighbour.OccupiedBy == null || passableAgents.Contains(neighbour.OccupiedBy) || neighbour == goal) && !closedCells.Any(closedCell => closedCell == neighbour);
            if(isPassable(right)) neighbours.Add(right);
            if(isPassable(down)) neighbours.Add(down);
            if(isPassable(left)) neighbours.Add(left);
            if(isPassable(up)) neighbours.Add(up);
            return neighbours.ToArray();
        }
        
        /// <summary>
        /// Compares Left and Top, not Column and Row. An unchanged position gives Valid. Same Left
        /// with a smaller Top gives Warning, and with a larger Top gives Critical. Same Top with a
        /// smaller Left gives Fatal, and with a larger Left gives Error. A diagonal move or a null
        /// cell gives Invalid.
        /// </summary>
        public static ValidationState GetDirection(GridCell from, GridCell to)
        {
            if(from == null || to == null) return ValidationState.Invalid;
            if(from.Left == to.Left && from.Top == to.Top) return ValidationState.Valid;
            if(from.Left == to.Left)
            {
                if(to.Top < from.Top) return ValidationState.Warning;
                return ValidationState.Critical;
            }
            if(from.Top == to.Top)
            {
                if(to.Left < from.Left) return ValidationState.Fatal;
                return ValidationState.Error;
            }
            return ValidationState.Invalid;
        }
        
        /// <summary>
        /// The order from RouteComparer also decides how segments tie in SegmentComparer. Tracks
        /// are reset on every route, even when there are fewer than two and nothing else happens.
        /// </summary>
        public void ResolveConflicts(IEnumerable<TrackRoute> routes)
        {
            List<TrackRoute> routeList = routes.ToList();
            routeList.Sort(new RouteComparer());
            foreach(var route in routeList)
            {
                route.ResetTracks();
            }
            if(routeList.Count() < 2) return;
            Dictionary<GridCell, List<Segment>> lateralNodesToRoutes = new Dictionary<GridCell, List<Segment>>();
            Dictionary<GridCell, List<Segment>> verticalNodesToRoutes = new Dictionary<GridCell, List<Segment>>();
            foreach(TrackRoute route in routeList)
            {
                for(int index = 0; index < route.Steps.Count; index++)
                {
                    PathStep step = route.Steps[index];
                    Segment segment = route.FindSegment(step);
                    Dictionary<GridCell, List<Segment>> nodesToRoutes = null;
                    // Error and Fatal are horizontal moves and Warning and Critical are vertical
                    // ones; Valid and Invalid steps are not registered anywhere.
                    if(step.MoveDirection == ValidationState.Error || step.MoveDirection == ValidationState.Fatal) nodesToRoutes = lateralNodesToRoutes; 
                    else if(step.MoveDirection == ValidationState.Warning || step.MoveDirection == ValidationState.Critical) nodesToRoutes = verticalNodesToRoutes;
                    if(nodesToRoutes != null)
                    {
                        // Each segment is registered at both the cell of this step and the cell at
                        // its EndIndex. Contains checks keep a segment from being listed twice at
                        // one cell.
                        GridCell startCell = step.Cell;
                        List<Segment> segments = null;
                        if(!nodesToRoutes.TryGetValue(startCell, out segments))
                        {
                            segments = new List<Segment>();
                            nodesToRoutes.Add(startCell, segments);
                        }
                        if(segments.Contains(segment) == false) segments.Add(segment);
                        GridCell endCell = route.Steps[segment.EndIndex].Cell;
                        if(!nodesToRoutes.TryGetValue(endCell, out segments))
                        {
                            segments = new List<Segment>();
                            nodesToRoutes.Add(endCell, segments);
                        }
                        if(segments.Contains(segment) == false) segments.Add(segment);
                    }
                }
            }
            // Cells that only one segment touches cannot conflict, so they are removed before
            // tracks are assigned.
            List<GridCell> cellsToRemove = new List<GridCell>();
            foreach(GridCell cell in verticalNodesToRoutes.Keys)
            {
                if(verticalNodesToRoutes[cell].Count <= 1) cellsToRemove.Add(cell);
            }
            foreach(GridCell cell in cellsToRemove) verticalNodesToRoutes.Remove(cell);
            cellsToRemove = new List<GridCell>();
            foreach(GridCell cell in lateralNodesToRoutes.Keys)
            {
                if(lateralNodesToRoutes[cell].Count <= 1) cellsToRemove.Add(cell);
            }
            foreach(GridCell cell in cellsToRemove) lateralNodesToRoutes.Remove(cell);
            // Horizontal groups are assigned before vertical ones.
            this.AssignTracks(routeList, lateralNodesToRoutes);
            this.AssignTracks(routeList, verticalNodesToRoutes);
        }
        
        /// <summary>
        /// Segments are handled in SegmentComparer order. A segment already given a non-negative
        /// Track by an earlier group is skipped, so each group is numbered once. For example, a
        /// group of three gets Tracks 3 and Track 0, 1, 2 in sorted order.
        /// </summary>
        private void AssignTracks(IEnumerable<TrackRoute> routes, Dictionary<GridCell, List<Segment>> nodesToRoutes) 
        {
            List<Segment> allSegments = new List<Segment>();
            foreach(GridCell cell in nodesToRoutes.Keys)
            {
                foreach(Segment segment in nodesToRoutes[cell])
                {
                    if(!allSegments.Contains(segment)) allSegments.Add(segment);
                }
            }
            allSegments.Sort(new SegmentComparer(routes));
            foreach(Segment segment in allSegments)
            {
                if(segment.Track < 0)
                {
                    List<Segment> overlapping = new List<Segment>();
                    this.CollectOverlapping(segment, nodesToRoutes, overlapping);
                    overlapping.Sort(new SegmentComparer(routes));
                    int trackCount = overlapping.Count;
                    for(int index = 0; index < overlapping.Count; index++)
                    {
                        overlapping[index].Tracks = trackCount;
                        overlapping[index].Track = index;
                    }
                }
            }
        }

        /// <summary>
        /// Gathers, depth-first, every segment that transitively shares a registered cell with this
        /// one. The collected list stops revisits, so the recursion ends. Cells from StartIndex up
        /// to but not including EndIndex are scanned.
        /// </summary>
        private void CollectOverlapping(Segment segment, Dictionary<GridCell, List<Segment>> nodesToRoutes, List<Segment> collected)
        {
            if(!collected.Contains(segment)) collected.Add(segment);
            if(segment.StartIndex < 0) return;
            for(int index = segment.StartIndex; index < segment.EndIndex; index++)
            {
                GridCell cell = segment.Route.Steps[index].Cell;
                List<Segment> segments;
                if(nodesToRoutes.TryGetValue(cell, out segments))
                {
                    foreach(Segment other in segments)
                    {
                        if(!collected.Contains(other))
                        {
                            collected.Add(other);
                            this.CollectOverlapping(other, nodesToRoutes, collected);
                        }
                    }
                }
            }
        }
        
        private sealed class SegmentComparer : IComparer<Segment>
        {
            private List<TrackRoute> routes = new List<TrackRoute>();

            public SegmentComparer(IEnumerable<TrackRoute> routes)
            {
                this.routes = routes.ToList();
            }

            /// <summary>
            /// Nulls sort first. After that segments are ordered by Extent, then by their route's
            /// position in the sorted route list, and finally by hash code.
            /// </summary>
            public int Compare(Segment x, Segment y)
            {
                if(x == null && x == null) return 0;
                if(x != null && y == null) return 1;
                if(x == null && y != null) return -1;
                if(object.ReferenceEquals(x, y)) return 0;
                int sum1 = x.Extent;
                int sum2 = y.Extent;
                int c = sum1.CompareTo(sum2);
                if(c != 0) return c;
                int seq1 = this.routes.IndexOf(x.Route);
                int seq2 = this.routes.IndexOf(y.Route);
                c = seq1.CompareTo(seq2);
                if(c != 0) return c;
                return x.GetHashCode().CompareTo(y.GetHashCode());
            }
        }
        
        private sealed class RouteComparer : IComparer<TrackRoute>
        {
            public RouteComparer() { }
            /// <summary>
            /// Routes with no steps sort first. Others are ordered by the Manhattan distance
            /// between their first and last cells, then by the column plus row of the start cell.
            /// </summary>
            public int Compare(TrackRoute x, TrackRoute y)
            {
                if(x == null && x == null) return 0;
                if(x != null && y == null) return 1;
                if(x == null && y != null) return -1;
                if(x.Steps.Count == 0 && y.Steps.Count == 0) return 0;
                if(x.Steps.Count > 0 && y.Steps.Count == 0) return 1;
                if(x.Steps.Count == 0 && y.Steps.Count > 0) return -1;
                GridCell xStart = x.Steps.First().Cell;
                GridCell xEnd = x.Steps.Last().Cell;
                int xDistance = GridCell.ManhattanDistance(xStart, xEnd);
                GridCell yStart = y.Steps.First().Cell;
                GridCell yEnd = y.Steps.Last().Cell;
                int yDistance = GridCell.ManhattanDistance(yStart, yEnd);
                int c = xDistance.CompareTo(yDistance);
                if(c != 0) return c;
                int startSum = xStart.Column + xStart.Row;
                int endSum = yStart.Column + yStart.Row;
                return startSum.CompareTo(endSum);
            }
        }
    }
}
