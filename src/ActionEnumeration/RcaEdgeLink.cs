using System;
using System.Drawing;
using Northwoods.Go;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.BowTieXP.Diagram.Svg;

namespace ActionEnumeration
{
	/// <summary>
	/// A link that passes through incidents
	/// </summary>
	internal sealed class RcaEdgeLink : StyledLink, ISvgShapeFactory
	{
		// The layout tool that we have been added to
		private readonly IncidentLayoutTool MyView;

		/// <summary>
		/// The drag handle used for RCA orthogonal links. This handle is created when
		/// an incident is a cause of this link.
		/// </summary>
		private ActionHandle DragPort;

		/// <summary>
		/// The size of the dragging port
		/// </summary>
		private Size DragPortSize = new Size(16, 16);

		/// <summary>
		/// The text to display on the link
		/// </summary>
		protected AlignedTextBlock edgeLabel = new AlignedTextBlock () {
			 Text = "",
			 FontSize = 8,
			 TextColor = Color.DarkBlue
		};

		/// <summary>
		/// set to true once text placement has been determined
		/// If this never set to true, then text will never be placed in the diagram
		/// </summary>
		private bool TextPlaced = false;

		// The entity that owns this edge. Null if this edge is not linked to the model.
		private Entity MyEntity = null;

		// The list that we should be shown in, if we are not visible in all lists
		private IBowTieList MyList = null;

		// Determines whether this link allows incidents to be dragged orthogonally
		private bool OrthogonalCause = false;

		/// <summary>
		/// Initializes a new instance of the <see cref="RcaEdgeLink"/> class.
		/// </summary>
		internal RcaEdgeLink (IncidentLayoutTool itsView , BaseIncidentEdge edge , IBowTieList list , bool isOrthogonalCause = false  ) : base ( false )
		{
			AutoRoute = true;

			Selectable = true;

			HighlightWhenSelected = true;

			MyView = itsView;
			
			MyEntity = edge;

			Pen = new Pen ( Color.DarkBlue , ( float ) LineThickness );

			MyList = list;

			if ( isOrthogonalCause )
				OrthogonalCause = true;

			// This runs last because it needs OrthogonalCause, MyEntity and MyView already set. No
			// handle is created for an edge without an entity.
			CreateCausalDragPort ();
		}

		private int LineThickness
		{
			get {
				// A link without an entity falls back to the default thickness instead of the case
				// file's option.
				if ( Entity == null )
					return DiagramDisplayOptions.DiagramLineThicknessDefault;
				else
					return Entity.OwningBowTieCaseFile.DisplayOptions.DiagramLineThickness;
			}
		}

		/// <summary>
		/// 20070522. Add that the ArrowSpecial has the line passed through it
		/// </summary>
		/// <param name="anchor">Anchor.</param>
		/// <param name="endPoint">End point.</param>
		/// <param name="atEnd">If set to <c>true</c> at end.</param>
		/// <param name="poly">Poly.</param>
		public override void CalculateArrowhead (PointF anchor, PointF endPoint, bool atEnd, PointF[] poly)
		{
			base.CalculateArrowhead (anchor, endPoint, atEnd, poly);

			// Add the offset
			SizeF offset = new SizeF (ToArrowShaftLength / 2, 0);
			// The arrowhead's two base corners are moved onto a horizontal line through the end
			// point, half the shaft length to each side, so the line runs through the head. With a
			// shaft length of 10 and the end at (50,20), the corners become (45,20) and (55,20).
			poly[ 0 ] = endPoint - offset;
			poly[ 2 ] = endPoint + offset;
		}


		/// <summary>
		///  20070227. Provide the handle for moving the incident
		/// </summary>
		public override void AddSelectionHandles ( GoSelection sel , GoObject selectedObj )
		{
			// Existing handles are removed first so the link shows only the one bounding handle.
			sel.RemoveHandles ( this );
			// selection handles for the section of the link
			sel.CreateBoundingHandle ( this , selectedObj );
		}

