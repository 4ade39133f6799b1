/*
 * Splits an incident diagram edge at one of its barriers and puts an event in the barrier's place.
 * Redo takes the barrier off the original edge and moves the controls that followed it onto a new
 * edge. It places the event where the barrier stood, ends the original edge at the event, and runs
 * the new edge from the event to the old target. Undo merges the two edges back, removes the event
 * and reinserts the barrier. Auto-layout adjustment is suspended while the edges change, and
 * swimlanes are refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Notifications;
using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP {
    public class BarrierReplacedWithEventCommand : Command {
        private BowTieCaseFile bowtie;
        private IncidentDiagram diagram;
        private BbmEdge OrigEdge;
        private BbmEdge NewEdge;
        private IncidentControl barrier;
        private BbmEvent evnt;
        private int ControlIndex;

        public BarrierReplacedWithEventCommand(IncidentDiagram diagram, BbmEdge origEdge, IncidentControl barrier, BbmEvent evnt) {
            this.diagram = diagram;
            this.OrigEdge = origEdge;
            this.barrier = barrier;
            this.evnt = evnt;
            // The position is captured before Redo removes the barrier, and Undo reinserts it
            // there; with controls [A,B,C] and barrier B this is 1.
            this.ControlIndex = origEdge.IncidentControls.IndexOf(barrier);
            this.bowtie = diagram.OwningBowTieCaseFile;
        }

        public override bool Undo() {
            CommandManager.Inst.SuspendAutoLayoutAdjust = true;
            // Takes the first incoming and first outgoing edge of the event, which are the
            // original edge and the new edge that Redo connected.
            BbmEdge fromEdge = (BbmEdge)evnt.IncomingEdges[0];
            BbmEdge toEdge = (BbmEdge)evnt.OutgoingEdges[0];
            BbmEvent toEvent = (BbmEvent)toEdge.ToIncidentEvent;
            BbmEdge oldFromEdge = fromEdge;
            BbmEdge oldToEdge = toEdge;


            // A snapshot is needed because Move changes the collection being read.
            IncidentControl[] oldControlArray = oldToEdge.IncidentControls.ToArray();
            for(int q = 0; q < oldControlArray.Length; q++) {
                Entity.Move(oldToEdge.IncidentControls, oldFromEdge.IncidentControls, oldControlArray[q], oldFromEdge.IncidentControls.Count); // put barriers at END of edge, after we change source event
            }
            toEdge.BeginEdit();
            // Both ends are cleared before the outgoing edge leaves its collection.
            toEdge.FromIncidentEvent = diagram.OwningBowTieCaseFile.IncidentEventNullValue;
            toEdge.ToIncidentEvent = diagram.OwningBowTieCaseFile.IncidentEventNullValue;
            toEdge.EndEdit();

            toEdge.ParentCollection.Remove(toEdge);

            fromEdge.BeginEdit();
            fromEdge.ToIncidentEvent = toEvent;
            fromEdge.EndEdit();

            evnt.ParentCollection.Remove(evnt);

            // Example: fromEdge [A] and toEdge [C] merge into [A,C], and inserting B at index 1
            // restores [A,B,C].
            fromEdge.IncidentControls.Insert(this.ControlIndex, barrier);

            CommandManager.Inst.SuspendAutoLayoutAdjust = false;
            diagram.SwimlaneChanged();
            return true;
        }

        /// <summary>
        /// Applies the change once without recording it on the undo stack.
        /// </summary>
        public void Execute() {
            CommandManager.Inst.DisableUndoTracking();
            Redo();
            CommandManager.Inst.EnableUndoTracking();
        }
        public override bool Redo() {
            CommandManager.Inst.SuspendAutoLayoutAdjust = true;
            BbmEvent oldFromEvent = (BbmEvent)OrigEdge.FromIncidentEvent;
            BbmEvent oldToEvent = (BbmEvent)OrigEdge.ToIncidentEvent;

            // Created once and reused, so every redo after an undo re-adds the same edge object.
            if(NewEdge == null) {
                NewEdge = new BbmEdge(bowtie);
            }

            OrigEdge.IncidentControls.Remove(barrier);
            // Once the barrier is gone, the controls after it start at ControlIndex. With
            // [A,B,C,D] and B at index 1, the original edge keeps [A] and the new edge gets [C,D]
            // at positions 0 and 1.
            IncidentControl[] oldControlArray = OrigEdge.IncidentControls.ToArray();
            for(int q = ControlIndex; q < oldControlArray.Length; q++) {
                Entity.Move(OrigEdge.IncidentControls, NewEdge.IncidentControls, oldControlArray[q], q - ControlIndex);
            }
            // One column past the source event plus the controls kept before it; a source at
            // column 3 with index 1 gives 5.
            evnt.TopologicalX = OrigEdge.FromIncidentEvent.TopologicalX + this.ControlIndex + 1;
            evnt.TopologicalY = OrigEdge.TopologicalY;
            evnt.PositionX = barrier.PositionX;
            evnt.PositionY = OrigEdge.PositionY;

            diagram.Add((BaseIncidentEvent)evnt);

            OrigEdge.BeginEdit();
            OrigEdge.ToIncidentEvent = evnt;
            OrigEdge.EndEdit();
            NewEdge.BeginEdit();
            NewEdge.FromIncidentEvent = evnt;
            NewEdge.ToIncidentEvent = oldToEvent;
            NewEdge.TopologicalY = evnt.TopologicalY;
            NewEdge.PositionY = evnt.PositionY;
            NewEdge.EndEdit();

            diagram.BbmEdges.Add(NewEdge);

            CommandManager.Inst.SuspendAutoLayoutAdjust = false;
            diagram.SwimlaneChanged();
            return true;
        }

        public override string Description {
            get { return bowtie.ToTerm(LocalizedStrings.Commands_ReplaceBowTieControlSWithBbmEventS); }
        }
    }

}
