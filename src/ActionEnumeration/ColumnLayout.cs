using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    /// <summary>
    /// The grid of a timeline diagram: its columns are the timeline's dated columns, its rows the
    /// actors, and each cell holds the events of one column done by one actor. The column headers
    /// lie above y = 0, the row headers left of x = RowHeaderWidth; cells start at
    /// (RowHeaderWidth, 0). Column lefts are counted from the cells' left edge, row tops in
    /// document coordinates. Index lookups give -1 before the first and -2 past the last entry.
    /// </summary>
    internal sealed class ColumnLayout : EntityEditorBase
    {
        private GoView view;
        private IncidentDiagram diagram;

        private readonly List<TimelineColumn> columns = new List<TimelineColumn>();
        private readonly List<TimelineActor> actors = new List<TimelineActor>();
        private readonly List<float> columnWidths = new List<float>();
        private readonly List<float> rowHeights = new List<float>();
        private readonly Dictionary<Entity, DiagramItem> items = new Dictionary<Entity, DiagramItem>();
        private readonly List<TimelineColumn> outOfOrderColumns = new List<TimelineColumn>();

        public float ColumnHeaderHeight = 60f;
        public float RowHeaderWidth = 160f;
        public float RowGap = 10f;
        public int CellPadding = 8;
        public float MinimumRowHeight = 80f;

        #region EntityEditorBase

        public override GoView View { get { return view; } }

        /// <summary>Set by the diagram control that shows this grid.</summary>
        internal void SetView(GoView goView)
        {
            view = goView;
        }

        public override DiagramItem HitTest(Entity entity)
        {
            DiagramItem item;
            if (entity != null && items.TryGetValue(entity, out item)) return item;
            return null;
        }

        public override DiagramItem HitTest(Entity entity, IBowTieList list)
        {
            DiagramItem item = HitTest(entity);
            if (item != null && list != null && item.BowTieList != list) return null;
            return item;
        }

        /// <summary>Sizes the columns and rows to the shapes they hold and places the shapes.</summary>
        public override void ApplyLayout()
        {
            MeasureGrid();
            PlaceShapes();
        }

        public override bool IsCollapsed { get { return false; } }

        public override bool HasHandles { get { return false; } }

        /// <summary>Shapes are placed by the grid; a move goes through MoveSelection.</summary>
        public override void MoveEntities(List<DiagramItem> items, PointF offset)
        {
            ApplyLayout();
        }

        public override void RefreshLayout()
        {
            foreach (DiagramItem item in items.Values)
                item.RefreshAll();
            ApplyLayout();
        }

        public override void ClearSelection()
        {
            if (view != null) view.Selection.Clear();
        }

        #endregion

        #region Model

        public IncidentDiagram Diagram
        {
            get { return diagram; }
            set
            {
                diagram = value;
                if (value == null) Reset();
            }
        }

        public bool IsReadOnly
        {
            get { return diagram == null || diagram.IsReadOnly; }
        }

        /// <summary>Width is the number of columns, Height the number of actor rows.</summary>
        public Size GridSize
        {
            get { return new Size(columns.Count, actors.Count); }
        }

        /// <summary>Dated columns that come before a column with an earlier date.</summary>
        public List<TimelineColumn> OutOfOrderColumns
        {
            get { return outOfOrderColumns; }
        }

        public TimelineColumn GetColumn(int index)
        {
            if (index < 0 || index >= columns.Count) return null;
            return columns[index];
        }

        public TimelineActor GetActor(int index)
        {
            if (index < 0 || index >= actors.Count) return null;
            return actors[index];
        }

        /// <summary>
        /// With create set, a new column inserted into the diagram at index (at the end for -1 or an
        /// index past the end); without it, the diagram's column at index, or null.
        /// </summary>
        public TimelineColumn GetOrCreateColumn(int index, bool create)
        {
            if (diagram == null) return null;
            if (!create)
                return index >= 0 && index < diagram.TimelineColumns.Count ? diagram.TimelineColumns[index] : null;
            TimelineColumn column = new TimelineColumn(diagram.OwningBowTieCaseFile);
            if (index < 0 || index >= diagram.TimelineColumns.Count)
                diagram.TimelineColumns.Add(column);
            else
                diagram.TimelineColumns.Insert(index, column);
            return column;
        }

        public void Reset()
        {
            columns.Clear();
            actors.Clear();
            columnWidths.Clear();
            rowHeights.Clear();
            items.Clear();
            outOfOrderColumns.Clear();
        }

        /// <summary>
        /// Creates the shapes of the diagram's columns, actors and events in the document and lays
        /// them out on the grid. Without "show all actors" only actors with an event get a row.
        /// </summary>
        public void Build(GoDocument doc, IncidentDiagram incidentDiagram)
        {
            Reset();
            diagram = incidentDiagram;
            if (diagram == null) return;

            bool showAllActors = ApplicationSettings.Instance.ShowAllTimelineActors;
            foreach (TimelineColumn column in diagram.TimelineColumns)
            {
                if (Filter.IsHidden(column)) continue;
                columns.Add(column);
            }
            foreach (TimelineActor actor in diagram.TimelineActors)
            {
                if (Filter.IsHidden(actor)) continue;
                if (showAllActors || IsActorInUse(actor)) actors.Add(actor);
            }

            foreach (TimelineColumn column in columns)
                Add(doc, new TimelineColumnShape(column, diagram.TimelineColumns, this));
            foreach (TimelineActor actor in actors)
                Add(doc, new TimelineActorShape(actor, diagram.TimelineActors, this));
            foreach (TimelineColumn column in columns)
            {
                if (column.Collapsed && !IgnoreEntityCollapsedState) continue;
                foreach (TimelineEvent timelineEvent in column.TimelineEvents)
                {
                    if (Filter.IsHidden(timelineEvent)) continue;
                    if (actors.IndexOf(timelineEvent.TimelineActor) < 0) continue;
                    if (timelineEvent.TimelineActor.Collapsed && !IgnoreEntityCollapsedState) continue;
                    Add(doc, new IncidentEventShape(timelineEvent, column.TimelineEvents, this));
                }
            }

            FindOutOfOrderColumns();
            ApplyLayout();
        }

        private void Add(GoDocument doc, DiagramItem item)
        {
            items[item.Entity] = item;
            item.RefreshAll();
            item.AttachToDocument(doc);
        }

        private bool IsActorInUse(TimelineActor actor)
        {
            foreach (TimelineColumn column in diagram.TimelineColumns)
                foreach (TimelineEvent timelineEvent in column.TimelineEvents)
                    if (timelineEvent.TimelineActor == actor) return true;
            return false;
        }

        private void FindOutOfOrderColumns()
        {
            outOfOrderColumns.Clear();
            DateTimeOffset latest = DateTimeOffset.MinValue;
            TimelineColumn latestColumn = null;
            foreach (TimelineColumn column in columns)
            {
                if (column.DateAndTime == DateTimeOffset.MinValue) continue;
                if (latestColumn != null && column.DateAndTime < latest)
                {
                    if (!outOfOrderColumns.Contains(latestColumn)) outOfOrderColumns.Add(latestColumn);
                    continue;
                }
                latest = column.DateAndTime;
                latestColumn = column;
            }
        }

        private List<TimelineEvent> GetCellEvents(int columnIndex, int rowIndex)
        {
            List<TimelineEvent> cellEvents = new List<TimelineEvent>();
            TimelineColumn column = GetColumn(columnIndex);
            TimelineActor actor = GetActor(rowIndex);
            if (column == null || actor == null) return cellEvents;
            foreach (TimelineEvent timelineEvent in column.TimelineEvents)
                if (timelineEvent.TimelineActor == actor && items.ContainsKey(timelineEvent))
                    cellEvents.Add(timelineEvent);
            return cellEvents;
        }

        /// <summary>
        /// Moves the selected columns, actors or events to the drop target: columns before or after
        /// column targetX, actors before or after row targetY, events into the cell (targetX,
        /// targetY) or into a new column before or after column targetX on row targetY.
        /// </summary>
        public void MoveSelection(TimelineDiagramControl.DropPlacement placement, int targetX, int targetY)
        {
            if (diagram == null || view == null || IsReadOnly) return;
            if (placement == TimelineDiagramControl.DropPlacement.None) return;

            List<TimelineColumn> movedColumns = new List<TimelineColumn>();
            List<TimelineActor> movedActors = new List<TimelineActor>();
            List<TimelineEvent> movedEvents = new List<TimelineEvent>();
            foreach (GoObject selected in view.Selection)
            {
                DiagramItem item = selected as DiagramItem;
                if (item == null) continue;
                if (item.Entity is TimelineColumn) movedColumns.Add((TimelineColumn)item.Entity);
                else if (item.Entity is TimelineActor) movedActors.Add((TimelineActor)item.Entity);
                else if (item.Entity is TimelineEvent) movedEvents.Add((TimelineEvent)item.Entity);
            }

            bool after = placement == TimelineDiagramControl.DropPlacement.After;
            if (movedColumns.Count > 0)
                MoveInto(diagram.TimelineColumns, movedColumns, GetColumn(targetX), after);
            else if (movedActors.Count > 0)
                MoveInto(diagram.TimelineActors, movedActors, GetActor(targetY), after);
            else if (movedEvents.Count > 0)
            {
                TimelineActor actor = GetActor(targetY);
                TimelineColumn column;
                if (placement == TimelineDiagramControl.DropPlacement.Inside)
                    column = GetColumn(targetX);
                else
                {
                    TimelineColumn next = GetColumn(after ? targetX + 1 : targetX);
                    int index = next == null ? -1 : diagram.TimelineColumns.IndexOf(next);
                    column = GetOrCreateColumn(index, true);
                }
                if (column == null) return;
                foreach (TimelineEvent timelineEvent in movedEvents)
                {
                    if (timelineEvent.ParentCollection != column.TimelineEvents)
                        Entity.Move(timelineEvent.ParentCollection, column.TimelineEvents, timelineEvent, -1);
                    if (actor != null && timelineEvent.TimelineActor != actor)
                        timelineEvent.TimelineActor = actor;
                }
            }
        }

        /// <summary>Puts the moved entries of list before (or after) target, keeping their order.</summary>
        private static void MoveInto<T>(EntityList<T> list, List<T> moved, T target, bool after) where T : Entity
        {
            List<Entity> order = new List<Entity>();
            foreach (T entry in list)
                if (!moved.Contains(entry)) order.Add(entry);
            int index = target == null || moved.Contains(target) ? -1 : order.IndexOf(target);
            if (index < 0) index = after || target == null ? order.Count : 0;
            else if (after) index++;
            List<Entity> ordered = new List<Entity>();
            foreach (T entry in list)
                if (moved.Contains(entry)) ordered.Add(entry);
            order.InsertRange(index, ordered);
            Entity.Reorder(list, order);
        }

        #endregion

        #region Geometry

        private void MeasureGrid()
        {
            columnWidths.Clear();
            rowHeights.Clear();
            float defaultWidth = diagram == null ? DiagramDisplayOptions.TimelineShapeWidthDefault : diagram.OwningBowTieCaseFile.DisplayOptions.TimelineShapeWidth;
            for (int c = 0; c < columns.Count; c++)
            {
                float width = defaultWidth;
                DiagramItem header = HitTest(columns[c]);
                if (header != null && header.Width > width) width = header.Width;
                for (int r = 0; r < actors.Count; r++)
                    foreach (TimelineEvent timelineEvent in GetCellEvents(c, r))
                        width = Math.Max(width, items[timelineEvent].Width);
                columnWidths.Add(width + 2 * CellPadding);
            }
            for (int r = 0; r < actors.Count; r++)
            {
                float height = MinimumRowHeight;
                for (int c = 0; c < columns.Count; c++)
                {
                    float cellHeight = 0f;
                    foreach (TimelineEvent timelineEvent in GetCellEvents(c, r))
                        cellHeight += items[timelineEvent].Height + CellPadding;
                    height = Math.Max(height, cellHeight + CellPadding);
                }
                rowHeights.Add(height);
            }
        }

        private void PlaceShapes()
        {
            for (int c = 0; c < columns.Count; c++)
            {
                DiagramItem header = HitTest(columns[c]);
                if (header == null) continue;
                header.Width = GetColumnWidth(c) - CellPadding;
                header.Location = new PointF(RowHeaderWidth + GetColumnLeft(c) + 0.5f * CellPadding, -ColumnHeaderHeight + 0.5f * CellPadding);
            }
            for (int r = 0; r < actors.Count; r++)
            {
                DiagramItem header = HitTest(actors[r]);
                if (header == null) continue;
                header.Location = new PointF(0.5f * CellPadding, GetRowTop(r));
            }
            for (int c = 0; c < columns.Count; c++)
                for (int r = 0; r < actors.Count; r++)
                {
                    float top = GetRowTop(r) + CellPadding;
                    foreach (TimelineEvent timelineEvent in GetCellEvents(c, r))
                    {
                        DiagramItem item = items[timelineEvent];
                        item.Location = new PointF(RowHeaderWidth + GetColumnLeft(c) + 0.5f * (GetColumnWidth(c) - item.Width), top);
                        top += item.Height + CellPadding;
                    }
                }
        }

        public float GetColumnLeft(int index)
        {
            float left = 0f;
            for (int c = 0; c < index && c < columnWidths.Count; c++) left += columnWidths[c];
            return left;
        }

        public float GetColumnWidth(int index)
        {
            if (index < 0 || index >= columnWidths.Count) return 0f;
            return columnWidths[index];
        }

        public float GetRowTop(int index)
        {
            float top = 0f;
            for (int r = 0; r < index && r < rowHeights.Count; r++) top += rowHeights[r] + RowGap;
            return top;
        }

        public float GetRowHeight(int index)
        {
            if (index < 0 || index >= rowHeights.Count) return 0f;
            return rowHeights[index];
        }

        /// <summary>Height of the rows, from y = 0 to the bottom of the last one.</summary>
        public int TotalHeight()
        {
            if (rowHeights.Count == 0) return 0;
            return (int)Math.Ceiling(GetRowTop(rowHeights.Count - 1) + rowHeights[rowHeights.Count - 1]);
        }

        /// <summary>Height of the whole grid, column headers included.</summary>
        public int GetContentHeight()
        {
            return (int)Math.Ceiling(ColumnHeaderHeight) + TotalHeight();
        }

        /// <summary>The column at document x: -1 left of the first, -2 right of the last.</summary>
        public int GetColumnIndexAt(float x)
        {
            float left = RowHeaderWidth;
            if (columnWidths.Count == 0 || x < left) return -1;
            for (int c = 0; c < columnWidths.Count; c++)
            {
                left += columnWidths[c];
                if (x < left) return c;
            }
            return -2;
        }

        /// <summary>The row at document y: -1 above the first, -2 below the last.</summary>
        public int GetRowIndexAt(float y)
        {
            if (rowHeights.Count == 0 || y < 0) return -1;
            for (int r = 0; r < rowHeights.Count; r++)
            {
                if (y < GetRowTop(r) + rowHeights[r] + RowGap) return r;
            }
            return -2;
        }

        /// <summary>The cell (column, row) at a document point; -1 for a coordinate outside the cells.</summary>
        public Point GetCellAt(PointF docPoint)
        {
            int column = GetColumnIndexAt(docPoint.X);
            int row = GetRowIndexAt(docPoint.Y);
            return new Point(column < 0 ? -1 : column, row < 0 ? -1 : row);
        }

        public Rectangle GetCellBounds(Point cell)
        {
            if (cell.X < 0 || cell.Y < 0 || cell.X >= columnWidths.Count || cell.Y >= rowHeights.Count)
                return Rectangle.Empty;
            return Rectangle.Round(new RectangleF(RowHeaderWidth + GetColumnLeft(cell.X), GetRowTop(cell.Y), GetColumnWidth(cell.X), GetRowHeight(cell.Y)));
        }

        /// <summary>True when the cell at the document point holds an event.</summary>
        public bool IsCellOccupied(Point docPoint)
        {
            Point cell = GetCellAt(docPoint);
            return GetCellEvents(cell.X, cell.Y).Count > 0;
        }

        /// <summary>True when the column or the actor of the cell at the document point is collapsed.</summary>
        public bool IsCellCollapsed(Point docPoint)
        {
            Point cell = GetCellAt(docPoint);
            TimelineColumn column = GetColumn(cell.X);
            TimelineActor actor = GetActor(cell.Y);
            return (column != null && column.Collapsed) || (actor != null && actor.Collapsed);
        }

        private PointF MouseDocPoint
        {
            get { return view == null ? new PointF(float.MinValue, float.MinValue) : view.GetMouseDocPoint(); }
        }

        /// <summary>The pointer is over the column headers, which stay at the view's top while frozen.</summary>
        public bool IsMouseInsideColumnHeaders
        {
            get
            {
                if (view == null) return false;
                float top = Math.Max(-ColumnHeaderHeight, ApplicationSettings.Instance.FreezeHeaders ? view.DocPosition.Y : -ColumnHeaderHeight);
                PointF p = MouseDocPoint;
                return p.Y >= top && p.Y < top + ColumnHeaderHeight;
            }
        }

        /// <summary>The pointer is over the row headers, which stay at the view's left while frozen.</summary>
        public bool IsMouseInsideRowHeaders
        {
            get
            {
                if (view == null) return false;
                float left = Math.Max(0f, ApplicationSettings.Instance.FreezeHeaders ? view.DocPosition.X : 0f);
                PointF p = MouseDocPoint;
                return p.X >= left && p.X < left + RowHeaderWidth;
            }
        }

        public bool IsMouseInsideHeaders
        {
            get { return IsMouseInsideColumnHeaders || IsMouseInsideRowHeaders; }
        }

        /// <summary>Keeps the column headers at the given top, but never below their own place.</summary>
        public void PositionColumnHeaders(GoDocument doc, bool animate, float top)
        {
            float y = Math.Max(-ColumnHeaderHeight, top) + 0.5f * CellPadding;
            foreach (TimelineColumn column in columns)
            {
                DiagramItem header = HitTest(column);
                if (header != null && header.Document == doc) header.Location = new PointF(header.Position.X, y);
            }
        }

        /// <summary>Keeps the row headers at the given left, but never left of their own place.</summary>
        public void PositionRowHeaders(GoDocument doc, bool animate, float left)
        {
            float x = Math.Max(0f, left) + 0.5f * CellPadding;
            foreach (TimelineActor actor in actors)
            {
                DiagramItem header = HitTest(actor);
                if (header != null && header.Document == doc) header.Location = new PointF(x, header.Position.Y);
            }
        }

        /// <summary>Takes the emphasis off shapes that the drop markers emphasized.</summary>
        public void ClearHoverHighlights()
        {
            foreach (DiagramItem item in items.Values)
            {
                if (item.Emphasized)
                {
                    item.Emphasized = false;
                    item.RefreshAll();
                }
            }
        }

        #endregion
    }
}
