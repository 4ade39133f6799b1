using System;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Diagram;

namespace ActionEnumeration
{
    /// <summary>
    /// Turns a hazard into two grids, one for the causes side and one for the consequences side,
    /// and hands them to the subclass, which makes the shapes. Holds the display flags and the
    /// filter the diagram is drawn with.
    /// </summary>
    internal abstract partial class BowTieGraphBase
    {
        private Hazard modelHazard;
        private FilterStack diagramFilter = FilterStack.EmptyStack;
        private bool ignoreEntityCollapsedState = false;
        private bool dontDrawCollapseHandles = false;

        protected abstract void ApplyHazardSettings(Hazard hazard);
        protected abstract void InitializeLayout(Hazard hazard, DiagramGrid causesGrid, DiagramGrid consequencesGrid);
        /// <summary>
        /// True when a barrier is drawn as part of its barrier group.
        /// </summary>
        protected abstract bool GetVisibilityOverride(BowTieControl control);
        protected abstract object GetVisualBarrierGrouping(BowTieControl control);

        protected virtual void ReportElapsedTime(Hazard hazard)
        {
        }

        /// <summary>
        /// Compacting lets the escalation factor branches of one threat or consequence share a row.
        /// </summary>
        protected virtual bool ShouldCompactVertically(DiagramDisplayOptions displayOptions)
        {
            return displayOptions.CompactDiagram;
        }

        /// <summary>Raised after the diagram was built again.</summary>
        public event EventHandler StateChanged;

        public bool IsEditable { get { return View != null; } }

        public bool IsSelectable { get { return View != null; } }

        public bool IsCollapsed { get { return false; } }

        /// <summary>The nodes draw their own collapse handles.</summary>
        public bool HasHandles { get { return false; } }

        /// <summary>The view showing the document, if any; an image export has none.</summary>
        public GoView View { get; set; }

        public bool IgnoreEntityCollapsedState
        {
            get { return ignoreEntityCollapsedState; }
            set { ignoreEntityCollapsedState = value; }
        }

        public bool DontDrawCollapseHandles
        {
            get { return dontDrawCollapseHandles; }
            set { dontDrawCollapseHandles = value; }
        }

        public FilterStack DiagramFilter { get { return diagramFilter; } }

        public IDiagramFilter Filter { get { return diagramFilter; } }

