using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// An incident diagram's timeline as a grid: its time columns one way, its actors the other,
    /// and in each cell the events of that column and actor.
    /// </summary>
    internal sealed class TimelineGrid
    {
        /// <summary>
        /// The events of one time column and one actor.
        /// </summary>
        internal sealed class GridCell
        {
            public readonly List<TimelineEvent> Events = new List<TimelineEvent>();
        }

        public readonly TimelineColumn[] columns;
        public readonly TimelineActor[] actors;
        private readonly GridCell[,] cells;

        private TimelineGrid(TimelineColumn[] columns, TimelineActor[] actors)
        {
            this.columns = columns;
            this.actors = actors;
            cells = new GridCell[columns.Length, actors.Length];
            for (int c = 0; c < columns.Length; c++)
                for (int a = 0; a < actors.Length; a++)
                    cells[c, a] = new GridCell();
        }

        /// <summary>
        /// The grid of the diagram's time columns and actors, in their order. Events without an
        /// actor, or with an actor not on the diagram, are in no cell.
        /// </summary>
        public static TimelineGrid Create(IncidentDiagram diagram)
        {
            TimelineGrid grid = new TimelineGrid(diagram.TimelineColumns.ToArray(), diagram.TimelineActors.ToArray());
            for (int c = 0; c < grid.columns.Length; c++)
            {
                foreach (TimelineEvent timelineEvent in grid.columns[c].TimelineEvents)
                {
                    int a = System.Array.IndexOf(grid.actors, timelineEvent.TimelineActor);
                    if (a >= 0) grid.cells[c, a].Events.Add(timelineEvent);
                }
            }
            return grid;
        }

        /// <summary>
        /// The number of time columns.
        /// </summary>
        public int RowCount { get { return columns.Length; } }

        /// <summary>
        /// The number of actors.
        /// </summary>
        public int ColumnCount { get { return actors.Length; } }

        public GridCell this[int column, int actor] { get { return cells[column, actor]; } }
    }
}
