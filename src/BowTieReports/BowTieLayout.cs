/*
 * Lays out incident-diagram events and edges on a CellGrid. Each event fills one cell at its
 * TopologicalX/TopologicalY, and each edge fills a horizontal run of cells between its two events
 * on its TopologicalY row. GridPlacer holds the checks and writes: a free-slot test for events,
 * and for edges a scratch grid from BuildEdgeGrid that CanMerge tests and Merge writes.
 * DiagramLayout2 walks a diagram's fully connected edges in order: source event, then edge, then
 * target event, then any event left over. The first collision aborts the whole layout.
 */
using System;
using System.Collections.Generic;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;

namespace BowTieReports
{
	internal static class GridPlacer
	{
		public static bool IsEventSlotFree(CellGrid grid, BaseIncidentEvent value)
		{
			return IsEventSlotFree(grid, value, 0, 0);
		}
		public static bool IsEventSlotFree(CellGrid grid, BaseIncidentEvent value, int deltaX, int deltaY)
		{
			// deltaX and deltaY shift the event's stored position, so a moved slot can be tested
			// without changing the event.
			return IsEventSlotFree(grid, value.TopologicalX + deltaX, value.TopologicalY + deltaY);
		}
		public static bool IsEventSlotFree(CellGrid grid, int x, int y)
		{
			return !grid[x, y].IsLinked;
		}
		public static bool IsEdgePathFree(CellGrid grid, BaseIncidentEdge edge)
		{
			return IsEdgePathFree(grid, edge, 0, 0);
		}
		public static bool IsEdgePathFree(CellGrid grid, BaseIncidentEdge edge, int deltaX, int deltaY)
		{
			// The path runs from one column right of the source event to just before the target's
			// column; source at X=2 and target at X=6 gives cells 3, 4 and 5, width 3. A width of
			// zero means the events are adjacent and the edge needs no cells, so it counts as
			// free.
			int fromX = edge.FromIncidentEvent.TopologicalX + 1 + deltaX;
			int toX = edge.ToIncidentEvent.TopologicalX + deltaX;
			int width = toX - fromX;
			if (width == 0) return true;
			int y = edge.TopologicalY + deltaY;
			return IsEdgePathFree(grid, edge, fromX, y, width);
		}
		public static bool IsEdgePathFree(CellGrid grid, BaseIncidentEdge edge, int x, int y, int length)
		{
			// The edge is drawn into its own grid and tested against the target at offset (x, y),
			// so the target is not modified by the check.
			CellGrid edgeGrid = BuildEdgeGrid(edge, length, 0, 0);
			return CanMerge(edgeGrid, grid, x, y);
		}
		/// <summary>
		/// Only a BbmEdge gets cells; any other edge type yields a grid that lists the edge but
		/// marks no cells. For each column with a matching IncidentControls entry, that control's
		/// first Bscat and Bfa causations go into the cell at row + 1.
		/// </summary>
		private static CellGrid BuildEdgeGrid(BaseIncidentEdge edge, int length, int startX, int row)
		{
			CellGrid edgeGrid = new CellGrid();
			edgeGrid.incidentEdges.Add(edge);
			if (edge is BbmEdge)
			{
				BbmEdge bbmEdge = (BbmEdge)edge;
				for (int x = startX; x < startX + length; x++)
				{
					edgeGrid[x, row].Edge = bbmEdge;
					if (x < bbmEdge.IncidentControls.Count)
					{
						IncidentControl control = bbmEdge.IncidentControls[x];
						if (control.BscatCausations.Count > 0) edgeGrid[x, row + 1].BscatCause = control.BscatCausations[0];
						if (control.BfaCausations.Count > 0) edgeGrid[x, row + 1].BfaCause = control.BfaCausations[0];
					}
				}
			}
			return edgeGrid;
		}
		/// <summary>
		/// Returns false at the first linked source cell whose offset position is also linked in
		/// target. The loops start at the negated origin offsets so the whole extent of source is
		/// visited.
		/// </summary>
		private static bool CanMerge(CellGrid source, CellGrid target, int deltaX, int deltaY)
		{
			int rowStart = -source.OriginRow;
			int columnStart = -source.OriginColumn;
			for (int column = columnStart; column < columnStart + source.ColumnCount; column++)
			{
				for (int row = rowStart; row < rowStart + source.RowCount; row++)
				{
					if (source[row, column].IsLinked && target[row + deltaX, column + deltaY].IsLinked) return false;
				}
			}
			return true;
		}
		/// <summary>
		/// Throws ApplicationException before changing anything if an edge or event of source is
		/// already listed in target, so no object is registered twice.
		/// </summary>
		private static void Merge(CellGrid source, CellGrid target, int deltaX, int deltaY)
		{
			foreach (BaseIncidentEdge edge in source.incidentEdges)
			{
				if (target.incidentEdges.Contains(edge)) throw new ApplicationException();
			}
			foreach (BaseIncidentEvent evt in source.incidentEvents)
			{
				if (target.incidentEvents.Contains(evt)) throw new ApplicationException();
			}
			target.incidentEdges.AddRange(source.incidentEdges);
			target.incidentEvents.AddRange(source.incidentEvents);
			int rowStart = -source.OriginRow;
			int columnStart = -source.OriginColumn;
			for (int column = columnStart; column < columnStart + source.ColumnCount; column++)
			{
				for (int row = rowStart; row < rowStart + source.RowCount; row++)
				{
					if (!source[row, column].IsLinked) continue;
					if (source[row, column].IncidentEvent != null)
					{
						target[row + deltaX, column + deltaY].IncidentEvent = source[row, column].IncidentEvent;
						// Moved events get their merged position written back, which later
						// edge-width calculations read. Edges record only their row.
						source[row, column].IncidentEvent.TopologicalX = row + deltaX;
						source[row, column].IncidentEvent.TopologicalY = column + deltaY;
					}
					if (source[row, column].Edge != null)
					{
						target[row + deltaX, column + deltaY].Edge = source[row, column].Edge;
						source[row, column].Edge.TopologicalY = column + deltaY;
					}
					if (source[row, column].BscatCause != null)
					{
						target[row + deltaX, column + deltaY].BscatCause = source[row, column].BscatCause;
					}
					if (source[row, column].BfaCause != null)
					{
						target[row + deltaX, column + deltaY].BfaCause = source[row, column].BfaCause;
					}
				}
			}
			foreach (BaseIncidentEdge edge in source.incidentEdges)
			{
				target[edge.FromIncidentEvent.TopologicalX, edge.TopologicalY].ToString();
			}
		}
		public static void RemoveEvent(CellGrid grid, BaseIncidentEvent evt)
		{
			// Only this event's cell is cleared; edges attached to it stay in the grid.
			grid.incidentEvents.Remove(evt);
			grid[evt.TopologicalX, evt.TopologicalY].IncidentEvent = null;
		}
		public static void RemoveEdge(CellGrid grid, BaseIncidentEdge edge)
		{
			grid.incidentEdges.Remove(edge);
			// An edge spans several cells, so the grid is rebuilt from the remaining edges and
			// events at their stored coordinates.
			RebuildGrid(grid);
		}
		public static void RebuildGrid(CellGrid grid)
		{
			// The lists are copied because AddEdge and AddEvent append to grid.incidentEdges and
			// grid.incidentEvents while these loops run.
			List<BaseIncidentEdge> edges = new List<BaseIncidentEdge>(grid.incidentEdges);
			List<BaseIncidentEvent> events = new List<BaseIncidentEvent>(grid.incidentEvents);
			grid.Reset();
			foreach (BaseIncidentEdge edge in edges) AddEdge(grid, edge);
			foreach (BaseIncidentEvent evt in events) AddEvent(grid, evt);
		}
		public static void AddEvent(CellGrid grid, BaseIncidentEvent evt)
		{
			AddEvent(grid, evt, evt.TopologicalX, evt.TopologicalY);
		}
		private static void AddEvent(CellGrid grid, BaseIncidentEvent evt, int x, int y)
		{
			// No slot check is made here, so an event already in the cell is overwritten;
			// PlaceAndFit tests the slot before calling.
			grid.incidentEvents.Add(evt);
			grid[x, y].IncidentEvent = evt;
		}
		public static void AddEdge(CellGrid grid, BaseIncidentEdge edge)
		{
			// Uses the same column range as IsEdgePathFree, but Merge does no collision test, so
			// overlapping cells are overwritten.
			int fromX = edge.FromIncidentEvent.TopologicalX + 1;
			int toX = edge.ToIncidentEvent.TopologicalX;
			int width = toX - fromX;
			int y = edge.TopologicalY;
			AddEdge(grid, edge, fromX, y, width);
		}
		private static void AddEdge(CellGrid grid, BaseIncidentEdge edge, int x, int y, int length)
		{
			CellGrid edgeGrid = BuildEdgeGrid(edge, length, 0, 0);
			Merge(edgeGrid, grid, x, y);
		}
	}

