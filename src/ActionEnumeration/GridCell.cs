/*
 * Represents one grid cell, computing its pixel rectangle once at construction from the grid's
 * column and row boundary arrays and keeping a changeable reference to the occupying agent. Static
 * helpers measure the distance between two cells either in grid steps or in pixels between their
 * centers.
 */
using System;
namespace ActionEnumeration
{
    public sealed class GridCell
    {
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly int column;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly int row;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly GridLayout grid = null;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly int left = 0;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly int top = 0;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly int width = 0;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        readonly int height = 0;
        [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
        Agent2 occupiedBy = null;
        /// <summary>
        /// Creates a cell of a grid.
        /// </summary>
        /// <param name="grid">Grid to which this cell belongs.</param>
        /// <param name="column">X index. Represents the zero-based column on the grid.</param>
        /// <param name="row">Y index. Represents the zero-based row on the grid.</param>
        public GridCell(GridLayout grid,
            int column, int row)
        {
            this.grid = grid;
            this.column = column;
            this.row = row;
            // Boundary arrays are indexed so that cell i spans entries i to i+1. For example,
            // column boundaries 0, 40, 100 give column 1 Left 40 and Width 60. These lines read
            // the Column and Row properties, so they must stay after the field assignments above.
            left = grid.ColXLocations[Column];
            top = grid.RowYLocations[Row];
            width = grid.ColXLocations[Column + 1] - Left;
            height = grid.RowYLocations[Row + 1] - Top;
        }
        public GridLayout Grid { get { return grid; } }

        public int Column { get { return column; } }

        public int Row { get { return row; } }

        public int Left { get { return left; } }

        public int Top { get { return top; } }

        public int Width { get { return width; } }

        public int Height { get { return height; } }

        /// <summary>
        /// Integer division rounds down, so Left 40 and Width 61 give CenterX 70.
        /// </summary>
        public int CenterX { get { return Left + Width / 2; } }

        public int CenterY { get { return Top + Height / 2; } }

        /// <summary>
        /// This is the cell's only mutable state, and callers set or clear it without any check.
        /// </summary>
        public Agent2 OccupiedBy { get => occupiedBy; set => occupiedBy = value; }

        public static int ManhattanDistance(GridCell first, GridCell second)
        {
            // Counts grid steps with no diagonal moves, so (1,2) to (4,0) gives 3 + 2 = 5.
            return Math.Abs(first.Column - second.Column)
                + Math.Abs(first.Row - second.Row);
        }

        public static int EuclideanDistance(GridCell first, GridCell second)
        {
            int dx = first.CenterX - second.CenterX;
            int dy = first.CenterY - second.CenterY;
            // Widening to double before multiplying keeps large pixel offsets from overflowing
            // int. For example, dx 30 and dy 40 give exactly 50.
            return (int)Math.Round(Math.Sqrt((double)dx * dx + (double)dy * dy));
        }
    }
}