        /// <summary>
        /// Builds the diagram of the hazard, showing what the filter does not hide.
        /// </summary>
        public void UpdateModelHazard(Hazard hazard, FilterStack filterStack)
        {
            modelHazard = hazard;
            diagramFilter = filterStack ?? FilterStack.EmptyStack;
            ApplyHazardSettings(hazard);
            if (hazard != null)
            {
                DiagramGrid causesGrid = BuildGrid(hazard, true);
                DiagramGrid consequencesGrid = BuildGrid(hazard, false);
                InitializeLayout(hazard, causesGrid, consequencesGrid);
                ReportElapsedTime(hazard);
            }
            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Shows the barriers of a group one by one, or folds them back into their group.
        /// </summary>
        public void ToggleExpanded(IBowTieList list, object content, bool grouped, bool suppressRefresh)
        {
            ((ActionCollector)this).SetVisibilityOverride(list, content, grouped, suppressRefresh);
        }

        public void RefreshLayout()
        {
            UpdateModelHazard(modelHazard, diagramFilter);
        }

        public void ClearSelection()
        {
            if (View != null) View.Selection.Clear();
        }

        private DiagramItem movedItem;
        private PointF movedFrom;

        /// <summary>
        /// The dragged shape (the first item) follows the pointer; where it is dropped gives its
        /// entity's place in its list when the drag ends (FinishMove).
        /// </summary>
        public void MoveEntities(List<DiagramItem> items, PointF offset)
        {
            if (movedItem != items[0])
            {
                movedItem = items[0];
                movedFrom = movedItem.Center;
            }
            movedItem.Position = new PointF(movedItem.Position.X + offset.X, movedItem.Position.Y + offset.Y);
        }

        /// <summary>
        /// Records where the node of a cell was placed on the entity.
        /// </summary>
        protected void SetCellPosition(Entity entity, Entity parentEntity, DiagramGrid.ElementKind kind, float x, float y)
        {
            GraphableEntity graphable = entity as GraphableEntity;
            if (graphable == null) return;
            graphable.PositionX = x;
            graphable.PositionY = y;
        }

        private bool IsShown(Entity entity)
        {
            return !diagramFilter.IsHidden(entity);
        }

        private bool IsExpanded(GraphableEntity entity)
        {
            return ignoreEntityCollapsedState || !entity.Collapsed;
        }

        /// <summary>
        /// One row per threat (causes) or consequence, with the event in the outermost column and
        /// its barriers between it and the hazard; escalation factors of a barrier go in rows
        /// below, their barriers leading up to the escalated barrier.
        /// </summary>
        private DiagramGrid BuildGrid(Hazard hazard, bool causes)
        {
            DiagramGrid.GridCell hazardCell = new DiagramGrid.GridCell
            {
                Entity = hazard,
                ParentList = hazard.ParentCollection,
                Kind = DiagramGrid.ElementKind.Hazard,
                IsExpanded = true,
            };
            DiagramGrid grid = new DiagramGrid(hazardCell);
            bool sideShown = ignoreEntityCollapsedState || !(causes ? hazard.LeftCollapsed : hazard.RightCollapsed);
            bool compact = ShouldCompactVertically(hazard.OwningBowTieCaseFile.DisplayOptions);

            IBowTieList events = causes ? (IBowTieList)hazard.Threats : hazard.Consequences;
            List<GraphableEntity> shownEvents = new List<GraphableEntity>();
            if (sideShown)
                foreach (GraphableEntity e in events)
                    if (IsShown(e)) shownEvents.Add(e);

            // The events stand in one column, just outside the longest row of barriers.
            int eventColumn = 0;
            foreach (GraphableEntity e in shownEvents)
                eventColumn = Math.Max(eventColumn, BarrierCells(GetControls(e), e, e).Count);

            foreach (GraphableEntity e in shownEvents)
            {
                int row = grid.AddRow();
                DiagramGrid.GridCell eventCell = new DiagramGrid.GridCell
                {
                    Entity = e,
                    ParentEntity = hazard,
                    ParentList = events,
                    Kind = causes ? DiagramGrid.ElementKind.Threat : DiagramGrid.ElementKind.Consequence,
                    IsExpanded = IsExpanded(e),
                };
                grid.Set(eventColumn, row, eventCell);
                List<DiagramGrid.GridCell> barriers = BarrierCells(GetControls(e), e, e);
                // Barriers are listed from the event towards the hazard; the one next to the
                // hazard takes column 0.
                for (int i = 0; i < barriers.Count; i++)
                    grid.Set(barriers.Count - 1 - i, row, barriers[i]);
                LinkChain(grid, row, eventColumn, barriers.Count, causes, true);

                int firstRow = row + 1;
                for (int i = 0; i < barriers.Count; i++)
                {
                    DiagramGrid.GridCell barrier = barriers[i];
                    if (barrier.Kind != DiagramGrid.ElementKind.BowTieControl) continue;
                    BowTieControl control = (BowTieControl)barrier.Entity;
                    if (!IsExpanded(control)) continue;
                    foreach (EscalationFactor factor in control.EscalationFactors)
                    {
                        if (!IsShown(factor)) continue;
                        AddEscalationFactor(grid, control, factor, barriers.Count - 1 - i, row, compact ? firstRow : grid.RowCount);
                    }
                }
            }
            // An empty side still has one (empty) row to lay out.
            if (grid.RowCount == 0) grid.AddRow();
            return grid;
        }

        private static IBowTieList GetControls(GraphableEntity e)
        {
            Threat threat = e as Threat;
            return threat != null ? (IBowTieList)threat.BowTieControls : ((Consequence)e).BowTieControls;
        }

        /// <summary>
        /// The cells of the shown barriers of a list, in list order. Consecutive barriers with the
        /// same grouping key that are drawn grouped share one barrier group cell.
        /// </summary>
        private List<DiagramGrid.GridCell> BarrierCells(IBowTieList controls, GraphableEntity owner, Entity parentEntity)
        {
            List<DiagramGrid.GridCell> cells = new List<DiagramGrid.GridCell>();
            if (!IsExpanded(owner)) return cells;
            foreach (BowTieControl control in controls)
            {
                if (!IsShown(control)) continue;
                object key = GetVisualBarrierGrouping(control);
                DiagramGrid.GridCell last = cells.Count > 0 ? cells[cells.Count - 1] : null;
                if (key != null && GetVisibilityOverride(control))
                {
                    if (last != null && last.Kind == DiagramGrid.ElementKind.BarrierGroup && Equals(last.Content, key))
                    {
                        last.Entities.Add(control);
                        continue;
                    }
                    cells.Add(new DiagramGrid.GridCell
                    {
                        ParentEntity = parentEntity,
                        ParentList = controls,
                        Kind = DiagramGrid.ElementKind.BarrierGroup,
                        Content = key,
                        Entities = new List<Entity> { control },
                        IsExpanded = true,
                    });
                    continue;
                }
                cells.Add(new DiagramGrid.GridCell
                {
                    Entity = control,
                    ParentEntity = parentEntity,
                    ParentList = controls,
                    Kind = DiagramGrid.ElementKind.BowTieControl,
                    Content = key,
                    // A barrier with a grouping key stands here out of its opened group.
                    IsExpanded = key != null,
                });
            }
            return cells;
        }

        /// <summary>
        /// Links the outer cell at outerColumn through the barriers in columns count-1 .. 0 of the
        /// row. On the causes side links run inwards and the innermost cell links to the hazard;
        /// on the consequences side they run outwards from it. toHazard is false for an escalation
        /// factor branch, whose innermost cell links up to the escalated barrier instead (done by
        /// the caller).
        /// </summary>
        private static void LinkChain(DiagramGrid grid, int row, int outerColumn, int count, bool inwards, bool toHazard)
        {
            List<int> columns = new List<int> { outerColumn };
            for (int c = count - 1; c >= 0; c--) columns.Add(c);
            for (int i = 0; i + 1 < columns.Count; i++)
            {
                if (inwards) grid[columns[i], row].Links.Add(new DiagramGrid.GridLink(columns[i + 1], row));
                else grid[columns[i + 1], row].Links.Add(new DiagramGrid.GridLink(columns[i], row));
            }
            if (toHazard) grid[columns[columns.Count - 1], row].Links.Add(new DiagramGrid.GridLink(-1, -1));
        }

        /// <summary>
        /// Puts an escalation factor and its barriers in the first row at or below startRow whose
        /// columns are free: the barriers from the escalated barrier's column outwards, the factor
        /// beyond them, all linking towards the escalated barrier.
        /// </summary>
        private void AddEscalationFactor(DiagramGrid grid, BowTieControl control, EscalationFactor factor, int controlColumn, int controlRow, int startRow)
        {
            List<DiagramGrid.GridCell> barriers = BarrierCells(factor.BowTieControls, factor, factor);
            int factorColumn = controlColumn + barriers.Count;
            int row = startRow;
            while (row < grid.RowCount && !RowFree(grid, row, controlColumn, factorColumn)) row++;
            if (row == grid.RowCount) grid.AddRow();

            grid.Set(factorColumn, row, new DiagramGrid.GridCell
            {
                Entity = factor,
                ParentEntity = control,
                ParentList = control.EscalationFactors,
                Kind = DiagramGrid.ElementKind.EscalationFactor,
                IsExpanded = IsExpanded(factor),
            });
            for (int i = 0; i < barriers.Count; i++)
                grid.Set(factorColumn - 1 - i, row, barriers[i]);
            // The factor links through its barriers towards the escalated one, whatever the side.
            int c = factorColumn;
            for (int i = 0; i < barriers.Count; i++, c--)
                grid[c, row].Links.Add(new DiagramGrid.GridLink(c - 1, row));
            grid[controlColumn, row].Links.Add(new DiagramGrid.GridLink(controlColumn, controlRow));
        }

        private static bool RowFree(DiagramGrid grid, int row, int fromColumn, int toColumn)
        {
            for (int c = fromColumn; c <= toColumn; c++)
                if (!grid.IsFree(c, row)) return false;
            return true;
        }
    }
}