		public override IGoHandle CreateBoundingHandle ()
		{
			FocusableGoObject bmh = new FocusableGoObject ();
			//
			bmh.SelectedObject = this;
			int padX = DragPortSize.Width;
			int padY = DragPortSize.Height;
			// Offset by 1/2
			int offX = DragPortSize.Width / 2;
			int offY = DragPortSize.Height / 2;

			// The handle is larger than the link by one drag port size, half on each side. A
			// 100x40 link at (10,10) gives a handle at (2,2) sized 116x56.
			bmh.Bounds = new RectangleF ( Position.X - offX , Position.Y - offY , Size.Width + padX , Size.Height + padY );

			if ( View != null )
				bmh.IsFocused = View.Focused;

			return bmh;
		}

		/// <summary>
		/// Returns the drag cursor when the mouse is over the middle segment of an orthogonal link,
		/// otherwise the base implementation.
		/// </summary>
		/// <param name="view">The view holding this link.</param>
		public override string GetCursorName ( GoView view )
		{
			if ( view != null && view.LastInput != null )
			{
				// Vertical is tested first. A segment whose two points share both X and Y also
				// satisfies the horizontal test and gets the vertical cursor.
				if ( IsOnVerticalSegment ( view.LastInput.DocPoint ) )
					return StringTable.GetResourceString ( 291509 );
				else if ( IsOnHorizontalSegment ( view.LastInput.DocPoint ) )
					return StringTable.GetResourceString ( 291526 );
			}

			return base.GetCursorName ( view );
		}

		/// <summary>Given a mouse point that's inside this part, return whether
		/// it lies on the horizontal middle segment of an orthogonal link
		/// </summary>
		/// <param name="mousePoint">
		/// The object under the cursor.
		/// </param>
		/// <returns></returns>
		internal bool IsOnHorizontalSegment ( PointF mousePoint )
		{
			if ( !HaveOrthoEdge () )
				return false;

			// Pick first confines the test to points that hit this link. The tolerance then
			// reaches one drag port height either side of the segment and one width past each end.
			if ( Pick ( mousePoint , false ) != this )
				return false;

			PointF pt0 = GetPoint ( 2 );
			PointF pt1 = GetPoint ( 3 );

			float x = mousePoint.X;
			float y = mousePoint.Y;

			// Check if the point is within the drag port size of the horizontal, constrained to the length of the line
			if ( pt0.Y == pt1.Y && Math.Abs ( y - pt0.Y ) < DragPortSize.Height &&
			   x + DragPortSize.Width > Math.Min ( pt0.X , pt1.X ) &&
			   x - DragPortSize.Width < Math.Max ( pt0.X , pt1.X ) )
				return true;

			return false;
		}

		/// <summary>Given a mouse point that's inside this part, return whether
		/// it lies on the vertical middle segment of an orthogonal link
		/// </summary>
		/// <param name="mousePoint">
		/// The object under the cursor.
		/// </param>
		/// <returns></returns>
		internal bool IsOnVerticalSegment ( PointF mousePoint )
		{
			if ( !HaveOrthoEdge () )
				return false;

			if ( Pick ( mousePoint , false ) != this )
				return false;

			PointF pt0 = GetPoint ( 2 );
			PointF pt1 = GetPoint ( 3 );

			float x = mousePoint.X;
			float y = mousePoint.Y;

			// Check if the point is within the drag port size of the vertical, constrained to the length of the line
			if ( pt0.X == pt1.X && Math.Abs ( x - pt0.X ) < DragPortSize.Width &&
			   y + DragPortSize.Height > Math.Min ( pt0.Y , pt1.Y ) &&
			   y - DragPortSize.Height < Math.Max ( pt0.Y , pt1.Y ) )
				return true;

			return false;
		}

		/// <summary>
		/// Determines if there is an ortho cause and effect
		/// </summary>
		/// <returns></returns>
		private bool HaveOrthoEdge ()
		{
			if ( !Orthogonal )
				return false;

			if ( PointsCount < 3 )
				return false;

			return true;
		}

