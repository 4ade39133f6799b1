/*
 * Builds a tree list of threats grouped by string keys that Threat.GetThreatRegister returns. Each
 * group row shows the first threat's text, a count when the key has more than one threat, and
 * category, frequency, type, acceptance and description columns. PopulateTree drives each refresh:
 * it titles the columns, highlights org units, fills _ThreatsByType, drops threats hidden by the
 * org unit filter, removes rows for vanished keys, then reuses or creates one row per key and
 * nests each threat's entity path beneath it. Later, the selection methods read _ThreatsByType to
 * turn a selected group row into its threats.
 */
#region Using Directives

using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#endregion Using Directives

namespace ActionEnumeration
{
    /// <summary>
    /// Tree overview whose top-level rows carry a string key in Tag and whose nested rows carry
    /// entities.
    /// </summary>
    internal sealed class ThreatOverviewControl : EntityOverviewBase
    {
        #region Fields

        /// <summary>
        /// Maps each group key to its top-level row, so a repeated PopulateTree updates existing
        /// rows instead of adding duplicates; entries are dropped when their key disappears.
        /// </summary>
        private Dictionary<string, ClvItem> _ItemsByTypeAndText = new Dictionary<string, ClvItem>();
        /// <summary>
        /// Maps each group key to the threats still shown under it after org unit filtering; the
        /// selection methods read it to expand a group row.
        /// </summary>
        private Dictionary<string, List<Threat>> _ThreatsByType = new Dictionary<string, List<Threat>>();
        private IContainer components = null;

        #endregion Fields

        #region Constructor

        public ThreatOverviewControl()
            : base()
        {
            InitializeComponent();
            // Enables org unit filtering; the filter value is applied per bowtie group in
            // CheckAndRemoveItemsWithoutApplicableBowTieGroup.
            CanApplyOrgUnitFilter = true;

            EntityTypes = new Type[] {
                                           typeof(Threat),
                                           typeof(Hazard),
                                           typeof(BowTieGroup)
                                           };
        }
        #endregion Constructor

        #region Properties

        public override int DisplayOrder
        {
            get
            {
                return 0;
            }
        }

        public override string Title
        {
            get
            {
                return OverviewStrings.ThreatsOverview_Title;
            }
        }

        public override BowTieCaseFile.LicenseEnum RequiredLicense
        {
            get
            {
                return BowTieCaseFile.LicenseEnum.BowTieXP;
            }
        }