	internal static class DiagramLayout2
	{
		public static bool TryPlaceDiagram(IncidentDiagram diagram, CellGrid grid)
		{
			return TryPlaceDiagram(diagram, grid, null);
		}
		/// <summary>
		/// Edges in fixedEdges are left out. Layout works on a fresh grid, and the result is copied
		/// into grid only on success; on failure grid is untouched.
		/// </summary>
		public static bool TryPlaceDiagram(IncidentDiagram diagram, CellGrid grid, List<BaseIncidentEdge> fixedEdges)
		{
			CellGrid newGridFit = new CellGrid();
			if (!Layout(diagram, newGridFit, fixedEdges)) return false;
			Console.WriteLine("\n");
			newGridFit.PrintGrid();
			grid.CopyFrom(newGridFit);
			return true;
		}

		private static bool Layout(IncidentDiagram diagram, CellGrid grid, List<BaseIncidentEdge> fixedEdges)
		{
			var events = new List<BaseIncidentEvent>();
			var edges = new List<BaseIncidentEdge>();
			foreach (var edge in diagram.FullyConnectedEdges)
			{
				if (fixedEdges != null && fixedEdges.Contains(edge)) continue;
				edges.Add(edge);
			}
			foreach (BaseIncidentEvent evt in diagram.BaseIncidentEvents) events.Add(evt);
			return Layout(grid, events, edges);
		}
		private static bool Layout(CellGrid grid, List<BaseIncidentEvent> events, List<BaseIncidentEdge> edges)
		{
			// The placed flags live on the events and edges themselves, so they are cleared before
			// each attempt.
			foreach (BaseIncidentEvent evt in events)
			{
				evt.placed = false;
			}
			foreach (var edge in edges) 
				edge.placed = false; 
			foreach (var edge in edges)
			{
				BaseIncidentEdge currentEdge = edge;
				// An event shared by several edges is placed only on its first visit. Its placed
				// flag is set even when its slot is taken, but the layout then returns false.
				if (!currentEdge.FromIncidentEvent.placed) { if (!PlaceAndFit(grid, currentEdge.FromIncidentEvent)) return false; }
				if (!Fit(grid, currentEdge)) return false;
				if (!currentEdge.ToIncidentEvent.placed) { if (!PlaceAndFit(grid, currentEdge.ToIncidentEvent)) return false; }
			}
			// Events without any fully connected edge are placed last.
			foreach (BaseIncidentEvent evt in events)
			{
				if (!evt.placed) { if (!PlaceAndFit(grid, evt)) return false; }
			}
			return true;
		}
		private static bool PlaceAndFit(CellGrid grid, BaseIncidentEvent evt)
		{
			// No position is searched; the event is tried only at its current coordinates.
			evt.placed = true;
			bool fits = GridPlacer.IsEventSlotFree(grid, evt);
			if (fits)
			{
				GridPlacer.AddEvent(grid, evt);
			}
			return fits;
		}
		private static bool Fit(CellGrid grid, BaseIncidentEdge evt)
		{
			evt.placed = true;
			int fromX = evt.FromIncidentEvent.TopologicalX + 1;
			int toX = evt.ToIncidentEvent.TopologicalX;
			int width = toX - fromX;
			// Events at X=1 and X=3 give width 1, so an edge with MinLength 2 fails.
			if (width < evt.MinLength) return false;
			bool fits = GridPlacer.IsEdgePathFree(grid, evt); 
			if (fits) GridPlacer.AddEdge(grid, evt);
			return fits;
		}
		/// <summary>
		/// Adds OriginRow to every event's X and OriginColumn to every event's Y and every edge's
		/// row, then zeroes both offsets. With OriginRow 2, an event at X=-2 moves to X=0; when
		/// both offsets are zero, nothing changes.
		/// </summary>
		public static void NormalizeOrigin(IncidentDiagram diagram, CellGrid grid)
		{
			int maxX = grid.OriginRow;
			int maxY  = grid.OriginColumn;
			if (maxX == 0 && maxY == 0) return;
			foreach (BaseIncidentEvent evt in diagram.BaseIncidentEvents)
			{
				evt.TopologicalX += maxX;
				evt.TopologicalY += maxY;
			}
			foreach (BaseIncidentEdge edge in diagram.FullyConnectedEdges)
			{
				edge.TopologicalY += maxY;
			}

			grid.OriginRow = 0;

			grid.OriginColumn = 0;
		}
	}
}