		/// <summary>
		/// Moves the marker to the given point on the ortho edge
		/// </summary>
		/// <param name="p"></param>
		internal void DragSegment ( PointF p )
		{
			// Check if we are at the top or bottom of the edge
			// In which case we need to move the top and bottom
			PointF pt0 = GetPoint ( 2 );
			PointF pt1 = GetPoint ( 3 );

			// Points 2 and 3 bound the middle segment. A vertical segment moves along X and a
			// horizontal one along Y, clamped between the ports. If the segment is neither, the
			// points are written back unchanged.
			if ( pt0.X == pt1.X )
			{
				// Vertical edge 
				float x = TransposeXPos ( p.X );
				pt0.X = x;
				pt1.X = x;
			}
			else if ( pt0.Y == pt1.Y )
			{
				// Horizontal edge
				float y = TransposeYPos ( p.Y );
				pt0.Y = y;
				pt1.Y = y;
			}

			// Put the new marker points back in
			SetPoint ( 2 , pt0 );
			SetPoint ( 3 , pt1 );

		}

		/// <summary>
		/// Snaps the orthogonal marker to the layout grid
		/// and stores it as the custom mid point
		/// </summary>
		internal void SnapMidSegment ()
		{
			PointF pt0 = GetPoint ( 2 );
			PointF pt1 = GetPoint ( 3 );

			if ( pt0.X == pt1.X )
			{
				// Vertical edge 
				// Get the x position
				float x = TransposeOrthoPos ( TransposeXPos ( pt0.X ) );
				pt0.X = x;
				pt1.X = x;

				// Snapping also stores the position on the entity, so the custom mid point
				// survives the next route. DragSegment alone does not store it.
				SetMarkerXPosition ( true , true , pt0.X );
			}
			else if ( pt0.Y == pt1.Y )
			{
				// Horizontal edge 
				float y = TransposeOrthoPosY ( TransposeYPos ( pt0.Y ) );
				pt0.Y = y;
				pt1.Y = y;

				SetMarkerXPosition ( true , false , pt0.Y );
			}

			// Put the new marker points back in
			SetPoint ( 2 , pt0 );
			SetPoint ( 3 , pt1 );
		}

		private void SetMarkerXPosition ( bool useOrthoMidPoint , bool verticalOffset , float orthoMidPoint )
		{
			// Set the custom position of the marker point
			if ( CauseLinkEntity.UseOrthoMidPoint != useOrthoMidPoint
				|| CauseLinkEntity.OrthoMidIsVertical != verticalOffset
				|| CauseLinkEntity.OrthoMidPoint != orthoMidPoint )
			{
				CauseLinkEntity.BeginEdit ();
				CauseLinkEntity.UseOrthoMidPoint = useOrthoMidPoint;
				CauseLinkEntity.OrthoMidIsVertical = verticalOffset;
				CauseLinkEntity.OrthoMidPoint = orthoMidPoint;
				CauseLinkEntity.EndEdit ();
			}
		}

		/// <summary>
		/// Gets a position that lies on the edge position from x.
		/// </summary>
		/// <param name="x"></param>
		/// <returns></returns>
		private float TransposeXPos ( float x )
		{
			// Constrain to the left right position
			var leftRightPos = Math.Min ( FromPort.GoObject.Position.X , ToPort.GoObject.Position.X );
			// The clamp uses the Position, which is the top-left corner, of the two port objects.
			// With ports at X 40 and 200, an input of 250 becomes 200.
			var rightRightPos = Math.Max ( FromPort.GoObject.Position.X , ToPort.GoObject.Position.X );

			if ( x < leftRightPos )
				x = leftRightPos;
			// Constrain to the left right position
			if ( x > rightRightPos )
				x = rightRightPos;
			return x;
		}

