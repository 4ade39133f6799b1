/*
 * Builds a four-section tree in a list view that relates barrier-based incident diagrams to
 * bow-tie elements. PopulateTree first fills two registers from licensed, completed, barrier-based
 * diagrams of incidents that pass the org-unit filter. One register holds the bow-tie elements
 * that diagram events map to, keyed by lower-cased text. The other holds the bow-tie controls that
 * incident controls on fully connected edges map to. The sections show diagrams that still have
 * unmapped events, the mapped bow-tie elements with their diagrams, diagrams that still have
 * unmapped edge controls, and the mapped bow-tie controls with per-appearance counts and
 * percentages. Each pass looks up existing rows, adds missing ones, and removes rows that no
 * longer qualify, so the tree is updated rather than rebuilt.
 */
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Incidents;
using Tordaza.Windows.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;

namespace ActionEnumeration
{
    internal sealed class BowTieIncidentRelationsOverview : EntityOverviewBase
    {
        #region "Constructors"

        /// <summary>
        /// Created in InitializeComponent and disposed in Dispose when disposing is true.
        /// </summary>
        private IContainer components = null;

        public BowTieIncidentRelationsOverview() : base()
        {
            InitializeComponent();
            // Turns on org-unit filtering; IsOrgUnitLicensed then checks each incident against
            // OrgUnitFilter, and every section respects that check.
            CanApplyOrgUnitFilter = true;
            // Hands the base class the bow-tie and incident entity types that this overview
            // displays.
            EntityTypes = new Type[] { typeof(BowTieGroup), typeof(Hazard), typeof(BowTieControl), typeof(Threat), typeof(Consequence), typeof(EscalationFactor), typeof(IncidentDiagram), typeof(Incident), typeof(BbmEvent), typeof(BbmEdge), typeof(IncidentControl) };
        }
        #endregion

        #region "Constants"

        private const string c_Linked_Events = "B_IncidentEvents";
        private const string c_Linked_Controls = "D_IncidentControls";

        private const string c_NotLinked_Events = "A_UnrelatedIncidentEvents";
        private const string c_NotLinked_Controls = "C_UnrelatedIncidentControls";
        
        private const string c_Categ_Level1 = "Bscat_Level1Causes";
        private const string c_Categ_Level2 = "Bscat_Level2Causes";
        private const string c_Categ_Level3 = "Bscat_Level3Causes";

        private const string c_Uncat_Prefix = "Uncategorized_";

        #endregion

        #region Properties

        #region Overrides

        /// <summary>
        /// Zero places this overview first wherever overviews are ordered by this value.
        /// </summary>
        public override int DisplayOrder => 0;

        public override string Title => OverviewStrings.BowTieIncidentRelationsOverview_BowTieLinkedElementsInIncidentM;

        /// <summary>
        /// The overview draws on both bow-tie and incident data, so it requires the license that
        /// covers both.
        /// </summary>
        public override BowTieCaseFile.LicenseEnum RequiredLicense => BowTieCaseFile.LicenseEnum.BowTieXPAndIncidentXP;

        public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A fresh criterion is built on each get. It requires both the bow-tie group
                // container and the incident container, matching the two kinds of data the tree
                // joins.
                var ret = new TreeViewFilterTopLevelCrit();
                ret.Required = new Type[] { typeof(BowTieGroupContainer), typeof(IncidentContainer) };

