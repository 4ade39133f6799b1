/*
 * Keeps a growable two-dimensional grid of cell contents, addressed by logical coordinates that
 * may be negative, alongside lists of incident events and edges. The indexer maps a logical (x, y)
 * to physical array indices through originRow and originColumn. Reading past the low edge prepends
 * rows or columns and shifts the origin, so existing logical coordinates keep pointing at the same
 * cells. Reading past the high edge appends rows or columns. rowHeights and columnWidths are
 * resized in step with the first and second array dimensions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Data.Incidents.Bfa;
using Tordaza.BowTieXP.Data.Incidents.Bscat;
namespace ActionEnumeration
{
public sealed class CellGrid
{
/// <summary>
/// The first dimension is rows (indexed via x) and the second is columns (via y); entries stay null
/// until they are read through the indexer.
/// </summary>
private CellGrid.CellContent[,] cells;
/// <summary>
/// The length tracks the first dimension of cells and is indexed by physical position, not by
/// logical coordinate; new slots start at 0.
/// </summary>
public int[] rowHeights;
public int[] columnWidths;
public EntityList<BaseIncidentEvent> incidentEvents;
public EntityList<BaseIncidentEdge> incidentEdges;
/// <summary>
/// Physical index of logical row 0; it grows whenever rows are prepended.
/// </summary>
private int originRow = 0;
private int originColumn = 0;
public CellGrid()
{
originRow = 0;
originColumn = 0;
cells = new CellGrid.CellContent[1, 1];
cells[0, 0] = null;
columnWidths = new int[1];
rowHeights = new int[1];

incidentEdges = new EntityList<BaseIncidentEdge>();
incidentEvents = new EntityList<BaseIncidentEvent>();
// These handlers throw ApplicationException when an edge already in the list is added again, or
// when an edge not in the list is removed.
incidentEdges.BeforeItemAdded += new EntityList<BaseIncidentEdge>.ItemAddedEventHandler(OnBeforeEdgeAdded);
incidentEdges.BeforeItemRemoved += new EntityList<BaseIncidentEdge>.ItemRemovedEventHandler(OnBeforeEdgeRemoved);
}
public int OriginRow
{
get
{
return originRow;
}
set
{
originRow = value;
}
}
public int OriginColumn
{
get
{
return originColumn;
}
set
{
originColumn = value;
}
}
private void OnBeforeEdgeRemoved(object sender, CollectionModifiedEventArgs e)
{
if (!incidentEdges.Contains((BaseIncidentEdge)e.Item)) throw new ApplicationException();
}
private void OnBeforeEdgeAdded(object sender, CollectionModifiedEventArgs e)
{
if (incidentEdges.Contains((BaseIncidentEdge)e.Item)) throw new ApplicationException();
}
/// <summary>
/// The getter always returns a non-null cell, creating one on first read, so even plain reads
/// allocate contents and may enlarge the grid. Example: with originRow 0, reading x = -2 prepends 2
/// rows, originRow becomes 2, and physical row 0 is returned. Reading x = 5 on a 3-row grid grows
/// it to 6 rows.
/// </summary>
public CellGrid.CellContent this[int x, int y]
{
get
{
int col = x + originRow;
int row = y + originColumn;
if (col < 0 && row < 0) PrependRowsAndColumns(-col, -row);
else if (col < 0) PrependRows(-col);
else if (row < 0) PrependColumns(-row);
// This is recomputed after any prepend because the origin may have moved.
x += originRow;
y += originColumn;
if (x >= cells.GetLength(0))
EnsureRowCapacity(x);
if (y >= cells.GetLength(1))
EnsureColumnCapacity(y);
if (cells[x, y] == null)
cells[x, y] = new CellGrid.CellContent();
return cells[x, y];
}
}
/// <summary>
/// Keeps the current dimensions, origin, row heights and column widths, but drops every cell and
/// empties both entity lists.
/// </summary>
public void Reset()
{
int width = RowCount;
int height = ColumnCount;
incidentEvents.Clear();
incidentEdges.Clear();
cells = new CellGrid.CellContent[width, height];
}
public CellGrid Clone()
{
CellGrid copy = new CellGrid();
copy.CopyFrom(this);
return copy;
}
/// <summary>
/// Each cell is cloned, but the clones share the source's edge, event and causation objects, and
/// the lists receive the same source entries. The height and width arrays are sized from the
/// source's cell dimensions, which relies on the source keeping those lengths equal.
/// </summary>
public void CopyFrom(CellGrid source)
{
Reset();
int width = source.cells.GetLength(0);
int height = source.cells.GetLength(1);
CellGrid.CellContent[,] newCells = new CellGrid.CellContent[width, height];
for (int x = 0; x < width; x++)
{
for (int y = 0; y < height; y++)
newCells[x, y] = source.cells[x, y] == null ? null : source.cells[x, y].Clone();
}
cells = newCells;
int[] newRowHeights = new int[width];
for (int x = 0; x < width; x++) newRowHeights[x] = source.rowHeights[x];
rowHeights = newRowHeights;
int[] newColumnWidths = new int[height];
for (int x = 0; x < height; x++) newColumnWidths[x] = source.columnWidths[x];
columnWidths = newColumnWidths;
originRow = source.originRow;
originColumn = source.originColumn;
incidentEdges.AddRange(source.incidentEdges);
incidentEvents.AddRange(source.incidentEvents);
}
public int RowCount
{
get
{
return cells.GetLength(0);
}
}
public int ColumnCount
{
get
{
return cells.GetLength(1);
}
}
private void PrependRows(int count)
{
int lro = RowCount;
int lco = ColumnCount;
CellGrid.CellContent[,] newCells = new CellGrid.CellContent[lro + count, lco];
for (int x = 0; x < lro; x++)
{
for (int y = 0; y < lco; y++)
newCells[x + count, y] = cells[x, y];
}
cells = newCells;
int[] newRowHeights = new int[lro + count];
for (int x = 0; x < lro; x++) newRowHeights[x + count] = rowHeights[x];
rowHeights = newRowHeights;
// Shifting the origin by the same count keeps old logical rows mapped to their moved cells.
// Example: PrependRows(2) on 3 rows gives 5 rows, old physical row 0 becomes 2, and originRow goes
// from 0 to 2.
originRow += count;
}
private void PrependColumns(int count)
{
int lro = RowCount;
int lco = ColumnCount;
CellGrid.CellContent[,] newCells = new CellGrid.CellContent[lro, lco + count];
for (int x = 0; x < lro; x++)
{
for (int y = 0; y < lco; y++)
newCells[x, y + count] = cells[x, y];
}
cells = newCells;
int[] newColumnWidths = new int[lco + count];
for (int y = 0; y < lco; y++) newColumnWidths[y + count] = columnWidths[y];
columnWidths = newColumnWidths;
originColumn += count;
}
private void PrependRowsAndColumns(int rows, int columns)
{
int lro = RowCount;
int lco = ColumnCount;
CellGrid.CellContent[,] newCells = new CellGrid.CellContent[lro + rows, lco + columns];
for (int x = 0; x < lro; x++)
{
for (int y = 0; y < lco; y++)
newCells[x + rows, y + columns] = cells[x, y];
}
cells = newCells;
int[] newRowHeights = new int[lro + rows];
for (int x = 0; x < lro; x++) newRowHeights[x + rows] = rowHeights[x];
rowHeights = newRowHeights;
int[] newColumnWidths = new int[lco + columns];
for (int y = 0; y < lco; y++) newColumnWidths[y + columns] = columnWidths[y];
columnWidths = newColumnWidths;
originRow += rows;
originColumn += columns;
}
/// <summary>
/// Takes a physical index and grows to exactly rowIndex + 1 rows, copying the whole array each
/// time; it does nothing if the grid is already large enough.
/// </summary>
public void EnsureRowCapacity(int rowIndex)
{
int lro = RowCount;
if (rowIndex < lro) return;
int lco = ColumnCount;
CellGrid.CellContent[,] newCells = new CellGrid.CellContent[rowIndex + 1, lco];
for (int x = 0; x < lro; x++)
{
for (int y = 0; y < lco; y++)
newCells[x, y] = cells[x, y];
}
cells = newCells;
int[] newRowHeights = new int[rowIndex + 1];
for (int x = 0; x < lro; x++) newRowHeights[x] = rowHeights[x];
rowHeights = newRowHeights;
}
/// <summary>
/// Same as EnsureRowCapacity, but for the second dimension and columnWidths.
/// </summary>
public void EnsureColumnCapacity(int columnIndex)
{
int lro = RowCount;
int lco = ColumnCount;
if (columnIndex < lco) return;
CellGrid.CellContent[,] newCells = new CellGrid.CellContent[lro, columnIndex + 1];
for (int x = 0; x < lro; x++)
{
for (int y = 0; y < lco; y++)
newCells[x, y] = cells[x, y];
}
cells = newCells;
int[] newColumnWidths = new int[columnIndex + 1];
for (int y = 0; y < lco; y++) newColumnWidths[y] = columnWidths[y];
columnWidths = newColumnWidths;
}
/// <summary>
/// Writes a text map to the console, one output line per logical column y, with logical row numbers
/// across the header, so the picture is transposed relative to cells. The formatting strings come
/// from StringTable.
/// </summary>
public void PrintGrid()
{
Console.WriteLine(StringTable.GetResourceString(252736), RowCount, ColumnCount);
int startRow = -OriginRow;
int startColumn = -OriginColumn;
for (int y = startColumn; y < startColumn + ColumnCount; y++)
{
if (y == startColumn)
{
Console.Write(StringTable.GetResourceString(252789));
for (int x = startRow; x < startRow + RowCount; x++)
Console.Write(StringTable.GetResourceString(252796), x.ToString().PadLeft(2));
Console.WriteLine(StringTable.GetResourceString(242383));
}
for (int x = startRow; x < startRow + RowCount; x++)
{
if (x == startRow) Console.Write(StringTable.GetResourceString(183751), y.ToString().PadLeft(2));
// Later checks overwrite earlier ones, so BfaCause wins over BscatCause, which wins over
// IncidentEvent, then Edge; a blank means an empty cell.
char symbol = ' ';
if (this[x, y].Edge != null) symbol = '-';
if (this[x, y].IncidentEvent != null) symbol = '*';
if (this[x, y].BscatCause != null) symbol = 'c';
if (this[x, y].BfaCause != null) symbol = 'b';
Console.Write(StringTable.GetResourceString(252807), symbol);
}
Console.WriteLine(StringTable.GetResourceString(242383));
// Returns once a column index above 100 has been printed, which caps the output length.
if (y > 100) return;
}
}
/// <summary>
/// Holds at most one kind of link per cell; the setters enforce this.
/// </summary>
public sealed class CellContent
{
private BaseIncidentEdge edge = null;
private BaseIncidentEvent incidentEvent = null;
private BscatCausation bscatCause = null;
private BfaCausation bfaCause = null;
public CellContent()
{
}
public BaseIncidentEdge Edge
{
get
{
return edge;
}
set
{
// Once any link is set, only the field already holding a value may be reassigned, including to
// null, which unlinks the cell. Example: with Edge set, assigning IncidentEvent throws, but after
// Edge = null it is allowed.
if (IsLinked && edge == null) throw new InvalidOperationException();
edge = value;
}
}
public BaseIncidentEvent IncidentEvent
{
get
{
return incidentEvent;
}
set
{
if (IsLinked && incidentEvent == null) throw new InvalidOperationException();
incidentEvent = value;
}
}
public BscatCausation BscatCause
{
get
{
return bscatCause;
}
set
{
if (IsLinked && bscatCause == null) throw new InvalidOperationException();
bscatCause = value;
}
}
public BfaCausation BfaCause
{
get
{
return bfaCause;
}
set
{
if (IsLinked && bfaCause == null) throw new InvalidOperationException();
bfaCause = value;
}
}
public bool IsLinked
{
get
{
return Edge != null || IncidentEvent != null
|| BscatCause != null || BfaCause != null;
}
}
/// <summary>
/// This is the exact negation of IsLinked.
/// </summary>
public bool IsEmpty
{
get
{
return !(Edge != null || IncidentEvent != null
|| BscatCause != null || BfaCause != null);
}
}
/// <summary>
/// Writes the fields directly, bypassing the setter checks, and copies references, so the linked
/// entities are shared with the original.
/// </summary>
public CellGrid.CellContent Clone()
{
CellGrid.CellContent copy =
new CellGrid.CellContent();
copy.edge = edge;
copy.incidentEvent = incidentEvent;
copy.bscatCause = bscatCause;
copy.bfaCause = bfaCause;
return copy;
}
}
}
}