		/// <summary>
		/// Gets a position that lies on the edge position from y.
		/// </summary>
		/// <param name="y"></param>
		/// <returns></returns>
		private float TransposeYPos ( float y )
		{
			// Constrain to the top bottom position
			var topPos = Math.Min ( FromPort.GoObject.Position.Y , ToPort.GoObject.Position.Y );
			// With ports at Y 30 and 120, an input of 10 becomes 30.
			var bottomPos = Math.Max ( FromPort.GoObject.Position.Y , ToPort.GoObject.Position.Y );

			if ( y < topPos )
				y = topPos;
			// Constrain to the top bottom position
			if ( y > bottomPos )
				y = bottomPos;
			return y;
		}

		private float TransposeOrthoPos ( float x )
		{
			var t = MyView;
			// The 12.5 added before the column lookup is half the 25-unit grid step used in
			// PositionCausalDragPort.
			return t.FindIthXPositionGivenIndex ( t.FindXIndexForGridding ( x + 12.5f ) );
		}

		private float TransposeOrthoPosY ( float y )
		{
			var t = MyView;
			return t.FindIthYPositionGivenIndex ( t.FindYIndexForGridding ( y + 12.5f ) );
		}

		/// <summary>
		/// Overridden to override the position where the ortho mid point reaside,
		/// as we can change them.
		/// </summary>
		/// <param name="fromPosition"></param>
		/// <param name="toPosition"></param>
		/// <param name="orientation"></param>
		/// <returns></returns>
		protected override float GetMidOrthoPosition ( float fromPosition , float toPosition , bool orientation )
		{
			var isVertVal = !orientation;

			// If the value that we use does not match is orientation then do it
			if ( CauseLinkEntity.OrthoMidIsVertical != isVertVal )
			{
				CauseLinkEntity.OrthoMidIsVertical = isVertVal;
				// Reset the position since we messed with the mid pont.
				CauseLinkEntity.UseOrthoMidPoint = false;
				CauseLinkEntity.OrthoMidPoint = 0;
			}

			if ( !CauseLinkEntity.UseOrthoMidPoint )
			{
				var currentVal = base.GetMidOrthoPosition ( fromPosition , toPosition , orientation );

				// A computed mid position is snapped to a grid row or column so an unedited link
				// lines up with the layout grid. A stored custom position is returned as it
				// stands.
				currentVal = isVertVal ? TransposeOrthoPos ( currentVal ) : TransposeOrthoPosY ( currentVal );

				return currentVal;
			}
			else
			{
				// Are using our own custom position.
				return CauseLinkEntity.OrthoMidPoint;
			}
		}

		#region Text Placement
		/// <summary>
		/// Handles the painting of the incident text on the bowTie link
		/// </summary>
		/// <param name="g"></param>
		/// <param name="view"></param>
		public override void Paint ( System.Drawing.Graphics g , GoView view )
		{
			base.Paint ( g , view );

			// reset text placement every time the object is painted
			TextPlaced = false;

			// Handles determining if the incident bowTie has and should be painting text on the diagram
			if (
				!string.IsNullOrEmpty ( edgeLabel.Text )	        // incident title must not be empty
				&& HasEnoughSpaceForText ()	// must have enough space for the line to be written on the diagram
				)
			{
				// Paint the incident text
				edgeLabel.Paint ( g , view );
			}

		}

		/// <summary>
		/// Finds the space along the diagram to display the incident text
		/// </summary>
		/// <returns>true if its placed the incident's text on the diagram</returns>
		private bool HasEnoughSpaceForText ()
		{
			// get the midpoint of the bowTie anc see if there is enough space at the midpoint to display text
			if ( !TextPlaced )
			{
				// Point 2 and 3 are the midpoint line of the rendered Bezier Arc
				if ( !TextPlaced )
					TextPlaced = TestLinePartForIncidentTextPlacement ( edgeLabel , 2 , 3 , true );

				// Point 1 and 2 are the left diagonal parts of a rendered Bezier Arc
				if ( !TextPlaced )
					TextPlaced = TestLinePartForIncidentTextPlacement ( edgeLabel , 1 , 2 , true );

				// Point 3 and 4 are the right diagonal parts of a rendered Bezier Arc
				if ( !TextPlaced )
					TextPlaced = TestLinePartForIncidentTextPlacement ( edgeLabel , 3 , 4 , true );

			}
			return TextPlaced;
		}