                return ret;
            }
        }

        #endregion

        #endregion

        #region Methods

        /// <summary>
        /// Sets up eight columns. Column 0 holds the name. Column 1 holds the link count when it is
        /// above one. Columns 2 to 6 mark control appearances (missing, unreliable, inadequate,
        /// failed, effective, as FillIncidentControlNode writes them). Column 7 holds the count of
        /// completed diagrams. Headers start empty and InitializeTreeViewColumnsPre fills them on
        /// each populate.
        /// </summary>
        protected override void InitializeColumns()
        {
            // Items are cleared before columns so that no row is left with sub-items for columns
            // that no longer exist.
            ListView.Items.Clear();

            ListView.Columns.Clear();

            var colHeader = ListView.Columns.Add("", 500);

            colHeader = ListView.Columns.Add("", 100, System.Drawing.ContentAlignment.MiddleRight);
            // Every column after the name column sorts through ColumnSortComparer. That compares
            // section rows by their string tags and other rows by integer cell text.
            colHeader.SortDataType = SortDataType.Custom;
            colHeader.CustomSortComparer = new ColumnSortComparer(colHeader);

            colHeader = ListView.Columns.Add("", 100, System.Drawing.ContentAlignment.MiddleCenter);
            colHeader.SortDataType = SortDataType.Custom;
            colHeader.CustomSortComparer = new ColumnSortComparer(colHeader);

            colHeader = ListView.Columns.Add("", 100, System.Drawing.ContentAlignment.MiddleCenter);
            colHeader.SortDataType = SortDataType.Custom;
            colHeader.CustomSortComparer = new ColumnSortComparer(colHeader);

            colHeader = ListView.Columns.Add("", 100, System.Drawing.ContentAlignment.MiddleCenter);
            colHeader.SortDataType = SortDataType.Custom;
            colHeader.CustomSortComparer = new ColumnSortComparer(colHeader);

            colHeader = ListView.Columns.Add("", 100, System.Drawing.ContentAlignment.MiddleCenter);
            colHeader.SortDataType = SortDataType.Custom;
            colHeader.CustomSortComparer = new ColumnSortComparer(colHeader);

            colHeader = ListView.Columns.Add("", 100, System.Drawing.ContentAlignment.MiddleCenter);
            colHeader.SortDataType = SortDataType.Custom;
            colHeader.CustomSortComparer = new ColumnSortComparer(colHeader);

            colHeader = ListView.Columns.Add("", 150, System.Drawing.ContentAlignment.MiddleRight);
            colHeader.SortDataType = SortDataType.Custom;
            colHeader.CustomSortComparer = new ColumnSortComparer(colHeader);

            //Set recursive sorting
            ListView.UseRecursiveSortForColumnClicks = true;

            ApplyColumnTerms();
        }

        /// <summary>
        /// Header texts depend on the case file's terms, so they are set in
        /// InitializeTreeViewColumnsPre during PopulateTree rather than here.
        /// </summary>
        protected override void ApplyColumnTerms()
        {
            //Do Nothing
        }

        /// <summary>
        /// Only top-level section rows are collapsed; the private overload changes just the row it
        /// is given, so nested rows keep their own expanded state.
        /// </summary>
        public override void CollapseAll()
        {
            foreach (ClvItem node in ListView.Items)
            {
                CollapseAll(node);
            }
        }

        private void CollapseAll(ClvItem node)
        {
            node.Expanded = false;
        }

        /// <summary>
        /// Returns without touching the tree when there is no case file. Otherwise the order
        /// matters: the registers are filled before the sections because sections 2 and 4 decide
        /// which rows stay by looking entities up in them. Each section row comes from
        /// CreateNewTreeNode and is null only when there is no case file.
        /// </summary>
        protected override void PopulateTree()
        {
            if (CaseFile == null)
                return;

            ApplyOrgUnitHighlight();

            //Columns Headers...
            InitializeTreeViewColumnsPre();

            PreparePopulate();

            // Keyed by the lower-cased text of the bow-tie element an event maps to. Two distinct
            // elements with the same text, differing only in case, share one key and are listed
            // together.
            Dictionary<string, List<Entity>> level3CauseRegister = new Dictionary<string, List<Entity>>();
            Dictionary<string, List<BowTieControl>> uncatControlsRegister = new Dictionary<string, List<BowTieControl>>();

            //Get Meta Data...
            FillBowTieMetaRegister(CaseFile, uncatControlsRegister, level3CauseRegister);

            //1. Unrelated Incident Events
            var cl1Node = CreateNewTreeNode(null, StringTable.GetResourceString(188218), true, null);

            // Section 1 lists each licensed barrier-based diagram that is completed, belongs to an
            // incident passing the org-unit filter, and has at least one event mapped to no
            // bow-tie element. A diagram that fails any of these is treated as blank.
            if (cl1Node != null)
            {
                var incidentDiagrams = new List<ClvItem>();

                foreach (var incident in CaseFile.Incidents.Incidents)
                {
                    var isLic = IsOrgUnitLicensed(incident);

                    foreach (var iDiagram in incident.IncidentDiagrams)
                    {
                        if (!iDiagram.IsMethodologyLicensed)
                            continue;

                        if (!iDiagram.IsBarrierBasedMethodology)
                            continue;

                        var isBlank = true;

                        // A diagram of a filtered-out incident keeps isBlank true, so an existing
                        // row for it is removed rather than left stale.
                        if (isLic)
                        {
                            foreach (var ev in iDiagram.BbmEvents)
                            {
                                if (DiagramElementNotLinkInDiagram(ev))
                                {
                                    isBlank = false;
                                    break;
                                }
                            }

                            // This runs after the loop and overrides it, so a diagram that is not
                            // completed is always blank here even when it has unmapped events.
                            if (iDiagram.DiagramStatus != IncidentDiagram.DiagramStatuses.Completed)
                                isBlank = true;
                        }

                        if (!isBlank)
                        {
                            AddEntityChildNode(cl1Node, iDiagram);

                            continue;
                        }

                        // A blank diagram may still have a row from an earlier populate; such rows
                        // are collected and removed after the loop so the collection is not
                        // changed while diagrams are being walked.
                        var diagramItem = FindItem(cl1Node, iDiagram);

                        if (diagramItem != null)
                            incidentDiagrams.Add(diagramItem);
                    }
                }

                RemoveItemsFromTree(incidentDiagrams.ToArray());

                FixNodeImages(cl1Node.Items);
            }

            //2. Related Events
            var cl2Node = CreateNewTreeNode(null, StringTable.GetResourceString(188269), true, null);

            // Section 2 first drops rows for elements no longer in the register. It then adds one
            // row per registered element, in sorted key order, with the completed diagrams that
            // link to it as children.
            if (cl2Node != null)
            {
                var uevs = new List<ClvItem>();

                foreach (ClvItem subItem in cl2Node.Items)
                {
                    var myEntity = subItem.Tag as Entity;

                    if (myEntity != null)
                    {
                        if (!DiagramElementLinkedInIncidents(myEntity, level3CauseRegister))
                            uevs.Add(subItem);
                    }
                }

                RemoveItemsFromTree(uevs.ToArray());

                // The loop variable is a register key (lower-cased text) and the inner loop walks
                // the elements stored under it.
                foreach (var level1Cause in register3Keys(level3CauseRegister))
                {
                    foreach (var level2Cause in level3CauseRegister[level1Cause])
                    {
                        var lvl2RootEntity = AddEntityItem(cl2Node, level2Cause, false);

                        // These are the events and incident controls in licensed, completed
                        // diagrams that link back to this element, without duplicates.
                        var level3Causes = GetCompletedBackLinkParents(level2Cause);
                        var level3causesAPDictionary = GetAncestorDiagramDictionaryForEntityCollection(level3Causes);

                        string numStr = "";

                        // Column 1 shows the link count only when it is above one; a single link
                        // leaves it blank.
                        if (level3Causes.Count > 1)
                        {
                            numStr = level3Causes.Count.ToString();
                        }

                        // Column 7 first gets the same link count and is replaced by the diagram
                        // count whenever at least one completed diagram is found. For example,
                        // three linking events spread over two diagrams give "3" in column 1 and
                        // "2" in column 7, while one linking event gives "" and "1".
                        lvl2RootEntity.SubItems[1].Text = numStr;
                        lvl2RootEntity.SubItems[7].Text = numStr;

                        var diagCount = level3causesAPDictionary.Count;

                        if (diagCount > 0)
                        {
                            lvl2RootEntity.SubItems[7].Text = diagCount.ToString();
                        }

                        var toRemove = new List<ClvItem>();

                        // Diagram rows left from an earlier pass whose diagram no longer links to
                        // this element are removed before the current diagrams are added.
                        foreach (ClvItem subItem in lvl2RootEntity.Items)
                        {
                            var diagram = subItem.Tag as IncidentDiagram;

                            if (diagram != null)
                            {
                                if (!level3causesAPDictionary.ContainsKey(diagram))
                                    toRemove.Add(subItem);
                            }
                        }

                        RemoveItemsFromTree(toRemove.ToArray());

                        foreach (var iDiagram in level3causesAPDictionary.Keys)
                        {
                            AddDiagramChildNode(lvl2RootEntity, iDiagram, level3causesAPDictionary[iDiagram]);
                        }

                        FixNodeImages(lvl2RootEntity.Items);
                    }
                }

                FixNodeImages(cl2Node.Items);

                // Restores saved expansion state after section 2, the section whose element and
                // diagram rows get rebuilt.
                RestoreTreeState();
            }

            //3. Unrelated Incident Controls
            var c3Node = CreateNewTreeNode(null, StringTable.GetResourceString(188302), true, null);

            // Section 3 mirrors section 1 for edges: a completed diagram of a permitted incident
            // is listed when any of its edges has an incident control mapped to no bow-tie
            // control.
            if (c3Node != null)
            {
                var incidentDiagrams = new List<ClvItem>();

                foreach (var incident in CaseFile.Incidents.Incidents)
                {
                    var isLic = IsOrgUnitLicensed(incident);

                    foreach (var iDiagram in incident.IncidentDiagrams)
                    {
                        if (!iDiagram.IsBarrierBasedMethodology)
                            continue;

                        if (!iDiagram.IsMethodologyLicensed)
                            continue;

                        var isBlank = true;

                        if (isLic)
                        {
                            // All edges are checked here, not only fully connected ones, while the
                            // control register is filled from fully connected edges only.
                            foreach (BbmEdge edge in iDiagram.BbmEdges)
                            {
                                if (DiagramElementNotLinkInDiagram(edge))
                                {
                                    isBlank = false;
                                    break;
                                }
                            }

                            if (iDiagram.DiagramStatus != IncidentDiagram.DiagramStatuses.Completed)
                                isBlank = true;
                        }

                        if (!isBlank)
                        {
                            AddEntityEdgesNode(c3Node, iDiagram);

                            continue;
                        }

                        var diagramItem = FindItem(c3Node, iDiagram);

                        if (diagramItem != null)
                            incidentDiagrams.Add(diagramItem);
                    }
                }

                RemoveItemsFromTree(incidentDiagrams.ToArray());

                FixNodeImages(c3Node.Items);
            }

            //4. Related BowTie Controls
            var c2Node = CreateNewTreeNode(null, StringTable.GetResourceString(188357), true, null);

            // Section 4 lists each registered bow-tie control in sorted register-key order.
            // FillControl gives each one link counts, appearance percentages and its diagrams.
            if (c2Node != null)
            {
                // Stale rows are gathered before FillControl runs and removed after it, which is
                // safe because a control still in the register is never gathered.
                var ctrls = new List<ClvItem>();

                foreach (ClvItem subItem in c2Node.Items)
                {
                    var bc = subItem.Tag as BowTieControl;

                    if (bc != null)
                    {
                        if (!DiagramElementLinkedInIncidents(bc, uncatControlsRegister))
                            ctrls.Add(subItem);
                    }
                }

                foreach (var catKey in register3Keys(uncatControlsRegister))
                {
                    foreach (var bc in uncatControlsRegister[catKey])
                    {
                        FillControl(c2Node, bc);
                    }
                }

                RemoveItemsFromTree(ctrls.ToArray());
            }

            // Sorts once at the end, after all four sections have been added and pruned.
            ListView.Sort(true);
        }

        /// <summary>
        /// Adds or reuses a grey diagram row under a bow-tie element. It keeps exactly the given
        /// linking entities as children, removing child rows for entities not in the list and then
        /// adding each one.
        /// </summary>
        private void AddDiagramChildNode(ClvItem parentNode, IncidentDiagram entity, List<Entity> children)
        {
            var thisDiagram = AddEntityItem(parentNode, entity, true);
            thisDiagram.SetItemRowColors(Color.Gray, Color.White);

            var toRemove = new List<ClvItem>();

            foreach (ClvItem subItem in thisDiagram.Items)
            {
                var myNode = subItem.Tag as Entity;

                if (myNode != null)
                {
                    if (!children.Contains(myNode))
                        toRemove.Add(subItem);
                }
            }

            RemoveItemsFromTree(toRemove.ToArray());

            foreach (var myNode in children)
            {
                AddEntityItem(thisDiagram, myNode, false);
            }

            FixNodeImages(thisDiagram.Items);
        }

        /// <summary>
        /// Column 1 uses a fixed overview string. Columns 2 to 7 pass their resource strings
        /// through the case file's terminology, and stay empty when there is no case file.
        /// </summary>
        private void InitializeTreeViewColumnsPre()
        {
            var cBowTie = CaseFile;

            ListView.Columns[0].Text = "";
            ListView.Columns[1].Text = OverviewStrings.BscatBowTieRelationsOverview_LinksIfgt1;
            ListView.Columns[2].Text = cBowTie == null ? "" : cBowTie.ToTerm(StringTable.GetResourceString(188394));
            ListView.Columns[3].Text = cBowTie == null ? "" : cBowTie.ToTerm(StringTable.GetResourceString(188491));
            ListView.Columns[4].Text = cBowTie == null ? "" : cBowTie.ToTerm(StringTable.GetResourceString(188594));
            ListView.Columns[5].Text = cBowTie == null ? "" : cBowTie.ToTerm(StringTable.GetResourceString(188697));
            ListView.Columns[6].Text = cBowTie == null ? "" : cBowTie.ToTerm(StringTable.GetResourceString(188792));
            ListView.Columns[7].Text = cBowTie == null ? "" : cBowTie.ToTerm(StringTable.GetResourceString(188893));
        }

        /// <summary>
        /// Only diagrams that are methodology-licensed, barrier-based and completed, in incidents
        /// that pass the org-unit filter, contribute. Hazards, threats, consequences and escalation
        /// factors mapped from events all go into one register, l3cr. Bow-tie controls mapped from
        /// incident controls on fully connected edges go into ucrd.
        /// </summary>
        private void FillBowTieMetaRegister(BowTieCaseFile Case, Dictionary<string, List<BowTieControl>> ucrd, Dictionary<string, List<Entity>> l3cr)
        {
            if (Case == null)
                return;

            foreach (var incident in Case.Incidents.Incidents)
            {
                if (!IsOrgUnitLicensed(incident))
                    continue;

                foreach (var iDiagram in incident.IncidentDiagrams)
                {
                    if (!iDiagram.IsMethodologyLicensed)
                        continue;

                    if (!iDiagram.IsBarrierBasedMethodology)
                        continue;

                    if (iDiagram.DiagramStatus != IncidentDiagram.DiagramStatuses.Completed)
                        continue;

                    foreach (var ev in iDiagram.BbmEvents)
                    {
                        foreach (var hazard in ev.EquivalentHazards)
                        {
                            AddToRegister(hazard, l3cr);
                        }

                        foreach (var threat in ev.EquivalentThreats)
                        {
                            AddToRegister(threat, l3cr);
                        }

                        foreach (var cnsq in ev.EquivalentConsequences)
                        {
                            AddToRegister(cnsq, l3cr);
                        }

                        foreach (var esc in ev.EquivalentEscalationFactors)
                        {
                            AddToRegister(esc, l3cr);
                        }
                    }

                    foreach (BbmEdge edg in iDiagram.FullyConnectedEdges)
                    {
                        foreach (var ctrlL2 in edg.IncidentControls)
                        {
                            foreach (var equiv in ctrlL2.EquivalentBowTieControls)
                            {
                                AddToRegister(equiv, ucrd);
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Appends the entity under its lower-cased text. A new list is created for an unseen key,
        /// and the same entity is never stored twice under a key. For example, elements with the
        /// texts "Fire" and "fire" end up in one list under "fire".
        /// </summary>
        private void AddToRegister(Entity myEnt, Dictionary<string, List<Entity>> myRegister)
        {
            string keyStr = myEnt.Text.ToLower();

            List<Entity> lst;

            if (myRegister.ContainsKey(keyStr))
                lst = myRegister[keyStr];
            else
            {
                lst = new List<Entity>();
                myRegister[keyStr] = lst;
            }

            if (!lst.Contains(myEnt))
                lst.Add(myEnt);
        }

        /// <summary>
        /// Same as the entity overload but keyed by the control's GetRegisterKey, so the grouping
        /// of controls depends on that key rather than on text.
        /// </summary>
        private void AddToRegister(BowTieControl myEnt, Dictionary<string, List<BowTieControl>> myRegister)
        {
            string keyStr = myEnt.GetRegisterKey();

            List<BowTieControl> lst;

            if (myRegister.ContainsKey(keyStr))
                lst = myRegister[keyStr];
            else
            {
                lst = new List<BowTieControl>();
                myRegister[keyStr] = lst;
            }

            if (!lst.Contains(myEnt))
                lst.Add(myEnt);
        }

        /// <summary>
        /// True only when the control object itself, compared through the list's Contains, is
        /// stored under some key. A null control or register gives false, so its row is treated as
        /// unlinked and removed.
        /// </summary>
        private bool DiagramElementLinkedInIncidents(BowTieControl myCtrl, Dictionary<string, List<BowTieControl>> myRegister)
        {
            if (myCtrl == null)
                return false;

            if (myRegister == null)
                return false;

            foreach (var keyStr in myRegister.Keys)
            {
                if (myRegister[keyStr].Contains(myCtrl))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Checks membership across every key's list, because the caller only has the entity and
        /// not its register key.
        /// </summary>
        private bool DiagramElementLinkedInIncidents(Entity myElem, Dictionary<string, List<Entity>> myRegister)
        {
            if (myElem == null)
                return false;

            if (myRegister == null)
                return false;

            foreach (var keyStr in myRegister.Keys)
            {
                if (myRegister[keyStr].Contains(myElem))
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the keys in sorted order, which fixes the order in which section 4 adds control
        /// rows.
        /// </summary>
        private List<string> register3Keys(Dictionary<string, List<BowTieControl>> myRegister)
        {
            var ret = new List<string>();

            foreach (string key in myRegister.Keys)
                ret.Add(key);

            ret.Sort();

            return ret;
        }

        /// <summary>
        /// Same as the control overload; the sorted keys fix the order in which section 2 adds
        /// element rows.
        /// </summary>
        private List<string> register3Keys(Dictionary<string, List<Entity>> myRegister)
        {
            var ret = new List<string>();

            foreach (string key in myRegister.Keys)
                ret.Add(key);

            ret.Sort();

            return ret;
        }

        /// <summary>
        /// Maps a known key to visibility, expansion, font and display text. Any other key throws
        /// ApplicationException. The four keys PopulateTree passes are always visible; the
        /// remaining known keys follow the visible argument and use an italic font. With no case
        /// file it returns null.
        /// </summary>
        private ClvItem CreateNewTreeNode(ClvItem parentNode, string elemKey, bool visible, IncidentDiagram.MethodologyTypes? metType)
        {
            if (CaseFile == null)
                return null;

            var visiblePart = false;
            var expand = false;

            // Bold by default; the italic branches replace this font.
            var normFont = new System.Drawing.Font(StandardFont, StandardFont.Style | System.Drawing.FontStyle.Bold);

            var text = "";

            if (elemKey == StringTable.GetResourceString(188269))
            {
                visiblePart = true;
                expand = false;
                // Expanded only takes effect when the row is first created below; an existing row
                // keeps its current state.
                text = CaseFile.ToTerm(OverviewStrings.IncidentBowTieRelationsOverview_RelatedEvents);
            }
            else if (elemKey == StringTable.GetResourceString(188357))
            {
                visiblePart = true;
                // Of the four section rows, only this one is created expanded.
                expand = true;
                text = CaseFile.ToTerm(OverviewStrings.IncidentBowTieRelationsOverview_RelatedBowTieControls);
            }
            else if (elemKey == StringTable.GetResourceString(188218))
            {
                visiblePart = true;
                expand = false;
                text = CaseFile.ToTerm(OverviewStrings.IncidentBowTieRelationsOverview_UnrelatedIncidentEventM);
            }
            else if (elemKey == StringTable.GetResourceString(188302))
            {
                visiblePart = true;
                expand = false;
                text = CaseFile.ToTerm(OverviewStrings.IncidentBowTieRelationsOverview_UnrelatedIncidentControlM);
            }
            else if (elemKey == StringTable.GetResourceString(188922))
            {
                visiblePart = visible;
                text = CaseFile.ToTerm(StringTable.GetResourceString(184747));
                normFont = new System.Drawing.Font(StandardFont, StandardFont.Style | System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
            }
            else if (elemKey == StringTable.GetResourceString(188959))
            {
                visiblePart = visible;
                normFont = new System.Drawing.Font(StandardFont, StandardFont.Style | System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                text = CaseFile.ToTerm(StringTable.GetResourceString(184788));
            }
            else if (elemKey == StringTable.GetResourceString(188996))
            {
                visiblePart = visible;
                normFont = new System.Drawing.Font(StandardFont, StandardFont.Style | System.Drawing.FontStyle.Bold | System.Drawing.FontStyle.Italic);
                text = CaseFile.ToTerm(StringTable.GetResourceString(184829));
            }
            else if (elemKey == StringTable.GetResourceString(189033))
            {
                visiblePart = visible;
                normFont = new System.Drawing.Font(StandardFont, StandardFont.Style | System.Drawing.FontStyle.Regular | System.Drawing.FontStyle.Italic);
                text = StringTable.GetResourceString(189033);
            }
            else
            {
                throw new System.ApplicationException(StringTable.GetResourceString(187192));
            }

            //Get Node...
            var retNode = FindItem(parentNode, elemKey);
            ClvItemCollection retVal = null;

            if (parentNode == null)
                retVal = ListView.Items;
            else
                retVal = parentNode.Items;

            // A missing visible row is created with the key as its tag; a present row that should
            // be hidden is removed and null is returned, so callers skip the section.
            if (visiblePart && retNode == null)
            {
                retNode = new ClvItem(string.Empty)
                {
                    Tag = elemKey,
                    Expanded = expand
                };

                retVal.Add(retNode);

            }
            else if (!visiblePart && retNode != null)
            {
                retVal.Remove(retNode);

                retNode = null;
            }

            // Font, text and colours are reapplied on every call, so a change of terms or font
            // shows up on repopulate.
            if (retNode != null)
            {
                FixNodeImages(retNode);
                retNode.Font = normFont;
                retNode.Text = text;
                retNode.SetItemRowColors(Color.DarkGreen, Color.White);
            }

            return retNode;
        }
        /// <summary>
        /// True means something is unmapped. A diagram is true when it is not completed or when any
        /// fully connected edge or any event is unmapped. An edge is true when any of its incident
        /// controls is unmapped. An event is true only when all four of its equivalent lists are
        /// empty. A control is true when it has no equivalent bow-tie control. Null and other
        /// entity types give false.
        /// </summary>
        private bool DiagramElementNotLinkInDiagram(Entity elem)
        {
            if (elem == null)
                return false;

            //Do a recursive check to determine whether an incident diagram should be visible or not..
            if (elem is IncidentDiagram)
            {
                var iDiagram = elem as IncidentDiagram;

                // For a completed diagram with nothing unmapped, control falls through the checks
                // below, none of which match a diagram, and false is returned.
                if (iDiagram.DiagramStatus != IncidentDiagram.DiagramStatuses.Completed)
                    return true;

                foreach (BbmEdge myEdge in ((IncidentDiagram)elem).FullyConnectedEdges)
                {
                    if (DiagramElementNotLinkInDiagram(myEdge))
                        return true;
                }

                foreach (var myEv in ((IncidentDiagram)elem).BbmEvents)
                {
                    if (DiagramElementNotLinkInDiagram(myEv))
                        return true;
                }
            }

            // This is a separate if, not part of the else-if chain that follows, but an entity
            // matches at most one of these type checks.
            if (elem is BbmEdge)
            {
                var ed = elem as BbmEdge;

                foreach (var ctrl in ed.IncidentControls)
                {
                    if (DiagramElementNotLinkInDiagram(ctrl))
                        return true;
                }
            }

            else if (elem is BbmEvent)
            {
                var ev = elem as BbmEvent;

                var zeroHazCnt = ev.EquivalentEscalationFactors.Count == 0;
                var zeroConseqCnt = ev.EquivalentHazards.Count == 0;
                var zeroThrCnt = ev.EquivalentConsequences.Count == 0;
                var zeroEscCnt = ev.EquivalentThreats.Count == 0;

                // An event mapped to even one bow-tie element of any of the four kinds counts as
                // linked.
                if (zeroHazCnt && zeroConseqCnt && zeroThrCnt && zeroEscCnt)
                    return true;
            }

            else if (elem is IncidentControl)
            {
                var ctrl = elem as IncidentControl;

                if (ctrl.EquivalentBowTieControls.Count == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Greys only diagram rows and keeps the row's current background; other entity rows are
        /// left unchanged.
        /// </summary>
        private void FixDiagramNodeImage(ClvItem node, Entity myNode)
        {
            if (myNode is IncidentDiagram)
                node.SetItemRowColors(Color.Gray, node.BackColor);
        }

        /// <summary>
        /// Adds or reuses the diagram row under section 1. It adds a child row for each event with
        /// no mapping and removes rows for events that are now mapped, so only unmapped events
        /// remain listed.
        /// </summary>
        private void AddEntityChildNode(ClvItem parentNode, IncidentDiagram entity)
        {
            if (entity == null)
                return;

            var thisDiag = AddEntityItem(parentNode, entity, false);
            FixDiagramNodeImage(thisDiag, entity);

            var toAdd = new List<ClvItem>();
            foreach (var ev in entity.BbmEvents)
            {
                // ignore is true for a mapped event, whose existing row is then collected for
                // removal.
                var ignore = !DiagramElementNotLinkInDiagram(ev);

                if (!ignore)
                    AddBbmEventToClvItem(thisDiag, ev);
                else
                {
                    var newNode = FindItem(thisDiag, ev);

                    if (newNode != null)
                        toAdd.Add(newNode);
                }
            }

            RemoveItemsFromTree(toAdd.ToArray());

            FixNodeImages(thisDiag.Items);
        }

        /// <summary>
        /// Adds or reuses the event row and returns it; event rows keep their colours because
        /// FixDiagramNodeImage greys diagrams only.
        /// </summary>
        private ClvItem AddBbmEventToClvItem(ClvItem parentNode, BbmEvent entity)
        {
            var newNode = AddEntityItem(parentNode, entity, true);
            FixDiagramNodeImage(newNode, entity);

            return newNode;
        }

        /// <summary>
        /// Diagram and edge rows get a gray foreground and keep their current background.
        /// </summary>
        /// <summary>Gives the rows and their child rows their entity's image; diagram and edge rows are grey.</summary>
        private void FixNodeImages(ClvItemCollection nodes)
        {
            foreach (ClvItem node in nodes) FixNodeImages(node);
        }

        /// <summary>
        /// Fills the image list for the row's children and sets this row's image from its entity.
        /// It greys the row and its direct children when they are diagrams or edges, but it does
        /// not set the children's image indexes.
        /// </summary>
        private void FixNodeImages(ClvItem node)
        {
            PopulateImageList(node.Items);
            Entity entity = node.Tag as Entity;
            if (entity != null)
            {
                node.ImageIndex = (int)entity.TreeViewImageIndex;
                FixNodeImages(node, entity);
            }
            foreach (ClvItem child in node.Items)
                if (child.Tag is Entity) FixNodeImages(child, (Entity)child.Tag);
        }

        /// <summary>
        /// Greys diagram and edge rows, keeping the background; control and event rows keep the
        /// colours they already have.
        /// </summary>
        private void FixNodeImages(ClvItem node, Entity myNode)
        {
            if (myNode is IncidentDiagram || myNode is BbmEdge)
                node.SetItemRowColors(Color.Gray, node.BackColor);
        }

        /// <summary>
        /// Edges get no row of their own; their unlinked incident controls are placed directly
        /// under the diagram row, and the control rows of fully linked edges are removed.
        /// </summary>
        private void AddEntityEdgesNode(ClvItem parentNode, IncidentDiagram entity)
        {
            if (entity == null)
                return;

            var thisDiag = AddEntityItem(parentNode, entity, false);
            FixNodeImages(thisDiag, entity);

            var toAdd = new List<ClvItem>();

            foreach (BbmEdge myEdge in entity.BbmEdges)
            {
                var ignore = !DiagramElementNotLinkInDiagram(myEdge);

                if (!ignore)
                    AddIncidentControlToClvItem(thisDiag, myEdge);
                else
                {
                    // A fully mapped edge adds no rows, so any rows left from an earlier pass for
                    // its controls are found directly under the diagram row and removed.
                    toAdd.AddRange(myEdge.IncidentControls.Select(ctrl => FindItem(thisDiag, ctrl)).Where(node => node != null));
                }
            }

            RemoveItemsFromTree(toAdd.ToArray());

            FixNodeImages(thisDiag.Items);
        }
        /// <summary>
        /// Controls of one edge go straight under the given parent row. Unmapped controls are added
        /// or refreshed there and mapped ones have their rows removed.
        /// </summary>
        private void AddIncidentControlToClvItem(ClvItem parentNode, BbmEdge entity)
        {
            if (entity == null)
                return;

            var toAdd = new List<ClvItem>();
            foreach (var myNode in entity.IncidentControls)
            {
                var ignore = !DiagramElementNotLinkInDiagram(myNode);

                if (!ignore)
                    AddIncidentControlToClvItem(parentNode, myNode);
                else
                {
                    var newNode = FindItem(parentNode, myNode);

                    if (newNode != null)
                        toAdd.Add(newNode);
                }
            }

            RemoveItemsFromTree(toAdd.ToArray());

            FixNodeImages(parentNode.Items);
        }
        /// <summary>
        /// Adds an unmapped control's row with its appearance mark. The grey step afterwards leaves
        /// a control row black on white.
        /// </summary>
        private void AddIncidentControlToClvItem(ClvItem parentNode, IncidentControl entity)
        {
            if (entity == null)
                return;

            var thisDiagram = FillIncidentControlNode(parentNode, entity, true);

            FixNodeImages(thisDiagram, entity);
        }
        /// <summary>
        /// Clears columns 2 to 6 and then marks at most one of them with the same resource string,
        /// chosen by appearance. An appearance other than the five checked here leaves all five
        /// blank.
        /// </summary>
        private ClvItem FillIncidentControlNode(ClvItem parentNode, IncidentControl entity, bool visible)
        {
            var thisDiagram = AddEntityItem(parentNode, entity, visible);
            thisDiagram.SetItemRowColors(Color.Black, Color.White);

            var appearance = entity.Appearance;

            thisDiagram.SubItems[2].Text = "";
            thisDiagram.SubItems[3].Text = "";
            thisDiagram.SubItems[4].Text = "";
            thisDiagram.SubItems[5].Text = "";
            thisDiagram.SubItems[6].Text = "";

            if (appearance == IncidentControl.Appearances.Missing)
            {
                thisDiagram.SubItems[2].Text = StringTable.GetResourceString(101146);
            }
            else if (appearance == IncidentControl.Appearances.Unreliable)
            {
                thisDiagram.SubItems[3].Text = StringTable.GetResourceString(101146);
            }
            else if (appearance == IncidentControl.Appearances.Inadequate)
            {
                thisDiagram.SubItems[4].Text = StringTable.GetResourceString(101146);
            }
            else if (appearance == IncidentControl.Appearances.Failed)
            {
                thisDiagram.SubItems[5].Text = StringTable.GetResourceString(101146);
            }
            else if (appearance == IncidentControl.Appearances.Effective)
            {
                thisDiagram.SubItems[6].Text = StringTable.GetResourceString(101146);
            }

            return thisDiagram;
        }
        /// <summary>
        /// Fills a bow-tie control row. Column 1 gets the link count when above one and column 7
        /// the number of completed diagrams linking to it. Columns 2 to 6 get each appearance's
        /// count and percentage across the linking entities, and the linking diagrams are added as
        /// children. All columns are cleared first so values from an earlier pass never remain.
        /// </summary>
        private void FillControl(ClvItem node, BowTieControl ctrl)
        {
            var equivDiagram = AddEntityItem(node, ctrl, false);

            equivDiagram.SubItems[1].Text = "";
            equivDiagram.SubItems[2].Text = "";
            equivDiagram.SubItems[3].Text = "";
            equivDiagram.SubItems[4].Text = "";
            equivDiagram.SubItems[5].Text = "";
            equivDiagram.SubItems[6].Text = "";
            equivDiagram.SubItems[7].Text = "";

            //Incidents Links...
            var ancestorDiagrams = GetCompletedBackLinkParents(ctrl);
            var apDictionary = GetAncestorDiagramDictionaryForEntityCollection(ancestorDiagrams);

            var numStr = "";

            // ancestorDiagrams holds linking entities, not diagrams: incident controls and events
            // from licensed, completed diagrams.
            if (ancestorDiagrams.Count > 1)
            {
                numStr = ancestorDiagrams.Count.ToString();
            }

            equivDiagram.SubItems[1].Text = numStr;

            var diagCount = apDictionary.Keys.Count;

            if (diagCount > 0)
            {
                equivDiagram.SubItems[7].Text = diagCount.ToString();
            }

            //Appearances...
            var cntRegister = new Dictionary<IncidentControl.Appearances, int>();
            var appearanceRegister = new Dictionary<IncidentControl.Appearances, List<IncidentControl>>();
            var level1CauseRegister = new Dictionary<Level1Cause, List<Entity>>();
            var level2CauseRegister = new Dictionary<Level2Cause, List<Entity>>();
            var level3CauseRegister = new Dictionary<Level3Cause, List<Entity>>();
            var descRegister = new Dictionary<string, List<Entity>>();
            var typeRegister = new Dictionary<string, List<Entity>>();
            var locRegister = new Dictionary<string, List<Entity>>();

            MetaDataRegister(ancestorDiagrams, cntRegister, appearanceRegister, level1CauseRegister, level2CauseRegister, level3CauseRegister, descRegister, typeRegister, locRegister);

            var total = 0;
            var missing = 0;
            var unreliabe = 0;
            var inadequate = 0;
            var failed = 0;
            var effective = 0;

            // total sums every appearance key present, including any outside the five shown, so
            // the five percentages can add up to less than 100. For example, 3 missing and 1
            // effective give a total of 4, shown as 75 and 25 percent.
            foreach (var key in cntRegister.Keys)
            {
                total += cntRegister[key];

                if (key == IncidentControl.Appearances.Effective)
                    effective = cntRegister[key];

                else if (key == IncidentControl.Appearances.Missing)
                    missing = cntRegister[key];

                else if (key == IncidentControl.Appearances.Unreliable)
                    unreliabe = cntRegister[key];

                else if (key == IncidentControl.Appearances.Inadequate)
                    inadequate = cntRegister[key];

                else if (key == IncidentControl.Appearances.Failed)
                    failed = cntRegister[key];
            }

            var percentCaptionStr = StringTable.GetResourceString(189062);

            // Appearances with a count of zero leave their column blank instead of showing 0.
            if (missing > 0)
            {
                equivDiagram.SubItems[2].Text = string.Format(percentCaptionStr, missing, ComputePercentage(missing, total));
            }

            if (unreliabe > 0)
            {
                equivDiagram.SubItems[3].Text = string.Format(percentCaptionStr, unreliabe, ComputePercentage(unreliabe, total));
            }

            if (inadequate > 0)
            {
                equivDiagram.SubItems[4].Text = string.Format(percentCaptionStr, inadequate, ComputePercentage(inadequate, total));
            }

            if (failed > 0)
            {
                equivDiagram.SubItems[5].Text = string.Format(percentCaptionStr, failed, ComputePercentage(failed, total));
            }

            if (effective > 0)
            {
                equivDiagram.SubItems[6].Text = string.Format(percentCaptionStr, effective, ComputePercentage(effective, total));
            }

            //Remove Unwanted Diagrams

            var remove = new List<ClvItem>();

            // Diagram rows from an earlier pass that no longer link to this control are removed
            // before the current diagrams are added.
            foreach (ClvItem subNode in equivDiagram.Items)
            {
                var thisDiagram = subNode.Tag as IncidentDiagram;

                if (thisDiagram != null)
                {
                    if (!apDictionary.ContainsKey(thisDiagram))
                        remove.Add(subNode);
                }
            }

            RemoveItemsFromTree(remove.ToArray());

            foreach (IncidentDiagram diag in apDictionary.Keys)
            {
                AddEntityChildNode(equivDiagram, diag, apDictionary[diag]);
            }

            FixNodeImages(equivDiagram.Items);
        }

        /// <summary>
        /// Like AddDiagramChildNode, but linked incident controls are filled through
        /// FillIncidentControlNode so each one shows its own appearance mark under the diagram.
        /// </summary>
        private void AddEntityChildNode(ClvItem parentNode, IncidentDiagram entity, List<Entity> children)
        {
            var thisDiagram = AddEntityItem(parentNode, entity, true);
            thisDiagram.SetItemRowColors(Color.Gray, Color.White);

            var toRemove = new List<ClvItem>();

            foreach (ClvItem subItem in thisDiagram.Items)
            {
                var myNode = subItem.Tag as Entity;

                if (myNode != null)
                {
                    if (!children.Contains(myNode))
                        toRemove.Add(subItem);
                }
            }

            RemoveItemsFromTree(toRemove.ToArray());

            foreach (var myNode in children)
            {
                if (myNode is IncidentControl)
                    FillIncidentControlNode(thisDiagram, (IncidentControl)myNode, false);
                else
                    AddEntityItem(thisDiagram, myNode, false);
            }

            FixNodeImages(thisDiagram.Items);
        }
        /// <summary>
        /// Returns num as a percentage of denom, and 0 when denom is 0 to avoid dividing by zero.
        /// For example, 1 of 3 gives 33.33 recurring.
        /// </summary>
        public double ComputePercentage(int num, int denom)
        {
            if (denom == 0) return 0;

            // Both operands are converted to double first; integer division would turn 1/3 into 0.
            return 100 * (Convert.ToDouble(num) / Convert.ToDouble(denom));
        }

        /// <summary>
        /// Only incident controls in the input contribute; events are skipped. Each control adds
        /// itself to the appearance and cause registers. Then each appearance's list length is
        /// added to cntRegister, starting from 0 for a new key.
        /// </summary>
        private void MetaDataRegister(List<Entity> input, Dictionary<IncidentControl.Appearances, int> cntRegister,
                                                          Dictionary<IncidentControl.Appearances, List<IncidentControl>> appearanceRegister,
                                                          Dictionary<Level1Cause, List<Entity>> l1,
                                                          Dictionary<Level2Cause, List<Entity>> l2,
                                                          Dictionary<Level3Cause, List<Entity>> l3,
                                                          Dictionary<string, List<Entity>> descr,
                                                          Dictionary<string, List<Entity>> type,
                                                          Dictionary<string, List<Entity>> loc)
        {
            //Fill...
            foreach (var ent in input)
            {
                if (ent is IncidentControl)
                {
                    var ic = (IncidentControl)ent;
                    ic.FillControlStateMetaDataRegister(appearanceRegister);
                    ic.FillCausesMetdataRegisters(l1, l2, l3, descr, type, loc);
                }
            }

            foreach (var key in appearanceRegister.Keys)
            {
                if (!cntRegister.ContainsKey(key))
                    cntRegister[key] = 0;

                cntRegister[key] += appearanceRegister[key].Count;
            }
        }

        /// <summary>
        /// Collects the distinct parents of the entity's back links. A parent is kept when it is an
        /// incident control that is fully connected in a licensed, completed diagram, or an event
        /// in a licensed, completed diagram. Back links on the clipboard and any other parent types
        /// are skipped. A null entity or one with no back links gives an empty list.
        /// </summary>
        public List<Entity> GetCompletedBackLinkParents(Entity entity)
        {
            var retVal = new List<Entity>();

            if (entity == null)
                return retVal;

            if (entity.BackLinkCount == 0)
                return retVal;

            foreach (var backLink in entity.BackLinks)
            {
                if (backLink.IsOnClipboard)
                    continue;

                var incidentControl = backLink.Parent as IncidentControl;
                var bbmEvent = backLink.Parent as BbmEvent;

                var incidentsAreLicensed = false;

                if (incidentControl != null)
                {
                    if (incidentControl.Incident.IsMethodologyLicensed && incidentControl.IsFullyConnected && incidentControl.Incident.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed)
                        incidentsAreLicensed = true;
                }
                else if (bbmEvent != null)
                {
                    if (bbmEvent.Incident.IsMethodologyLicensed && bbmEvent.Incident.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed)
                        incidentsAreLicensed = true;
                }

                if (incidentsAreLicensed)
                {
                    // One parent can hold several back links to the same entity; Contains keeps it
                    // from being counted more than once.
                    if (!retVal.Contains(backLink.Parent))
                        retVal.Add(backLink.Parent);
                }
            }

            return retVal;
        }

        /// <summary>
        /// Maps each completed diagram to the input entities that sit under it. Every completed
        /// diagram found while walking up an entity's parent chain gets that entity, so nested
        /// diagrams would each list it.
        /// </summary>
        private Dictionary<IncidentDiagram, List<Entity>> GetAncestorDiagramDictionaryForEntityCollection(List<Entity> input)
        {
            var retVal = new Dictionary<IncidentDiagram, List<Entity>>();

            foreach (Entity ent in input)
            {
                for (Entity myEntity = ent; myEntity != null; myEntity = myEntity.Parent)
                {
                    if (myEntity is IncidentDiagram)
                    {
                        var diag = (IncidentDiagram)myEntity;

                        if (diag.DiagramStatus == IncidentDiagram.DiagramStatuses.Completed)
                        {
                            if (!retVal.ContainsKey(diag))
                                retVal[diag] = new List<Entity>();

                            // A diagram passed in as input still gets its own key, with an empty
                            // list, but is never listed as its own child.
                            if (!ReferenceEquals(ent, diag))
                                retVal[diag].Add(ent);
                        }
                    }
                }
            }

            return retVal;
        }

        private void ApplyOrgUnitHighlight()
        {
            //Highlight OrgUnit
            var igns = from x in CaseFile.Incidents.Incidents
                       where x.IncidentDiagrams.Any(d => d.IsBarrierBasedMethodology && d.IsMethodologyLicensed)
                       select x.OrgUnit;

            HighLightOrgUnitNodes = (from y in igns.Distinct() select y.Guid).ToArray();
        }

        /// <summary>
        /// A null incident is never permitted. A null filter permits every incident. Otherwise the
        /// incident's org unit must be the same object as one in the filter, compared by reference
        /// rather than by equality.
        /// </summary>
        private bool IsOrgUnitLicensed(Incident incident)
        {
            if (incident == null)
                return false;

            if (OrgUnitFilter == null)
                return true;

            return OrgUnitFilter.Any(x => ReferenceEquals(x, incident.OrgUnit));
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        #region Classes

        private sealed class ColumnSortComparer : IComparer<ClvSubItem>
        {
            public ClvColumnHeader MyColumn { get; private set; }

            public ColumnSortComparer(ClvColumnHeader c)
            {
                MyColumn = c;
            }

            /// <summary>
            /// Null sub-items sort after non-null ones. Rows whose tags are both strings, which are
            /// the section rows, compare by tag, and the result is negated for descending order.
            /// </summary>
            public int Compare(ClvSubItem x, ClvSubItem y)
            {
                if (x == null && y == null)
                    return 0;

                else if (x == null && y != null)
                    return 1;

                else if (x != null && y == null)
                    return -1;

                else
                {
                    if (x.Item.Tag is string && y.Item.Tag is string)
                    {
                        var i = ((string)x.Item.Tag).CompareTo((string)y.Item.Tag);

                        if (MyColumn.SortOrder == System.Windows.Forms.SortOrder.Descending)
                            return -1 * i;

                        return i;
                    }

                    // Other cells compare as integers. Cells whose text doesn't parse, such as
                    // blank ones, compare equal to each other and below any numeric cell. For
                    // example, "3" against "" gives 1, and "2" against "10" gives -1.
                    var x_c = int.TryParse(x.Text, out int t_x);
                    var y_c = int.TryParse(y.Text, out int t_y);

                    if (!x_c && !y_c)
                        return 0;

                    else if (x_c && !y_c)
                        return 1;

                    else if (!x_c && y_c)
                        return -1;

                    return t_x.CompareTo(t_y);
                }
            }
        }
        #endregion
    }
}
