/*
 * Builds three diagram models for an operation, each taking its content from the operation's
 * backlinks and skipping any backlink whose IsOnClipboard is set. OperationHazardsModel lists the
 * hazards reached through those backlinks, either directly or as the parent of a linked threat or
 * consequence. HazardThreatConsequenceModel puts the operation at the centre and places its linked
 * threats and consequences, grouped by their hazard, and its directly linked hazards around a
 * circle, with each group's hazard drawn further out. JobTitlesForceDirectedModel collects
 * hazards, their linked threats and consequences and the job titles involved into an index-based
 * Graph and hands it to DiagramLayout.Layout.
 */
namespace ActionEnumeration
{
    /// <summary>
    /// Diagram model whose child entities are the hazards tied to one operation, with XML export
    /// delegating to the base class's SVG document.
    /// </summary>
    internal sealed class OperationHazardsModel : BowTieDiagramBase, IXmlExportable
    {
        public OperationHazardsModel(Tordaza.BowTieXP.Data.Operation operation)
        {
            RootEntity = operation;
            KindValue = BowTieDiagramBase.DiagramKind.ControlsOnly;
            // Title and description both go through the owning case file's ToTerm, so their
            // wording depends on that case file.
            DiagramTitle = operation.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(259198));
            DiagramDescription = operation.OwningBowTieCaseFile.ToTerm(DiagramStrings.OperationHazardsModel_Description);
        }

        /// <summary>
        /// Collects hazards for the operation: a backlink whose parent is a hazard adds that
        /// hazard, while a threat or consequence parent adds its own Parent instead. Any other
        /// parent type is ignored.
        /// </summary>
        public override Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> GetChildEntities()
        {
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> result = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();

            var op = (Tordaza.BowTieXP.Data.Operation)Root;
            foreach (var bl in op.BackLinks)
            {
                if (bl.IsOnClipboard)
                    continue;

                if (bl.Parent is Tordaza.BowTieXP.Data.Hazard)
                {
                    Tordaza.BowTieXP.Data.Entity e = bl.Parent;
                    result.Add(e);
                }
                else if (bl.Parent is Tordaza.BowTieXP.Data.Threat)
                {
                    Tordaza.BowTieXP.Data.Entity e = bl.Parent;
                    e = (bl.Parent as Tordaza.BowTieXP.Data.Threat).Parent;
                    result.Add(e);
                }
                else if (bl.Parent is Tordaza.BowTieXP.Data.Consequence)
                {
                    Tordaza.BowTieXP.Data.Entity e = bl.Parent;
                    e = (bl.Parent as Tordaza.BowTieXP.Data.Consequence).Parent;
                    result.Add(e);
                }
            }

            return result;
        }

