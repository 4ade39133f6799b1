/*
 * Builds a diagram for one operation. The operation node sits at the origin, any responsible
 * entity sits to its right, and a sorted row of hazards runs below it. Each hazard is flanked by
 * the operational job titles drawn from its threats and consequences. BuildDiagram drives the
 * work: CollectHazards fills the three collection fields, then CreateOperationNode and
 * CreateHazardNodes place the nodes, and CreateHazardNodes calls CreateJobTitleNodes for each
 * hazard. Every node is attached to Document and added to Shapes, and every link goes to both
 * Layer and Links. ToXml exports the result as an SVG document.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using Northwoods.Go;

using Tordaza.BowTieXP.Data;

namespace ActionEnumeration
{
    /// <summary>
    /// Its own collections are refilled on every BuildDiagram call, so rebuilding after the model
    /// changes recomputes hazards and job titles from scratch.
    /// </summary>
    internal sealed class OperationDiagram : BowTieDiagramBase, IXmlExportable
    {
        /// <summary>
        /// Vertical gap between the bottom edge of the operation node and the top of the hazard
        /// row.
        /// </summary>
        private const int HazardRowOffset = 115;
        /// <summary>
        /// Horizontal gap between a node and the responsible or job-title node beside it. It is
        /// also part of each job-title column (LargeShapeSize.Width + HorizontalSpacing) reserved
        /// in the hazard row.
        /// </summary>
        private const int HorizontalSpacing = 15;
        /// <summary>
        /// Horizontal gap between one hazard's slot and the next.
        /// </summary>
        private const int NodeSpacing = 30;
        private const int GroupSpacing = 30;
        /// <summary>
        /// Vertical gap between stacked job-title nodes in one group.
        /// </summary>
        private const int JobTitleSpacing = 10;

        /// <summary>
        /// Hazards reached through loosely linked threats or consequences, each mapped to those
        /// threats and consequences. A hazard with none still maps to an empty list, so it still
        /// gets a node.
        /// </summary>
        private Dictionary<Hazard, List<Entity>> looselyLinkedHazards = new Dictionary<Hazard, List<Entity>>();
        /// <summary>
        /// Hazards from Operation.GetHazardsFromOperation in the order returned; they are sorted
        /// only when nodes are made.
        /// </summary>
        private List<Hazard> hazards = new List<Hazard>();
        /// <summary>
        /// Distinct, non-null job titles per hazard in discovery order. That order decides which
        /// titles go to the left group and which to the right.
        /// </summary>
        private Dictionary<Hazard, List<JobTitle>> jobTitlesPerHazard = new Dictionary<Hazard, List<JobTitle>>();

        public OperationDiagram(Operation operation)
        {
            this.RootEntity = operation;
            this.KindValue = BowTieDiagramBase.DiagramKind.ControlsOnly;
            // Title and description are resolved through the owning case file's ToTerm rather than
            // used as fixed strings.
            this.DiagramTitle = operation.OwningBowTieCaseFile.ToTerm(DiagramStrings.OperationJobTitlesModelSimple_Name);
            this.DiagramDescription = operation.OwningBowTieCaseFile.ToTerm(DiagramStrings.OperationJobTitlesModelSimple_Description);
        }

        private DiagramItem CreateOperationNode()
        {
            // create root node of diagram and add it to the collection
            DiagramItem operationNode = BowTieDiagramBase.CreateNode(this.Root);
            // Centres the node on the origin: a 100 by 40 node lands at (-50, -20). The hazard row
            // is later centred against this position and width.
            operationNode.Location = new PointF(0 - operationNode.Width / 2, 0 - operationNode.Height / 2);
            operationNode.AttachToDocument(this.Document);
            this.Shapes.Add(operationNode);

            // process responsible node & add it too
            Operation operation = (Operation)this.Root;
            // A responsible entity with IsNullValue set gets no node and no link, leaving the
            // operation alone on the top row.
            if (!operation.Responsible.IsNullValue)
            {
                // give node for responsible entitiy
                DiagramItem responsibleNode = BowTieDiagramBase.CreateNode(
                    operation.Responsible, BowTieDiagramBase.LargeShapeSize);

                // assign location & add node to diagram
                float x = operationNode.Location.X + operationNode.Width + HorizontalSpacing;
                // Centres the responsible node vertically against the operation node. With heights
                // 40 and 60 the offset is (40 - 60) / 2 = -10, so it sits 10 above the operation's
                // top edge.
                float y = operationNode.Location.Y + (operationNode.Height - responsibleNode.Height) / 2;
                responsibleNode.Location = new PointF(x, y);
                responsibleNode.AttachToDocument(this.Document);
                this.Shapes.Add(responsibleNode);

                // link operation & responsible entitiy
                GoLink link = BowTieDiagramBase.CreateLink();
                // Runs from the operation's centre port to the responsible node's left port, so
                // the link points right.
                link.FromPort = operationNode.CenterPort;
                link.ToPort = responsibleNode.LeftPort;
                this.Layer.Add(link);
                this.Links.Add(link);
            }

            return operationNode;
        }

        /// <summary>
        /// Order matters here. CollectHazards fills the fields that CreateHazardNodes reads, and
        /// the hazard row is positioned from the operation node, so that node must exist first.
        /// </summary>
        public override void BuildDiagram()
        {
            // initialize the diagram
            this.Shapes.Clear();
            this.Links.Clear();

            // do the big work here
            CollectHazards((Operation)this.Root);

            DiagramItem operationNode = CreateOperationNode();     // init operations node & responsible
            CreateHazardNodes(operationNode);                      // init hazards & job titles
        }

        private void CreateHazardNodes(DiagramItem operationNode)
        {
            List<DiagramItem> hazardNodes = new List<DiagramItem>();

            // sort hazards into an arraylist
            ArrayList hazardList = new ArrayList();
            foreach (Hazard hazard in this.hazards)
            {
                hazardList.Add(hazard);
            }
            // make update to include hazards without a hazard bow tie
            foreach (Hazard hazard in this.looselyLinkedHazards.Keys)
            {
                // Loose hazards join the same row and are sorted together with the operation's own
                // hazards.
                hazardList.Add(hazard);
            }
            // With no hazards at all, the diagram keeps only the operation and responsible nodes.
            if (hazardList.Count == 0) return;
            // Sorted with Entity's CompareTo (by text), so the left-to-right order of hazards is
            // Hazard's own ordering, not collection order.
            hazardList.Sort(Comparer<Entity>.Default);

            // create new ArrayList sorted list of hazard nodes
            foreach (Hazard hazard in hazardList)
            {
                // Each node's UserTag is read back below as its Hazard to look up job titles.
                hazardNodes.Add(BowTieDiagramBase.CreateNode(hazard));
            }

            // determine total width of area in regards to centering it nicely
            float totalWidth = 0;

            foreach (DiagramItem hazardNode in hazardNodes)
            {
                totalWidth += hazardNode.Width;
                Hazard hazard = (Hazard)hazardNode.UserTag;
                // A single title adds one job-title column (right side only); more than one adds
                // two (left and right). Example with L = LargeShapeSize.Width: hazards 80 wide,
                // one with three titles and one with none, give 80 + 2(L + 15) + 80, plus 30
                // spacing below.
                if (this.jobTitlesPerHazard.ContainsKey(hazard))
                {
                    if (this.jobTitlesPerHazard[hazard].Count == 1)
                    {
                        totalWidth += BowTieDiagramBase.LargeShapeSize.Width + HorizontalSpacing;
                    }
                    else if (this.jobTitlesPerHazard[hazard].Count > 1)
                    {
                        totalWidth += 2 * (BowTieDiagramBase.LargeShapeSize.Width + HorizontalSpacing);
                    }
                }
            }

            // add padding between nodes
            if (hazardNodes.Count > 1)
            {
                totalWidth += NodeSpacing * (hazardNodes.Count - 1);
            }

            // setup initial location to start assigning locations from & render create nodes
            float startX = operationNode.Location.X + (operationNode.Width - totalWidth) / 2;
            // All hazards share one Y, 115 below the operation node's bottom edge.
            float nodeY = operationNode.Location.Y + operationNode.Height + HazardRowOffset;
            float currentX = startX;

            // now render
            foreach (DiagramItem hazardNode in hazardNodes)
            {
                // determine if we need to make room for any operational job titles
                Hazard hazard = (Hazard)hazardNode.UserTag;
                // A hazard without an entry gets an empty list, so the counts below treat it as
                // having no titles.
                List<JobTitle> jobTitles = new List<JobTitle>();
                if (this.jobTitlesPerHazard.ContainsKey(hazard))
                {
                    jobTitles = this.jobTitlesPerHazard[hazard];
                }

                // More than one job title pushes the hazard one slot to the right before it is
                // placed; a single one goes to the right only.
                if (jobTitles.Count > 1)
                {
                    currentX += BowTieDiagramBase.LargeShapeSize.Width + HorizontalSpacing;
                }

                // assign location & render
                hazardNode.Location = new PointF(currentX, nodeY);
                hazardNode.AttachToDocument(this.Document);
                this.Shapes.Add(hazardNode);

                // link to operation
                GoLink link = BowTieDiagramBase.CreateLink();
                // Hazard links go from the operation's bottom port to each hazard's top port.
                link.FromPort = operationNode.BottomPort;
                link.ToPort = hazardNode.TopPort;
                this.Layer.Add(link);
                this.Links.Add(link);

                // call out job titles for this hazard
                CreateJobTitleNodes(hazardNode, jobTitles);

                // increment position
                if (jobTitles.Count > 0)
                {
                    // With any job title, the right-hand group also needs a slot before the next
                    // hazard starts.
                    currentX += BowTieDiagramBase.LargeShapeSize.Width + HorizontalSpacing;
                }

                // increment x to the next node
                currentX += NodeSpacing + hazardNode.Width;
            }
        }

        private void CreateJobTitleNodes(DiagramItem hazardNode, List<JobTitle> jobTitles)
        {
            // prepare each group of nodes

            int secondGroupCount = 0;
            int firstGroupCount = 0;
            if (jobTitles.Count > 0)
            {
                // One title goes right. Otherwise the first Count / 2 go left and the rest go
                // right, so 5 titles give 2 left and 3 right, and 4 give 2 and 2.
                if (jobTitles.Count == 1) secondGroupCount = 1;
                else if (jobTitles.Count > 1)
                {
                    firstGroupCount = jobTitles.Count / 2;
                    if ((jobTitles.Count % 2) == 0) secondGroupCount = firstGroupCount;
                    else secondGroupCount = firstGroupCount + 1;
                }

                // now create the nodes and their edges
                List<DiagramItem> jobTitleNodes = new List<DiagramItem>();

                // create nodes in desired order
                foreach (JobTitle jobTitle in jobTitles)
                {
                    jobTitleNodes.Add(
                        BowTieDiagramBase.CreateNode(
                            jobTitle, BowTieDiagramBase.LargeShapeSize
                        )
                    );
                }

                // determine the height & starting locations for each group of nodes
                float firstGroupHeight = 0;

                for (int i = 0; i < firstGroupCount; i++)
                    firstGroupHeight += jobTitleNodes[i].Height;
                if (firstGroupCount > 1)
                    firstGroupHeight += (firstGroupCount - 1) * JobTitleSpacing;

                // assign locations and links for first group
                float startY = hazardNode.Location.Y + hazardNode.Height;
                // Both groups start at the hazard's bottom edge and stack downward. Nodes 30 high
                // land at offsets 0, 40 and 80 from that edge.
                float currentY = startY;
                for (int i = 0; i < firstGroupCount; i++)
                {
                    DiagramItem node = jobTitleNodes[i];
                    // Puts the node's right edge HorizontalSpacing to the left of the hazard. This
                    // fits the column reserved before the hazard when the node's width equals
                    // LargeShapeSize.Width.
                    float leftX = hazardNode.Location.X - HorizontalSpacing - node.Width;
                    node.Location = new PointF(leftX, currentY);
                    node.AttachToDocument(this.Document);
                    this.Shapes.Add(node);

                    // link
                    GoLink link = BowTieDiagramBase.CreateLink();
                    link.FromPort = hazardNode.CenterPort;
                    // Left-hand links end at the title's right port and right-hand ones at its
                    // left port, so each link meets the title on the side facing the hazard.
                    link.ToPort = node.RightPort;
                    this.Layer.Add(link);
                    this.Links.Add(link);

                    currentY += node.Height + JobTitleSpacing;
                }

                // determine and assign the locations qand links for second group
                float secondGroupHeight = 0;
                for (int j = firstGroupCount; j < jobTitleNodes.Count; j++)
                    secondGroupHeight += jobTitleNodes[j].Height;
                if (secondGroupCount > 1)
                    secondGroupHeight += (secondGroupCount - 1) * JobTitleSpacing;

                startY = hazardNode.Location.Y + hazardNode.Height;
                currentY = startY;

                // Indices from firstGroupCount to the end form the right-hand group. This covers
                // the single-title case, where firstGroupCount is 0.
                for (int j = firstGroupCount; j < jobTitleNodes.Count; j++)
                {
                    DiagramItem node = jobTitleNodes[j];
                    float rightX = hazardNode.Location.X + hazardNode.Width + HorizontalSpacing;
                    node.Location = new PointF(rightX, currentY);
                    node.AttachToDocument(this.Document);
                    this.Shapes.Add(node);

                    // link
                    GoLink link = BowTieDiagramBase.CreateLink();
                    link.FromPort = hazardNode.CenterPort;
                    link.ToPort = node.LeftPort;
                    this.Layer.Add(link);
                    this.Links.Add(link);

                    currentY += node.Height + JobTitleSpacing;
                }
            }
        }

        private void CollectHazards(Operation operation)
        {
            // populate dictionary of hazard with consequences & threats
            EntityList<Threat> threats = new EntityList<Threat>();
            EntityList<Consequence> consequences = new EntityList<Consequence>();
            EntityList<Hazard> looseHazards = new EntityList<Hazard>();

            // The three empty lists are filled by this call, then regrouped per loose hazard.
            Operation.GetLooselyLinkedThreatsAndConsequencesFromOperation(operation, threats, consequences, looseHazards);
            this.looselyLinkedHazards = this.GroupLooselyLinkedEntities(threats, consequences, looseHazards);

            // populate list of hazards
            hazards.Clear();
            Hazard[] operationHazards = Operation.GetHazardsFromOperation(operation);
            foreach (Hazard hazard in operationHazards)
            {
                this.hazards.Add(hazard);
            }

            // Runs last because it reads both hazards and looselyLinkedHazards.
            CollectJobTitles();
        }

        private Dictionary<Hazard, List<Entity>> GroupLooselyLinkedEntities(EntityList<Threat> threats,
            EntityList<Consequence> consequences, EntityList<Hazard> looseHazards)
        {
            Dictionary<Hazard, List<Entity>> result = new Dictionary<Hazard, List<Entity>>();
            foreach (Hazard hazard in looseHazards)
            {
                List<Entity> entities = new List<Entity>();
                // The hazard is added before its entities are found, so one with no matching
                // threat or consequence still maps to an empty list.
                result.Add(hazard, entities);

                // threats
                foreach (Threat threat in threats)
                {
                    // Matching compares each entity's Parent with == against the hazard; threats
                    // are listed before consequences.
                    if (threat.Parent == hazard) entities.Add(threat);
                }

                // consequences
                foreach (Consequence consequence in consequences)
                {
                    if (consequence.Parent == hazard) entities.Add(consequence);
                }
            }
            return result;
        }

        private void CollectJobTitles()
        {
            // populate list of hazards
            this.jobTitlesPerHazard.Clear();
            foreach (Hazard hazard in this.hazards)
            {
                List<JobTitle> hazardJobTitles = new List<JobTitle>();
                // Threat titles are gathered before consequence titles. The first Count / 2 found
                // therefore fill the left-hand group.
                foreach (Threat threat in hazard.Threats)
                {
                    // get opertional job titles
                    EntityList<JobTitle> threatJobTitles = threat.GetOperationalInvolvedJobTitles();
                    foreach (JobTitle jobTitle in threatJobTitles)
                    {
                        // Contains keeps each title once per hazard even when several threats or
                        // consequences share it, and null-value titles are dropped.
                        if (!hazardJobTitles.Contains(jobTitle) && !jobTitle.IsNullValue)
                        {
                            hazardJobTitles.Add(jobTitle);
                        }
                    }
                }

                foreach (Consequence consequence in hazard.Consequences)
                {
                    // get opertional job titles
                    EntityList<JobTitle> consequenceJobTitles = consequence.GetOperationalInvolvedJobTitles();
                    foreach (JobTitle jobTitle in consequenceJobTitles)
                    {
                        if (!hazardJobTitles.Contains(jobTitle) && !jobTitle.IsNullValue) hazardJobTitles.Add(jobTitle);
                    }
                }
                this.jobTitlesPerHazard.Add(hazard, hazardJobTitles);
            }

            // Loose hazards use only the threats and consequences grouped for them, not
            // hazard.Threats and hazard.Consequences.
            foreach (Hazard hazard in this.looselyLinkedHazards.Keys)
            {
                List<JobTitle> hazardJobTitles = new List<JobTitle>();
                List<Entity> entities = this.looselyLinkedHazards[hazard];
                foreach (Entity entity in entities)
                {
                    EntityList<JobTitle> entityJobTitles = null;
                    if (entity is Consequence)
                    {
                        Consequence consequence = (Consequence)entity;
                        entityJobTitles = consequence.GetOperationalInvolvedJobTitles();
                    }
                    else if (entity is Threat)
                    {
                        Threat threat = (Threat)entity;
                        entityJobTitles = threat.GetOperationalInvolvedJobTitles();
                    }
                    foreach (JobTitle jobTitle in entityJobTitles)
                    {
                        if (!hazardJobTitles.Contains(jobTitle) && !jobTitle.IsNullValue) hazardJobTitles.Add(jobTitle);
                    }
                }
                this.jobTitlesPerHazard.Add(hazard, hazardJobTitles);
            }
        }

        public System.Xml.XmlDocument ToXml()
        {
            // The XML export is the SVG document produced by CreateSvgDocument from this diagram.
            return this.CreateSvgDocument();
        }
    }
}
