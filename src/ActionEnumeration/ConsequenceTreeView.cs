/*
 * Shows consequences as a two-level register: each top-level row stands for one register id from
 * Consequence.GetConsequenceRegister, and below it every consequence sharing that id is shown
 * along its entity path. PopulateTree fetches the register, drops consequences whose bow-tie group
 * fails the org unit filter, removes rows whose id is gone, and then reuses or creates one row per
 * id. The two dictionaries are shared state: InitializeColumns creates them, PopulateTree fills
 * them, and the selection and action methods later read them to turn a register row back into its
 * consequences. Rows that stand for several consequences show a risk, category, type, acceptance
 * or description value only when every consequence has the same value; otherwise the cell is
 * blank.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.Windows.Forms;

namespace ActionEnumeration
{
    /// <summary>
    /// Overview view built on EntityOverviewBase. Its columns, in order, are the name column at
    /// index 0, the occurrence count at index 1, the risk matrix columns owned by the column
    /// manager, and then four trailing columns starting at ColumnEndIndex: category, type,
    /// acceptance and description.
    /// </summary>
    internal sealed class ConsequenceTreeView : EntityOverviewBase
    {
        /// <summary>
        /// Owns the variable block of risk matrix columns. ColumnEndIndex is used here as the index
        /// of the first column after that block, so every trailing column index is taken relative
        /// to it.
        /// </summary>
        private RiskMatrixColumnManager _columnManager;

        /// <summary>
        /// Index of the first matrix column: column 0 holds the name and column 1 the count.
        /// SetRiskAssessments starts one below this value and increments before each use, so the
        /// first enabled matrix lands on columns 2 and 3.
        /// </summary>
        private int lastColumnIndex = 2;

        /// <summary>
        /// Maps each register id to its top-level row. Rows are reused across repopulations rather
        /// than rebuilt, and PopulateTree drops an entry whenever its id disappears, so the map and
        /// the list's top-level items stay in step.
        /// </summary>
        private Dictionary<string, ClvItem> _hashKeyToChildNode = null;

        /// <summary>
        /// Maps a register id to the consequences sharing it, after the org unit filter has been
        /// applied. Both dictionaries are null until InitializeColumns runs, and PopulateTree calls
        /// Clear on this one without a null check, so InitializeColumns has to run first.
        /// </summary>
        private Dictionary<string, List<Consequence>> _consIdToConsArray = null;

        /// <summary>
        /// Container created by InitializeComponent and released in Dispose.
        /// </summary>
        private IContainer components = null;

        public ConsequenceTreeView()
        {
            // Creates the components container before any other setup.
            this.InitializeComponent();
            // Turns on org unit filtering in the base class.
            // RemoveConsequencesInNotSelectedBowTieGroups reads the resulting OrgUnitFilter.
            base.CanApplyOrgUnitFilter = true;
            // The three entity types this view declares to the base class.
            this.EntityTypes = new Type[]
            {
                typeof(Consequence),
                typeof(Hazard),
                typeof(BowTieGroup)
            };
            // The manager gets this view and the starting column index 2, so its matrix columns
            // follow the name and count columns.
            this._columnManager = new RiskMatrixColumnManager(this, this.lastColumnIndex);
        }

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
                return OverviewStrings.ConsequenceMRegisterLabelsUsed;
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
                // The top-level filter criterion for this view requires a BowTieGroupContainer.
                TreeViewFilterTopLevelCrit result = new TreeViewFilterTopLevelCrit();
                result.Required = new Type[]
                {
                    typeof(BowTieGroupContainer)
                };
                return result;
            }
        }

        /// <summary>
        /// Rebuilds the view from scratch. It clears items and columns, replaces both lookup
        /// dictionaries with new empty ones, adds the name and count columns, lets the column
        /// manager insert its matrix columns, and appends the four trailing columns. Any earlier
        /// row reuse is lost at this point.
        /// </summary>
        protected override void InitializeColumns()
        {
            this.ListView.Items.Clear();
            this.ListView.Columns.Clear();
            this._hashKeyToChildNode = new Dictionary<string, ClvItem>();
            this._consIdToConsArray = new Dictionary<string, List<Consequence>>();
            this.ListView.ShowTreeLines = true;
            this.ListView.ShowRootTreeLines = true;
            // Column 0 starts at width 400. Its header text is set later in PopulateTree, because
            // that text depends on the case file.
            ClvColumnHeader item = this.ListView.Columns.Add("", 400, ContentAlignment.MiddleLeft);
            item = this.ListView.Columns.Add("", 35, ContentAlignment.MiddleLeft);
            // The count column is marked for integer sorting. All other columns get string sorting
            // in the loop below.
            item.SortDataType = SortDataType.Integer;
            // Matrix flags are refreshed just before the headers are added. The number of matrix
            // columns added here decides ColumnEndIndex, and so where the four trailing columns
            // land.
            this._columnManager.UpdateMatrixFlags();
            this._columnManager.AddColumnHeaders();
            item = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleCenter);
            item = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleCenter);
            item = this.ListView.Columns.Add("", 100, ContentAlignment.MiddleCenter);
            item = this.ListView.Columns.Add("", 800, ContentAlignment.MiddleLeft);
            // Any column that was given no sort type, including the manager's matrix columns
            // unless it set one, falls back to string sorting.
            foreach (ClvColumnHeader clvColumnHeader in this.ListView.Columns)
            {
                if (clvColumnHeader.SortDataType == SortDataType.None)
                {
                    clvColumnHeader.SortDataType = SortDataType.String;
                }
            }
            this.ResizeColumns();
        }

        /// <summary>
        /// Gives every matrix column and two trailing columns a fixed width of 95 and shares what
        /// is left between the name column and one trailing column. The remainder is the list width
        /// minus 30 minus 14 columns of 95 (1330), with a floor of 400. For example, a width of
        /// 1800 gives 1800 - 30 - 1330 = 440, while a width of 1500 gives 140, which is raised to
        /// 400.
        /// </summary>
        protected override void ResizeColumns()
        {
            int num = 95;
            int num2 = this.ListView.Width - 30 - num * 14;
            // The floor keeps the name column readable on a narrow list, at the price of a
            // horizontal scrollbar.
            if (num2 < 400)
            {
                num2 = 400;
            }
            this.ListView.Columns[0].Width = num2;
            this.ListView.Columns[1].Width = 35;
            // The manager applies the same fixed width to its own matrix columns.
            this._columnManager.SetColumnWidth(num);
            this.ListView.Columns[this._columnManager.ColumnEndIndex].Width = num;
            this.ListView.Columns[this._columnManager.ColumnEndIndex + 1].Width = num;
            this.ListView.Columns[this._columnManager.ColumnEndIndex + 2].Width = num2;
        }

        /// <summary>
        /// Builds the set of org unit guids to highlight. These are the org units of every bow-tie
        /// group that contains at least one consequence, with duplicates across groups removed by
        /// Distinct. The case file's null org unit guid is added if any such group has no org unit
        /// at all. Without a case file the highlight list is set to null.
        /// </summary>
        private void FillOrgUnitHighlightList()
        {
            IEnumerable<Guid> highLightOrgUnitNodes = null;
            List<BowTieGroup> list = new List<BowTieGroup>();
            if (this.CaseFile != null)
            {
                List<Guid> list2 = new List<Guid>();
                foreach (BowTieGroup bowTieGroup in this.CaseFile.BowTieGroupContainer.BowTieGroups)
                {
                    // Groups without consequences add nothing to the highlight list.
                    if (bowTieGroup.GetAllContainedOfType<Consequence>().Any<Consequence>())
                    {
                        list.Add(bowTieGroup);
                    }
                }
                list2.AddRange(from ou in list.SelectMany((BowTieGroup bt) => bt.OrgUnits).Distinct<OrgUnit>()
                               select ou.Guid);
                // Groups without org units have no guid of their own, so they are represented by
                // the null org unit value.
                if (list.Any((BowTieGroup g) => !g.OrgUnits.Any<OrgUnit>()))
                {
                    list2.Add(this.CaseFile.OrgUnitNullValue.Guid);
                }
                highLightOrgUnitNodes = list2;
            }
            base.HighLightOrgUnitNodes = highLightOrgUnitNodes;
        }

        /// <summary>
        /// Refreshes the view in place. It returns at once when there is no case file. Otherwise it
        /// rewrites the headers, loads the register, filters it by org unit, drops rows for ids
        /// that have vanished, and then updates or creates one row per id with the consequence
        /// paths below it. It finishes by sorting and restoring the saved expansion state.
        /// </summary>
        protected override void PopulateTree()
        {
            if (this.CaseFile == null)
            {
                return;
            }
            this.FillOrgUnitHighlightList();
            // Header texts are rewritten on every populate. The manager names its matrix columns,
            // and the fixed columns are passed through CaseFile.ToTerm.
            this._columnManager.SetColumnTitles();
            this.ListView.Columns[0].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(3420));
            this.ListView.Columns[1].Text = OverviewStrings.BowTieControlsOverview_NrOfTimesOccuringIfGreaterThan1;
            this.ListView.Columns[this._columnManager.ColumnEndIndex].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(189412));
            this.ListView.Columns[this._columnManager.ColumnEndIndex + 1].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(189461));
            this.ListView.Columns[this._columnManager.ColumnEndIndex + 2].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(189502));
            this.ListView.Columns[this._columnManager.ColumnEndIndex + 3].Text = this.CaseFile.ToTerm(StringTable.GetResourceString(189577));
            // Widths are reapplied after the titles change.
            this.ResizeColumns();
            List<string> list = new List<string>();
            this._consIdToConsArray.Clear();
            // Fills list with the register ids and _consIdToConsArray with the consequences for
            // each id. The dictionary is cleared just before, so nothing from an earlier populate
            // is left in it.
            Consequence.GetConsequenceRegister(this.CaseFile, list, this._consIdToConsArray);
            // After this call, list and the dictionary hold only ids that still have at least one
            // consequence passing the org unit filter.
            this.RemoveConsequencesInNotSelectedBowTieGroups(list, this._consIdToConsArray);
            ArrayList arrayList = new ArrayList();
            // Top-level rows whose id is no longer in the register are collected first and removed
            // afterwards, so the item collection is not changed while it is being enumerated. Each
            // removed id also leaves _hashKeyToChildNode.
            foreach (ClvItem clvItem in this.ListView.Items)
            {
                string key = (string)clvItem.Tag;
                if (!list.Contains(key))
                {
                    this._hashKeyToChildNode.Remove(key);
                    arrayList.Add(clvItem);
                }
            }
            base.RemoveItemsFromTree((ClvItem[])arrayList.ToArray(typeof(ClvItem)));
            // Ids are added in sorted order. The order shown on screen comes from SortItems at the
            // end.
            list.Sort();
            foreach (string text in list)
            {
                // Reuses the existing row for this id, or creates a new one, so expansion state
                // can carry over.
                ClvItem parentForClasses = this.GetParentForClasses(text);
                List<Consequence> list2 = this._consIdToConsArray[text];
                // The row takes its text from the first consequence. The count column is filled
                // only for shared ids: with three consequences it shows the format string filled
                // with 3, and with one consequence it is blank.
                if (list2.Count > 0)
                {
                    Consequence consequence = list2[0];
                    parentForClasses.Text = consequence.Text;
                    if (list2.Count > 1)
                    {
                        parentForClasses.SubItems[1].Text = string.Format(StringTable.GetResourceString(94414), list2.Count);
                    }
                    else
                    {
                        parentForClasses.SubItems[1].Text = "";
                    }
                    this.PopulateEntityRiskAssessmentColumns(parentForClasses, list2);
                }
                else
                {
                    // Placeholder text for an id whose list is empty. The filter above removes
                    // such ids, so this branch is only reached if the register itself yields an
                    // empty list.
                    parentForClasses.Text = StringTable.GetResourceString(185660);
                }
                foreach (Consequence entity in list2)
                {
                    // Each consequence is placed under the register row along its full entity
                    // path, one tree level per path element.
                    Entity[] pathTo = EntityUtility.Inst.GetPathTo(entity, true);
                    this.CreateNode(parentForClasses, pathTo, 0);
                }
            }
            // Sorts the top-level rows; CreateNode already sorted the levels below them.
            this.SortItems(this.ListView.Items);
            // Expansion state is restored once all rows exist.
            this.RestoreTreeState();
        }

        /// <summary>
        /// Removes, for every register id, the consequences whose bow-tie group fails the org unit
        /// filter. An id left with no consequences is removed from both listOfCons and listOfIds.
        /// For example, id X with consequences in a visible group A and a hidden group B keeps only
        /// A's consequence. If both groups were hidden, X would disappear completely.
        /// </summary>
        private void RemoveConsequencesInNotSelectedBowTieGroups(List<string> listOfIds, Dictionary<string, List<Consequence>> listOfCons)
        {
            // Caches the filter result per bow-tie group, so each group is checked only once,
            // however many consequences it holds.
            Dictionary<BowTieGroup, bool> dictionary = new Dictionary<BowTieGroup, bool>();
            // Iterates over a copy of the keys, because entries are removed from the dictionary
            // inside the loop.
            foreach (string text in listOfCons.Keys.ToArray<string>())
            {
                List<Consequence> list2 = new List<Consequence>();
                List<Consequence> list3 = listOfCons[text];
                foreach (Consequence consequence in list3)
                {
                    // Assumes each consequence sits exactly two levels below its BowTieGroup. Any
                    // other parent chain makes this cast throw.
                    BowTieGroup bowTieGroup = (BowTieGroup)consequence.Parent.Parent;
                    bool orgUnitSelected;
                    if (!dictionary.TryGetValue(bowTieGroup, out orgUnitSelected))
                    {
                        orgUnitSelected = EntityOverviewBase.IsVisibleGiven(this.OrgUnitFilter, bowTieGroup);
                        dictionary[bowTieGroup] = orgUnitSelected;
                    }
                    if (!orgUnitSelected)
                    {
                        list2.Add(consequence);
                    }
                }
                // Hidden consequences are removed after the scan, because list3 is being
                // enumerated during it.
                foreach (Consequence item in list2)
                {
                    list3.Remove(item);
                }
                if (!list3.Any<Consequence>())
                {
                    listOfCons.Remove(text);
                    listOfIds.Remove(text);
                }
            }
        }

        /// <summary>
        /// Collapses only the top-level register rows. Nested rows keep their own expanded state,
        /// which shows again when the parent is reopened.
        /// </summary>
        public override void CollapseAll()
        {
            foreach (ClvItem clvItem in this.ListView.Items)
            {
                clvItem.Expanded = false;
            }
        }

        /// <summary>
        /// Non-null senders are cast to Entity, so any other kind of sender would throw.
        /// Highlighting happens only when the type is exactly Consequence; a subclass would not
        /// match. The base handler runs for every non-null sender.
        /// </summary>
        protected override void OnEntityClicked(object sender, EventArgs e)
        {
            if (sender != null)
            {
                Entity entity = (Entity)sender;
                if (entity.GetType() == typeof(Consequence))
                {
                    this.HighlightItemsByEntity(sender);
                }
                base.OnEntityClicked(sender, e);
            }
        }

        /// <summary>
        /// Gathers selected entities from the whole tree, expanding each selected register row into
        /// all of its consequences.
        /// </summary>
        protected override List<Entity> GetSelectedEntities()
        {
            List<Entity> list = new List<Entity>();
            this.CollectSelectedEntities(this.ListView.Items, list);
            return list;
        }

        /// <summary>
        /// A selected register row (string tag) contributes every consequence for its id, and its
        /// children are skipped, since they are those same consequences. A selected entity row adds
        /// its entity and is still searched for selected descendants. Unselected rows are always
        /// searched. An id missing from the dictionary contributes nothing.
        /// </summary>
        private void CollectSelectedEntities(ClvItemCollection items, List<Entity> entities)
        {
            foreach (ClvItem clvItem in items)
            {
                bool searchChildren = true;
                if (clvItem.Selected && clvItem.Tag != null)
                {
                    if (clvItem.Tag is string)
                    {
                        searchChildren = false;
                        string key = (string)clvItem.Tag;
                        List<Consequence> consequences;
                        if (this._consIdToConsArray.TryGetValue(key, out consequences))
                        {
                            foreach (Consequence consequence in consequences)
                            {
                                this.AddToSelectedItems(consequence, entities);
                            }
                        }
                    }
                    else if (clvItem.Tag is Entity)
                    {
                        Entity entity = (Entity)clvItem.Tag;
                        this.AddToSelectedItems(entity, entities);
                    }
                }
                if (searchChildren)
                {
                    this.CollectSelectedEntities(clvItem.Items, entities);
                }
            }
        }

        /// <summary>
        /// Returns the top-level row for a register id, creating and registering it on first use.
        /// The font, dark blue colours and InitializeItem are applied to reused rows as well as new
        /// ones, so every repopulation restyles them.
        /// </summary>
        private ClvItem GetParentForClasses(string consId)
        {
            ClvItem clvItem;
            if (this._hashKeyToChildNode.ContainsKey(consId))
            {
                clvItem = this._hashKeyToChildNode[consId];
            }
            else
            {
                clvItem = new ClvItem("");
                // The string tag marks this row as a register row. The selection, action and
                // removal code all tell it apart from entity rows by this tag.
                clvItem.Tag = consId;
                clvItem.Expanded = false;
                this.ListView.Items.Add(clvItem);
                this._hashKeyToChildNode.Add(consId, clvItem);
            }
            clvItem.Font = this.StandardFont;
            clvItem.SetItemRowColors(Color.DarkBlue, Color.White);
            this.InitializeItem(clvItem);
            return clvItem;
        }

        /// <summary>
        /// Recursively adds one row per element of path, each under the previous one, starting at
        /// index. It stops on a null or empty path, an index out of range, or a null element. For a
        /// path of length 3, the elements at indices 0 and 1 get black-on-white styling, the
        /// element at index 2 is treated as the consequence, and the call for index 3 does nothing.
        /// </summary>
        private void CreateNode(ClvItem parent, Entity[] path, int index)
        {
            if (path != null)
            {
                if (path.Length != 0)
                {
                    if (index >= 0 && index < path.Length)
                    {
                        Entity entity = path[index];
                        if (entity != null)
                        {
                            bool flag = true;
                            // The true argument is passed through to AddEntityItem unchanged for
                            // every level.
                            ClvItem clvItem = this.AddEntityItem(parent, entity, flag);
                            if (index < path.Length - 1)
                            {
                                // Intermediate path rows get a fresh font copied from the standard
                                // font, so they can differ from the register row styling.
                                clvItem.Font = new Font(this.StandardFont, this.StandardFont.Style);
                                clvItem.SetItemRowColors(Color.Black, Color.White);
                            }
                            else
                            {
                                // The last path element must be a Consequence, otherwise this cast
                                // throws. This holds when the path comes from GetPathTo on a
                                // consequence, as in PopulateTree.
                                Consequence consequence = (Consequence)entity;
                                this.AddNodeForClassColumns(parent, consequence);
                            }
                            if (index < path.Length)
                            {
                                this.CreateNode(clvItem, path, index + 1);
                            }
                            // Each level's children are sorted after the deeper levels have been
                            // built.
                            this.SortItems(clvItem.Items);
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds a row for a single consequence under cat and fills its columns with a one-element
        /// list, so each value of that consequence is shown without any blanking for differences.
        /// </summary>
        private void AddNodeForClassColumns(ClvItem cat, Consequence c)
        {
            if (c == null)
            {
                return;
            }
            ClvItem clvItem = this.AddEntityItem(cat, c, true);
            this.PopulateEntityRiskAssessmentColumns(clvItem, new List<Consequence>
            {
                c
            });
        }

        /// <summary>
        /// Fills the risk and trailing columns of a row from one or more consequences. consArray
        /// must not be empty, because element 0 is read first. For one consequence, every value is
        /// copied and no cell is marked as varying. For several, every value starts out marked as
        /// varying. Only properties that Entity.GetCommonEntityPropertyValues reports as common
        /// across all of them are then copied from the first element and unmarked.
        /// </summary>
        private void PopulateEntityRiskAssessmentColumns(ClvItem nodeConsequence, List<Consequence> consArray)
        {
            ConsequenceCategory consequenceCategory = null;
            ConsequenceType consequenceType = null;
            string text = null;
            string text2 = null;
            // The snapshot keeps consArray[0] as its source for the two description properties it
            // forwards.
            ConsequenceTreeView.RiskAssessmentSnapshot snapshot = new ConsequenceTreeView.RiskAssessmentSnapshot(consArray[0]);
            if (consArray.Count == 1)
            {
                snapshot.SetAllMultipleValues(false);
                snapshot.RiskAssessment1 = consArray[0].RiskAssessment1;
                snapshot.RiskAssessment2 = consArray[0].RiskAssessment2;
                snapshot.RiskAssessment3 = consArray[0].RiskAssessment3;
                snapshot.RiskAssessment4 = consArray[0].RiskAssessment4;
                snapshot.RiskAssessment5 = consArray[0].RiskAssessment5;
                snapshot.RiskAssessment6 = consArray[0].RiskAssessment6;
                snapshot.RiskAssessment7 = consArray[0].RiskAssessment7;
                snapshot.RiskAssessment8 = consArray[0].RiskAssessment8;
                snapshot.ResidualRiskAssessment1 = consArray[0].ResidualRiskAssessment1;
                snapshot.ResidualRiskAssessment2 = consArray[0].ResidualRiskAssessment2;
                snapshot.ResidualRiskAssessment3 = consArray[0].ResidualRiskAssessment3;
                snapshot.ResidualRiskAssessment4 = consArray[0].ResidualRiskAssessment4;
                snapshot.ResidualRiskAssessment5 = consArray[0].ResidualRiskAssessment5;
                snapshot.ResidualRiskAssessment6 = consArray[0].ResidualRiskAssessment6;
                snapshot.ResidualRiskAssessment7 = consArray[0].ResidualRiskAssessment7;
                snapshot.ResidualRiskAssessment8 = consArray[0].ResidualRiskAssessment8;
                consequenceCategory = consArray[0].Category;
                consequenceType = consArray[0].Type;
                text = consArray[0].Description;
                // Acceptance is shown as the text form of the boolean-like value, taken from the
                // first consequence.
                text2 = consArray[0].AcceptanceCriteriaMet.ToString();
            }
            else
            {
                snapshot.SetAllMultipleValues(true);
                // Copied into a List of Entity because that is the parameter type of
                // GetCommonEntityPropertyValues.
                List<Entity> list = new List<Entity>();
                foreach (Consequence item in consArray)
                {
                    list.Add(item);
                }
                EntityPropertyInfo[] commonEntityPropertyValues = Entity.GetCommonEntityPropertyValues(list);
                foreach (EntityPropertyInfo entityPropertyInfo in commonEntityPropertyValues)
                {
                    // Category and type are recognised by property type. Every other property is
                    // matched by comparing its name with a resource string. For example, with two
                    // consequences that share a category but not a description, only the category
                    // is filled and the description cell is cleared.
                    if (entityPropertyInfo.PropertyType == typeof(ConsequenceCategory))
                    {
                        consequenceCategory = consArray[0].Category;
                    }
                    else if (entityPropertyInfo.PropertyType == typeof(ConsequenceType))
                    {
                        consequenceType = consArray[0].Type;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(14444))
                    {
                        text = consArray[0].Description;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(185718))
                    {
                        text2 = consArray[0].AcceptanceCriteriaMet.ToString();
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189632))
                    {
                        snapshot.RiskAssessment1 = consArray[0].RiskAssessment1;
                        snapshot.RiskAssessment1MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189663))
                    {
                        snapshot.RiskAssessment2 = consArray[0].RiskAssessment2;
                        snapshot.RiskAssessment2MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189694))
                    {
                        snapshot.RiskAssessment3 = consArray[0].RiskAssessment3;
                        snapshot.RiskAssessment3MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189725))
                    {
                        snapshot.RiskAssessment4 = consArray[0].RiskAssessment4;
                        snapshot.RiskAssessment4MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189756))
                    {
                        snapshot.RiskAssessment5 = consArray[0].RiskAssessment5;
                        snapshot.RiskAssessment5MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189787))
                    {
                        snapshot.RiskAssessment6 = consArray[0].RiskAssessment6;
                        snapshot.RiskAssessment6MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189818))
                    {
                        snapshot.RiskAssessment7 = consArray[0].RiskAssessment7;
                        snapshot.RiskAssessment7MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189849))
                    {
                        snapshot.RiskAssessment8 = consArray[0].RiskAssessment8;
                        snapshot.RiskAssessment8MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189880))
                    {
                        snapshot.ResidualRiskAssessment1 = consArray[0].ResidualRiskAssessment1;
                        snapshot.ResidualRiskAssessment1MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189927))
                    {
                        snapshot.ResidualRiskAssessment2 = consArray[0].ResidualRiskAssessment2;
                        snapshot.ResidualRiskAssessment2MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(189974))
                    {
                        snapshot.ResidualRiskAssessment3 = consArray[0].ResidualRiskAssessment3;
                        snapshot.ResidualRiskAssessment3MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(190021))
                    {
                        snapshot.ResidualRiskAssessment4 = consArray[0].ResidualRiskAssessment4;
                        snapshot.ResidualRiskAssessment4MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(190068))
                    {
                        snapshot.ResidualRiskAssessment5 = consArray[0].ResidualRiskAssessment5;
                        snapshot.ResidualRiskAssessment5MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(190115))
                    {
                        snapshot.ResidualRiskAssessment6 = consArray[0].ResidualRiskAssessment6;
                        snapshot.ResidualRiskAssessment6MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(190162))
                    {
                        snapshot.ResidualRiskAssessment7 = consArray[0].ResidualRiskAssessment7;
                        snapshot.ResidualRiskAssessment7MultipleValues = false;
                    }
                    else if (entityPropertyInfo.PropertyName == StringTable.GetResourceString(190209))
                    {
                        snapshot.ResidualRiskAssessment8 = consArray[0].ResidualRiskAssessment8;
                        snapshot.ResidualRiskAssessment8MultipleValues = false;
                    }
                }
            }
            // The manager writes the matrix cells from the snapshot first. SetRiskAssessments then
            // runs, so its clearing of cells with differing values is the last write to them.
            this._columnManager.PopulateRowItem(nodeConsequence, this.CaseFile, snapshot);
            this.SetRiskAssessments(nodeConsequence, snapshot);
            // The category cell text is reset before it is restyled, so no stale code remains when
            // the category is null.
            nodeConsequence.SubItems[this._columnManager.ColumnEndIndex].Text = "";
            // A null category means the value differs between consequences, and the cell is
            // cleared. The category's null value gets the dedicated null styling. Any other
            // category is shown as its code in bold, in its own colours.
            if (consequenceCategory != null)
            {
                if (!consequenceCategory.IsNullValue)
                {
                    nodeConsequence.SubItems[this._columnManager.ColumnEndIndex].BackColor = consequenceCategory.Color;
                    nodeConsequence.SubItems[this._columnManager.ColumnEndIndex].ForeColor = consequenceCategory.TextColor;
                    nodeConsequence.SubItems[this._columnManager.ColumnEndIndex].Font = new Font(this.StandardFont, FontStyle.Bold);
                    nodeConsequence.SubItems[this._columnManager.ColumnEndIndex].Text = consequenceCategory.Code;
                }
                else
                {
                    this.SetNullValueSubItem(nodeConsequence.SubItems[this._columnManager.ColumnEndIndex]);
                }
            }
            else
            {
                this.ClearSubItem(nodeConsequence.SubItems[this._columnManager.ColumnEndIndex]);
            }
            // Same three-way handling for the type column at ColumnEndIndex + 1.
            if (consequenceType != null)
            {
                if (!consequenceType.IsNullValue)
                {
                    nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 1].BackColor = consequenceType.Color;
                    nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 1].ForeColor = consequenceType.TextColor;
                    nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 1].Font = new Font(this.StandardFont, FontStyle.Bold);
                    nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 1].Text = consequenceType.Code;
                }
                else
                {
                    this.SetNullValueSubItem(nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 1]);
                }
            }
            else
            {
                this.ClearSubItem(nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 1]);
            }
            // A null value means the acceptance setting differs between consequences, so the cell
            // is cleared.
            if (text2 != null)
            {
                nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 2].Font = this.StandardFont;
                nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 2].Text = text2;
            }
            else
            {
                this.ClearSubItem(nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 2]);
            }
            // Same for the description: it is shown only when it is common to every consequence.
            if (text != null)
            {
                nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 3].Font = this.StandardFont;
                nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 3].Text = text;
                return;
            }
            this.ClearSubItem(nodeConsequence.SubItems[this._columnManager.ColumnEndIndex + 3]);
        }

        /// <summary>
        /// Clears the matrix cells whose values differ between grouped consequences. It walks the
        /// columns in pairs, initial then residual, for each enabled matrix 1 to 8. Disabled
        /// matrices take no columns. For example, with matrices 1 and 3 enabled, matrix 1 uses
        /// columns 2 and 3 and matrix 3 uses columns 4 and 5. This walk has to match the order in
        /// which the column manager lays out its columns from lastColumnIndex.
        /// </summary>
        private void SetRiskAssessments(ClvItem nodeConsequence, ConsequenceTreeView.RiskAssessmentSnapshot ce)
        {
            // Starts one below the first matrix column, because every step increments before use.
            int num = this.lastColumnIndex - 1;
            if (this._columnManager.IsMatrixEnabled(1))
            {
                num++;
                if (ce.RiskAssessment1MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
                num++;
                if (ce.ResidualRiskAssessment1MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
            }
            if (this._columnManager.IsMatrixEnabled(2))
            {
                num++;
                if (ce.RiskAssessment2MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
                num++;
                if (ce.ResidualRiskAssessment2MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
            }
            if (this._columnManager.IsMatrixEnabled(3))
            {
                num++;
                if (ce.RiskAssessment3MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
                num++;
                if (ce.ResidualRiskAssessment3MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
            }
            if (this._columnManager.IsMatrixEnabled(4))
            {
                num++;
                if (ce.RiskAssessment4MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
                num++;
                if (ce.ResidualRiskAssessment4MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
            }
            if (this._columnManager.IsMatrixEnabled(5))
            {
                num++;
                if (ce.RiskAssessment5MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
                num++;
                if (ce.ResidualRiskAssessment5MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
            }
            if (this._columnManager.IsMatrixEnabled(6))
            {
                num++;
                if (ce.RiskAssessment6MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
                num++;
                if (ce.ResidualRiskAssessment6MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
            }
            if (this._columnManager.IsMatrixEnabled(7))
            {
                num++;
                if (ce.RiskAssessment7MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
                num++;
                if (ce.ResidualRiskAssessment7MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
            }
            if (this._columnManager.IsMatrixEnabled(8))
            {
                num++;
                if (ce.RiskAssessment8MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
                num++;
                if (ce.ResidualRiskAssessment8MultipleValues)
                {
                    this.ClearSubItem(nodeConsequence.SubItems[num]);
                }
            }
        }

        /// <summary>
        /// Builds the entity list for actions. With nothing selected it is empty. The current
        /// entity, if any, comes first. When multiple-entity selection is off, the loop stops as
        /// soon as the list holds one entity, and register rows are ignored, so at most one entity
        /// is returned. When it is on, register rows expand to all their consequences. Contains
        /// checks keep duplicates out in both cases.
        /// </summary>
        protected override List<Entity> GetEntitiesForActions()
        {
            List<Entity> list = new List<Entity>();
            if (this.ListView.SelectedItems.Count == 0)
            {
                return list;
            }
            Entity highLevelGroupContainerNodeSelected = this.GetCurrentEntity();
            if (highLevelGroupContainerNodeSelected != null)
            {
                list.Add(highLevelGroupContainerNodeSelected);
            }
            foreach (object obj in this.ListView.SelectedItems)
            {
                ClvItem clvItem = (ClvItem)obj;
                if (!FeatureFlags.Options.GetMultipleEntitySelect && list.Count > 0)
                {
                    break;
                }
                if (clvItem.Tag is string)
                {
                    if (FeatureFlags.Options.GetMultipleEntitySelect)
                    {
                        string text = (string)clvItem.Tag;
                        // Guards against the dictionary not yet being created, in case actions are
                        // requested before InitializeColumns.
                        if (this._consIdToConsArray != null && this._consIdToConsArray.ContainsKey(text))
                        {
                            foreach (Consequence consequence in this._consIdToConsArray[text])
                            {
                                if (!list.Contains(consequence))
                                {
                                    list.Add(consequence);
                                }
                            }
                        }
                    }
                }
                else if (clvItem.Tag is Entity)
                {
                    Entity entity = (Entity)clvItem.Tag;
                    if (!list.Contains(entity))
                    {
                        list.Add(entity);
                    }
                }
            }
            return list;
        }

        /// <summary>
        /// Disposes the components container only on explicit disposal, then lets the base class
        /// release its own resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates the container that Dispose later releases.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new Container();
        }

        private sealed class RiskAssessmentSnapshot : IHasRiskAssessments
        {
            /// <summary>
            /// The consequence whose description properties are forwarded.
            /// </summary>
            private IHasRiskAssessments source;

            /// <summary>
            /// All values start as empty strings. A value that is never copied, because it differs
            /// between consequences, therefore reaches the column manager as empty rather than
            /// null.
            /// </summary>
            public RiskAssessmentSnapshot(IHasRiskAssessments source)
            {
                this.source = source;
                this.RiskAssessment1 = "";
                this.RiskAssessment2 = "";
                this.RiskAssessment3 = "";
                this.RiskAssessment4 = "";
                this.RiskAssessment5 = "";
                this.RiskAssessment6 = "";
                this.RiskAssessment7 = "";
                this.RiskAssessment8 = "";
                this.ResidualRiskAssessment1 = "";
                this.ResidualRiskAssessment2 = "";
                this.ResidualRiskAssessment3 = "";
                this.ResidualRiskAssessment4 = "";
                this.ResidualRiskAssessment5 = "";
                this.ResidualRiskAssessment6 = "";
                this.ResidualRiskAssessment7 = "";
                this.ResidualRiskAssessment8 = "";
            }

            /// <summary>
            /// Sets every varying-value flag at once. PopulateEntityRiskAssessmentColumns passes
            /// false for a single consequence and true for a group, then clears flags one by one
            /// for common properties.
            /// </summary>
            public void SetAllMultipleValues(bool multipleValues)
            {
                this.RiskAssessment1MultipleValues = multipleValues;
                this.RiskAssessment2MultipleValues = multipleValues;
                this.RiskAssessment3MultipleValues = multipleValues;
                this.RiskAssessment4MultipleValues = multipleValues;
                this.RiskAssessment5MultipleValues = multipleValues;
                this.RiskAssessment6MultipleValues = multipleValues;
                this.RiskAssessment7MultipleValues = multipleValues;
                this.RiskAssessment8MultipleValues = multipleValues;
                this.ResidualRiskAssessment1MultipleValues = multipleValues;
                this.ResidualRiskAssessment2MultipleValues = multipleValues;
                this.ResidualRiskAssessment3MultipleValues = multipleValues;
                this.ResidualRiskAssessment4MultipleValues = multipleValues;
                this.ResidualRiskAssessment5MultipleValues = multipleValues;
                this.ResidualRiskAssessment6MultipleValues = multipleValues;
                this.ResidualRiskAssessment7MultipleValues = multipleValues;
                this.ResidualRiskAssessment8MultipleValues = multipleValues;
            }

            public string RiskAssessment1 { get; set; }

            public bool RiskAssessment1MultipleValues { get; set; }

            public string RiskAssessment2 { get; set; }

            public bool RiskAssessment2MultipleValues { get; set; }

            public string RiskAssessment3 { get; set; }

            public bool RiskAssessment3MultipleValues { get; set; }

            public string RiskAssessment4 { get; set; }

            public bool RiskAssessment4MultipleValues { get; set; }

            public string RiskAssessment5 { get; set; }

            public bool RiskAssessment5MultipleValues { get; set; }

            public string RiskAssessment6 { get; set; }

            public bool RiskAssessment6MultipleValues { get; set; }

            public string RiskAssessment7 { get; set; }

            public bool RiskAssessment7MultipleValues { get; set; }

            public string RiskAssessment8 { get; set; }

            public bool RiskAssessment8MultipleValues { get; set; }

            public string ResidualRiskAssessment1 { get; set; }

            public bool ResidualRiskAssessment1MultipleValues { get; set; }

            public string ResidualRiskAssessment2 { get; set; }

            public bool ResidualRiskAssessment2MultipleValues { get; set; }

            public string ResidualRiskAssessment3 { get; set; }

            public bool ResidualRiskAssessment3MultipleValues { get; set; }

            public string ResidualRiskAssessment4 { get; set; }

            public bool ResidualRiskAssessment4MultipleValues { get; set; }

            public string ResidualRiskAssessment5 { get; set; }

            public bool ResidualRiskAssessment5MultipleValues { get; set; }

            public string ResidualRiskAssessment6 { get; set; }

            public bool ResidualRiskAssessment6MultipleValues { get; set; }

            public string ResidualRiskAssessment7 { get; set; }

            public bool ResidualRiskAssessment7MultipleValues { get; set; }

            public string ResidualRiskAssessment8 { get; set; }

            public bool ResidualRiskAssessment8MultipleValues { get; set; }

            /// <summary>
            /// The two description properties are not captured but read live from the source
            /// consequence.
            /// </summary>
            public string InitialRiskAssessmentDescription
            {
                get
                {
                    return this.source.InitialRiskAssessmentDescription;
                }
            }

            public string ResidualRiskAssessmentDescription
            {
                get
                {
                    return this.source.ResidualRiskAssessmentDescription;
                }
            }
        }
    }
}