		/// <summary>
		/// Gets and sets the text to be displayed on the link
		/// </summary>
		public String LabelText
		{
			get
			{
				return edgeLabel.Text;
			}
			set
			{
				edgeLabel.Text = value;

				// let it be of height of the Text
				// and let its width be the width of the text
				SizeF textSize = DiagramItem.MeasureGraphics.MeasureString ( edgeLabel.Text , edgeLabel.Font );

				// it sems that the measuring string doesn't measure enough
				int textWidth = Convert.ToInt32 ( Math.Ceiling ( textSize.Width * 1.05 ) );
				int textHeight = Convert.ToInt32 ( Math.Ceiling ( textSize.Height * 1.05 ) );

				edgeLabel.Size = new SizeF ( textWidth , textHeight );
			}
		}

		/// <summary>
		/// Given a line part, with its start and end points, determines whether 
		/// the object can be displayed on to the line part. This particularly done on the mid point of the line part.
		/// And moves the object to the midpoint of the drawn line, if it has room
		/// </summary>
		/// <param name="textPlaceHolder">Object to check if it can accomodate into the line part mid point</param>
		/// <param name="startPoint">Index of the first point of the line part</param>
		/// <param name="endPoint">Index of the second point of the line part</param>
		/// <param name="offsetByHalfHeightAndWidth">True if the object is offset from the midpoint</param>
		private bool TestLinePartForIncidentTextPlacement ( GoObject textPlaceHolder , int startPoint , int endPoint , bool offsetByHalfHeightAndWidth )
		{
			// check the space between the two points 
			// if it can accomodate the placement
			if ( this.PointsCount > startPoint && this.PointsCount > endPoint )
				return SetPositionIfFits ( textPlaceHolder , this.GetPoint ( startPoint ) , this.GetPoint ( endPoint ) , offsetByHalfHeightAndWidth );

			return false;
		}

		/// <summary>
		/// Given a <see cref="GoObject"/> and the start and end points of incident line:
		/// As such there is enough space between the points specified, it will place the object in the middle of the space provided
		/// </summary>
		/// <param name="textBlock">object to put on the diagram, after asserting that it can fit there</param>
		/// <param name="startPoint">first point where the line is defined. PointF class that defines a point in a two-dim plane</param>
		/// <param name="endPoint">second point where the line is defined. PointF class that defines a point in a two-dim plane</param>
		/// <param name="offsetByHalfHeightAndWidth">True if the mid point of the line is offset from midpoint. Transforms the textale to the left and up</param>
		/// <returns>True if the the length of the line part is enough to acomodate the object</returns>
		private bool SetPositionIfFits ( GoObject textBlock , PointF startPoint , PointF endPoint , bool offsetByHalfHeightAndWidth )
		{
			// The horizontal span is tested before the vertical one. A segment wider than the
			// block puts the block above its midpoint, and a taller one puts it to the left. For a
			// 40x10 block on (0,0)-(100,0), with offset on, the position is (30,-10).
			if ( Math.Abs ( startPoint.X - endPoint.X ) > textBlock.Width )
			{
				textBlock.Position = GetTextBlockLocationRelativeToLine ( textBlock , startPoint , endPoint , offsetByHalfHeightAndWidth );
				return true;
			}
			else if ( Math.Abs ( startPoint.Y - endPoint.Y ) > textBlock.Height )
			{
				textBlock.Position = GetTextBlockLocationRelativeToLineLeft ( textBlock , startPoint , endPoint , offsetByHalfHeightAndWidth );
				return true;
			}
			else
				return false;
		}

