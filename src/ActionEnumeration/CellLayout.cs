/*
 * Wraps a GridCell as a node in a parent chain and derives an integer SortKey from its level, its
 * offsets relative to the parent, and how much smaller the cell is than the grid's average sizes.
 * Setting Parent snapshots the parent's current offsets and asks Router for the direction from the
 * parent cell to this cell. RowOffset and ColumnOffset then build on those snapshots, so later
 * changes higher in the chain are not picked up.
 */
using System;
using System.Diagnostics;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Xml.Serialization;
namespace ActionEnumeration
{
internal sealed class CellLayout
{
public const int RowPadding = 10;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private readonly GridCell cell;
private CellLayout parent;
[DebuggerBrowsable(DebuggerBrowsableState.Never)]
private int level = 0;
private int parentRowOffset = 0;
private ValidationState cellAlignment = ValidationState.Valid;
private int parentColumnOffset = 0;
private float widthDeficit = -1.0f;
private float heightDeficit = -1.0f;
public CellLayout(GridCell gridCell)
{
cell = gridCell;
}
public GridCell Cell
{
get
{
return cell;
}
}
public CellLayout Parent
{
get
{
return parent;
}
// Assigning the same parent again does nothing, so the snapshots are not refreshed; assigning null
// restores the root values.
set
{
if (parent != value)
{
parent = value;
if (parent == null)
{
parentColumnOffset = 0;
parentRowOffset = 0;
cellAlignment = ValidationState.Valid;
}
else
{
parentColumnOffset = parent.ColumnOffset;
parentRowOffset = parent.RowOffset;
cellAlignment = Router.GetDirection(parent.Cell, Cell);
}
}
}
}
public int SortKey
{
get
{
// Each ColumnOffset step weighs 900 and each deficit contributes up to 1500. Example: level 2,
// RowOffset 20, ColumnOffset 1, width deficit 0.25 and no height deficit give 2 + 20 + 900 + 375 =
// 1297.
return Level + RowOffset + 900 * ColumnOffset
+ (int)Math.Round(1500 * WidthDeficit)
+ (int)Math.Round(1500 * HeightDeficit);
}
}
public int Level
{
get { return level; }
set { level = value; }
}
public int RowOffset
{
get
{
if (Parent == null) return 0; else return parentRowOffset + RowPadding;
}
}
public ValidationState CellAlignment
{
get
{
return cellAlignment;
}
}
/// <summary>
/// Adds one to the parent's snapshotted offset when this node's alignment differs from the parent's
/// alignment.
/// </summary>
public int ColumnOffset
{
get
{
if (Parent == null) return 0; else
{
int lastLv = parentColumnOffset;
ValidationState lastSat = Parent.CellAlignment;
ValidationState curSat = CellAlignment;
if (curSat != lastSat)
{
lastLv++;
}
return lastLv;
}
}
}
public float WidthDeficit
{
get
{
// A negative value means the deficit is not computed yet. The result is cached, so later width
// changes are ignored. Example: a width of 150 against an average of 200 gives 0.25.
if (widthDeficit < 0)
{
int CellWidth = Cell.Width;
if (Cell.Grid.AvgColWidth <= CellWidth) widthDeficit = 0f;
else
{
widthDeficit = (Cell.Grid.AvgColWidth - CellWidth) * 1.0f / Cell.Grid.AvgColWidth;
}
}
return widthDeficit;
}
}
public float HeightDeficit
{
get
{
if (heightDeficit < 0)
{
int CellHeight = Cell.Height;
if (Cell.Grid.AvgRowHeight <= CellHeight) heightDeficit = 0f;
else
{
heightDeficit = (Cell.Grid.AvgRowHeight - CellHeight) * 1.0f / Cell.Grid.AvgRowHeight;
}
}
return heightDeficit;
}
}
}
}
