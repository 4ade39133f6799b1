/*
 * Draws the drop indicator for a grid of columns and rows in a GoDiagram view, showing where a
 * dragged item would land relative to the cell under the pointer. CapturePointer reads the pointer
 * position, UpdatePlacement turns it into a clamped cell, a placement state and cell geometry, and
 * RebuildGraphics turns that state into child shapes in an internal group that Paint draws over
 * the base shape. The Visible setter adds the shape to a view layer or takes it out, and Reset
 * hides it and clears the target.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace ActionEnumeration {
/// <summary>
/// Acts as a GoShape that the view draws and as an IDropIndicator whose Placement reports the last
/// computed drop position.
/// </summary>
internal sealed class InsertionMarker : Northwoods.Go.GoShape,IDropIndicator
{
  /// <summary>
  /// Source of grid size, column and row geometry, padding and header sizes used in every placement
  /// calculation.
  /// </summary>
  private ColumnLayout columnLayout; // master
  private TimelineDiagramControl diagramControl;
  /// <summary>
  /// Holds whichever child shapes RebuildGraphics built for the current placement, and is cleared
  /// at the start of each rebuild.
  /// </summary>
  private Northwoods.Go.GoGroup markerGroup;
  private Northwoods.Go.GoRectangle barRect;
  private Northwoods.Go.GoStroke leftBracket;
  private Northwoods.Go.GoStroke rightBracket;
  /// <summary>
  /// Has a white brush and no pen, so it paints over the full-height strip behind the insertion
  /// bar.
  /// </summary>
  private Northwoods.Go.GoRectangle gapRect;

  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private int targetX;
  [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
  private int targetY;

  // backing fields
  private TimelineDiagramControl.DropPlacement placementState=TimelineDiagramControl.DropPlacement.None;
  private int columnIndex=-1;
  /// <summary>
  /// All start at -1 and are only meaningful after UpdatePlacement has run.
  /// </summary>
  private int cellWidth=-1, cellLeft=-1, rowIndex=-1, cellHeight=-1, cellTop=-1, gridBottom=-1;
  private System.Drawing.Point pointerLocation=new System.Drawing.Point();
  private Northwoods.Go.GoRectangle previewRect=new Northwoods.Go.GoRectangle();

  // Constructor
  public InsertionMarker(
      ColumnLayout columnLayout, 
      TimelineDiagramControl diagramControl
    )
  {
    this.diagramControl = diagramControl;
    this.columnLayout = columnLayout;

    Size = new System.Drawing.SizeF(0, 0);
    Pen = new Pen(new SolidBrush(Color.Blue), 1.5f);
    Pen.LineJoin = System.Drawing.Drawing2D.LineJoin.Round;
    Pen.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
    Brush = new SolidBrush(Color.FromArgb(50, Color.RoyalBlue));
    Location = new PointF(100, 100);
    
    
    markerGroup = new Northwoods.Go.GoGroup();
    markerGroup.Selectable = false;    
    barRect = new Northwoods.Go.GoRectangle();    
    leftBracket = new Northwoods.Go.GoStroke();
    rightBracket = new Northwoods.Go.GoStroke();
    gapRect = new Northwoods.Go.GoRectangle();
    gapRect.Brush = new SolidBrush(Color.White);
    gapRect.Pen = null;
  }
  
  /// <summary>
  /// The base shape paints first, so the group's bar and brackets are drawn on top of it.
  /// </summary>
  public override void Paint(Graphics g, Northwoods.Go.GoView view)
  {

    // Nothing is drawn when the view is printing.
    if (view.IsPrinting) return;

    // 1) Base (GoShape) Paint first
    base.Paint(g, view);

    // 2) marker group Paint
    markerGroup.Paint(g, view);
    
  } 
  
  public void CapturePointer() {
    
    // Without both collaborators there is no grid to measure, so the placement is left unchanged.
    if(this.diagramControl == null || this.columnLayout == null ){
      return;
    }
    
    this.pointerLocation = ((AnchorProvider)(object)this.columnLayout.View).GetPointerLocation();
    this.UpdatePlacement();
  }
  
  TimelineDiagramControl.DropPlacement IDropIndicator.Placement { get { return PlacementState; } }

  public TimelineDiagramControl.DropPlacement PlacementState {
    get {
      return this.placementState;
    }
    private set {
      this.placementState = value;
    }
  }
  
  private void UpdatePlacement() {
    Size gridSize = 
        this.columnLayout.GridSize;
    // Last valid indexes, used to clamp a pointer that lies past the right or bottom edge.
    int lastColumn = gridSize.Width - 1;
    int lastRow = gridSize.Height - 1;
    int pointerX = this.pointerLocation.X;
    int pointerY = this.pointerLocation.Y;
    this.columnIndex = 
        this.columnLayout.GetColumnIndexAt(pointerX);
    // GetColumnIndexAt returns -1 left of the grid and -2 right of it. The pointer is clamped to the edge
    // column so the indexes below stay valid.
    if(this.columnIndex == -1){ this.columnIndex = 0; /* left */
    } else if(this.columnIndex == -2){ this.columnIndex = lastColumn; /* right */
    }
    this.rowIndex = this.columnLayout.GetRowIndexAt(pointerY);
    if(this.rowIndex == -1){ this.rowIndex = 0; /* top */
    } else if(this.rowIndex == -2){ this.rowIndex = lastRow; /* bottom */
    }
    this.TargetX = this.columnIndex;
    this.TargetY = this.rowIndex;
    // The row header width is added to the column offset to get the cell's left edge.
    this.cellLeft = (int)(
        this.columnLayout.GetColumnLeft(
            this.columnIndex) + 
        this.columnLayout.RowHeaderWidth);
    this.cellTop = 
        (int)this.columnLayout.GetRowTop(rowIndex);
    this.gridBottom = this.columnLayout.GetContentHeight();
    this.cellWidth = 
        (int)this.columnLayout.GetColumnWidth(this.columnIndex);
    this.cellHeight = 
        (int)this.columnLayout.GetRowHeight(this.rowIndex);
    int cellStart = this.cellLeft;
    int cellEnd = 
        
        this.cellLeft + 
        this.cellWidth;
    // A band of three times CellPadding at each edge of the cell picks Before or After. With
    // cellLeft 100, cellWidth 80 and CellPadding 4, pointerX below 112 gives Before, above 168
    // gives After, and anything in between gives Inside.
    if(pointerX 
        < cellStart + 
          3 * this.columnLayout.CellPadding)
    {
      this.PlacementState = 
        TimelineDiagramControl.DropPlacement.Before;
    }else if(pointerX 
        > cellEnd - 
          3 * this.columnLayout.CellPadding)
    {
      this.PlacementState = 
        TimelineDiagramControl.DropPlacement.After;
      // For After the bar is drawn at the right edge of the cell, so cellLeft moves to cellEnd; in
      // the example above it becomes 180.
      this.cellLeft = cellEnd;
    }else{
      this.PlacementState = 
        TimelineDiagramControl.DropPlacement.Inside;
    }
    if(this.PlacementState == 
        TimelineDiagramControl.DropPlacement.Inside)
    {
      this.Location = new Point(
        this.cellLeft,
        this.cellTop);
      this.Height = this.cellHeight;
      this.Width = this.cellWidth;
    }
    // The graphics are rebuilt and the marker is shown on every pointer update, even when the
    // placement is unchanged.
    this.RebuildGraphics();
    this.Visible = true;
  }
  
  protected void RebuildGraphics() {
    // While the shape is initializing the group is left as it is.
    if (this.Initializing) return;
    
    this.markerGroup.Clear();
    
    if(this.PlacementState == TimelineDiagramControl.DropPlacement.Inside)
    {
      this.Position = new PointF(this.cellLeft, this.cellTop);
      this.Size = new SizeF(this.cellWidth, this.cellHeight);
      this.barRect.Position = this.Position;
      this.barRect.Size = this.Size;
      this.barRect.Brush = this.Brush;
      this.barRect.Pen = null;
      this.markerGroup.Add(this.barRect);
    }else{

    	// Before and After draw a 15-wide bar at the hit row, a white strip over the full grid
    	// height, and a bracket on each side whose ends bend 20 units outward.
    	if(this.PlacementState == TimelineDiagramControl.DropPlacement.Before
    		|| this.PlacementState == TimelineDiagramControl.DropPlacement.After){
    		int branchLength = 20; /* 枝の長さ Lebgth of Branch */
    		int barWidth = 15; /* 水平の長さ*/
	      // With cellLeft 180, gridBottom 400 and ColumnHeaderHeight 30, the left bracket runs
	      // through (160,-20), (180,-7), (180,377) and (160,390).
	      PointF leftTop = new PointF(
	        this.cellLeft - branchLength, - branchLength);
	      PointF leftUpper = new PointF(
	        this.cellLeft, -7);
	      PointF leftLower = new PointF(
	        this.cellLeft, this.gridBottom - 
	         this.columnLayout.ColumnHeaderHeight + 7);
	      PointF leftBottom = new PointF(
	        this.cellLeft - branchLength, 
	          leftLower.Y + branchLength - 7);
	  		this.gapRect.Location = new PointF(
	  		  leftUpper.X, leftUpper.Y);
	  		this.gapRect.Size = new SizeF(
	  		  barWidth, leftLower.Y - 
	  		    leftUpper.Y);
	      this.markerGroup.Add(gapRect);

	      this.barRect.Position = new PointF(this.cellLeft, this.cellTop);
	      this.barRect.Size = new SizeF(barWidth, this.cellHeight);
	      this.barRect.Brush = this.Brush;
	      this.barRect.Pen = null;
	      this.markerGroup.Add(this.barRect);
	      
	      this.leftBracket.SetPoints(new PointF[]{
	        leftTop, leftUpper, leftLower, leftBottom});
	      this.leftBracket.Pen = this.Pen;
	      this.leftBracket.Style = Northwoods.Go.GoStrokeStyle.RoundedLine;
	      this.markerGroup.Add(leftBracket);

	      // The right bracket mirrors the left one, offset by barWidth. In the example it runs
	      // from (215,-20) through (195,-7) and (195,377) to (215,390).
	      PointF rightTop = new PointF(
	        this.cellLeft + barWidth + branchLength, - branchLength);
	      PointF rightUpper = new PointF(
	        this.cellLeft + barWidth, -7);
	      PointF rightLower = new PointF(
	        this.cellLeft + barWidth, this.gridBottom - 
	          this.columnLayout.ColumnHeaderHeight + 7);
	      PointF rightBottom = new PointF(
	        this.cellLeft + barWidth + branchLength, 
	          rightLower.Y + branchLength - 7);
	      this.rightBracket.SetPoints(new PointF[]{
	        rightTop, rightUpper, rightLower, rightBottom});
	      this.rightBracket.Pen = this.Pen;
	      this.rightBracket.Style = Northwoods.Go.GoStrokeStyle.RoundedLine;

	      // The shape's bounds span both brackets; in the example that is 55 by 410.
	      this.Size = new SizeF(rightTop.X - leftTop.X, leftBottom.Y - leftTop.Y);
	      this.markerGroup.Add(rightBracket);
	      // barWidth/2 is integer division. In the example X becomes 160 - 7 - 1.5 = 151.5.
	      this.Position = new PointF(
	        leftTop.X - barWidth/2 - 
	         leftBracket.Pen.Width, leftTop.Y);
	      this.markerGroup.Position = this.Position;
	      this.markerGroup.Size = this.Size;
    	}
    }
  }
  
  /// <summary>
  /// Sets both targets to -1 and hides the marker, which removes it from its layer.
  /// </summary>
  public void Reset() {
    TargetX = -1;
    TargetY = -1;
    PlacementState = TimelineDiagramControl.DropPlacement.None;
    Visible = false;
  }
  
  public override bool Visible
  {
    get
    {
      return base.Visible;
    }
    set
    {
      // The layer is only changed when visibility actually flips, and only when the control and
      // its view exist; base.Visible is set in every case.
      if (!(Visible == value))
      {
        if(this.diagramControl != null && 
        this.diagramControl.View != null){
   		    if (value)
      		{
        		Northwoods.Go.GoLayer markerLayer = this.diagramControl.View.Layers.Find(LayerNames.MarkerLayer);
                // The default layer is used when the view has no marker layer.
                if (markerLayer == null) markerLayer = this.diagramControl.View.Layers.Default;
                // The shape is taken out of any other layer before it is added, so it sits in only
                // one layer.
                if(this.Layer != null && this.Layer != markerLayer){
                  this.Layer.Remove(this);
                }
        		markerLayer.Add(this);
      		}
      		else
      		{
        		if(this.Layer != null) this.Layer.Remove(this);
      		}
        }
      }
      base.Visible = value;
    }
  }
  
  public int TargetX 
  {
  	get => targetX;
    private set => targetX = value;
  }
  
  public int TargetY 
  {
  	get => targetY;
    private set => targetY = value;
  }
  
}
}
