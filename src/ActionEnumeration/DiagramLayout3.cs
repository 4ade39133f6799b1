/*
 * Lays out an incident diagram as columns and rows by treating its events as a directed graph.
 * LayoutGraph wraps each event in a LayoutNode and each fully connected edge in a LayoutEdge.
 * ComputeRanks then gives each node reached from an edge-less start a column (Rank) equal to its
 * longest path from such a start, plus a first-come row (Position). ApplyLayout pads short
 * branches with event-less dummy nodes toward the last column and ranks again. It then sweeps
 * columns right to left, centring each node on its successors and pushing overlapping rows apart,
 * and writes Rank and Position back to each event's TopologicalX and TopologicalY.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data.Incidents;

namespace ActionEnumeration
{
    internal static class DiagramLayout3
    {
        public static void ApplyLayout(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram diagram)
        {
            // Every event is wrapped before any edge, since edges look their endpoints up in
            // NodesByEvent.
            LayoutGraph graph = new LayoutGraph(diagram);
            // This first ranking sets MaxDepth and the sink ranks that the padding loop below
            // relies on.
            ComputeRanks(graph);
            // The sink list is taken before padding, so dummy nodes added in the loop are never
            // padded themselves.
            List<DiagramLayout3.LayoutNode> sinkNodes = GetSinkNodes(graph);
            foreach (DiagramLayout3.LayoutNode current in sinkNodes)
            {
                if (current.Rank <= graph.MaxDepth)
                {
                    DiagramLayout3.LayoutNode curentNode = current;
                    // Adds a chain of event-less dummy nodes from the rank after the sink up to
                    // MaxDepth; for a sink at rank 2 with MaxDepth 4, dummies at ranks 3 and 4 are
                    // linked sink to 3 to 4. A sink already at MaxDepth gets none.
                    for (int i = current.Rank + 1; i <= graph.MaxDepth; i++)
                    {
                        DiagramLayout3.LayoutNode newNode = new DiagramLayout3.LayoutNode(graph);
                        newNode.Rank = i;
                        graph.Nodes.Add(newNode);
                        LayoutEdge edge = new LayoutEdge(graph);
                        edge.From = curentNode;
                        edge.To = newNode;
                        graph.Edges.Add(edge);
                        curentNode = newNode;
                    }
                }
            }
            // Ranking again gives the new dummies their rows; MaxDepth is not raised because each
            // chain stops at it.
            ComputeRanks(graph);
            List<DiagramLayout3.Layer> columns = new System.Collections.Generic.List<DiagramLayout3.Layer>();
            // Builds one Layer per rank from 0 to MaxDepth inclusive; column 0 only holds nodes
            // that no source reached, since Visit starts ranks at 1.
            for (int i = 0; !(i > graph.MaxDepth); i++)
            {
                DiagramLayout3.Layer column = new DiagramLayout3.Layer();
                columns.Add(column);
                foreach (DiagramLayout3.LayoutNode current in graph.Nodes)
                {
                    if (current.Rank == i)
                    {
                        column.Nodes.Add(current);
                    }
                }
                // Sorting by the first-pass Position fixes each column's top-to-bottom order,
                // which both passes below keep.
                column.Nodes.Sort(new PositionComparer());
            }
            // Walking columns right to left means every successor's Position is already final when
            // a node reads it.
            for (int column_idx = columns.Count - 1; !(column_idx < 0); column_idx--)
            {
                DiagramLayout3.Layer column = columns[column_idx];
                foreach (DiagramLayout3.LayoutNode current in column.Nodes)
                {
                    DiagramLayout3.LayoutNode node1 = current;
                    System.Collections.Generic.List<DiagramLayout3.LayoutEdge> destinationEdges = current.OutgoingEdges;
                    switch (current.OutgoingEdges.Count)
                    {
                        case 0:
                            continue;
                        case 1:
                            // A node with one successor takes that successor's row, so straight
                            // chains such as dummy paddings stay level.
                            node1.Position = destinationEdges[0].To.Position;
                            continue;
                    }
                    if (destinationEdges.Count >= 2)
                    {
                        // First and last follow the graph's edge-list order, not row order;
                        // successors at rows 2 and 5 give floor(3.5) = 3.
                        float minY = (float)destinationEdges[0].To.Position;
                        float maxY = (float)destinationEdges[destinationEdges.Count - 1].To.Position;
                        node1.Position = (int)Math.Floor((double)((minY + maxY) / 2.0f));
                    }
                }
                // Keeps rows strictly increasing in sorted order, so positions 0, 0, 3 become 0,
                // 1, 3; starting at -1 lets the first node keep row 0.
                int previousY = -1;
                foreach (DiagramLayout3.LayoutNode current in column.Nodes)
                {
                    if (current.Position <= previousY)
                    {
                        current.Position = previousY + 1;
                    }
                    previousY = current.Position;
                }
            }
            // Only nodes with an Event are written back, so dummy nodes vanish here.
            foreach (DiagramLayout3.LayoutNode current in graph.Nodes)
            {
                if (current.Event != null)
                {
                    current.Event.TopologicalX = current.Rank;
                    current.Event.TopologicalY = current.Position;
                }
            }
        }

        private static void ComputeRanks(LayoutGraph graph)
        {
            // Resets all ranks, positions and MaxDepth so the second call ranks the padded graph
            // from scratch.
            graph.MaxDepth = 0;
            foreach (DiagramLayout3.LayoutNode current in graph.Nodes)
            {
                current.Rank = 0;
                current.Position = 0;
            }
            List<DiagramLayout3.LayoutNode> sourceNodes = GetSourceNodes(graph);
            Stack<DiagramLayout3.LayoutNode> stack = new Stack<DiagramLayout3.LayoutNode>();
            // rowIDs[d] holds the next free row at depth d and is shared across all sources, so
            // rows count up over the whole column.
            List<int> rowIDs = new List<int>();
            foreach (DiagramLayout3.LayoutNode sourceNode in sourceNodes)
            {
                // Sources start at depth 1; a node that no source reaches, such as one on a closed
                // cycle, keeps Rank 0.
                Visit(stack, rowIDs, sourceNode, 1);
            }
        }

        private static List<DiagramLayout3.LayoutNode> GetSourceNodes(LayoutGraph graph)
        {
            List<DiagramLayout3.LayoutNode> list = new List<DiagramLayout3.LayoutNode>();
            foreach (DiagramLayout3.LayoutNode current in graph.Nodes)
            {
                if (current.IncomingEdges.Count == 0)
                {
                    list.Add(current);
                }
            }
            return list;
        }

        private static List<DiagramLayout3.LayoutNode> GetSinkNodes(LayoutGraph graph)
        {
            List<DiagramLayout3.LayoutNode> list = new List<DiagramLayout3.LayoutNode>();
            foreach (DiagramLayout3.LayoutNode current in graph.Nodes)
            {
                if (current.OutgoingEdges.Count == 0)
                {
                    list.Add(current);
                }
            }
            return list;
        }

        /// <summary>
        /// Depth-first walk that gives each node its longest path length from a source as Rank. The
        /// stack holds the current path, and a node already on it is skipped, which stops the walk
        /// from circling a cycle forever.
        /// </summary>
        private static void Visit(Stack<DiagramLayout3.LayoutNode> stack, List<int> rowIDs, DiagramLayout3.LayoutNode node, int depth)
        {
            if (stack.Contains(node) == false)
            {
                if (node.Graph.MaxDepth < depth)
                {
                    node.Graph.MaxDepth = depth;
                }
                // A node reached again by a longer path moves to the deeper rank and takes a fresh
                // row there; its old row number at the shallower depth is not reused, so rows can
                // have gaps.
                if (node.Rank < depth)
                {
                    node.Rank = depth;
                    // Grows rowIDs until index depth exists; index 0 stays unused because depth
                    // starts at 1.
                    while ((rowIDs.Count <= depth))
                    {
                        rowIDs.Add(0);
                    }
                    node.Position = rowIDs[depth]++;
                }
                stack.Push(node);
                foreach (DiagramLayout3.LayoutEdge current in node.OutgoingEdges)
                {
                    Visit(stack, rowIDs, current.To, depth + 1);
                }
                stack.Pop();
            }
        }

        /// <summary>
        /// One column: the nodes sharing a Rank, ordered by Position once sorted.
        /// </summary>
        private sealed class Layer
        {
            public System.Collections.Generic.List<DiagramLayout3.LayoutNode> Nodes = new System.Collections.Generic.List<DiagramLayout3.LayoutNode>();
        }

        /// <summary>
        /// Orders nodes by ascending Position.
        /// </summary>
        private sealed class PositionComparer : System.Collections.Generic.IComparer<DiagramLayout3.LayoutNode>
        {
            public int Compare(DiagramLayout3.LayoutNode n, DiagramLayout3.LayoutNode m)
            {
                return n.Position.CompareTo(m.Position);
            }
        }

        private sealed class LayoutGraph
        {
            public System.Collections.Generic.List<DiagramLayout3.LayoutNode> Nodes = new System.Collections.Generic.List<DiagramLayout3.LayoutNode>();

            public System.Collections.Generic.List<DiagramLayout3.LayoutEdge> Edges = new System.Collections.Generic.List<DiagramLayout3.LayoutEdge>();

            public Tordaza.BowTieXP.Data.Incidents.IncidentDiagram Diagram;

            /// <summary>
            /// Filled by the LayoutNode constructor and read by the LayoutEdge constructor to
            /// resolve edge endpoints.
            /// </summary>
            public System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent, DiagramLayout3.LayoutNode> NodesByEvent = new System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent, DiagramLayout3.LayoutNode>();

            /// <summary>
            /// Largest depth seen by Visit; reset by ComputeRanks before each ranking.
            /// </summary>
            public int MaxDepth = 0;

            public LayoutGraph(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram diagram)
            {
                this.Diagram = diagram;
                // Events are wrapped first; otherwise the edge constructor's dictionary lookups
                // would fail.
                foreach (Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent current in diagram.BaseIncidentEvents)
                {
                    this.Nodes.Add(new DiagramLayout3.LayoutNode(current, this));
                }
                foreach (Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge current2 in diagram.FullyConnectedEdges)
                {
                    this.Edges.Add(new DiagramLayout3.LayoutEdge(current2, this));
                }
            }
        }

        private sealed class LayoutNode
        {
            public DiagramLayout3.LayoutGraph Graph;

            /// <summary>
            /// Null for dummy nodes created during padding.
            /// </summary>
            public Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent Event = null;

            /// <summary>
            /// Column index: 1 for sources, 0 until Visit reaches the node.
            /// </summary>
            public int Rank = 0;

            /// <summary>
            /// Row within the column, first set in visit order by Visit, then rewritten by
            /// ApplyLayout.
            /// </summary>
            public int Position = 0;

            public LayoutNode(DiagramLayout3.LayoutGraph graph)
            {
                this.Graph = graph;
            }

            public LayoutNode(Tordaza.BowTieXP.Data.Incidents.BaseIncidentEvent incidentEvent, DiagramLayout3.LayoutGraph graph) : this(graph)
            {
                this.Event = incidentEvent;
                // Dictionary.Add throws ArgumentException if the same event is wrapped twice.
                graph.NodesByEvent.Add(incidentEvent, this);
            }

            /// <summary>
            /// Rebuilt on each access by scanning every edge in the graph and comparing by
            /// reference; the result follows the graph's edge order.
            /// </summary>
            public List<DiagramLayout3.LayoutEdge> IncomingEdges
            {
                get
                {
                    List<DiagramLayout3.LayoutEdge> list = new List<DiagramLayout3.LayoutEdge>();
                    foreach (DiagramLayout3.LayoutEdge current in this.Graph.Edges)
                    {
                        if (((object)current.To == (object)this))
                        {
                            list.Add(current);
                        }
                    }
                    return list;
                }
            }

            /// <summary>
            /// Same scan on From; ApplyLayout relies on this order when it takes the first and last
            /// successor.
            /// </summary>
            public List<DiagramLayout3.LayoutEdge> OutgoingEdges
            {
                get
                {
                    List<DiagramLayout3.LayoutEdge> list = new List<DiagramLayout3.LayoutEdge>();
                    foreach (DiagramLayout3.LayoutEdge current in this.Graph.Edges)
                    {
                        if (((object)current.From == (object)this))
                        {
                            list.Add(current);
                        }
                    }
                    return list;
                }
            }
        }

        private sealed class LayoutEdge
        {
            public LayoutEdge(Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge incidentEdge, DiagramLayout3.LayoutGraph graph) : this(graph)
            {
                this.IncidentEdge = incidentEdge;
                // The indexer throws KeyNotFoundException if an edge names an event that was not
                // wrapped from BaseIncidentEvents.
                this.From = graph.NodesByEvent[incidentEdge.FromIncidentEvent];
                this.To = graph.NodesByEvent[incidentEdge.ToIncidentEvent];
            }

            /// <summary>
            /// Used for padding edges, which have no IncidentEdge.
            /// </summary>
            public LayoutEdge(DiagramLayout3.LayoutGraph graph)
            {
                this.Graph = graph;
            }

            public DiagramLayout3.LayoutNode From;

            public DiagramLayout3.LayoutNode To;

            public DiagramLayout3.LayoutGraph Graph;

            public Tordaza.BowTieXP.Data.Incidents.BaseIncidentEdge IncidentEdge = null;

            public int Position = 0;
        }
    }
}
