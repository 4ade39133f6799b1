using System.Collections.Generic;
using System.Drawing;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// One side of a bow tie as a grid: column 0 is next to the hazard, higher columns lie further
    /// out. Each row holds one branch (a threat or consequence with its barriers, or an escalation
    /// factor with its barriers). Empty places are null.
    /// </summary>
    internal sealed class DiagramGrid
    {
        internal enum ElementKind
        {
            None,
            Hazard,
            Threat,
            Consequence,
            BowTieControl,
            EscalationFactor,
            Action,
            Activity,
            BarrierGroup,
            ActiveFailure,
            Precondition,
            LatentFailure,
            BscatCausation,
            BfaCausation,
            TripodCausation,
            VirtualTopEventFromThreat,
            VirtualTopEventFromConsequence,
            VirtualThreat,
            VirtualConsequence,
            VirtualAction,
        }

        /// <summary>
        /// A connection from a cell to the cell at Target; (-1, -1) stands for the hazard.
        /// </summary>
        internal sealed class GridLink
        {
            public Point Target;

            public GridLink(int column, int row)
            {
                Target = new Point(column, row);
            }
        }

        internal sealed class GridCell
        {
            public GraphableEntity Entity;
            /// <summary>The entity owning ParentList.</summary>
            public Entity ParentEntity;
            public IBowTieList ParentList;
            public ElementKind Kind;
            public Entity ConnectedEntity;
            /// <summary>The barrier grouping key of a barrier or barrier group, else null.</summary>
            public object Content;
            /// <summary>The barriers a barrier group stands for.</summary>
            public List<Entity> Entities;
            public bool IsExpanded;
            /// <summary>The node made for the cell.</summary>
            public DiagramItem Item;
            public readonly List<GridLink> Links = new List<GridLink>();
        }

        private readonly List<GridCell[]> rows = new List<GridCell[]>();
        private int columnCount;

        public DiagramGrid(GridCell hazardCell)
        {
            HazardCell = hazardCell;
        }

        public GridCell HazardCell { get; private set; }

        public int RowCount { get { return rows.Count; } }

        public int ColumnCount { get { return columnCount; } }

        public GridCell this[int column, int row]
        {
            get { return column < rows[row].Length ? rows[row][column] : null; }
        }

        internal int AddRow()
        {
            rows.Add(new GridCell[0]);
            return rows.Count - 1;
        }

        internal bool IsFree(int column, int row)
        {
            return this[column, row] == null;
        }

        internal void Set(int column, int row, GridCell cell)
        {
            GridCell[] cells = rows[row];
            if (column >= cells.Length)
            {
                System.Array.Resize(ref cells, column + 1);
                rows[row] = cells;
            }
            cells[column] = cell;
            if (column + 1 > columnCount) columnCount = column + 1;
        }
    }
}
