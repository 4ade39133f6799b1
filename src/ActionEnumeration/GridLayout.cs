/*
 * Builds a grid from the edges of a set of Agent2 rectangles and answers spatial queries on it.
 * BuildLayout must run first, because every query reads the grid, the cell list and the edge
 * arrays that it fills and that Reset clears. Each cell records at most one Agent2 that covers its
 * center. The queries return a node's cells, the closest pair of cells between two nodes, free
 * neighboring cells, and the cell one step away in a given direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.Windows.Forms;

namespace ActionEnumeration
{
    public sealed class GridLayout
    {
        /// <summary>
        /// Indexed as [column, row], so GetLength(0) is the column count and GetLength(1) is the
        /// row count.
        /// </summary>
        GridCell[,] _grid = new GridCell[0, 0];
        /// <summary>
        /// Holds the same cells as _grid in row-major order: all columns of row 0, then row 1, and
        /// so on. Cell searches scan this list.
        /// </summary>
        List<GridCell> _cellList = new List<GridCell>();

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _avgRowHeight = 0;
        public int AvgRowHeight { get => _avgRowHeight; private set => _avgRowHeight = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int _avgColWidth = 0;
        public int AvgColWidth { get => _avgColWidth; private set => _avgColWidth = value; }

        /// <summary>
        /// Finds a node's cells by scanning every cell for a matching OccupiedBy, so an unplaced
        /// node gives an empty array.
        /// </summary>
        public GridCell[] GetCellsFor(Agent2 node)
        {
            if (node == null)
                return null;
            else
                return _cellList.Where(cell => cell.OccupiedBy == node).ToArray();                                
        }

        /// <summary>
        /// Compares every source cell with every target cell. Because the test is a strict
        /// greater-than, ties keep the earliest pair found in row-major order. Returns false,
        /// leaving both outputs null, when either node has no cells.
        /// </summary>
        public bool TryFindClosestCells(Agent2 source, Agent2 target, out GridCell sourceCell, out GridCell targetCell)
        {
            sourceCell = null;
            targetCell = null;

            var sourceCells = GetCellsFor(source);
            var targetCells = GetCellsFor(target);

            if (sourceCells.Any() && targetCells.Any())
            {
                var sourceCount = sourceCells.Count();
                var targetCount = targetCells.Count();

                // Seeds the outputs so a valid pair exists even before any distance is compared.
                sourceCell = sourceCells.First();
                targetCell = targetCells.First();
                int bestDistance = int.MaxValue;
                for (int i = 0; i < sourceCount; i++)
                {
                    var cell = sourceCells[i];
                    for (int j = 0; j < targetCount; j++)
                    {
                        var other = targetCells[j];
                        int distance = GridCell.ManhattanDistance(cell, other);
                        if (bestDistance > distance)
                        {
                            bestDistance = distance;
                            sourceCell = cell;
                            targetCell = other;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        IEnumerable<Agent2> _nodes = null;
        public IEnumerable<Agent2> Nodes { get => _nodes; private set => _nodes = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int[] _colXLocations = new int[] { };
        public int[] ColXLocations { get => _colXLocations; private set => _colXLocations = value; }

        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        int[] _rowYLocations = new int[] { };
        public int[] RowYLocations { get => _rowYLocations; private set => _rowYLocations = value; }

        public int ColumnCount { get { return _grid.GetLength(0); } }
        public int RowCount { get { return _grid.GetLength(1); } }

        public GridCell this[int column, int row]
        {
            get
            {
                return _grid[column, row];
            }
        }

        public GridLayout()
        {
        }

        /// <summary>
        /// Clears all state from the previous layout so that a new build starts empty.
        /// </summary>
        private void Reset()
        {
            Nodes = null;
            _grid = new GridCell[0, 0];
            _cellList.Clear();
            ColXLocations = new int[] { };
            RowYLocations = new int[] { };
        }

        public void BuildLayout(IEnumerable<Agent2> nodes)
        {
            Reset();
            // Stores a snapshot array of the nodes. The loops below enumerate the argument itself
            // again.
            Nodes = nodes.ToArray();


            // With no nodes the grid stays 0 by 0 and both edge arrays stay empty.
            if (nodes.Count() == 0)
            {
                return;
            }

            var xEdges = new List<int>();
            var yEdges = new List<int>();

            // Every left, right, top and bottom edge becomes a candidate grid line.
            foreach (var node in nodes)
            {
                xEdges.Add(node.X);
                xEdges.Add(node.X + node.W);

                yEdges.Add(node.Y);
                yEdges.Add(node.Y + node.H);
            }

            // Sorts the edges and drops duplicates. The average spacing is the span divided by the
            // gap count, and one extra line is appended that far past the last edge. Example:
            // edges 0, 10, 10 and 30 become 0, 10, 30; the average is (30 − 0) / 2 = 15; the
            // appended line is 45, so ColXLocations is [0, 10, 30, 45], giving 3 columns.
            var colX = xEdges.OrderBy(value => value).GroupBy(value => value).Select(group => group.First()).ToList();
            int colWidth = (colX.Last() - colX[0]) / (colX.Count - 1);
            AvgColWidth = colWidth;
            colX.Add(colX.Last() + colWidth);
            ColXLocations = colX.ToArray();

            var rowY = yEdges.OrderBy(value => value).GroupBy(value => value).Select(group => group.First()).ToList();
            int rowHeight = (rowY.Last() - rowY[0]) / (rowY.Count - 1);
            AvgRowHeight = rowHeight;
            rowY.Add(rowY.Last() + rowHeight);
            RowYLocations = rowY.ToArray();

            // There is one column per pair of consecutive lines, which equals the number of
            // distinct edges.
            int columns = ColXLocations.Length - 1;
            int rows = RowYLocations.Length - 1;
            _grid = new GridCell[columns, rows];
            for (int y = 0; y < rows; y++)
            {
                for (int x = 0; x < columns; x++)
                {
                    var cell = new GridCell(this, x, y);
                    _grid[x, y] = cell;
                    _cellList.Add(cell);
                    // The first node, in input order, whose rectangle contains the cell center
                    // takes the cell. Later overlapping nodes are ignored.
                    foreach (var node in Nodes)
                    {
                        if (ContainsPoint(cell.CenterX, cell.CenterY, node.X, node.Y, node.W, node.H))
                        {
                            cell.OccupiedBy = node;
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// All four bounds are inclusive, so a point on any edge counts as inside.
        /// </summary>
        public static bool ContainsPoint(int x, int y, int left, int top, int width, int height)
        {
            if (x < left)
                return false;
            int right = left + width;
            if (x > right)
                return false;

            if (y < top)
                return false;
            int bottom = top + height;
            if (y > bottom)
                return false;

            return true;
        }

        /// <summary>
        /// Lazily yields the free, in-bounds neighbors in a fixed order: up (row − 1), right, down,
        /// then left.
        /// </summary>
        public IEnumerable<GridCell> GetNeighbors(GridCell cell)
        {
            int x = cell.Column;
            int y = cell.Row;

            {
                var neighbor = GetFreeCell(x, y - 1);
                if (neighbor != null)
                    yield return neighbor;
            }
            {
                var neighbor = GetFreeCell(x + 1, y);
                if (neighbor != null)
                    yield return neighbor;
            }
            {
                var neighbor = GetFreeCell(x, y + 1);
                if (neighbor != null)
                    yield return neighbor;
            }
            {
                var neighbor = GetFreeCell(x - 1, y);
                if (neighbor != null)
                    yield return neighbor;
            }

        }
        /// <summary>
        /// Returns null for positions off the grid and for occupied cells, which keeps both out of
        /// neighbor results.
        /// </summary>
        GridCell GetFreeCell(int column, int row)
        {
            if (column < 0 || column >= ColumnCount)
                return null;
            if (row < 0 || row >= RowCount)
                return null;
            var cell = this[column, row];
            if (cell.OccupiedBy != null)
                return null;
            return cell;
        }

        /// <summary>
        /// Gathers the free neighbors of all of a node's cells, skipping any cell already in the
        /// result, so each neighbor appears once in first-seen order.
        /// </summary>
        public IEnumerable<GridCell> GetNeighbors(Agent2 node)
        {
            var result = new List<GridCell>();
            foreach (var cell in GetCellsFor(node))
            {
                var neighbors = GetNeighbors(cell);
                var newNeighbors = neighbors.Where(other => !result.Contains(other)).ToArray();
                result.AddRange(newNeighbors);
            }
            return result.ToArray();
        }

        /// <summary>
        /// Maps direction values to steps: Error moves to column + 1, Fatal to column − 1, Warning
        /// to row − 1, and Critical to row + 1. Any other value leaves the position unchanged, so
        /// the start cell itself comes back. Occupancy is not checked.
        /// </summary>
        public GridCell GetAdjacentCell(GridCell start, ValidationState direction)
        {
            int x = start.Column;
            int y = start.Row;

            switch (direction)
            {
                case ValidationState.Error:
                    x++;
                    break;
                case ValidationState.Fatal:
                    x--;
                    break;
                case ValidationState.Warning:
                    y--;
                    break;
                case ValidationState.Critical:
                    y++;
                    break;
            }

            // Returns null when the step leaves the grid.
            if (x >= 0 && x < ColumnCount &&
                y >= 0 && y < RowCount)
            {
                return this[x, y];
            }
            return null;
        }
    }
}
