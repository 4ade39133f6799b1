using System.Collections.Generic;

namespace Tordaza.BowTieXP.Data.Incidents
{
    public partial class IncidentDiagram
    {
        /// <summary>
        /// A new edge of the diagram's kind (RCA or barrier-based), not yet in the diagram.
        /// </summary>
        public BaseIncidentEdge CreateEdge()
        {
            // The edge is only created here. The caller must add it to the diagram.
            if (IsBarrierBasedMethodology) return new BbmEdge(OwningBowTieCaseFile);
            return new RcaEdge(OwningBowTieCaseFile);
        }

        /// <summary>
        /// True when the diagram's edges, with the extra edge added, lead from an event back to
        /// itself.
        /// </summary>
        public bool HasCycles(BaseIncidentEdge extraEdge)
        {
            Dictionary<BaseIncidentEvent, List<BaseIncidentEvent>> next = new Dictionary<BaseIncidentEvent, List<BaseIncidentEvent>>();
            List<BaseIncidentEdge> edges = new List<BaseIncidentEdge>();
            edges.AddRange(BbmEdges);
            edges.AddRange(RcaEdges);
            // The extra edge is checked as if it were present, but it is not added to the diagram.
            if (extraEdge != null) edges.Add(extraEdge);
            foreach (BaseIncidentEdge edge in edges)
            {
                // An edge that is missing either end cannot close a loop, so it is skipped.
                if (edge.FromIncidentEvent == null || edge.ToIncidentEvent == null) continue;
                List<BaseIncidentEvent> targets;
                if (!next.TryGetValue(edge.FromIncidentEvent, out targets))
                    next[edge.FromIncidentEvent] = targets = new List<BaseIncidentEvent>();
                targets.Add(edge.ToIncidentEvent);
            }
            // 1 = on the current path, 2 = done
            Dictionary<BaseIncidentEvent, int> state = new Dictionary<BaseIncidentEvent, int>();
            foreach (BaseIncidentEvent start in next.Keys)
                if (!state.ContainsKey(start) && ReachesPath(start, next, state)) return true;
            return false;
        }

        private static bool ReachesPath(BaseIncidentEvent node, Dictionary<BaseIncidentEvent, List<BaseIncidentEvent>> next, Dictionary<BaseIncidentEvent, int> state)
        {
            state[node] = 1;
            List<BaseIncidentEvent> targets;
            if (next.TryGetValue(node, out targets))
            {
                foreach (BaseIncidentEvent target in targets)
                {
                    int s;
                    if (state.TryGetValue(target, out s))
                    {
                        // A target still on the current path (state 1) closes a cycle. A target
                        // already done (state 2) was fully searched and led to no cycle.
                        if (s == 1) return true;
                        continue;
                    }
                    // The recursion depth grows with the length of the path being followed.
                    if (ReachesPath(target, next, state)) return true;
                }
            }
            // An event is marked done only when nothing reachable from it leads back onto the
            // path. After a true result, states are left at 1, but the search ends there.
            state[node] = 2;
            return false;
        }
    }
}