        /// <summary>
        /// XML export is the SVG document produced by CreateSvgDocument, so it reflects whatever
        /// the base class has drawn.
        /// </summary>
        public System.Xml.XmlDocument ToXml() { return CreateSvgDocument(); }
    }

    /// <summary>
    /// Diagram model that arranges the operation's threats, consequences and directly linked
    /// hazards on a circle around the operation node.
    /// </summary>
    internal sealed class HazardThreatConsequenceModel : BowTieDiagramBase, IXmlExportable
    {
        public HazardThreatConsequenceModel(Tordaza.BowTieXP.Data.Operation operation)
        {
            RootEntity = operation;
            KindValue = BowTieDiagramBase.DiagramKind.ControlsOnly;
            DiagramTitle = operation.OwningBowTieCaseFile.ToTerm(DiagramStrings.OperationHazardsThreatsAndConsequencesModel_Name);
            DiagramDescription = operation.OwningBowTieCaseFile.ToTerm(DiagramStrings.OperationHazardsThreatsAndConsequencesModel_Description);
        }

        public override void BuildDiagram()
        {
            // Clearing both collections first keeps a rebuild from holding shapes or links from an
            // earlier build.
            Shapes.Clear();
            Links.Clear();

            var op = (Tordaza.BowTieXP.Data.Operation)Root;

            Northwoods.Go.GoDocument doc = DiagramHost.ReportMethods.DiagramView.Document;

            // create top-level operation node and position at the middle
            DiagramItem hazard = BowTieDiagramBase.CreateNode(op);
            // Subtracting half the width and height centres the node on the origin when Location
            // is its top-left corner; the circle below is laid out around that origin.
            hazard.Location = new System.Drawing.PointF(-hazard.Width / 2, -hazard.Height / 2);
            hazard.AttachToDocument(doc);
            Shapes.Add(hazard);

            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity> children = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Entity>();

            // find backlinks on threat or consequence type
            foreach (var bl in op.BackLinks)
            {
                if (bl.IsOnClipboard)
                    continue;

                if (bl.Parent is Tordaza.BowTieXP.Data.Threat || bl.Parent is Tordaza.BowTieXP.Data.Consequence)
                    children.Add(bl.Parent);
            }
            
            // sort on hazard (parent)
            if (children.Count == 0)
                return;

            // The early return above guarantees e[0] exists here; sorting by parent hazard puts
            // entries with the same hazard next to each other, which the grouping loop relies on.
            Tordaza.BowTieXP.Data.Entity[] e = children.ToArray();
            System.Array.Sort(e, new HazardThreatConsequenceModel.HazardOrderComparer());

            System.Collections.ArrayList ll = new System.Collections.ArrayList();
            System.Collections.ArrayList l = new System.Collections.ArrayList();

            // Each run of consecutive entries that share a parent hazard becomes one inner list in
            // ll; a new list starts whenever the parent changes.
            Tordaza.BowTieXP.Data.Hazard h = (Tordaza.BowTieXP.Data.Hazard)((Tordaza.BowTieXP.Data.GraphableEntity)e[0]).Parent;
            ll.Add(l);

            foreach (Tordaza.BowTieXP.Data.GraphableEntity es in e)
            {
                if ((Tordaza.BowTieXP.Data.Hazard)es.Parent == h)
                {
                    int index2 = l.Add(es);
                }
                else
                {
                    l = new System.Collections.ArrayList();
                    int index2 = l.Add(es);
                    h = (Tordaza.BowTieXP.Data.Hazard)es.Parent;
                    int index3 = ll.Add(l);
                }
            }
            // Hazards linked directly to the operation each become their own one-element group,
            // appended after the threat and consequence groups.
            foreach (Tordaza.BowTieXP.Data.BackLink bl in op.BackLinks)
            {
                if (bl.IsOnClipboard)
                    continue;

                if (bl.Parent is Tordaza.BowTieXP.Data.Hazard)
                {
                    System.Collections.ArrayList l2 = new System.Collections.ArrayList();
                    l2.Add(bl.Parent);
                    ll.Add(l2);
                }
            }

            // fix at minimum size of 3
            bool restartFill = true;
            while (restartFill)
            {
                restartFill = false;
                int count = 0;
                foreach (System.Collections.ArrayList group in ll)
                    count += group.Count;
                // Integer division gives 120 degrees, the widest arc any one group may span.
                double arc = 360 / 3;
                foreach (System.Collections.ArrayList group in ll)
                    if (group[0] != null && group[group.Count-1] != null)
                {
                    // Integer arithmetic: a group of 5 entries among 6 in total spans 360*4/6 =
                    // 240 > 120, so f grows until 360*4/(6+f) is at most 120, which happens at f =
                    // 6 (1440/12 = 120). That group then gets 3 nulls in front and 3 behind, and
                    // the scan restarts with the new total.
                    if ((360*(group.Count-1)/count) > arc)
                    {
                        int f = 1;
                        while ((360*(group.Count-1)/(count+f)) > arc)
                        {
                            f++;
                        }
                        System.Console.WriteLine(StringTable.GetResourceString(277753), f);
                        // f is split between the two ends, with the extra one going to the end
                        // when f is odd, so the real entries stay roughly centred in their arc.
                        int c3 = (int)System.Math.Floor((double)f/2);
                        int c4 = (int)System.Math.Ceiling((double)f/2);
                        System.Console.WriteLine(StringTable.GetResourceString(277822), c3, c4);
                        for (int b3 = 0; b3 < c3; b3++)
                            group.Insert(0, null);
                        for (int b4 = 0; b4 < c4; b4++)
                            group.Add(null);

                        // After padding, the group starts with null and is skipped by the null
                        // check above, so each group is padded at most once and the loop ends;
                        // single-entry groups give 0 and are never padded.
                        restartFill = true;
                        break;
                    }
                }
            }

            // compute circle dimesions and positions in circle
            int num = 0;
            foreach (System.Collections.ArrayList group in ll)
                num += group.Count;

            // d, about 212.13, is the arc length allotted to every slot, null padding included.
            double d = System.Math.Sqrt(45000);

            double circumference = num * d;
            // The circumference grows with the slot count: 12 slots give about 2545.6, so the
            // radius is about 405.1.
            double radius = circumference / (System.Math.PI * 2);

            double minRadius = d * 1;
            // The radius never drops below d; this applies when num is 6 or fewer, since 6 slots
            // give about 202.6.
            if (radius < minRadius)
                radius = minRadius;

            double currentAngleDegrees = 0;
            // Links go into a new layer placed before the default layer, so they are drawn behind
            // the nodes.
            Northwoods.Go.GoLayer layer = doc.Layers.CreateNewLayerBefore(doc.DefaultLayer);

            // position all on circle outline
            foreach (System.Collections.ArrayList group in ll)
            {
                double startCircleDegree = currentAngleDegrees;

                // Reset for every group; it stays null for hazard-only groups, so those get no
                // outer hazard node.
                Tordaza.BowTieXP.Data.Hazard hazardNode = null;
                DiagramItem lastHazardNode = null;

                foreach (Tordaza.BowTieXP.Data.Entity o in group)
                {
                    if (o != null)
                    {
                        double currentAngleRadians = System.Math.PI * currentAngleDegrees / 180;
                        float x = (float)(radius * System.Math.Sin(currentAngleRadians));
                        // Sine for x and cosine for y put angle 0 at (0, radius), with later slots
                        // following in order around the centre.
                        float y = (float)(radius * System.Math.Cos(currentAngleRadians));
                        DiagramItem nn = null;

                        if (o is Tordaza.BowTieXP.Data.Hazard)
                        {
                            nn = BowTieDiagramBase.CreateNode(o);
                        }
                        else
                        {
                            // The group's hazard node is made once, on its first non-null entry,
                            // and every threat or consequence in the group is then linked from it.
                            if (hazardNode == null)
                            { // create hazard node and link
                                hazardNode = (Tordaza.BowTieXP.Data.Hazard)((Tordaza.BowTieXP.Data.GraphableEntity)o).Parent;
                                lastHazardNode = BowTieDiagramBase.CreateNode(hazardNode);
                            }

                            nn = BowTieDiagramBase.CreateNode(o);
                            Shapes.Add(nn);
                            Northwoods.Go.GoLink edge = BowTieDiagramBase.CreateLink();
                            edge.FromPort = lastHazardNode.CenterPort;
                            edge.ToPort = nn.CenterPort;
                            layer.Add(edge);
                            Links.Add(edge);
                        }

                        nn.Location = new System.Drawing.PointF(x - nn.Width / 2, y - nn.Height / 2);
                        nn.AttachToDocument(doc);
                        Shapes.Add(nn);
                        // Every placed entity, whether hazard, threat or consequence, is also
                        // linked from the central operation node.
                        Northwoods.Go.GoLink ll2 = BowTieDiagramBase.CreateLink();
                        ll2.FromPort = hazard.CenterPort;
                        ll2.ToPort = nn.CenterPort;
                        layer.Add(ll2);
                        Links.Add(ll2);
                    }

                    // The angle advances for null slots too, which is how the padding turns into
                    // empty gaps between groups.
                    currentAngleDegrees += 360d / num;
                }

                // Undoes the last step, so this is the angle of the group's final slot, padding
                // included.
                double endCircleDegree = currentAngleDegrees - 360d / num;
                // hazard dividing degree, now compute the position at the half of this
                if (lastHazardNode != null)
                {
                    // The hazard sits at the middle of its group's span, 2*d beyond the circle:
                    // slots from 0 to 90 degrees put it at 45 degrees with radius + 424.3.
                    double half = (startCircleDegree + endCircleDegree) / 2;
                    double currentHalfRadians = System.Math.PI * half / 180;
                    double x = (radius + (2 * d)) * System.Math.Sin(currentHalfRadians);
                    double y = (radius + (2 * d)) * System.Math.Cos(currentHalfRadians);
                    // The hazard node gets its entity as UserTag and its text as caption before it
                    // is attached and recorded.
                    lastHazardNode.UserTag = hazardNode;
                    lastHazardNode.Location = new System.Drawing.PointF((float)x - lastHazardNode.Width / 2, (float)y - lastHazardNode.Height / 2);
                    lastHazardNode.Caption = hazardNode.Text;
                    lastHazardNode.AttachToDocument(doc);
                    Shapes.Add(lastHazardNode);
                }
            }
        }

        public System.Xml.XmlDocument ToXml() { return CreateSvgDocument(); }

        /// <summary>
        /// Orders threats and consequences by their parent hazards using Hazard.CompareTo; any pair
        /// involving another type compares as equal.
        /// </summary>
        private sealed class HazardOrderComparer : System.Collections.IComparer
        {
            public HazardOrderComparer() { }

            public int Compare(object ox, object oy)
            {
                if ((ox is Tordaza.BowTieXP.Data.Threat || ox is Tordaza.BowTieXP.Data.Consequence) 
                    && (oy is Tordaza.BowTieXP.Data.Threat || oy is Tordaza.BowTieXP.Data.Consequence))
                {
                    // The casts assume each threat's or consequence's Parent is a Hazard and throw
                    // InvalidCastException otherwise.
                    Tordaza.BowTieXP.Data.GraphableEntity ge = (Tordaza.BowTieXP.Data.GraphableEntity)ox;
                    var hazardX = (Tordaza.BowTieXP.Data.Hazard)ge.Parent;
                    Tordaza.BowTieXP.Data.GraphableEntity ge2 = (Tordaza.BowTieXP.Data.GraphableEntity)oy;
                    var hazardY = (Tordaza.BowTieXP.Data.Hazard)ge2.Parent;
                    return hazardX.CompareTo(hazardY);
                }
                else
                    return 0;
            }
        }
    }

    /// <summary>
    /// Diagram model that builds a graph of the operation, its responsible party, hazards, linked
    /// threats and consequences and the job titles involved, then lays it out.
    /// </summary>
    internal sealed class JobTitlesForceDirectedModel : BowTieDiagramBase
    {
        /// <summary>
        /// Filled by CollectHazards: each hazard from the loose-link query, mapped to its loosely
        /// linked threats and then consequences.
        /// </summary>
        private System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Hazard, System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>> linkedEntitiesByHazard = new System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Hazard, System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>>();
        /// <summary>
        /// Hazards returned by GetHazardsFromOperation, reloaded on each CollectHazards call.
        /// </summary>
        private System.Collections.Generic.List<Tordaza.BowTieXP.Data.Hazard> hazards = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Hazard>();
        /// <summary>
        /// Job titles per hazard, built by CollectJobTitles from both hazards and
        /// linkedEntitiesByHazard.
        /// </summary>
        private System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Hazard, System.Collections.Generic.List<Tordaza.BowTieXP.Data.JobTitle>> jobTitlesByHazard = new System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Hazard, System.Collections.Generic.List<Tordaza.BowTieXP.Data.JobTitle>>();
        public JobTitlesForceDirectedModel(Tordaza.BowTieXP.Data.Operation operation)
        {
            RootEntity = operation;
            KindValue = BowTieDiagramBase.DiagramKind.ControlsOnly;
            DiagramTitle = operation.OwningBowTieCaseFile.ToTerm(StringTable.GetResourceString(89387));
            DiagramDescription = operation.OwningBowTieCaseFile.ToTerm(DiagramStrings.OperationJobTitlesModelForceDirected_Description);
        }

        public override void BuildDiagram()
        {
            Tordaza.BowTieXP.Data.Operation currentOperation = (Tordaza.BowTieXP.Data.Operation)Root;
            // Collecting first fills all three fields; the graph below is built only from them.
            CollectHazards(currentOperation);

            // setup graph
            Graph graph = new Graph();
            // Link2 refers to nodes by their position in graph.Nodes, so the root must stay at
            // index 0 and every index is taken from Nodes.Count just before or after the matching
            // Add.
            graph.Nodes.Add(new DiagramItem2(Root)); // add root vertex
            if (!currentOperation.Responsible.IsNullValue)
            {
                graph.Nodes.Add(new DiagramItem2(currentOperation.Responsible)); // add center
                // The responsible party, when present, is node 1 and is linked to the root.
                graph.Links.Add(new Link2(0, 1));
            }

            bool hazardsAreClusters = true;
            foreach (var h in linkedEntitiesByHazard.Keys)
            {
                int hazardIndex = graph.Nodes.Count;
                graph.Nodes.Add(new DiagramItem2(h));
                
                if (hazardsAreClusters == true)
                { // add hazard threats per hazard
                    // Each linked threat or consequence is linked both to the root and to its
                    // hazard, so it sits between the two.
                    foreach (var t in linkedEntitiesByHazard[h])
                    {
                        graph.Nodes.Add(new DiagramItem2(t));
                        graph.Links.Add(new Link2(0, graph.Nodes.Count - 1));
                        graph.Links.Add(new Link2(graph.Nodes.Count - 1, hazardIndex));
                    }
                }
                else
                { // add link per hazard
                    graph.Links.Add(new Link2(0, hazardIndex));
                }
                
                // determine job titles
                if (jobTitlesByHazard.ContainsKey(h))
                {
                    foreach (var jt in jobTitlesByHazard[h])
                    {
                        graph.Nodes.Add(new DiagramItem2(jt));
                        // Job-title links here pass 20f as a third argument, unlike the job-title
                        // links in the loop below.
                        graph.Links.Add(new Link2(hazardIndex, graph.Nodes.Count - 1, 20f));
                    }
                }
            }

            // hazards without threats/consequences
            foreach (var h in hazards)
            {
                // Every hazard in this list is linked straight to the root, together with its job
                // titles.
                int hazardIndex = graph.Nodes.Count;
                graph.Nodes.Add(new DiagramItem2(h));
                graph.Links.Add(new Link2(0, hazardIndex));
                
                // determine job titles
                if (jobTitlesByHazard.ContainsKey(h))
                {
                    foreach (var jt in jobTitlesByHazard[h])
                    {
                        graph.Nodes.Add(new DiagramItem2(jt));
                        graph.Links.Add(new Link2(hazardIndex, graph.Nodes.Count - 1));
                    }
                }
            }
            
            // Layout runs once all nodes and links are in place, on the diagram view's document.
            DiagramLayout.Layout(DiagramHost.ReportMethods.DiagramView.Document, graph);
        }

        /// <summary>
        /// Fills linkedEntitiesByHazard and hazards, then builds the job titles; CollectJobTitles
        /// must run last because it reads both collections.
        /// </summary>
        private void CollectHazards(
        Tordaza.BowTieXP.Data.Operation operation)
        {
            // build threats etc groups for each hazard
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Threat> etThreats = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Threat>();
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Consequence> etConsequences = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Consequence>();
            Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Hazard> etHazards = new Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Hazard>();

            Tordaza.BowTieXP.Data.Operation.GetLooselyLinkedThreatsAndConsequencesFromOperation(
                operation, etThreats, etConsequences, etHazards);

            this.linkedEntitiesByHazard = GroupByHazard(
                etThreats, etConsequences, etHazards);

            this.hazards.Clear();
            Tordaza.BowTieXP.Data.Hazard[] etChosenHazards = Tordaza.BowTieXP.Data.Operation.GetHazardsFromOperation(operation);
            foreach (Tordaza.BowTieXP.Data.Hazard h in etChosenHazards)
            {
                this.hazards.Add(h);
            }

            CollectJobTitles();
        }

        /// <summary>
        /// Every hazard in hazardList gets an entry, even one with an empty list, holding its
        /// threats first and then its consequences, matched by Parent. Dictionary.Add throws if the
        /// same hazard appears twice in hazardList.
        /// </summary>
        private System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Hazard, System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>> GroupByHazard(Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Threat> threats, Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Consequence> consequences, Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.Hazard> hazardList)
		{
			System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Hazard, System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>> dicResult = new System.Collections.Generic.Dictionary<Tordaza.BowTieXP.Data.Hazard, System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>>();

			foreach (var h in hazardList)
			{
				var ent = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.Entity>();
				dicResult.Add(h, ent);
                foreach (var t in threats)
                    if (t.Parent == h)
                        ent.Add(t);
                

                foreach (var c in consequences)
                    if (c.Parent == h)
                        ent.Add(c);
			}

			return dicResult;
		}

		/// <summary>
		/// Merges, per hazard, the job titles returned by GetOperationalInvolvedJobTitles, dropping
		/// repeats and null values. The first pass uses all of a hazard's threats and consequences;
		/// the second pass uses only the linked ones in linkedEntitiesByHazard.
		/// </summary>
		private void CollectJobTitles()
		{
            jobTitlesByHazard.Clear();
            foreach (Tordaza.BowTieXP.Data.Hazard h in hazards)
            {
                var asJobTitles = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.JobTitle>();

                // Threats
                foreach (var t in h.Threats)
                {
                    // search job titles
                    var involvedJobTitles = t.GetOperationalInvolvedJobTitles();

                    // add to result
                    foreach (var j in involvedJobTitles)
                        if (!asJobTitles.Contains(j) && !j.IsNullValue)
                            asJobTitles.Add(j);
                }

                // Consequences
                foreach (var c in h.Consequences)
                {
                    // search job titles
                    var involvedJobTitles = c.GetOperationalInvolvedJobTitles();

                    // add to result
                    foreach (var j in involvedJobTitles)
                        if (!asJobTitles.Contains(j) && !j.IsNullValue)
                            asJobTitles.Add(j);
                }

                // Every hazard in hazards gets an entry, even one with an empty list.
                jobTitlesByHazard.Add(h, asJobTitles);
            }
			
			// add job threats to threats and consequences already linked
			foreach (var h in linkedEntitiesByHazard.Keys)
			{
				var asJobTitles = new System.Collections.Generic.List<Tordaza.BowTieXP.Data.JobTitle> ();

				foreach (var e in linkedEntitiesByHazard[h])
				{
                    Tordaza.BowTieXP.Data.EntityList<Tordaza.BowTieXP.Data.JobTitle> involvedJobTitles = null;

					// Entries come only from GroupByHazard, so each one is a threat or a
					// consequence and involvedJobTitles is always set.
					if (e is Tordaza.BowTieXP.Data.Consequence)
                        involvedJobTitles = (e as Tordaza.BowTieXP.Data.Consequence).GetOperationalInvolvedJobTitles();
					else if (e is Tordaza.BowTieXP.Data.Threat)
						involvedJobTitles = (e as Tordaza.BowTieXP.Data.Threat).GetOperationalInvolvedJobTitles();

                    foreach (Tordaza.BowTieXP.Data.JobTitle jobTitle in involvedJobTitles)
						if (!asJobTitles.Contains(jobTitle) && !jobTitle.IsNullValue)
							asJobTitles.Add(jobTitle);
				}
				
				jobTitlesByHazard.Add(h, asJobTitles);
			}
		}
    }
}