		/// <summary>
		/// Methodologically places a text to the center of the line 
		/// </summary>
		/// <param name="textBlock"></param>
		/// <param name="startPoint"></param>
		/// <param name="endPoint"></param>
		/// <returns></returns>
		private PointF GetTextBlockLocationRelativeToLine ( GoObject textBlock , PointF startPoint , PointF endPoint , bool offsetByHalfHeightAndWidth )
		{
			// Calculate the center of the link, minus the center of the bounding rectangle
			if ( offsetByHalfHeightAndWidth )
				return new PointF ( ( startPoint.X + endPoint.X ) / 2 - textBlock.Width / 2 ,
									( startPoint.Y + endPoint.Y ) / 2 - textBlock.Height );
			else
				return new PointF ( ( startPoint.X + endPoint.X ) / 2 - textBlock.Width / 2 ,
									( startPoint.Y + endPoint.Y ) / 2 - textBlock.Height / 2 );
		}
		/// <summary>
		/// Methodologically places a text to the center of the line 
		/// </summary>
		/// <param name="textBlock"></param>
		/// <param name="startPoint"></param>
		/// <param name="endPoint"></param>
		/// <returns></returns>
		private PointF GetTextBlockLocationRelativeToLineLeft ( GoObject textBlock , PointF startPoint , PointF endPoint , bool offsetByHalfHeightAndWidth )
		{
			// Calculate the center of the link, minus the center of the bounding rectangle
			if ( offsetByHalfHeightAndWidth )
				return new PointF ( ( startPoint.X + endPoint.X ) / 2 - textBlock.Width ,
									( startPoint.Y + endPoint.Y ) / 2 - textBlock.Height / 2 );
			else
				return new PointF ( ( startPoint.X + endPoint.X ) / 2 - textBlock.Width / 2 ,
									( startPoint.Y + endPoint.Y ) / 2 - textBlock.Height / 2 );
		}

		#endregion

		#region Causal Drag

		/// <summary>
		/// Gets the data entity on which this view node is based.
		/// </summary>
		public Entity Entity
		{
			get
			{
				return MyEntity;
			}
		}

		/// <summary>
		/// Gets and sets the list that we are being shown in as a local list
		/// </summary>
		public IBowTieList BowTieList
		{
			get
			{
				return MyList;
			}
			set
			{
				MyList = value;
			}
		}

		/// <summary>
		/// Gets the <see cref="RcaEdge"/> that this incident link actually has on it
		/// </summary>
		private RcaEdge CauseLinkEntity
		{
			get
			{
				return Entity as RcaEdge;
			}
		}

		/// <summary>
		/// Creates the handle used to move the cause
		/// </summary>
		private void CreateCausalDragPort ()
		{
			// Causal drag handles are only created for orthogonal causes linked to the model
			if ( OrthogonalCause && Entity != null )
			{
				DragPort = new ActionHandle ( ( ICollapsibleDiagramView ) MyView , Entity , new System.Action ( PositionCausalDragPort ) , typeof ( RcaEvent ) );
				DragPort.AutoShow = false;
			}
		}

		/// <summary>
		/// Positions the cause according to the handle used to drag it.
		/// </summary>
		private void PositionCausalDragPort ()
		{
			// The position that must be placed on the incident edge
			PointF pos = DragPort.Center;

			// Entity is not null here, because the handle that calls back is only created when
			// Entity is set.
			int sizeHeight = Entity.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth;

			int sizeWidth = 25;

			// The amount by which the ortho shape is smaller than the main shape, centered
			float orthoSmallerMargin = ( sizeHeight - sizeWidth ) / 2f;

			// Offset
			float offsetSized = CauseLinkEntity.Orientation == RcaEdgeOrientation.Vertical ? 0 : 25;

			// lock the drag port to 25px grid
			float GridWidth = 25;
			float GridHeight = 25;

			// The X is shifted by half the size difference between the incident shape and the
			// 25-unit ortho shape, then floored to the 25 grid. With IncidentShapeWidth 75, the
			// margin is (75-25)/2 = 25, and a centre X of 130 gives floor(105/25)*25 = 100.
			float xLocked = ( float ) Math.Floor ( ( pos.X - orthoSmallerMargin )/ GridWidth ) * GridWidth;
			float yLocked = ( float ) Math.Floor ( ( pos.Y - offsetSized ) / GridHeight ) * GridHeight;

			// Move the arc into place
			MyView.MoveBowTieCause ( CauseLinkEntity , new PointF ( xLocked , yLocked ) );
		}

