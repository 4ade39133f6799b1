/*
 * Arranges a bow-tie diagram around a hazard at the origin. AddHazard centres the hazard node on
 * (0,0), puts a header above it and assigns it as the HazardCell of both grids. LayoutGrid later
 * reads that cell for the case file and the arrow links. For each grid, LayoutGrid creates nodes,
 * sizes every row to its tallest item, then places cells column by column: rightwards from the
 * hazard, or leftwards into negative x when mirrored. Finally it draws each cell's links, either
 * to another cell through RouteConnection or as an arrow to the hazard.
 */
namespace ActionEnumeration
{
	internal sealed partial class ActionCollector			:			BowTieGraphBase,																ICollapsibleDiagramView
	{
		private void RouteConnection(			DiagramGrid.GridCell															from,			System.Drawing.Point															fromPosition,			DiagramGrid.GridCell															to,			System.Drawing.Point															toPosition)
		{
			var link=CreateConnectionLink();
			// Positions are grid coordinates with row Y growing downwards, and the eight branches
			// pick ports by compass direction. For example, a target one column right and one row
			// up gives direction 1 (right port to bottom port). If both positions are equal,
			// direction stays -1 and neither port is assigned.
			var direction=-1;
			if(fromPosition.X<toPosition.X&&fromPosition.Y>toPosition.Y)
			{
				direction=1;
				link.FromPort=from.Item.RightPort;
				link.ToPort=to.Item.BottomPort;
			}
			else if(fromPosition.X<toPosition.X&&fromPosition.Y==toPosition.Y)
			{
				direction=2;
				link.FromPort=from.Item.RightPort;
				link.ToPort=to.Item.LeftPort;
			}
			else if(fromPosition.X<toPosition.X&&fromPosition.Y<toPosition.Y)
			{
				direction=3;
				link.FromPort=from.Item.BottomPort;
				link.ToPort=to.Item.LeftPort;
			}
			else if(fromPosition.X==toPosition.X&&fromPosition.Y<toPosition.Y)
			{
				direction=4;
				link.FromPort=from.Item.BottomPort;
				link.ToPort=to.Item.TopPort;
			}
			else if(fromPosition.X>toPosition.X&&fromPosition.Y<toPosition.Y)
			{
				direction=5;
				link.FromPort=from.Item.BottomPort;
				link.ToPort=to.Item.RightPort;
			}
			else if(fromPosition.X>toPosition.X&&fromPosition.Y==toPosition.Y)
			{
				direction=6;
				link.FromPort=from.Item.LeftPort;
				link.ToPort=to.Item.RightPort;
			}
			else if(fromPosition.X>toPosition.X&&fromPosition.Y>toPosition.Y)
			{
				direction=7;
				link.FromPort=from.Item.LeftPort;
				link.ToPort=to.Item.BottomPort;
			}
			else if(fromPosition.X==toPosition.X&&fromPosition.Y>toPosition.Y)
			{
				direction=8;
				link.FromPort=from.Item.TopPort;
				link.ToPort=to.Item.BottomPort;
			}
			// For these source types, a diagonal step down leaves from the side facing the target
			// instead of the bottom port.
			if((from.Item.Entity is Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure
			||from.Item.Entity is Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition
			||from.Item.Entity is Tordaza.BowTieXP.Data.Activity))
			{
				if(link.FromPort==from.Item.BottomPort&&direction==3)
					link.FromPort=from.Item.RightPort;
				if(link.FromPort==from.Item.BottomPort&&direction==5)
					link.FromPort=from.Item.LeftPort;
			}
			// The matching rule for targets: a diagonal step up enters from the side instead of
			// the bottom port.
			if((to.Item.Entity is Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure
			||to.Item.Entity is Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition
			||to.Item.Entity is Tordaza.BowTieXP.Data.Activity))
			{
				if(link.ToPort==to.Item.BottomPort&&direction==1)
					link.ToPort=to.Item.LeftPort;
				if(link.ToPort==to.Item.BottomPort&&direction==7)
					link.ToPort=to.Item.RightPort;
			}
			// A link between an ActiveFailure and a Precondition, in either direction, gets a
			// dotted pen in place of the solid one.
			if((to.Item.Entity is Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure
				&&from.Item.Entity is Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition
			)||(to.Item.Entity is Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition
				&&from.Item.Entity is Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure
			))
			{
				link.Pen=new System.Drawing.Pen(StyledLink.LinkColor,lineThickness)
				{
					DashStyle=System.Drawing.Drawing2D.DashStyle.Dot
				};
			}
			// Only the four diagonal directions turn off automatic routing, so those links keep
			// the ports chosen above.
			if(direction==3
			||direction==5
			||direction==1
			||direction==7
			)
			{
				link.AutoRoute=false;
			}
			link.AddToLayer(document);
			AddLink(link);
		}
		private StyledLink CreateConnectionLink(			)
		{
			var link=new StyledLink(			false			);
			link.Pen=new System.Drawing.Pen(			StyledLink.LinkColor,			lineThickness			);
			return link;
		}
		private void LayoutGrid(			DiagramGrid															grid,			bool															mirrored			)
		{
			// First pass, per row: node creation, then the row height as the maximum Item.Height
			// of its cells. A second loop then stretches stretchable items to that height, so the
			// maximum must be complete before any stretching.
			var rowHeights=new float[grid.RowCount];
			for(int i=0
				;i<grid.RowCount
				;i++
				)
			{
				for(int j=0
					;j<grid.ColumnCount
					;j++
					)
				{
					if(grid[j,i]!=null)
					{
						var node=CreateNode(			j,			i,			grid[j,i]			);
						var height=grid[j,i].Item.Height;
						if(height>rowHeights[i]
							)
						{
							rowHeights[i]=height;
						}
					}
				}
				for(int j=0
					;j<grid.ColumnCount
					;j++
					)
				{
					if(grid[j,i]!=null&&grid[j,i].Item is StretchableNode)
						((StretchableNode)(			grid[j,i].Item			)).StretchToHeight(			rowHeights[i]			);
				}
			}
			// Each row starts below the previous row plus rowGap. For example, heights 40 and 60
			// with rowGap 10 give offsets 0, 50 and 120. The grid needs at least one row, because
			// the total height reads the last offset.
			var rowOffsets=new float[grid.RowCount];
			for(var i=1
				;i<rowOffsets.Length
				;i++
				)
			{
				rowOffsets[i]=rowOffsets[i-1]+rowHeights[i-1]+rowGap;
			}
			// This is the top of the last row, not the full height. Subtracting half of it plus 25
			// centres the rows vertically about the hazard.
			float totalHeight=rowOffsets[grid.RowCount-1];
			var verticalCenter=totalHeight/2f+25;
			TertiaryAnimationManager.Instance.RestartClock(			);
			float lane=laneHeight;
			var halfLane=lane/2f;
			for(int i=0
				;i<grid.RowCount
				;i++
				)
			{
				for(int j=0
					;j<grid.ColumnCount
					;j++
					)
				{
					if(grid[j,i]!=null)
					{
						var item=grid[j,i].Item;
						float x;
						float y;
						if(mirrored)
						{
							// Mirrored columns run leftwards, and the extra -barrierWidth makes x
							// the left edge of a barrier-wide slot. Items other than stretchable
							// nodes and barrier groups are shifted left by their surplus width, so
							// their right edges line up. Hazard shapes also shift by
							// eventWidth-barrierWidth.
							x=-(float)j*(			barrierWidth+			columnGap)-			startOffset-			halfLane-			barrierWidth			;
							y=rowOffsets[i]-verticalCenter;
							if(item							is StretchableNode||item							is BarrierGroupShape)
								;
							else
							{
								x-=item.Width-barrierWidth;
								if(item								is HazardShape||item								is HazardEndShape)
								{
									x-=
										eventWidth-barrierWidth
										;
								}
							}
						}
						else
						{
							// For example, with column 2, barrierWidth 100, columnGap 20,
							// startOffset 30 and laneHeight 40, x is 2*120+30+20 = 290. Hazard
							// shapes move right by eventWidth-barrierWidth.
							x=j*(			barrierWidth+			columnGap)+			startOffset+			halfLane;
							y=rowOffsets[i]-verticalCenter;
							if(item							is HazardShape||item							is HazardEndShape)
							{
								x+=			eventWidth-barrierWidth			;
							}
						}
						PlaceNode(						item,						new System.Drawing.PointF(x,y)						);
						SetCellPosition(						grid[j,i],						x,						y						);
					}
				}
			}
			// This requires HazardCell.Item to be set already, as AddHazard does.
			var caseFile=grid.HazardCell.Item.Entity.OwningBowTieCaseFile;
			for(int i=0;i<grid.RowCount;i++)
			{
				for(int j=0;j<grid.ColumnCount;j++)
				{
					if(grid[j,i]!=null)
					{
						foreach(var link in grid[j,i].Links)
						{
							// A target of (-1,-1) means the link has no grid cell and instead
							// becomes an arrow to the hazard node.
							if(link.Target.X!=-1&&link.Target.Y!=-1)
							{
								// In a mirrored grid, columns are flipped to ColumnCount-j so that
								// left and right in RouteConnection match the drawn layout.
								if(mirrored)
									RouteConnection(grid[j,i],new System.Drawing.Point(grid.ColumnCount-j,i),grid[link.Target.X,link.Target.Y],new System.Drawing.Point(grid.ColumnCount-link.Target.X,link.Target.Y));
								else
									RouteConnection(grid[j,i],new System.Drawing.Point(j,i),grid[link.Target.X,link.Target.Y],new System.Drawing.Point(link.Target.X,link.Target.Y));
							}
							else
							{
								DiagramItem target=grid[j,i].Item;
								// This is null when the hazard item is not a HazardNode3.
								HazardNode3 hazardNode=grid.HazardCell.Item as HazardNode3;
								ArrowLinkBase arrowLink;
								// Consequence and basic nodes get a dotted arrow, and all other
								// targets a plain one.
								if(target is ConsequenceNode2 || target is BasicNodeShape)
								{
									arrowLink=new DottedArrowLink(caseFile);
								}else
								{
									arrowLink=new ArrowLinkBase(caseFile);
								}
								arrowLink.Pen=new System.Drawing.Pen(StyledLink.LinkColor,lineThickness);
								arrowLink.HazardNode=hazardNode;
								arrowLink.TargetNode=target;
								arrowLink.Mirrored=mirrored;
								arrowLink.AddToLayer(document);
								AddLink(arrowLink);
							}
						}
					}
				}
			}
		}
		private void AddHazard(			Tordaza.BowTieXP.Data.Hazard															hazard,			DiagramGrid															causesGrid,			DiagramGrid															consequencesGrid		)
		{
			// Relayout runs before the location is set, because centring on the origin needs the
			// node's final width and height.
			var hazardItem=CreateNode(hazard,			null,			null,			null,false,			((Tordaza.BowTieXP.Data.BowTieGroup)hazard.Parent).Hazards,			DiagramGrid.ElementKind.Hazard);
			hazardItem.Relayout();
			hazardItem.Location=new System.Drawing.PointF(-hazardItem.Width/2,-hazardItem.Height/2);
			causesGrid.HazardCell.Item=hazardItem;
			consequencesGrid.HazardCell.Item=hazardItem;
			PlaceNode(			hazardItem,			hazardItem.Location.X,			hazardItem.Location.Y			);
			SetCellPosition(			hazard,			null,			DiagramGrid.ElementKind.Hazard,			hazardItem.Location.X,			hazardItem.Location.Y			);
		}
		private void PlaceNode(			DiagramItem															hazardItem,			float																x,			float																y			)
		{
			// The header is laid out first so that its height is known. It is then placed
			// hazardSpacing above y and linked from the item's top port to its bottom port. The
			// item's entity must be a Hazard or the cast throws.
			var header=new HazardNode4(			(Tordaza.BowTieXP.Data.Hazard)hazardItem.Entity,			hazardItem.BowTieList,			this			);
			header.AttachToDocument(			document			);
			header.RefreshAll();
			header.Relayout();
			header.Location=new System.Drawing.PointF(x,y-header.Height-hazardSpacing);
			CreateLink(			hazardItem.TopPort,			header.BottomPort			);
		}
		protected override object GetVisualBarrierGrouping(Tordaza.BowTieXP.Data.BowTieControl control)
		{
			// The grouping mode's name is used as the name of the control property to group by,
			// and Off disables grouping.
			var grouping=control.OwningBowTieCaseFile.DisplayOptions.VisualBarrierGrouping;
			if(grouping==Tordaza.BowTieXP.Data.DiagramDisplayOptions.VisualBarrierGroupingMode.Off)
				return null;
			return GetNonEmptyProperty(			grouping.ToString(),			control			);
		}
		private object GetNonEmptyProperty(string propertyName,			Tordaza.BowTieXP.Data.BowTieControl															control)
		{
			// A null-valued entity and an empty string both count as no value. A null value passes
			// through as null, while any other non-entity, non-string value makes the cast throw.
			var value=control.GetProperty(propertyName);
			var entity=value as Tordaza.BowTieXP.Data.Entity;
			if(entity!=null)
				return entity.IsNullValue?null:entity;
			var text=(string)value;
			return text==""?null:text;
		}
		internal bool IsLayoutSupported(			Tordaza.BowTieXP.Data.BowTieControl															control		)
		{
			// Without a TraversalState in the filter, no layout is supported, whatever the
			// methodology.
			var state=DiagramFilter.Get<TraversalState>(			);
			if(state==null)
				return false;
			return IsDefaultMethodology(			control		)||HasMethodology(			control,			Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Bfa			
		)||HasMethodology(			control,			Tordaza.BowTieXP.Data.Incidents.IncidentDiagram.MethodologyTypes.Bscat		);
		}
		private void SetCellPosition(		DiagramGrid.GridCell															cell,		float															x,		float															y)
		{
			// Forwards the cell's entity, parent entity and kind, so cell positions are recorded
			// the same way as the hazard's position in AddHazard.
			SetCellPosition(cell.Entity,cell.ParentEntity,cell.Kind,x,y);
		}
	}
}
