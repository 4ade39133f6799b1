/*
 * Builds a graph of bow-tie case-file entities (hazards, threats, consequences, operations,
 * activities), runs a force layout on it and draws the result into a GoDocument as shapes joined
 * by black links. All methods share one static Graph in i_layoutDocument. LayoutCaseFile or
 * BuildGraph fills it, or Layout takes a prebuilt one, and each then calls UpdateDocument, which
 * places nodes at random, runs ForceLayout, creates shapes and then strokes. A node is identified
 * by its index in Nodes: links hold Source and Target indices, and entities get UniqueID set to
 * the index they were added at, so nodes must be added before the links that name them.
 * UpdateLayout later advances the layout one step at a time, syncing positions with the shapes
 * both ways.
 */
using System;
using System.Collections.Generic;
using Northwoods.Go;
using System.Drawing;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    internal sealed class DiagramLayout
    {
        /// <summary>
        /// Graph shared by every method. It is null until Layout, LayoutCaseFile or BuildGraph
        /// runs. ResetDiagram sets it back to null, after which UpdateLayout, SetNodeFlag and
        /// RemoveShape return without doing anything.
        /// </summary>
        private static Graph i_layoutDocument = null;

        /// <summary>
        /// Scale between layout units and document units. A layout coordinate of 0.3 puts the
        /// shape's centre at 150 document units.
        /// </summary>
        private static float nodeDistance = 500;
        /// <summary>
        /// Replaced on each UpdateDocument call and reused by UpdateLayout and RemoveShape.
        /// </summary>
        private static ForceLayout i_forceLayout = null;

        /// <summary>
        /// The operation, activity, event-top, threat and consequence lengths are passed to
        /// DiagramItem2 constructors. The remaining lengths are passed as the third Link2 argument
        /// in the builders below.
        /// </summary>
        private static float operationEdgeLength = 1;
        private static float activityEdgeLength = 1;
        private static float eventTopEdgeLength = 10;
        private static float threatEdgeLength = 1;
        private static float consequenceEdgeLength = 1;
        private static float threatToEventEdgeLength = 1;
        private static float consequenceToEventEdgeLength = 1;
        private static float activityBackLinkEdgeLength = 10;
        private static float eventBackLinkEdgeLength = 5;
        private static float threatBackLinkEdgeLength = 5;
        private static float consequenceBackLinkEdgeLength = 5;

        //Entity inclusion
        public static bool ForceInclude = false;
        /// <summary>
        /// Read only by the LayoutCaseFile builders. ForceInclude admits every operation, activity
        /// or hazard regardless of its links, but only where the matching LinkOperations,
        /// LinkActivities or LinkHazards flag is on.
        /// </summary>
        public static bool LinkOperations = false;
        public static bool LinkActivities = true;
        public static bool LinkHazards = true;
        public static bool IncludeThreats = false;
        public static bool IncludeConsequences = false;
        public static bool OperationsUnderHazards = false;
        public static bool ThreatOperations = false;
        public static bool ConsequenceOperations = false;
        public static bool ActivityControls = true;

        /// <summary>
        /// Adopts a graph built by the caller, lays it out and returns its node count.
        /// </summary>
        public static int Layout(GoDocument document, Graph layoutDocument)
        {
            i_layoutDocument = layoutDocument;

            return UpdateDocument(document);
        }

        static int UpdateDocument(GoDocument document)
        {
            return UpdateDocument(document, 4, 0.2f);
        }

        static int UpdateDocument(GoDocument document, int repulsiveForceExponent, float temperatureDropRatio)
        {
            Random rndSrc = new Random();

            // Each node starts at a random point in the square from -1 to 1, so two runs on the
            // same graph give different layouts. A start of (0.5, -0.2) becomes a shape centred at
            // (250, -100).
            for (int i = 0; i < i_layoutDocument.Nodes.Count; ++i)
            {
                i_layoutDocument.Nodes[i].Location.X = 2 * (float)rndSrc.NextDouble() - 1;
                i_layoutDocument.Nodes[i].Location.Y = 2 * (float)rndSrc.NextDouble() - 1;
            }

            // A fresh layout object is created so that UpdateLayout and RemoveShape act on the
            // graph just laid out.
            i_forceLayout = new ForceLayout();
            i_forceLayout.Initialize(i_layoutDocument, repulsiveForceExponent, temperatureDropRatio);
            i_forceLayout.Run();

            // Shapes must be created first, because AddEdgesToDocument reads each node's
            // Style.CenterPort, and CreateShapes is what sets Style.
            CreateShapes(document);
            AddEdgesToDocument(document);

            return i_layoutDocument.Nodes.Count;
        }

        /// <summary>
        /// Converts each shape's current centre back into layout units, so moves made on the
        /// drawing feed into the next step. A 40x20 shape at (100, 200) has its centre at (120,
        /// 210), which divided by 500 gives (0.24, 0.42). Results outside ±25000 are only logged,
        /// and the node keeps its previous layout position.
        /// </summary>
        static void ExecuteImplRoutine()
        {
            if (i_layoutDocument != null)
            {
                foreach (DiagramItem2 node in i_layoutDocument.Nodes)
                {
                    PointF center = new PointF((node.Style.Location.X + node.Style.Width / 2) / nodeDistance, (node.Style.Location.Y + node.Style.Height / 2) / nodeDistance);

                    if (center.X < -25000 || center.Y < -25000 || center.X > 25000 || center.Y > 25000)
                        Console.WriteLine("DiagramManager.ExecuteImplRoutine: Position values are extreme" + center.ToString());
                    else
                        node.Location = center;
                }
            }
        }

        /// <summary>
        /// Inverse of ExecuteImplRoutine. It multiplies the layout position by nodeDistance and
        /// subtracts half the shape size to get the top-left corner, so (0.24, 0.42) for a 40x20
        /// shape gives (100, 200). Out-of-range corners are logged and the shape is left where it
        /// was.
        /// </summary>
        static void UpdateDocument()
        {
            foreach (DiagramItem2 node in i_layoutDocument.Nodes)
            {
                PointF topLeft = new PointF(node.Location.X * nodeDistance - node.Style.Width / 2, node.Location.Y * nodeDistance - node.Style.Height / 2);

                if (topLeft.X < -25000 || topLeft.Y < -25000 || topLeft.X > 25000 || topLeft.Y > 25000)
                    Console.WriteLine("DiagramManager.ExecuteImplRoutine: Position values are extreme" + topLeft.ToString());
                else
                    node.Style.Location = topLeft;
            }
        }

        /// <summary>
        /// Needs an earlier Layout, LayoutCaseFile or BuildGraph call so that i_forceLayout exists.
        /// The order matters: read shape positions, take one step, write the positions back.
        /// </summary>
        public static void UpdateLayout()
        {
            if (i_layoutDocument == null)
                return;

            ExecuteImplRoutine();

            i_forceLayout.Step();

            UpdateDocument();
        }

        /// <summary>
        /// Forgets the graph and empties the view's document, then sizes the document to the bounds
        /// of what remains so that scrolling matches. BeginUpdate and EndUpdate bracket the
        /// changes.
        /// </summary>
        public static void ResetDiagram()
        {
            i_layoutDocument = null;

            DiagramHost.ReportMethods.DiagramView.BeginUpdate();
            DiagramHost.ReportMethods.DiagramView.Document.Clear();

            // tell the document how big it is so that there's a scroll bar for scrolling around
            RectangleF bounds = DiagramHost.ReportMethods.DiagramView.Document.ComputeBounds();
            DiagramHost.ReportMethods.DiagramView.Document.TopLeft = new PointF(bounds.Left, bounds.Top);
            DiagramHost.ReportMethods.DiagramView.Document.Size = new SizeF(bounds.Width, bounds.Height);
            DiagramHost.ReportMethods.DiagramView.EndUpdate();
        }

        /// <summary>
        /// Sets IsSelected on the layout node or nodes whose shape is the given item; other nodes
        /// are left as they are.
        /// </summary>
        public static void SetNodeFlag(DiagramItem item, bool flag)
        {
            if (i_layoutDocument == null)
                return;

            foreach (DiagramItem2 node in i_layoutDocument.Nodes)
            {
                if (node.Style == item)
                    node.IsSelected = flag;
            }
        }

        /// <summary>
        /// Removes a shape's node from the graph while keeping link indices valid. Links touching
        /// the node are dropped first. The matching nodes and the affected links are collected into
        /// lists before removal, so Nodes and Links are not changed while they are being
        /// enumerated.
        /// </summary>
        public static void RemoveShape(DiagramItem node)
        {
            if (i_layoutDocument == null || node == null)
                return;

            List<Link2> edgesToBeRemoved = new List<Link2>();

            foreach (Link2 edge in i_layoutDocument.Links)
            {
                if (i_layoutDocument.Nodes[edge.Source].Style == node || i_layoutDocument.Nodes[edge.Target].Style == node)
                {
                    edgesToBeRemoved.Add(edge);
                }
            }

            foreach (Link2 edgeToBeRemoved in edgesToBeRemoved)
            {
                bool success = i_layoutDocument.Links.Remove(edgeToBeRemoved);
                System.Diagnostics.Debug.Assert(success);
            }

            List<DiagramItem2> nodesToBeRemoved = new List<DiagramItem2>();
            foreach (DiagramItem2 mapNode in i_layoutDocument.Nodes)
            {
                if (mapNode.Style == node)
                {
                    nodesToBeRemoved.Add(mapNode);

                    // No remaining link can point at this index, so decrementing every index at or
                    // above it shifts later nodes down by one. Removing node 2 of 5 turns a link
                    // (3, 4) into (2, 3).
                    int index = i_layoutDocument.Nodes.IndexOf(mapNode);
                    foreach (Link2 edge in i_layoutDocument.Links)
                    {
                        if (edge.Source >= index)
                            edge.Source = edge.Source - 1;

                        if (edge.Target >= index)
                            edge.Target = edge.Target - 1;
                    }
                }
            }

            foreach (DiagramItem2 nodeToBeRemoved in nodesToBeRemoved)
            {
                i_layoutDocument.Nodes.Remove(nodeToBeRemoved);
            }

            // The layout object is told to rebuild its neighbour data after the graph changed.
            i_forceLayout.BuildNeighbors();
        }

        /// <summary>
        /// Node builders run first, because each one sets UniqueID to the node's index. The two
        /// relationship builders then create links from those UniqueIDs, so this order must be
        /// kept.
        /// </summary>
        public static int LayoutCaseFile(GoDocument document, BowTieCaseFile caseFile)
        {
            i_layoutDocument = new Graph();

            BuildOperations(caseFile);
            BuildActivities(caseFile);
            BuildBowties(caseFile);
            BuildThreatConsequenceControlRelationships(caseFile);
            BuildEquivalentTopRelationships(caseFile);

            return UpdateDocument(document);
        }

        /// <summary>
        /// Adds every hazard with all of its threats and consequences, each linked to its hazard,
        /// and ignores the inclusion flags. nodeMap records each entity's index; Dictionary.Add
        /// throws if the same entity is met twice.
        /// </summary>
        public static int BuildGraph(GoDocument document, BowTieCaseFile caseFile)
        {
            i_layoutDocument = new Graph();

            Dictionary<Entity, int> nodeMap = new Dictionary<Entity, int>();

            foreach (BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in group.Hazards)
                {
                    DiagramItem2 node = new DiagramItem2(hazard);
                    i_layoutDocument.Nodes.Add(node);
                    // The index of the node just added is Count - 1.
                    int eventIndex = i_layoutDocument.Nodes.Count - 1;
                    nodeMap.Add(hazard, eventIndex);

                    foreach (Threat threat in hazard.Threats)
                    {
                        DiagramItem2 threatNode = new DiagramItem2(threat);
                        i_layoutDocument.Nodes.Add(threatNode);
                        int threatIndex = i_layoutDocument.Nodes.Count - 1;

                        i_layoutDocument.Links.Add(new Link2(eventIndex, threatIndex));

                        nodeMap.Add(threat, threatIndex);
                    }

                    foreach (Consequence consequence in hazard.Consequences)
                    {
                        DiagramItem2 consequenceNode = new DiagramItem2(consequence);
                        i_layoutDocument.Nodes.Add(consequenceNode);
                        int consequenceIndex = i_layoutDocument.Nodes.Count - 1;

                        i_layoutDocument.Links.Add(new Link2(eventIndex, consequenceIndex));

                        nodeMap.Add(consequence, consequenceIndex);
                    }
                }
            }

            // Second pass, run after every hazard is indexed. It links each threat or consequence
            // to its EquivalentTopEvent with length 4, and the nodeMap lookup requires that event
            // to have been added in the first pass.
            foreach (BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
            {
                foreach (Hazard hazard in group.Hazards)
                {
                    foreach (Threat threat in hazard.Threats)
                    {
                        if (!threat.EquivalentTopEvent.IsNullValue)
                            i_layoutDocument.Links.Add(new Link2(nodeMap[threat], nodeMap[threat.EquivalentTopEvent], Convert.ToSingle(4)));
                    }

                    foreach (Consequence consequence in hazard.Consequences)
                    {
                        if (!consequence.EquivalentTopEvent.IsNullValue)
                            i_layoutDocument.Links.Add(new Link2(nodeMap[consequence], nodeMap[consequence.EquivalentTopEvent], Convert.ToSingle(4)));
                    }
                }
            }

            return UpdateDocument(document);
        }

        /// <summary>
        /// Creates one shape per node and offsets it by half its size, so the shape's centre sits
        /// at Location × nodeDistance. Setting node.Style here is what later code uses to go from a
        /// node to its shape.
        /// </summary>
        static void CreateShapes(GoDocument document)
        {
            for (int i = 0; i < i_layoutDocument.Nodes.Count; ++i)
            {
                DiagramItem2 node = i_layoutDocument.Nodes[i];

                PointF sourceP = i_layoutDocument.Nodes[i].Location;

                DiagramItem drawingObject = BowTieDiagramBase.CreateNode(node.Entity);
                drawingObject.Location = new PointF(sourceP.X * nodeDistance - drawingObject.Width / 2, sourceP.Y * nodeDistance - drawingObject.Height / 2);
                node.Style = drawingObject;
                drawingObject.AttachToDocument(document);
            }
        }

        static void AddEdgesToDocument(GoDocument document)
        {
            // A new layer is created on each call, placed before the default layer, to hold the
            // link strokes.
            GoLayer graphLayer = document.Layers.CreateNewLayerBefore(document.DefaultLayer);

            for (int i = 0; i < i_layoutDocument.Links.Count; ++i)
            {
                // One black stroke, 2 wide, joins the centre ports of each link's source and
                // target shapes.
                StyledLink stroke = new StyledLink(false);
                stroke.Pen = new Pen(Color.Black, 2.0f);

                stroke.FromPort = i_layoutDocument.Nodes[i_layoutDocument.Links[i].Source].Style.CenterPort;
                stroke.ToPort = i_layoutDocument.Nodes[i_layoutDocument.Links[i].Target].Style.CenterPort;

                graphLayer.Add(stroke);
            }
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, an operation is added when it has a
        /// non-clipboard back-link from a hazard, threat or consequence whose flag is on, or when
        /// ForceInclude is set. Its UniqueID is set to its index before it is added.
        /// </summary>
        static void BuildOperations(BowTieCaseFile caseFile)
        {
            if (LinkOperations)
            {
                foreach (Operation operation in caseFile.OperationContainer.Operations)
                {
                    if (LinkedToAHazard(operation) && OperationsUnderHazards
                     || LinkedToAThreat(operation) && ThreatOperations
                     || LinkedToAConsequence(operation) && ConsequenceOperations
                     || ForceInclude)
                    {
                        operation.UniqueID = i_layoutDocument.Nodes.Count;
                        i_layoutDocument.Nodes.Add(new DiagramItem2(operation, operationEdgeLength));
                    }
                }
            }
        }

        /// <summary>
        /// Activities are added when they have a non-clipboard back-link from a control and
        /// ActivityControls is on, or when ForceInclude is set.
        /// </summary>
        static void BuildActivities(BowTieCaseFile caseFile)
        {
            if (LinkActivities)
            {
                foreach (Activity activity in caseFile.GetAllEntitiesForLinking(typeof(Activity)))
                {
                    if (HasBackLink(activity) && ActivityControls || ForceInclude)
                    {
                        activity.UniqueID = i_layoutDocument.Nodes.Count;
                        i_layoutDocument.Nodes.Add(new DiagramItem2(activity, activityEdgeLength));
                    }
                }
            }
        }

        /// <summary>
        /// A hazard qualifies through its own operations, operations on its threats or
        /// consequences, or activities reached through its controls, each only when the matching
        /// flag is on. Its threats and consequences are added right after it and linked to it.
        /// </summary>
        static void BuildBowties(BowTieCaseFile caseFile)
        {
            if (LinkHazards)
            {
                foreach (BowTieGroup group in caseFile.BowTieGroupContainer.BowTieGroups)
                {
                    foreach (Hazard hazard in group.Hazards)
                    {
                        if (hazard.Operations.Count > 0 && OperationsUnderHazards ||
                            LinkedToAThreat(hazard) && ThreatOperations ||
                            LinkedToAConsequence(hazard) && ConsequenceOperations ||
                            LinkedToAThreatOrEscalationFactor(hazard) && ActivityControls ||
                            ForceInclude)
                        {
                            hazard.UniqueID = i_layoutDocument.Nodes.Count;
                            i_layoutDocument.Nodes.Add(new DiagramItem2(hazard, eventTopEdgeLength));

                            if (IncludeThreats)
                            {
                                foreach (Threat threat in hazard.Threats)
                                {
                                    threat.UniqueID = i_layoutDocument.Nodes.Count;
                                    i_layoutDocument.Nodes.Add(new DiagramItem2(threat, threatEdgeLength));
                                    // The hazard's UniqueID was set to its index above, so the
                                    // link joins the hazard and the threat just added.
                                    i_layoutDocument.Links.Add(new Link2(hazard.UniqueID, threat.UniqueID, threatToEventEdgeLength));
                                }
                            }

                            if (IncludeConsequences)
                            {
                                foreach (Consequence consequence in hazard.Consequences)
                                {
                                    consequence.UniqueID = i_layoutDocument.Nodes.Count;
                                    i_layoutDocument.Nodes.Add(new DiagramItem2(consequence, consequenceEdgeLength));
                                    i_layoutDocument.Links.Add(new Link2(hazard.UniqueID, consequence.UniqueID, consequenceToEventEdgeLength));
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Links each operation to the entity that holds it, skipping clipboard back-links and
        /// skipping everything when LinkOperations is off. When threats or consequences are not
        /// drawn, the link goes to their parent hazard instead. Both ends rely on UniqueIDs set by
        /// the node builders in this pass.
        /// </summary>
        static void BuildThreatConsequenceControlRelationships(BowTieCaseFile caseFile)
        {
            foreach (Operation operation in caseFile.OperationContainer.Operations)
            {
                foreach (BackLink backLink in operation.BackLinks)
                {
                    if (backLink.IsOnClipboard || !LinkOperations)
                        continue;

                    if (backLink.Parent is Hazard && OperationsUnderHazards)
                    {
                        float edgeLength = eventBackLinkEdgeLength;

                        i_layoutDocument.Links.Add(new Link2(backLink.Parent.UniqueID, backLink.Child.UniqueID, edgeLength));
                    }
                    else if (backLink.Parent is Threat && ThreatOperations)
                    {
                        float edgeLength = threatBackLinkEdgeLength;

                        Entity entity = IncludeThreats ? backLink.Parent : ((Threat)backLink.Parent).Parent;
                        i_layoutDocument.Links.Add(new Link2(entity.UniqueID, backLink.Child.UniqueID, edgeLength));
                    }
                    else if (backLink.Parent is Consequence && ConsequenceOperations)
                    {
                        float edgeLength = consequenceBackLinkEdgeLength;

                        Entity entity = IncludeConsequences ? backLink.Parent : ((Consequence)backLink.Parent).Parent;
                        i_layoutDocument.Links.Add(new Link2(entity.UniqueID, backLink.Child.UniqueID, edgeLength));
                    }
                }
            }
        }

        /// <summary>
        /// Links each activity to the threat or consequence whose control holds it, found through
        /// FindAncestors. When that threat or consequence is not drawn, the link falls back to its
        /// parent.
        /// </summary>
        static void BuildEquivalentTopRelationships(BowTieCaseFile caseFile)
        {
            foreach (Activity activity in caseFile.GetAllEntitiesForLinking(typeof(Activity)))
            {
                foreach (BackLink backLink in activity.BackLinks)
                {
                    if (backLink.IsOnClipboard)
                        continue;

                    if (backLink.Parent is BowTieControl && ActivityControls && LinkActivities && LinkHazards)
                    {
                        float edgeLength = activityBackLinkEdgeLength;

                        GraphableEntity entity = FindAncestors((BowTieControl)backLink.Parent);

                        if (!IncludeThreats && entity is Threat)
                            entity = (GraphableEntity)entity.Parent;

                        if (!IncludeConsequences && entity is Consequence)
                            entity = (GraphableEntity)entity.Parent;

                        i_layoutDocument.Links.Add(new Link2(entity.UniqueID, backLink.Child.UniqueID, edgeLength));
                    }
                }
            }
        }

        /// <summary>
        /// True as soon as any threat of the hazard has at least one operation; a hazard with no
        /// threats gives false.
        /// </summary>
        static bool LinkedToAThreat(Hazard hazard)
        {
            foreach (Threat threat in hazard.Threats)
            {
                if (threat.Operations.Count > 0)
                    return true;
            }
            return false;
        }

        static bool LinkedToAConsequence(Hazard hazard)
        {
            foreach (Consequence consequence in hazard.Consequences)
            {
                if (consequence.Operations.Count > 0)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Consequences are checked first, then threats. The result is true if any control under
        /// either side, at any depth, has an activity.
        /// </summary>
        static bool LinkedToAThreatOrEscalationFactor(Hazard hazard)
        {
            foreach (Consequence consequence in hazard.Consequences)
            {
                if (IsLinkedToAThreatOrEscalationFactor(consequence))
                    return true;
            }
            foreach (Threat threat in hazard.Threats)
            {
                if (IsLinkedToAThreatOrEscalationFactor(threat))
                    return true;
            }
            return false;
        }

        static bool IsLinkedToAThreatOrEscalationFactor(Consequence consequence)
        {
            foreach (BowTieControl childControl in consequence.Children)
            {
                if (IsLinkedToAThreatOrEscalationFactor(childControl))
                    return true;
            }
            return false;
        }

        static bool IsLinkedToAThreatOrEscalationFactor(Threat threat)
        {
            foreach (BowTieControl childControl in threat.Children)
            {
                if (IsLinkedToAThreatOrEscalationFactor(childControl))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Depth-first search through controls. Take threat → control A (no activities) →
        /// escalation factor → control B (one activity): the search reaches B through A's
        /// escalation factor and returns true.
        /// </summary>
        static bool IsLinkedToAThreatOrEscalationFactor(BowTieControl control)
        {
            if (control.Activities.Count > 0)
                return true;

            foreach (EscalationFactor escalationFactor in control.Children)
            {
                foreach (BowTieControl childControl in escalationFactor.Children)
                {
                    if (IsLinkedToAThreatOrEscalationFactor(childControl))
                        return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Clipboard back-links are ignored, and the first remaining back-link whose parent is a
        /// control decides the answer.
        /// </summary>
        static bool HasBackLink(Activity activity)
        {
            foreach (BackLink backLink in activity.BackLinks)
            {
                if (backLink.IsOnClipboard)
                    continue;

                if (backLink.Parent is BowTieControl)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// LinkedToAThreat and LinkedToAConsequence below follow the same pattern: skip clipboard
        /// back-links and return true on the first parent of the wanted type.
        /// </summary>
        static bool LinkedToAHazard(Operation operation)
        {
            foreach (BackLink backLink in operation.BackLinks)
            {
                if (backLink.IsOnClipboard)
                    continue;

                if (backLink.Parent is Hazard)
                {
                    return true;
                }
            }
            return false;
        }

        static bool LinkedToAThreat(Operation operation)
        {
            foreach (BackLink backLink in operation.BackLinks)
            {
                if (backLink.IsOnClipboard)
                    continue;

                if (backLink.Parent is Threat)
                {
                    return true;
                }
            }
            return false;
        }

        static bool LinkedToAConsequence(Operation operation)
        {
            foreach (BackLink backLink in operation.BackLinks)
            {
                if (backLink.IsOnClipboard)
                    continue;

                if (backLink.Parent is Consequence)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A control under an escalation factor has that factor as its Parent, and the factor's
        /// Parent is another control. The loop climbs until the parent is not an escalation factor,
        /// so control B → factor → control A → threat returns the threat.
        /// </summary>
        static GraphableEntity FindAncestors(BowTieControl control)
        {
            while (control.Parent is EscalationFactor)
            {
                control = (BowTieControl)control.Parent.Parent;
            }

            return (GraphableEntity)control.Parent;
        }
    }
}