		/// <summary>
		/// Calculates the stroke of the link, and updates the position of the dragging handle to match
		/// the line
		/// </summary>
		public override void CalculateStroke ()
		{
			base.CalculateStroke ();

			if ( OrthogonalCause && DragPort != null )
			{
				// Position the drag handle over a part of the line
				bool mustRelocateText = false;

				// The drag handle is centred on the first segment that fits it, tried in the same
				// order as the label. If none fits, the handle keeps its previous position.
				if ( !mustRelocateText )
					mustRelocateText = TestLinePartForIncidentTextPlacement ( DragPort , 2 , 3 , false );

				if ( !mustRelocateText )
					mustRelocateText = TestLinePartForIncidentTextPlacement ( DragPort , 1 , 2 , false );

				if ( !mustRelocateText )
					mustRelocateText = TestLinePartForIncidentTextPlacement ( DragPort , 3 , 4 , false );

			}
		}

		#endregion

		#region dragging drop related code

		/// <summary>
		/// sets visibility of drag handle
		/// 
		/// Only shows the drag handle when the point is near this link
		/// </summary>
		/// <param name="dropStart"></param>
		public void UpdateHandleVisibility ( PointF dropStart )
		{
			if ( OrthogonalCause && DragPort != null )
			{
				RectangleF bounds = ( Bounds );
				// Inflate grows both sides, so a width w under 32 becomes 64-w, which is always at
				// least 32. A width of 10 is inflated by 22 on each side, giving 54.
				if ( bounds.Width < 32 )
					bounds.Inflate ( 32 - bounds.Width , 0 );
				if ( bounds.Height < 32 )
					bounds.Inflate ( 0 , 32 - bounds.Height );

				bool v = bounds.Contains ( dropStart );

				DragPort.Visible = v;
			}

		}

		#endregion
		/// <summary>
		/// passes the layer change on to the dragging handle
		/// </summary>
		protected override void OnLayerChanged ( GoLayer oldlayer , GoLayer newlayer , GoObject mainObj )
		{
			if ( OrthogonalCause && DragPort != null )
			{
				// The drag handle is moved to the new layer along with the link.
				DragPort.HandleLayerChanged ( oldlayer , newlayer , mainObj );
			}
			base.OnLayerChanged ( oldlayer , newlayer , mainObj );
		}

		#region Svg
		/// <summary>
		/// Make an SVG shape for the link.
		/// </summary>
		/// <param name="casefile"></param>
		/// <returns></returns>
		public ISvgShape CreateShape ( BowTieCaseFile casefile )
		{
			SvgIncidentLink svgShape = new SvgIncidentLink ();
			svgShape.Points = CopyPointsArray ();
			// Any non-solid dash style is exported as dashed.
			svgShape.Dashed = ( Pen.DashStyle != System.Drawing.Drawing2D.DashStyle.Solid );

			if ( !string.IsNullOrEmpty ( LabelText ) )
			{
				// Actually work out wherther this works
				HasEnoughSpaceForText ();

				if ( TextPlaced )
				{
					svgShape.Text = LabelText;
					svgShape.TextColor = edgeLabel.TextColor;
					svgShape.Font = ( BowTieFont ) edgeLabel.Font;
					var loc = edgeLabel.Location;
					svgShape.TextLocation = new PointF ( loc.X , loc.Y );
				}
			}
			svgShape.StrokeWidth = PenWidth;
			svgShape.Color = this.Pen.Color;
			return svgShape;
		}

		#endregion
	}
}
