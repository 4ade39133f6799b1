/*
 * Lists escalation factors grouped by register key in a tree list view: one dark blue top row per
 * key shows the properties its factors share, and beneath it the path from the root down to each
 * usage of the factor. PopulateTree gets the register from the case file and prunes it with
 * RemoveFactorsOutsideTopLevelGroups. It then deletes stale rows and reuses or creates one row per
 * key through GetOrCreateRegisterItem, and adds the paths with AddPathItems. The two dictionaries
 * are created in InitializeColumns, which must have run before PopulateTree, since PopulateTree
 * clears _escalationFactorsUsed without a null check. Selection and action methods read the same
 * dictionary to turn a selected register row into every factor under its key.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using ts = Tordaza.BowTieXP.Data;


namespace ActionEnumeration
{
    internal sealed class EscalationFactorsOverviewControl : EntityOverviewBase
    {
        #region Declarations and Initialization
        /// <summary>
        /// Maps a register key to its top-level row so rows survive repopulation; it must hold
        /// exactly the keyed rows in ListView.Items.
        /// </summary>
        Dictionary<string, ClvItem> _nodesUsed = null;
        /// <summary>
        /// Maps a register key to the factors that share it, already pruned to top-level groups;
        /// read by the selection methods.
        /// </summary>
        Dictionary<string, List<EscalationFactor>> _escalationFactorsUsed = null;

        IContainer components = null;

        public EscalationFactorsOverviewControl()
        {
            InitializeComponent();

            CanApplyOrgUnitFilter = true;

            EntityTypes = new Type[] { typeof(ts.BowTieControl), typeof(ts.EscalationFactor), typeof(ts.Consequence), typeof(ts.Threat), typeof(ts.Hazard), typeof(ts.BowTieGroup) };

        }

        #endregion /Declarations and Initialization

        #region Properties
        public override int DisplayOrder
        {
            get { return 0; }
        }

        public override string Title
        {
            get { return OverviewStrings.EscalationFactorsOverview_EscalationFactorMRegisterLabelsUsed; }
        }
        public override BowTieCaseFile.LicenseEnum RequiredLicense
        {
            get { return BowTieCaseFile.LicenseEnum.BowTieXP; }
        }


        public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit crit = new TreeViewFilterTopLevelCrit();
                crit.Required = new Type[] { typeof(BowTieGroupContainer) };
                return crit;
            }
        }
        #endregion Properties 

        #region Methods
        protected override void InitializeColumns()
        {
            ListView.Items.Clear();
            ListView.Columns.Clear();
            // Both caches are recreated together with the columns. _nodesUsed must hold exactly
            // the register rows present in ListView.Items.
            _nodesUsed = new Dictionary<string,ClvItem>();
            _escalationFactorsUsed = new Dictionary<string, List<EscalationFactor>>();

            ListView.ShowTreeLines = true;
            ListView.ShowRootTreeLines = true;
            // Column meaning, from PopulateTree and SetFactorSubItems: 0 name, 1 occurrence count,
            // 2 category, 3 type, 4 acceptance criteria, 5 description.
            ClvColumnHeader ch = ListView.Columns.Add("", 500);
            ch = ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            ch.SortDataType = SortDataType.Integer;
            ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            ListView.Columns.Add("", 100, ContentAlignment.MiddleLeft);
            ListView.Columns.Add("", 800, ContentAlignment.MiddleLeft);

            // Every column left without a sort type gets string sorting; only column 1 was given
            // Integer above.
            foreach (ClvColumnHeader c in ListView.Columns)
            {
                if (c.SortDataType == SortDataType.None)
                {
                    switch (c.Index)
                    {
                        default:
                            c.SortDataType = SortDataType.String;
                            break;
                    }
                }
            }

            ResizeColumns();
        }

        /// <summary>
        /// Example: a 2000 pixel list gives column 0 a width of 2000 - 30 - 1200 = 770; a 1500
        /// pixel list gives 270, which is raised to 600. Columns 1 to 4 get 200 each, and column 5
        /// keeps the width set when it was added.
        /// </summary>
        protected override void ResizeColumns()
        {
            int w = 200;
            int wFirst = ListView.Width - 30 - (w * 6);
            if (wFirst < 600) wFirst = 600;
            ListView.Columns[0].Width = wFirst;

            ListView.Columns[1].Width = w;
            ListView.Columns[2].Width = w;
            ListView.Columns[3].Width = w;
            ListView.Columns[4].Width = w;
        }

        /// <summary>
        /// Calculates which nodes are to be highlighted.
        /// </summary>
        void CalculateHighlightedOrgUnits()
        {
            // Stays null when there is no case file, so HighLightOrgUnitNodes is then set to null.
            IEnumerable<Guid> list = null;

            List<ts.BowTieGroup> btGroups = new List<BowTieGroup>();

            if (CaseFile != null)
            {
                List<System.Guid> ll = new List<System.Guid>();
                foreach(BowTieGroup btGroup in CaseFile.BowTieGroupContainer.BowTieGroups)
                {
                    BowTieGroup btG = btGroup;
                    // Only groups that contain at least one escalation factor add to the
                    // highlight.
                    if (btG.GetAllContainedOfType<EscalationFactor>().Any()) btGroups.Add(btG);
                }

                ll.AddRange(btGroups.SelectMany(c => c.OrgUnits).Distinct().Select(c => c.Guid));
                // Example: groups with org units {U1}, {U1, U2} and {} give U1, U2 and the case's
                // null-value org unit, which stands for groups without any org unit.
                if (btGroups.Any(c => !c.OrgUnits.Any())) ll.Add(CaseFile.OrgUnitNullValue.Guid);
                list = ll;
            }

            HighLightOrgUnitNodes = list;
        }
        protected override void PopulateTree()
        {

            if (CaseFile == null) return;

            CalculateHighlightedOrgUnits();

            // Headers are set here, not in InitializeColumns, because their text is mapped through
            // the case file's terms.
            ListView.Columns[0].Text = CaseFile.ToTerm(StringTable.GetResourceString(20966));
            ListView.Columns[1].Text = OverviewStrings.BowTieControlsOverview_NrOfTimesOccuringIfGreaterThan1;
            ListView.Columns[2].Text = CaseFile.ToTerm(StringTable.GetResourceString(187444));
            ListView.Columns[3].Text = CaseFile.ToTerm(StringTable.GetResourceString(187503));
            ListView.Columns[4].Text = CaseFile.ToTerm(StringTable.GetResourceString(187554));
            ListView.Columns[5].Text = CaseFile.ToTerm(StringTable.GetResourceString(187639));

            BeginUpdate();

            List<string> escalationFactorsUsed = new List<string>();
            _escalationFactorsUsed.Clear();
            // Fills the key list and the key-to-factors dictionary in one call; pruning then
            // removes a key from both together, so every key left in the list can be looked up
            // below.
            EscalationFactor.GetEscalationFactorRegister(CaseFile, escalationFactorsUsed, _escalationFactorsUsed);
            RemoveFactorsOutsideTopLevelGroups(escalationFactorsUsed, _escalationFactorsUsed);

            //delete all nodes no longer required
            List<ClvItem> removeNodes = new List<ClvItem>();
            // Rows whose key left the register are removed from the view and from _nodesUsed
            // together, keeping the two in step.
            foreach (ClvItem item in ListView.Items)
            {
                string itemTag = (string) item.Tag;
                if (!escalationFactorsUsed.Contains(itemTag))
                {
                    _nodesUsed.Remove(itemTag);

                    removeNodes.Add(item);
                }
            }

            RemoveItemsFromTree(removeNodes.ToArray());

            // Keys are sorted so new rows are added in key order; SortItems below reorders the
            // whole list at the end.
            escalationFactorsUsed.Sort();
            foreach (String s in escalationFactorsUsed)
            {

                ClvItem item = GetOrCreateRegisterItem(s);
                List<EscalationFactor> lEdf = _escalationFactorsUsed[s];
                if (lEdf.Count > 0)
                {
                    EscalationFactor edf = lEdf[0];

                    item.Text = edf.Text;
                    // Example: three factors under one key show resource 94414 formatted with 3; a
                    // single factor leaves the cell empty.
                    if (lEdf.Count > 1) item.SubItems[1].Text = string.Format(StringTable.GetResourceString(94414), lEdf.Count);
                    else item.SubItems[1].Text = "";
                    SetFactorSubItems(item, lEdf);
                }
                else
                {
                    item.Text = StringTable.GetResourceString(185660);
                }

                // Each usage adds its own path under the register row, so a key used in three
                // places gets three paths.
                foreach(EscalationFactor edf in lEdf)
                { 
                    ts.Entity[] aPath = EntityUtility.Inst.GetPathTo(edf, true);
                    AddPathItems(item, aPath, 0);
                }
            }

            SortItems(ListView.Items);
            EndUpdate();
        }

        /// <summary>
        /// Removes escalation factors whose nearest bowtie group is not a top level group of the case.
        /// </summary>
        void RemoveFactorsOutsideTopLevelGroups(List<string> escalationFactorsUsed, Dictionary<string, List<EscalationFactor>> _escalationFactorsUsed)
        {
            // Caches, per nearest group, whether it is a top-level group, so each group is checked
            // once per call.
            Dictionary<BowTieGroup, bool> isBowTieNodeBowTieGroup = new Dictionary<BowTieGroup, bool>();

            // The keys are copied to an array because entries are removed from the dictionary
            // inside the loop.
            foreach(string strEfKey in _escalationFactorsUsed.Keys.ToArray())
            {
                // Removals are gathered first because lst cannot change while it is being
                // enumerated.
                List<EscalationFactor> lEfRemove2 = new List<EscalationFactor>();
                List<EscalationFactor> lst = _escalationFactorsUsed[strEfKey];

                foreach (EscalationFactor ef in lst)
                {
                    BowTieGroup parBtg = ef.GetNearestParent<BowTieGroup>();

                    bool parBtgBowTieGroup = false;
                    // Every factor is expected to have a bowtie group ancestor; a null group would
                    // make the dictionary lookup throw.
                    if (!isBowTieNodeBowTieGroup.TryGetValue(parBtg, out parBtgBowTieGroup)) { parBtgBowTieGroup = isBowTieNodeBowTieGroup[parBtg] = EntityOverviewBase.ContainsTopLevel(CaseFile, parBtg); }

                    if (!parBtgBowTieGroup) lEfRemove2.Add(ef);

                }

                foreach (EscalationFactor ef in lEfRemove2)
                {
                    lst.Remove(ef);
                }
                // A key left with no factors is dropped from both the dictionary and the key list,
                // so PopulateTree deletes its row.
                if (!lst.Any())
                {
                    _escalationFactorsUsed.Remove(strEfKey);
                    escalationFactorsUsed.Remove(strEfKey);
                }
            }           
        }


        /// <summary>
        /// Only top-level rows are collapsed; nested path rows keep their own expanded state.
        /// </summary>
        public override void CollapseAll()
        {
            foreach (ClvItem item in ListView.Items)
            {
                CollapseAll(item);
            }
        }
        void CollapseAll(ClvItem item2)
        {
            item2.Expanded = false;
        }

        protected override void OnEntityClicked(object entityObj, EventArgs e)
        {
            if (entityObj != null)
            {
                ts.Entity entity = (ts.Entity)entityObj;

                // The exact type is compared, so subclasses of BowTieControl are not highlighted;
                // the base handler still runs for every non-null entity.
                if (entity.GetType() == typeof(ts.BowTieControl))
                {
                    HighlightItemsByEntity(entityObj);
                }

                base.OnEntityClicked(entityObj, e);
            }
        }
        protected override List<ts.Entity> GetSelectedEntities()
        {
            List<ts.Entity> entities = new List<Entity>();
            CollectSelectedEntities(ListView.Items, entities);
            return entities;
        }
        /// <summary>
        /// A selected register row adds every factor of its key and skips its children, so they are
        /// not added twice; a selected entity row adds its entity and still descends into its
        /// children.
        /// </summary>
        void CollectSelectedEntities(ClvItemCollection nodes, List<ts.Entity> entities)
        {
            foreach (ClvItem n in nodes)
            {
                bool processChildNodes = true;

                if (n.Selected)
                {
                    if (n.Tag is string)
                    {
                        processChildNodes = false;
                        string s = (string)n.Tag;
                        if (_escalationFactorsUsed.TryGetValue(s, out List<EscalationFactor> lEf))
                        {
                            foreach (EscalationFactor ef in lEf)
                            {
                                AddToSelectedItems(ef, entities);
                            }
                        }
                    }
                    else if (n.Tag is ts.Entity entity)
                    {
                        AddToSelectedItems(entity, entities);
                    }
                }
                if (processChildNodes) CollectSelectedEntities(n.Items, entities);
            }
        }

        /// <summary>
        /// The font, row colors and InitializeItem are applied again on every call, for new and
        /// reused rows alike.
        /// </summary>
        ClvItem GetOrCreateRegisterItem(string s)
        {
            ClvItem item = null;
            if (_nodesUsed.ContainsKey(s))
            {
                item = _nodesUsed[s];
            }
            else
            {
                item = new ClvItem("");
                item.Tag = s;
                item.Expanded = false;
                ListView.Items.Add(item);
                _nodesUsed.Add(s, item);
            }
            
            item.Font = StandardFont;
            item.SetItemRowColors(Color.DarkBlue, Color.White);
            InitializeItem(item);
            return item;
        }
        /// <summary>
        /// Builds a chain: each call adds e[i] under the parent and recurses with the new row as
        /// parent. The recursion ends when i reaches e.Length and the guard returns. Example: a
        /// four-entry path gives rows at indices 0 to 2 in black regular text and index 3 in dark
        /// blue bold.
        /// </summary>
        void AddPathItems(ClvItem itmParent, Entity[] e, int i)
        {
            if (e == null) return;
            if (e.Length == 0) return;
            if (i < 0 || i >= e.Length) return;

            ts.Entity entity = e[i];

            if (entity == null) return; 


            bool mustSubChildsExist = true;

            ClvItem item = AddEntityItem(itmParent, entity, mustSubChildsExist);
            if (i < e.Length - 1)
            {
                item.Font = new Font(StandardFont, StandardFont.Style);
                item.SetItemRowColors(Color.Black, Color.White);
                
            }
            else
            {
                //Last child
                item.Font = new Font(StandardFont, StandardFont.Style | FontStyle.Bold);
                item.SetItemRowColors(Color.DarkBlue, Color.White);
            }

            // The exact type is compared: factor rows get their own category, type, criteria and
            // description cells, and control rows show their acceptance criteria in column 4.
            if (entity.GetType() == typeof(EscalationFactor))
            {
                EscalationFactor edf = (EscalationFactor)entity;
                SetFactorSubItems(item, new List<EscalationFactor>() { edf });
            }
            if (entity.GetType() == typeof(ts.BowTieControl))
            {
                ts.BowTieControl bc = (ts.BowTieControl)entity;
                item.SubItems[4].Text = bc.AcceptanceCriteriaMet.ToString();
            }

            if (i < e.Length ) 
            {
                AddPathItems(item, e, i + 1);
            }

            // Children are sorted at each level of the path once the deeper levels have been
            // added.
            SortItems(item.Items);
        }
        
        /// <summary>
        /// A single factor shows its own values. With several factors, a value is shown only when
        /// GetCommonEntityPropertyValues reports that property, and it is taken from the first
        /// factor; every other cell is cleared. Description and acceptance criteria are matched by
        /// property name against resource strings, and category and type by property type.
        /// </summary>
        void SetFactorSubItems(ClvItem item, List<EscalationFactor> lEf)
        {

            string strAcceptedCriteriaProperty = null;
            string strDescriptionProperty = null;
            EscalationFactorCategory category = null;
            EscalationFactorType type = null;

            if (lEf.Count == 1)
            {
                strAcceptedCriteriaProperty = lEf[0].AcceptanceCriteriaMet.ToString();
                strDescriptionProperty = lEf[0].Description;
                category = lEf[0].Category;
                type = lEf[0].Type;
            }
            else
            {
                List<Entity> entities = new List<Entity>();

                foreach (EscalationFactor ef in lEf) entities.Add(ef);

                EntityPropertyInfo[] cp = Entity.GetCommonEntityPropertyValues(entities);
                foreach (EntityPropertyInfo ep in cp)
                {
                    if (ep.PropertyName == StringTable.GetResourceString(14444))
                        strDescriptionProperty = lEf[0].Description;
                    else if (ep.PropertyName == StringTable.GetResourceString(185718))
                        strAcceptedCriteriaProperty = lEf[0].AcceptanceCriteriaMet.ToString();
                    else if (ep.PropertyType == typeof(EscalationFactorCategory))
                        category = lEf[0].Category;
                    else if (ep.PropertyType == typeof(EscalationFactorType))
                        type = lEf[0].Type;
                }
            }

            // A missing category clears the cell, a null-value category gets the null-value style,
            // and otherwise its description is shown with its own colors.
            if (category != null)
            {
                if (!category.IsNullValue)
                {
                    item.SubItems[2].Text = category.Description;
                    item.SubItems[2].ForeColor = category.TextColor;
                    item.SubItems[2].BackColor = category.Color;
                }
                else SetNullValueSubItem(item.SubItems[2]);
            }
            else ClearSubItem(item.SubItems[2]);

            if (type != null)
            {
                if (!type.IsNullValue)
                {
                    item.SubItems[3].Text = type.Description;
                    item.SubItems[3].ForeColor = type.TextColor;
                    item.SubItems[3].BackColor = type.Color;
                }
                else SetNullValueSubItem(item.SubItems[3]);
            }
            else ClearSubItem(item.SubItems[3]);

            if (strAcceptedCriteriaProperty != null)
            {
                item.SubItems[4].Text = strAcceptedCriteriaProperty;
            }
            else ClearSubItem(item.SubItems[4]);
            item.SubItems[5].Font = StandardFont;
            if (strDescriptionProperty != null)
            {
                item.SubItems[5].Text = strDescriptionProperty;
            }
            else ClearSubItem(item.SubItems[5]);

        }

        /// <summary>
        /// With nothing selected the list is empty. Without the SelectAllUsages flag, the loop
        /// stops as soon as one entity has been collected, so the result is the current entity or
        /// the first entity-tagged row. With the flag, each selected register row adds all factors
        /// of its key and duplicates are skipped.
        /// </summary>
        protected override List<Entity> GetEntitiesForActions()
        {
            List<ts.Entity> entities = new List<Entity>();
            if (ListView.SelectedItems.Count == 0) return entities;

            Entity entity = GetCurrentEntity();
            if (entity != null) entities.Add(entity);

            foreach (ClvItem item in ListView.SelectedItems)
            {
                if (!FeatureFlags.Options.SelectAllUsages && entities.Count > 0)
                {
                    break;
                }

                if (item.Tag is string)
                {
                    if (FeatureFlags.Options.SelectAllUsages)
                    {
                        string s = (string)item.Tag;
                        if (_escalationFactorsUsed != null && _escalationFactorsUsed.ContainsKey(s))
                        {
                            foreach (EscalationFactor ef in _escalationFactorsUsed[s])
                            {
                                if (!entities.Contains(ef)) entities.Add(ef);
                            }
                        }
                    }
                }
                else if (item.Tag is ts.Entity)
                {
                    ts.Entity entity2 = (ts.Entity)item.Tag;
                    if (!entities.Contains(entity2)) entities.Add(entity2);
                }
            }

            return entities;
        }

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
        /// Creates the container that Dispose releases.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion /Methods
    }
}
