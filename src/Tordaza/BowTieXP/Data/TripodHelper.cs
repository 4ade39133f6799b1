/*
 * Splits a Tripod incident diagram into trios, each centred on an event node that has at least one
 * hazard edge and at least one target edge. TryAnalyzeTripodDiagram starts with every event and
 * every fully connected edge as "outside", builds a candidate Trio per event node through
 * FillTrioHazardsAndTargets, and keeps it only if both sides are filled. It then removes each kept
 * trio's event, neighbour events and edges from the outside lists. Finally it sorts all three
 * outputs left to right by topological or positional X, depending on the diagram's layout flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Tordaza.BowTieXP.Data.Incidents;

namespace Tordaza.BowTieXP.Data
{
    public class TripodHelper
    {
        /// <summary>
        /// Groups one centre Event with its edges. Hazards and Targets hold edges rather than
        /// nodes, so the neighbour nodes are worked out lazily from whichever end is not Event.
        /// </summary>
        public class Trio
        {
            public List<BbmEdge> Hazards = new List<BbmEdge>();
            public List<BbmEdge> Targets = new List<BbmEdge>();
            public BbmEvent Event { get; set; }

            /// <summary>
            /// For each hazard edge, yields the end that is not Event. Edges added by
            /// FillTrioHazardsAndTargets never start at Event, so this yields their From node,
            /// which that method has already checked is a BbmEvent.
            /// </summary>
            public IEnumerable<BbmEvent> HazardEvents
            {
                get
                {
                    foreach (BbmEdge h in Hazards)
                    {
                        if (h.FromIncidentEvent == this.Event)
                        {
                            yield return (BbmEvent)h.ToIncidentEvent;
                        }
                        else
                        {
                            yield return (BbmEvent)h.FromIncidentEvent;
                        }
                    }
                }
            }

            public IEnumerable<BbmEvent> TargetEvents
            {
                get
                {
                    foreach (BbmEdge t in Targets)
                    {
                        if (t.FromIncidentEvent == this.Event)
                        {
                            yield return (BbmEvent)t.ToIncidentEvent;
                        }
                        else
                        {
                            yield return (BbmEvent)t.FromIncidentEvent;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Orders edges left to right by their source node's X, then top to bottom by the edge's
        /// own Y. Both keys come from the same coordinate system, chosen by UseTopologicalLayout.
        /// </summary>
        private class EdgeSorter : Comparer<BbmEdge>
        {
            public EdgeSorter(bool useTopologicalLayout)
            {
                this.UseTopologicalLayout = useTopologicalLayout;
            }

            public bool UseTopologicalLayout { get; }

            public override int Compare(BbmEdge x, BbmEdge y)
            {
                // Null edges sort before all non-null ones, and two nulls compare equal.
                if (x == null && y == null) { return 0; }
                else if (x != null && y == null) { return 1; }
                else if (x == null && y != null) { return -1; }
                else
                {
                    int result = 0;

                    if (UseTopologicalLayout)
                    {
                        // Example: two edges whose source nodes both have TopologicalX 50, with
                        // edge TopologicalY 20 and 10. The X tie falls through to Y, so the edge
                        // with Y 10 sorts first.
                        result = x.FromIncidentEvent.TopologicalX.CompareTo(y.FromIncidentEvent.TopologicalX);
                        if (result == 0)
                        {
                            result = x.TopologicalY.CompareTo(y.TopologicalY);
                        }
                    }
                    else
                    {
                        result = x.FromIncidentEvent.PositionX.CompareTo(y.FromIncidentEvent.PositionX);
                        if (result == 0)
                        {
                            result = x.PositionY.CompareTo(y.PositionY);
                        }
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Both a plain hazard and an event-hazard count, so an EventHazard node can be the centre
        /// of one trio and a hazard in another.
        /// </summary>
        public static bool IsHazard(BbmEvent evt)
        {
            if (evt.Appearance == BbmEvent.Appearances.Hazard) { return true; }
            else if (evt.Appearance == BbmEvent.Appearances.EventHazard) { return true; }

            return false;
        }

        /// <summary>
        /// As with hazards, both plain objects and event-objects count as targets.
        /// </summary>
        public static bool IsTarget(BbmEvent evt)
        {
            if (evt.Appearance == BbmEvent.Appearances.EventObject) { return true; }
            else if (evt.Appearance == BbmEvent.Appearances.Object) { return true; }

            return false;
        }

        public static bool IsEvent(BbmEvent evt)
        {
            // The combined appearances are checked first so they still count as events. Pure
            // Hazard and Object nodes are excluded, and any other appearance counts as an event.
            if (evt.Appearance == BbmEvent.Appearances.EventHazard) { return true; }
            else if (evt.Appearance == BbmEvent.Appearances.EventObject) { return true; }
            else if (TripodHelper.IsHazard(evt)) { return false; }
            else if (TripodHelper.IsTarget(evt)) { return false; }

            return true;
        }
        
        /// <summary>
        /// Returns false when the diagram is null, not in the case file tree, or not a Tripod
        /// diagram.
        /// </summary>
        public static bool TryAnalyzeTripodDiagram(IncidentDiagram diagram, out Trio[] trios, out BbmEdge[] outSideTrioEdges, out BbmEvent[] outSideTrioEvents)
        {
            // The out arrays are set to empty before any early return, so callers get non-null
            // arrays even when the result is false.
            trios = new Trio[0];
            outSideTrioEdges = new BbmEdge[0];
            outSideTrioEvents = new BbmEvent[0];

            if (diagram == null) { return false; }
            else if (!diagram.IsPartOfCaseFileTree) { return false; }
            else if (diagram.MethodologyType != IncidentDiagram.MethodologyTypes.Tripod) { return false; }
            else
            {
                var resultTrios = new List<Trio>();

                var resultOutSideTrioEdges = new List<BbmEdge>();
                // Only fully connected edges can be reported as outside edges.
                resultOutSideTrioEdges.AddRange(diagram.BbmEdges.Where(e => e.IsFullyConnected));

                var resultOutSideTrioEvents = new List<BbmEvent>();
                resultOutSideTrioEvents.AddRange(diagram.BbmEvents);

                float GetTrioSortKey(Trio t) => diagram.UseTopologicalLayout ? t.Event.TopologicalX : t.Event.PositionX;
                float GetEventSortKey(BbmEvent t) => diagram.UseTopologicalLayout ? t.TopologicalX : t.PositionX;

                foreach (BbmEvent evt in diagram.BbmEvents.Where(e => IsEvent(e)))
                {
                    // Events outside the case file tree never become trio centres, but they stay
                    // in the outside event list.
                    if (!evt.IsPartOfCaseFileTree) { continue; }

                    Trio t = new Trio { Event = evt };
                    FillTrioHazardsAndTargets(diagram, t);

                    // A trio needs both sides; an event with only hazards or only targets gives no
                    // trio.
                    if (t.Hazards.Any() && t.Targets.Any())
                    {
                        resultTrios.Add(t);
                    }
                }

                // Remove found trios from outside collections
                foreach (Trio t in resultTrios)
                {
                    // A neighbour shared by several trios is removed once; later Contains checks
                    // simply find nothing.
                    if (resultOutSideTrioEvents.Contains(t.Event)) { resultOutSideTrioEvents.Remove(t.Event); }

                    foreach (BbmEvent evt in t.HazardEvents)
                    {
                        if (resultOutSideTrioEvents.Contains(evt)) { resultOutSideTrioEvents.Remove(evt); }
                    }

                    foreach (BbmEvent evt in t.TargetEvents)
                    {
                        if (resultOutSideTrioEvents.Contains(evt)) { resultOutSideTrioEvents.Remove(evt); }
                    }

                    foreach (BbmEdge edge in t.Hazards)
                    {
                        if (resultOutSideTrioEdges.Contains(edge)) { resultOutSideTrioEdges.Remove(edge); }
                    }

                    foreach (BbmEdge edge in t.Targets)
                    {
                        if (resultOutSideTrioEdges.Contains(edge)) { resultOutSideTrioEdges.Remove(edge); }
                    }
                }

                // Sort the results
                trios = resultTrios.OrderBy(t => GetTrioSortKey(t)).ToArray();

                // Edges are sorted with EdgeSorter, while trios and events are sorted with OrderBy
                // on a single X key. OrderBy keeps the diagram's original order among equal keys.
                resultOutSideTrioEdges.Sort(new EdgeSorter(diagram.UseTopologicalLayout));
                outSideTrioEdges = resultOutSideTrioEdges.ToArray();

                // Example: outside events with PositionX 300 and 100 come out as 100 then 300 when
                // the diagram does not use topological layout.
                outSideTrioEvents = resultOutSideTrioEvents.OrderBy(t => GetEventSortKey(t)).ToArray();

                // Success
                return true;
            }
        }

        private static void FillTrioHazardsAndTargets(IncidentDiagram diagram, Trio t)
        {
            // Scans every edge that touches the trio event at either end.
            foreach (BbmEdge edge in diagram.BbmEdges.Where(e => e.ToIncidentEvent == t.Event || e.FromIncidentEvent == t.Event))
            {
                BbmEvent outsideNodeEvent = null;

                // Only edges that start elsewhere count. An edge that starts at the trio event
                // leaves outsideNodeEvent null, so outgoing edges and self-loops are ignored.
                if (edge.FromIncidentEvent != t.Event)
                {
                    outsideNodeEvent = edge.FromIncidentEvent as BbmEvent;
                }

                if (outsideNodeEvent != null)
                {
                    // Targets are tested before hazards. A source node that is neither kind leaves
                    // its edge out of the trio, so that edge stays in the outside list.
                    if (TripodHelper.IsTarget(outsideNodeEvent))
                    {
                        t.Targets.Add(edge);
                    }
                    else if (TripodHelper.IsHazard(outsideNodeEvent))
                    {
                        t.Hazards.Add(edge);
                    }
                }
            }
        }
    }
}