        public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // A new criterion is built on each get, requiring a BowTieGroupContainer.
                TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
                crit.Required = new Type[] { typeof(BowTieGroupContainer) };
                return crit;
            }
        }
        #endregion Properties

        #region Methods

        protected override void InitializeColumns()
        {
            // Clearing rows and replacing both dictionaries together keeps them in step, so no key
            // maps to a row no longer in the list.
            ListView.Items.Clear();
            ListView.Columns.Clear();
            _ItemsByTypeAndText = new Dictionary<string, ClvItem>();
            _ThreatsByType = new Dictionary<string, List<Threat>>();

            ListView.ShowTreeLines = true;
            ListView.ShowRootTreeLines = true;

            ClvColumnHeader column;

            // Headers start empty because PopulateTree sets their texts from case file terms;
            // PopulateTree and SetLineBowTieLabels index these seven columns as 0 to 6.
            ListView.Columns.Add("", 500);
            column = ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            // Integer sorting keeps counts in numeric order, so 10 sorts after 9 instead of before
            // 2.
            column.SortDataType = SortDataType.Integer;
            
            ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            ListView.Columns.Add("", 800, ContentAlignment.MiddleLeft); //Description

            // Every column not given a sort type above falls back to string sorting.
            foreach (ClvColumnHeader c in ListView.Columns)
            {
                if (c.SortDataType == SortDataType.None)
                {
                    c.SortDataType = SortDataType.String;
                }
            }
            ResizeColumns();
            ListView.AutoSizeLastColumn = true;

        }
        protected override void ResizeColumns()
        {
            // Column 0 gets half the width left after a 30 pixel margin, at least 500. Example:
            // width 1430 gives (1430 - 30) * .5 = 700; width 800 gives 385, raised to 500.
            int width = Convert.ToInt32((ListView.Width - 30) * .5);
            if (width < 500) width = 500;
            ListView.Columns[0].Width = width;
        }

        /// <summary>
        /// Collects GUIDs of org units attached to bowtie groups holding at least one threat and
        /// hands them to HighLightOrgUnitNodes; with no case file the highlight is set to null.
        /// </summary>
        private void ApplyOrgUnitFilter()
        {
            IEnumerable<Guid> enumerableUnitGuids = null;
            var bowtieGroupContainBowties = new List<BowTieGroup>();
            if (CaseFile != null)
            {
                var lstUnitGuids = new List<Guid>();
                foreach (var bowtieGroup in CaseFile.BowTieGroupContainer.BowTieGroups)
                {
                    if (bowtieGroup.GetAllContainedOfType<Threat>().Any())
                        bowtieGroupContainBowties.Add(bowtieGroup);
                }
                lstUnitGuids.AddRange(
                    bowtieGroupContainBowties.SelectMany(x => x.OrgUnits).Distinct().Select(y => y.Guid));
                // If any such group has no org units, the case file's null org unit is highlighted
                // too, so that unassigned groups can still be picked.
                if (bowtieGroupContainBowties.Any(x => x.OrgUnits.Any()== false))
                    lstUnitGuids.Add(CaseFile.OrgUnitNullValue.Guid);

                enumerableUnitGuids = lstUnitGuids;

            }
            HighLightOrgUnitNodes = enumerableUnitGuids;
        }

        protected override void PopulateTree()
        {
            // Without a case file the tree is left as it is.
            if (CaseFile == null) return;
            ApplyOrgUnitFilter();
            // Every title except the count column passes through CaseFile.ToTerm.
            ListView.Columns[0].Text = CaseFile.ToTerm(OverviewStrings.ThreatsOverview_Undesiredevent);
            ListView.Columns[1].Text = OverviewStrings.BowTieControlsOverview_NrOfTimesOccuringIfGreaterThan1;
            ListView.Columns[2].Text = CaseFile.ToTerm(OverviewStrings.MajorHazard);
            ListView.Columns[3].Text = CaseFile.ToTerm(OverviewStrings.TaskFrequency);
            ListView.Columns[4].Text = CaseFile.ToTerm(OverviewStrings.CommonThreatType);
            ListView.Columns[5].Text = CaseFile.ToTerm(OverviewStrings.ThreatAcceptanceCriteriaMet);
            ListView.Columns[6].Text = CaseFile.ToTerm(OverviewStrings.ThreatDescription);

            ResizeColumns();

            List<string> lstItemsByTypeAndText = new List<string>();

            _ThreatsByType.Clear();
            // Fills the key list and the dictionary together; the loop below assumes each listed
            // key is also a dictionary key, or the indexer throws.
            Threat.GetThreatRegister(CaseFile, lstItemsByTypeAndText, _ThreatsByType);

            // Must run before stale rows are removed, so keys emptied by the filter lose their
            // rows too.
            CheckAndRemoveItemsWithoutApplicableBowTieGroup(lstItemsByTypeAndText, _ThreatsByType);


            //Remove non-needed items
            ArrayList ToRemove = new ArrayList();
            // Rows are collected first and removed afterwards, because removing from
            // ListView.Items while enumerating it would break the loop.
            foreach (ClvItem item in ListView.Items)
            {
                string strItem = (string)item.Tag;
                if (!lstItemsByTypeAndText.Contains(strItem))
                {
                    _ItemsByTypeAndText.Remove(strItem);
                    ToRemove.Add(item);
                }
            }
            RemoveItemsFromTree((ClvItem[])ToRemove.ToArray(typeof(ClvItem)));

            // Sorting fixes the order in which new rows are appended; existing rows stay where
            // they are until SortItems below.
            lstItemsByTypeAndText.Sort();

            foreach (string strItem in lstItemsByTypeAndText)
            {
                ClvItem itemByTypeAndText = CreateLineBowTieItem(strItem);
                List<Threat> lstThreats = _ThreatsByType[strItem];
                if (lstThreats.Count > 0)
                {
                    Threat threat1 = lstThreats[0];
                    itemByTypeAndText.Text = threat1.Text;
                    // Example: three threats under a key show "3"; a single threat leaves the cell
                    // empty.
                    if (lstThreats.Count > 1)
                        itemByTypeAndText.SubItems[1].Text = String.Format("{0}", lstThreats.Count);
                    else
                        itemByTypeAndText.SubItems[1].Text = "";
                    SetLineBowTieLabels(itemByTypeAndText, lstThreats);
                }
                else
                {
                    // Reached only when the register yields a key with an empty list, since keys
                    // emptied by the filter were already removed.
                    itemByTypeAndText.Text = "Null Threat";
                }
               

                foreach (Threat threat in lstThreats)
                {
                    // Each threat's path is added from index 0, so the group row gets a chain of
                    // nested rows ending at the threat.
                    var path = EntityUtility.Inst.GetPathTo(threat, true);
                    AddLineBowTieActivity(itemByTypeAndText, path, 0);
                }
            }
            
            // Sorting and then restoring tree state run once, after all rows are in place.
            SortItems(ListView.Items);
            RestoreTreeState();
        }

        /// <summary>
        /// Removes threats whose bowtie group fails IsVisibleGiven for the current OrgUnitFilter,
        /// caching the answer per group. Keys are copied with ToArray because keys are removed from
        /// the dictionary inside the loop. Although named threatsApplicable, that list collects the
        /// threats to remove.
        /// </summary>
        private void CheckAndRemoveItemsWithoutApplicableBowTieGroup(List<string> lstItemsByTypeAndText, Dictionary<string, List<Threat>> threatsByType)
        {
            var isOrgUnitIdApplicableCache = new Dictionary<BowTieGroup, bool>();
            // Check and remove items Without Applicables OrgUnit 
            foreach (var itemByTypeAndText in threatsByType.Keys.ToArray())
            {
                var threatsApplicable = new List<Threat>();
                var itemsThreat = threatsByType[itemByTypeAndText];
                foreach (var threat in itemsThreat)
                {
                    // Casts the threat's grandparent to BowTieGroup; any other type there throws
                    // InvalidCastException.
                    var bowtieGroup = (BowTieGroup)threat.Parent.Parent;
                    bool isOrgUnitIdApplicable;
                    if (!isOrgUnitIdApplicableCache.TryGetValue(bowtieGroup, out isOrgUnitIdApplicable))
                    {
                        isOrgUnitIdApplicable = IsVisibleGiven(OrgUnitFilter, bowtieGroup);
                        isOrgUnitIdApplicableCache[bowtieGroup] = isOrgUnitIdApplicable;
                    }
                    if (!isOrgUnitIdApplicable)
                        threatsApplicable.Add(threat);
                }

                // Removal waits until the inner loop ends, because changing itemsThreat while
                // enumerating it would throw.
                foreach (var threat in threatsApplicable)
                    itemsThreat.Remove(threat);
                // Example: a key whose two threats both sit in hidden groups ends up empty and
                // leaves both collections, so PopulateTree then removes its row.
                if (!itemsThreat.Any())
                {
                    threatsByType.Remove(itemByTypeAndText);
                    lstItemsByTypeAndText.Remove(itemByTypeAndText);
                }
            }
        }

        /// <summary>
        /// Only top-level rows are collapsed; nested rows keep their own Expanded state.
        /// </summary>
        public override void CollapseAll()
        {
            foreach (ClvItem item in ListView.Items)
            {
                CollapseItems(item);
            }
        }
        private void CollapseItems(ClvItem item)
        {
            item.Expanded = false;
        }

        protected override void OnEntityClicked(object sender, EventArgs e)
        {
            if (sender != null)
            {
                // The cast throws if sender is not an Entity; a null sender is ignored entirely,
                // base call included.
                Entity entity = (Entity)sender;
                // The exact type test means subclasses of Threat are not highlighted, though the
                // base handler still runs.
                if (entity.GetType() == typeof(Threat))
                {
                    HighlightItemsByEntity(sender);
                }

                base.OnEntityClicked(sender, e);
            }
        }

        protected override List<Entity> GetEntitiesForActions()
        {
            List<Entity> selectedentities = new List<Entity>();
            AddSelectedClvItemsToList(ListView.Items, selectedentities);
            return selectedentities;
        }

        /// <summary>
        /// Walks the tree recursively. A selected group row adds every threat of its key and skips
        /// its children, so they are not added a second time; a selected entity row adds its entity
        /// and still descends, and unselected rows are only descended.
        /// </summary>
        private void AddSelectedClvItemsToList(ClvItemCollection items, List<Entity> selectedentities)
        {
            foreach (ClvItem item in items)
            {
                bool checkSubItems = true;
                if (item.Selected)
                {
                    switch (item.Tag)
                    {
                        case string strItemByTypeAndText:
                            {
                                checkSubItems = false;
                                if (_ThreatsByType.TryGetValue(strItemByTypeAndText, out List<Threat> threats))
                                {
                                    foreach (var threat in threats)
                                    { 
                                        AddToSelectedItems(threat, selectedentities);
                                    }
                                }
                                break;
                            }
                        case Entity entity:
                            {
                                AddToSelectedItems(entity, selectedentities);
                                break;
                            }
                        default:
                            break;
                    }
                }
                if (checkSubItems)
                    AddSelectedClvItemsToList(item.Items, selectedentities);
            }
        }

        /// <summary>
        /// Reuses the row registered for the key or adds a new collapsed one; font, colors and
        /// InitializeItem are applied in both cases.
        /// </summary>
        private ClvItem CreateLineBowTieItem(string strItemByTypeAndText)
        {
            ClvItem cLvItem;
            if (_ItemsByTypeAndText.ContainsKey(strItemByTypeAndText))
            {
                cLvItem = _ItemsByTypeAndText[strItemByTypeAndText];
            }
            else
            {
                cLvItem = new ClvItem("");
                cLvItem.Tag = strItemByTypeAndText;
                cLvItem.Expanded = false;
                ListView.Items.Add(cLvItem);
                _ItemsByTypeAndText.Add(strItemByTypeAndText, cLvItem);
            }
            cLvItem.Font = StandardFont;
            cLvItem.SetItemRowColors(Color.DarkBlue, Color.White);
            InitializeItem(cLvItem);
            return cLvItem;
        }

        /// <summary>
        /// Adds activities[indexActivity] under item, then recurses with the next index; the call
        /// with index equal to Length stops at the range check. Example: path [group, x, threat]
        /// yields three nested rows, the first two plain black and the threat bold dark blue with
        /// its own labels.
        /// </summary>
        private void AddLineBowTieActivity(ClvItem item, Entity[] activities, int indexActivity)
        {
            // Add the item to the parents
            if (activities == null) return;
            if (activities.Length == 0) return;

            if (indexActivity < 0 || indexActivity >= activities.Length) return;
            Entity activity = activities[indexActivity];
            if (activity == null) return;
            bool fixedNode = true;
            ClvItem cLvItem = AddEntityItem(item, activity, fixedNode);

            // Set the title ie the conditional entity
            if (indexActivity < activities.Length - 1)
            {
                // Each row gets its own Font instance.
                cLvItem.Font = new Font(StandardFont, StandardFont.Style);
                cLvItem.SetItemRowColors(Color.Black, Color.White);
            }
            else
            {
                cLvItem.Font = new Font(StandardFont, (StandardFont.Style | FontStyle.Bold));
                cLvItem.SetItemRowColors(Color.DarkBlue, Color.White);

                // Only an exact Threat at the end of the path gets its column labels.
                if (activity.GetType() == typeof(Threat))
                {
                    Threat threat = (Threat)activity;
                    SetLineBowTieLabels(cLvItem, new List<Threat>() { threat });
                }
            }

            // Add the child commands to the node
            if (indexActivity < activities.Length)
            {
                AddLineBowTieActivity(cLvItem, activities, indexActivity + 1);
            }
            // Children are sorted once the deeper levels are built.
            SortItems(cLvItem.Items);
        }

        /// <summary>
        /// With one threat its values are used directly. With several, only properties that
        /// GetCommonEntityPropertyValues reports as shared are filled from the first threat; the
        /// rest stay null and their cells are cleared. Example: two threats sharing a frequency but
        /// not a category show the frequency and a blank category.
        /// </summary>
        private void SetLineBowTieLabels(ClvItem itemByTypeAndText, List<Threat> lstThreats)
        {
            ThreatCategory category = null;
            TaskFrequency frequency = null;
            ThreatType type = null;
            string acceptanceCriteriaMet = null;
            string description = null;
            if (lstThreats.Count == 1)
            {
                category = lstThreats[0].Category;
                type = lstThreats[0].Type;
                frequency = lstThreats[0].Frequency;
                description = lstThreats[0].Description;
                acceptanceCriteriaMet = lstThreats[0].AcceptanceCriteriaMet.ToString();
            }
            else
            {
                var entities = new List<Entity>();
                foreach (var threat in lstThreats)
                    entities.Add(threat);
                var properties = Entity.GetCommonEntityPropertyValues(entities);
                foreach (var entityPropertyInfo in properties)
                {
                    // Description and acceptance are matched by property name against the resource
                    // strings; the other three by property type.
                    if (entityPropertyInfo.PropertyName == OverviewStrings.ThreatDescription)
                        description = lstThreats[0].Description;
                    else if (entityPropertyInfo.PropertyName == OverviewStrings.ThreatAcceptanceCriteriaMet)
                        acceptanceCriteriaMet = lstThreats[0].AcceptanceCriteriaMet.ToString();
                    else if (entityPropertyInfo.PropertyType == typeof(TaskFrequency))
                        frequency = lstThreats[0].Frequency;
                    else if (entityPropertyInfo.PropertyType == typeof(ThreatCategory))
                        category = lstThreats[0].Category;
                    else if (entityPropertyInfo.PropertyType == typeof(ThreatType))
                        type = lstThreats[0].Type;
                }
            }
            // Columns 2 to 4 follow the same three cases: null clears the cell, a null-value
            // object gets SetNullValueSubItem, otherwise its description and colors are shown.
            if (category != null)
            {
                if (category.IsNullValue == false)
                {
                    itemByTypeAndText.SubItems[2].Text = category.Description;
                    itemByTypeAndText.SubItems[2].ForeColor = category.TextColor;
                    itemByTypeAndText.SubItems[2].BackColor = category.Color;
                }
                else
                    SetNullValueSubItem(itemByTypeAndText.SubItems[2]);
            }
            else
                ClearSubItem(itemByTypeAndText.SubItems[2]);

            if (frequency != null)
            {
                if (frequency.IsNullValue == false)
                {
                    itemByTypeAndText.SubItems[3].Text = frequency.Description;
                    itemByTypeAndText.SubItems[3].ForeColor = frequency.TextColor;
                    itemByTypeAndText.SubItems[3].BackColor = frequency.Color;
                }
                else
                    SetNullValueSubItem(itemByTypeAndText.SubItems[3]);
            }
            else
                ClearSubItem(itemByTypeAndText.SubItems[3]);

            if (type != null)
            {
                if (type.IsNullValue == false)
                {
                    itemByTypeAndText.SubItems[4].Text = type.Description;
                    itemByTypeAndText.SubItems[4].ForeColor = type.TextColor;
                    itemByTypeAndText.SubItems[4].BackColor = type.Color;
                }
                else
                    SetNullValueSubItem(itemByTypeAndText.SubItems[4]);
            }
            else
            {
                ClearSubItem(itemByTypeAndText.SubItems[4]);
            }

            // Acceptance and description are plain text with no colors.
            if (acceptanceCriteriaMet != null)
            {
                itemByTypeAndText.SubItems[5].Text = acceptanceCriteriaMet;
            }
            else
                ClearSubItem(itemByTypeAndText.SubItems[5]);

            if (description != null)
            {
                itemByTypeAndText.SubItems[6].Text = description;
            }
            else
                ClearSubItem(itemByTypeAndText.SubItems[6]);
        }
        /// <summary>
        /// Starts from GetCurrentEntity. With ApplyToSimilar off, the loop stops as soon as one
        /// entity is held, so at most one is returned and group rows add nothing. With it on,
        /// selected group rows add all threats of their key, and Contains keeps the result free of
        /// duplicates.
        /// </summary>
        protected override List<Entity> GetSelectedEntities()
        {
            // filter similar items
            List<Entity> selectedEntities = new List<Entity>();
            if (ListView.SelectedItems.Count == 0) return selectedEntities;

            Entity entity = GetCurrentEntity();
            if (entity != null)
                selectedEntities.Add(entity);

            foreach (ClvItem item in ListView.SelectedItems)
            {
                // Example: with the option off and no current entity, the first selected entity
                // row is added and the next pass breaks.
                if (FeatureFlags.Options.ApplyToSimilar == false && selectedEntities.Count > 0)
                {
                    break;
                }
                switch (item.Tag)
                {
                    case string strItemByTypeAndText:
                        if (FeatureFlags.Options.ApplyToSimilar)
                        {
                            if (_ThreatsByType != null && _ThreatsByType.ContainsKey(strItemByTypeAndText))
                            {
                                foreach (Threat threat in _ThreatsByType[strItemByTypeAndText])
                                {
                                    Entity entityTemp = threat;
                                    if (!selectedEntities.Contains(entityTemp))
                                        selectedEntities.Add(entityTemp);
                                }
                            }
                        }
                        break;
                    case Entity pEntity:
                        {
                            Entity entityTemp = pEntity;
                            if (!selectedEntities.Contains(entityTemp))
                                selectedEntities.Add(entityTemp);
                            break;
                        }
                    default:
                        break;
                }
            }
            return selectedEntities;
        }

        /// <summary>
        /// Disposes the component container only when disposing managed resources, then lets the
        /// base class clean up.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose later releases.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
        }

        #endregion Methods
    }
}
