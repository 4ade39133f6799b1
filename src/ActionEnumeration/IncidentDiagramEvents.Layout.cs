/*
 * Re-lays out an incident diagram after edges, barriers, causations and Tripod items change.
 * LayoutEdge compares the endpoint events' SubGraphColor values set by
 * DiagramLayout4.ColorSubGraphs. If they match, the edge is placed on its source row and stretched
 * to MinLength. If not, one subgraph is shifted beside the other, and events joined only by this
 * edge are moved onto the edge's row. The change handlers only redraw during undo and stop when
 * auto layout adjustment is suspended; otherwise they record the re-layout as a
 * LayoutChangedCommand between RecordStartState and RecordEndState and push it to the command
 * manager.
 */
using System.Linq;
namespace ActionEnumeration {
public sealed partial class IncidentDiagramEvents : BaseDiagramForm {
	void LayoutEdge(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram diagram, Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge edge) {
		System.Console.WriteLine(StringTable.GetResourceString(253518));
		DiagramLayout4.ColorSubGraphs(diagram,edge);
		// With matching colors only this edge needs placing: it takes the source event's row, goes
		// into the presenter's grid, and then the target is pushed right until the gap meets
		// MinLength.
		if(edge.FromIncidentEvent.SubGraphColor==edge.ToIncidentEvent.SubGraphColor) {
			System.Console.WriteLine(StringTable.GetResourceString(253625));
			edge.TopologicalY=edge.FromIncidentEvent.TopologicalY;
			TopologicalLayout.PlaceEdge(Presenter.LayoutGrid,edge);
			EnsureMinimumLength(edge);
		}else{
			System.Console.WriteLine(StringTable.GetResourceString(253771));
			// An endpoint is loose when this edge is its only edge: the source has one outgoing
			// and no incoming edge, the target one incoming and no outgoing edge.
			bool fromIsLoose=edge.FromIncidentEvent.OutgoingEdges.Length==1 
				   && edge.FromIncidentEvent.IncomingEdges.Length==0;
			bool toIsLoose=edge.ToIncidentEvent.IncomingEdges.Length==1 
				   && edge.ToIncidentEvent.OutgoingEdges.Length==0;
			System.Console.WriteLine(StringTable.GetResourceString(253951),fromIsLoose,toIsLoose);
			// The returned color names the subgraph that moves; the branches below compare it with
			// each endpoint's color.
			int color=DiagramLayout4.ChooseEdgeColor(diagram,edge);
			if(color==edge.FromIncidentEvent.SubGraphColor)
				System.Console.WriteLine(StringTable.GetResourceString(254133),DiagramLayout4.JoinEventTexts(diagram,color));
			else
				System.Console.WriteLine(StringTable.GetResourceString(254269),DiagramLayout4.JoinEventTexts(diagram,color));
			int targetX,offset;
			int minLength=edge.MinLength;
			// When the source's subgraph moves, its event lands minLength+1 columns left of the
			// target. Example: target X=10, MinLength=2 gives targetX=7, a gap of 10-7-1=2
			// columns; with source X=3, offset=4. With MinLength 0 in a barrier-based methodology
			// one more column is left: targetX=8.
			if(color==edge.FromIncidentEvent.SubGraphColor){
				targetX=edge.ToIncidentEvent.TopologicalX-minLength-1;
				if(minLength==0 && diagram.IsBarrierBasedMethodology)
					targetX--;
				offset=targetX-edge.FromIncidentEvent.TopologicalX;
			}else if(color==edge.ToIncidentEvent.SubGraphColor){
				// Mirror case: the target's subgraph moves so the target sits minLength+1 columns
				// right of the source, one further for MinLength 0 in a barrier-based methodology,
				// and offset is measured from the target's current X.
				targetX=edge.FromIncidentEvent.TopologicalX+minLength+1;
				if(minLength==0 && diagram.IsBarrierBasedMethodology)
					targetX++;
				offset=targetX-edge.ToIncidentEvent.TopologicalX;
			}else{
				// A color matching neither endpoint leaves no subgraph to move, so an
				// ApplicationException is thrown.
				throw new System.ApplicationException(StringTable.GetResourceString(254401));
			}
			System.Console.WriteLine(StringTable.GetResourceString(254456),targetX,offset);
			// The moved subgraph gets its own grid; it is printed before and after PlaceSubGraph
			// applies offset to it.
			CellGrid grid=DiagramLayout4.BuildSubGraph(diagram,color);
			System.Console.WriteLine(StringTable.GetResourceString(254640));
			grid.PrintGrid();
			DiagramLayout4.PlaceSubGraph(diagram,edge,color,offset,grid);
			System.Console.WriteLine(StringTable.GetResourceString(254753));
			grid.PrintGrid();
			// An edge with length gets its source event's row and a grid placement; a zero-length
			// edge is aligned by LayoutHelpers instead.
			if(edge.Length>0){
				System.Console.WriteLine(StringTable.GetResourceString(254885),edge.FromIncidentEvent.TopologicalY);
				edge.TopologicalY = edge.FromIncidentEvent.TopologicalY;
				TopologicalLayout.PlaceEdge(Presenter.LayoutGrid,edge);
			}else{
				System.Console.WriteLine(StringTable.GetResourceString(255059));
				LayoutHelpers.AlignZeroLengthEdge(edge);
			}
			// Loose events are moved only after the edge's row is fixed above, since
			// AlignEventToEdge reads edge.TopologicalY.
			if(toIsLoose){
				AlignEventToEdge(grid,edge, edge.ToIncidentEvent);
			}
			if(fromIsLoose){
				AlignEventToEdge(grid,edge, edge.FromIncidentEvent);
			}
			// Final passes over the form's Diagram: realign zero-length edges, fix this edge's
			// offset from its source, then try placing the whole diagram into the presenter's
			// grid.
			LayoutHelpers.AlignZeroLengthEdges(Diagram);
			LayoutHelpers.FixEdgeOffset(Presenter.LayoutGrid, edge.FromIncidentEvent,edge);
			DiagramLayout2.TryPlaceDiagram(Diagram,Presenter.LayoutGrid);
		}
	}
	/// <summary>
	/// Moves the event onto the edge's row only when its column in that row is free in the grid;
	/// otherwise it stays. Removing before re-adding keeps the grid from holding the event at both
	/// rows.
	/// </summary>
	void AlignEventToEdge(CellGrid grid, Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge edge, Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent incidentEvent) {
		if (incidentEvent.TopologicalY==edge.TopologicalY){
			return;
		}
		if (GridPlacer.IsEventSlotFree(grid, incidentEvent.TopologicalX, edge.TopologicalY)){
			GridPlacer.RemoveEvent(grid, incidentEvent);
			incidentEvent.TopologicalY=edge.TopologicalY;
			GridPlacer.AddEvent(grid, incidentEvent);
		}
	}
	/// <summary>
	/// While undoing, this only redraws, so no new layout command is added during undo.
	/// </summary>
	void OnIncidentControlChanged(Tordaza.BowTieXP.Data.Incidents.IncidentControl control) {
		if(Tordaza.BowTieXP.CommandManager.Inst.IsCommandManagerUndoing){
			Instance.RefreshDiagram();
			return;
		}
		if(Tordaza.BowTieXP.CommandManager.Inst.SuspendAutoLayoutAdjust)
			return;
		System.Console.WriteLine(StringTable.GetResourceString(255221));
		if(Diagram.UseTopologicalLayout){
			// Topological layout: the control's parent edge is stretched to MinLength and
			// rerouted, and the two recorded states make this one undoable command.
			Tordaza.BowTieXP.LayoutChangedCommand command=new Tordaza.BowTieXP.LayoutChangedCommand(Diagram,StringTable.GetResourceString(255294));
			command.RecordStartState();
			Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge edge=(Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge)control.Parent;
			EnsureMinimumLength((Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge)control.Parent);
			DiagramLayout5.RouteEdge(Diagram,Presenter.LayoutGrid,edge);
			command.RecordEndState();
			Tordaza.BowTieXP.CommandManager.Inst.AddCommand(command);
		}else{
			Tordaza.BowTieXP.LayoutChangedCommand command=new Tordaza.BowTieXP.LayoutChangedCommand(Diagram,StringTable.GetResourceString(255294));
			command.RecordStartState();
			// Without topological layout the parent must be a BbmEdge; any other parent type makes
			// the cast throw InvalidCastException.
			Tordaza.BowTieXP.Data.Incidents.BbmEdge edge=(Tordaza.BowTieXP.Data.Incidents.BbmEdge)control.Parent;
			LayoutBbmControls(edge,control);
			command.RecordEndState();
			Tordaza.BowTieXP.CommandManager.Inst.AddCommand(command);
		}
		Instance.RefreshDiagram();
	}
	/// <summary>
	/// gap counts the free columns between the endpoint events, e.g. source X=2 and target X=4 give
	/// 1. With MinLength 3, ShiftEvent runs twice on the target. A gap at or above MinLength
	/// changes nothing.
	/// </summary>
	void EnsureMinimumLength(Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge edge) {
		int gap=edge.ToIncidentEvent.TopologicalX-edge.FromIncidentEvent.TopologicalX-1;
		int minLength=edge.MinLength;
		System.Console.WriteLine(StringTable.GetResourceString(255359), gap,minLength);
		if(gap<minLength){
			System.Console.WriteLine(StringTable.GetResourceString(255541));
			while(gap<minLength){
				ShiftEvent(edge.ToIncidentEvent);
				gap++;
			}
		}else{
			System.Console.WriteLine(StringTable.GetResourceString(255683));
		}
	}
	/// <summary>
	/// Zero-length edges are realigned only when LayoutForward reports that the event moved.
	/// </summary>
	void ShiftEvent(Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent incidentEvent) {
		bool shifted=DiagramLayout5.LayoutForward(Presenter.LayoutGrid,incidentEvent);
		if(!shifted)	
			return;
		LayoutHelpers.AlignZeroLengthEdges(Diagram);
	}
	/// <summary>
	/// Pixel layout of a BbmEdge's controls; nothing happens under topological layout. step is a
	/// shape width plus 25 and available is the span between the events less one width. Example:
	/// events at 100 and 700, width 100, give step 125 and available 500.
	/// </summary>
	void LayoutBbmControls(Tordaza.BowTieXP.Data.Incidents.BbmEdge edge, Tordaza.BowTieXP.Data.Incidents.IncidentControl control) {
		if(edge.Incident.UseTopologicalLayout)
			return;
		SetControlPositionY(control, edge.PositionY);
		int index=edge.IncidentControls.IndexOf(control);
		int count=edge.IncidentControls.Count;
		float width=edge.OwningBowTieCaseFile.DisplayOptions.IncidentShapeWidth;
		float step=width+25;
		float available=edge.ToIncidentEvent.PositionX-edge.FromIncidentEvent.PositionX-width;
		// Overflow: all controls are spread evenly. With four controls 500>=500, so x=200,
		// ratio=(400-500)/400=-0.25, shift=-12.5, x=212.5, step=125, and the controls land at
		// 212.5, 337.5, 462.5 and 587.5.
		if(count*step>=available){
			float x=edge.FromIncidentEvent.PositionX+width;
			float totalWidth=count*width;
			float ratio=(totalWidth-available)/totalWidth;
			float shift=ratio*width/2;
			x-=shift;
			step=available/count;
			for(int i=0; i<edge.IncidentControls.Count; i++){
				SetControlPositionX(edge.IncidentControls[i],x);
				x+=step;
			}

		}else{
			if(count == 1){
				SetControlPositionX(control,edge.FromIncidentEvent.PositionX+step);
			}else{
				// remaining counts this control and those after it. position is one step past the
				// previous control, or past the source for the first control, and used is how far
				// that lies beyond the first slot. Example: previous at 225 gives position 350,
				// used 125, free 375; two remaining need 250, so the control fits.
				int remaining=count-index;
				float position=edge.FromIncidentEvent.PositionX+step;
				if(index>0)
					position=edge.IncidentControls[index-1].PositionX+step;
				float used=position-(edge.FromIncidentEvent.PositionX+step);
				float free=available-used;
				if(free>=step*remaining){
					SetControlPositionX(control,position);
					if(index == count-1)
						return;
					// Right neighbours are pushed only when the next one is closer than one step.
					if(edge.IncidentControls[index+1].PositionX>=(position+step))
						return;
					PackControlsRight(edge, index+1, position+step, step);

				}else{
					// No room: later controls are set leftward one step apart from one step before
					// the target. This control goes one step before the first of them, or one step
					// after the previous one when it is last, capped at one step before the
					// target. Left neighbours are then pushed left.
					SpreadControlsRight(edge, index+1, edge.ToIncidentEvent.PositionX-step, step);
					if(index+1<count)
						position=edge.IncidentControls[index+1].PositionX-step;
					else
						position=edge.IncidentControls[index-1].PositionX+step;
					if(position>edge.ToIncidentEvent.PositionX-step)
						position=edge.ToIncidentEvent.PositionX-step;
					SetControlPositionX(control,position);
					if(index == 0)
						return;
					if(edge.IncidentControls[index-1].PositionX<=(position-step))
						return;
					PackControlsLeft(edge, index-1, position-step, step);
				}
			}
		}
	}
	/// <summary>
	/// Sets controls from startIndex rightward one step apart, stopping at the first control
	/// already right of its slot.
	/// </summary>
	void PackControlsRight(Tordaza.BowTieXP.Data.Incidents.BbmEdge edge, int startIndex, float position, float step) {
		for(int i=startIndex; i<edge.IncidentControls.Count;i++) {
			Tordaza.BowTieXP.Data.Incidents.IncidentControl control=edge.IncidentControls[i];
			if (control.PositionX>position)
				return;
			SetControlPositionX(control,position);
			position+=step;
		}
	}
	/// <summary>
	/// Walks from the last control back to startIndex, placing each one step left of the one after
	/// it; unlike the pack methods it never stops early.
	/// </summary>
	void SpreadControlsRight(Tordaza.BowTieXP.Data.Incidents.BbmEdge edge, int startIndex, float position, float step) {
		for(int i=edge.IncidentControls.Count-1; i>=startIndex;i--) {
			Tordaza.BowTieXP.Data.Incidents.IncidentControl control=edge.IncidentControls[i];
			SetControlPositionX(control,position);
			position-=step;
		}
	}
	/// <summary>
	/// Mirror of PackControlsRight: walks leftward and stops at the first control already left of
	/// its slot.
	/// </summary>
	void PackControlsLeft(Tordaza.BowTieXP.Data.Incidents.BbmEdge edge, int startIndex, float position, float step) {
		for(int i=startIndex; i>=0;i--) {
			Tordaza.BowTieXP.Data.Incidents.IncidentControl control=edge.IncidentControls[i];
			if (control.PositionX<position)
				return;
			SetControlPositionX(control,position);
			position-=step;
		}
	}
	/// <summary>
	/// A causation's parent is a control, whose parent is the edge rerouted under topological
	/// layout. Otherwise the causation goes below its control at y = control Y + 100 + 25 per BSCAT
	/// causation, e.g. Y 200 with three gives 375.
	/// </summary>
	void OnBscatCausationChanged(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation causation) {
		if( Tordaza.BowTieXP.CommandManager.Inst.IsCommandManagerUndoing){
			Instance.RefreshDiagram();
			return;
		}
		if( Tordaza.BowTieXP.CommandManager.Inst.SuspendAutoLayoutAdjust)
			return;
		System.Console.WriteLine(StringTable.GetResourceString(255827));
		if(Diagram.UseTopologicalLayout){
			Tordaza.BowTieXP.LayoutChangedCommand command=new Tordaza.BowTieXP.LayoutChangedCommand(Diagram,StringTable.GetResourceString(255898));
			command.RecordStartState();
			Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge edge=(Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge)(causation.Parent.Parent);
			DiagramLayout5.RouteEdge(Diagram,Presenter.LayoutGrid,edge);
			command.RecordEndState();
			Tordaza.BowTieXP.CommandManager.Inst.AddCommand(command);
		}else{
			var control=(Tordaza.BowTieXP.Data.Incidents.IncidentControl)causation.Parent;
			float x=control.PositionX;
			float y=control.PositionY+100+25*control.BscatCausations.Count;
			SetCausationPosition(causation, x, y);
		}
		Instance.RefreshDiagram();
	}
	/// <summary>
	/// Same steps as the BSCAT handler, using BFA causations; during undo it only redraws.
	/// </summary>
	void OnBfaCausationChanged(Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation causation) {
		if( Tordaza.BowTieXP.CommandManager.Inst.IsCommandManagerUndoing)
			Instance.RefreshDiagram();
		else{
			if( Tordaza.BowTieXP.CommandManager.Inst.SuspendAutoLayoutAdjust)
				return;
			System.Console.WriteLine(StringTable.GetResourceString(255977));
			if(Diagram.UseTopologicalLayout){
				Tordaza.BowTieXP.LayoutChangedCommand command=new Tordaza.BowTieXP.LayoutChangedCommand(Diagram,StringTable.GetResourceString(256054));
				command.RecordStartState();
				var edge=(Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge)(causation.Parent.Parent);
				DiagramLayout5.RouteEdge(Diagram,Presenter.LayoutGrid,edge);
				command.RecordEndState();
				Tordaza.BowTieXP.CommandManager.Inst.AddCommand(command);
			}else{
				var control=(Tordaza.BowTieXP.Data.Incidents.IncidentControl)causation.Parent;
				float x=control.PositionX;
				float y=control.PositionY+100+25*control.BfaCausations.Count;
				SetCausationPosition(causation, x, y);
			}
			Instance.RefreshDiagram();

		}
	}
	/// <summary>The edge the first of the barriers stands on; null when none stands on one.</summary>
	static Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge EdgeOf(System.Collections.Generic.IEnumerable<Tordaza.BowTieXP.Data.Incidents.IncidentControl> barriers) {
		// Controls whose parent is not a BaseIncidentEdge are skipped, and the first match in
		// enumeration order wins.
		return barriers.Select(c=>c.Parent).OfType<Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge>().FirstOrDefault();
	}
	/// <summary>
	/// Under topological layout the command is recorded even when no edge is found; without
	/// topological layout the diagram is only redrawn.
	/// </summary>
	void OnActiveFailureChanged(Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure activeFailure) {
		if( Tordaza.BowTieXP.CommandManager.Inst.IsCommandManagerUndoing){
			Instance.RefreshDiagram();
			return;
		}
		if( Tordaza.BowTieXP.CommandManager.Inst.SuspendAutoLayoutAdjust)
			return;
		System.Console.WriteLine(StringTable.GetResourceString(256129));
		if(Diagram.UseTopologicalLayout){
			Tordaza.BowTieXP.LayoutChangedCommand command=new Tordaza.BowTieXP.LayoutChangedCommand(Diagram,StringTable.GetResourceString(256214));
			command.RecordStartState();
			// The edge is that of a barrier the active failure is linked to; linked to none, it is only
			// redrawn.
			var edge=EdgeOf(activeFailure.SourceIncidentControls);
			if(edge!=null) DiagramLayout5.RouteEdge(Diagram,Presenter.LayoutGrid,edge);
			command.RecordEndState();
			Tordaza.BowTieXP.CommandManager.Inst.AddCommand(command);
		}
		Instance.RefreshDiagram();
	}
	/// <summary>
	/// Barriers reached through the active failures come before the precondition's own barriers
	/// when choosing the edge.
	/// </summary>
	void OnPreconditionChanged(Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition precondition) {
		if( Tordaza.BowTieXP.CommandManager.Inst.IsCommandManagerUndoing){
			Instance.RefreshDiagram();
			return;
		}
		if( Tordaza.BowTieXP.CommandManager.Inst.SuspendAutoLayoutAdjust)
			return;
		System.Console.WriteLine(StringTable.GetResourceString(256269));
		if(Diagram.UseTopologicalLayout){
			Tordaza.BowTieXP.LayoutChangedCommand command=new Tordaza.BowTieXP.LayoutChangedCommand(Diagram,StringTable.GetResourceString(256352));
			command.RecordStartState();
			// The edge is that of a barrier linked to the precondition's active failures or to itself;
			// linked to none, it is only redrawn.
			var edge=EdgeOf(precondition.SourceActiveFailures.SelectMany(a=>a.SourceIncidentControls).Concat(precondition.SourceIncidentControls));
			if(edge!=null) DiagramLayout5.RouteEdge(Diagram,Presenter.LayoutGrid,edge);
			command.RecordEndState();
			Tordaza.BowTieXP.CommandManager.Inst.AddCommand(command);
		}
		Instance.RefreshDiagram();
	}
	/// <summary>
	/// The barrier search runs from preconditions through their active failures first, then the
	/// latent failure's own barriers; the first edge found is rerouted.
	/// </summary>
	void OnLatentFailureChanged(Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure latentFailure) {
		if( Tordaza.BowTieXP.CommandManager.Inst.IsCommandManagerUndoing){
			Instance.RefreshDiagram();
			return;
		}
		if( Tordaza.BowTieXP.CommandManager.Inst.SuspendAutoLayoutAdjust)
			return;
		System.Console.WriteLine(StringTable.GetResourceString(256407));
		if(Diagram.UseTopologicalLayout){
			Tordaza.BowTieXP.LayoutChangedCommand command=new Tordaza.BowTieXP.LayoutChangedCommand(Diagram,StringTable.GetResourceString(256492));
			command.RecordStartState();
			// The edge is that of a barrier linked, through the latent failure's preconditions and their
			// active failures, or directly to it; linked to none, it is only redrawn.
			var edge=EdgeOf(latentFailure.SourcePreconditions.SelectMany(p=>p.SourceActiveFailures).SelectMany(a=>a.SourceIncidentControls).Concat(latentFailure.SourceIncidentControls));
			if(edge!=null) DiagramLayout5.RouteEdge(Diagram,Presenter.LayoutGrid,edge);
			command.RecordEndState();
			Tordaza.BowTieXP.CommandManager.Inst.AddCommand(command);
		}
		Instance.RefreshDiagram();
	}
}
}
