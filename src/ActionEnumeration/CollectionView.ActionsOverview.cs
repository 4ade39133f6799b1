/*
 * Lists the case file's actions that belong to incidents in a tree list, grouped under two bold
 * root rows for open and completed actions. ApplyColumnTerms drives each refresh. It sets the
 * column headers from the case file's terms, collects and filters the actions, and passes their
 * org units to the highlight filter. It then finds or creates the two roots and calls
 * CreateActionItems, which removes stale rows and builds each shown row through CreateActions. The
 * open and completed counters are shared fields: CreateActionItems resets and fills them, and
 * ApplyColumnTerms then writes them into the root captions. InitializeColumns must run before any
 * refresh, because the sub-item indices 0 to 15 written later depend on the sixteen columns it
 * adds.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace ActionEnumeration
{
    internal sealed class ActionsOverviewControl : EntityOverviewBase
    {
        private const string cOpen = "Open";
        private const string cCompleted = "Completed";

        /// <summary>
        /// Root row for open actions. Both roots are cleared by InitializeColumns and set again on
        /// every ApplyColumnTerms, where they are located by their Tag string.
        /// </summary>
        private Tordaza.Windows.Forms.ClvItem miOpenRoot = null;
        private Tordaza.Windows.Forms.ClvItem miCompletedRoot = null;

        /// <summary>
        /// Fourteen incident-related types. The constructor appends them to Priority, JobTitle and
        /// Action, so EntityTypes holds seventeen entries.
        /// </summary>
        private Type[] cRequiredTypes = new Type[] { typeof(Tordaza.BowTieXP.Data.Incidents.Incident), typeof(Tordaza.BowTieXP.Data.Incidents.IncidentDiagram), typeof(Tordaza.BowTieXP.Data.Incidents.BbmEvent), typeof(Tordaza.BowTieXP.Data.Incidents.BbmEdge), typeof(Tordaza.BowTieXP.Data.Incidents.RcaEvent), typeof(Tordaza.BowTieXP.Data.Incidents.RcaEdge), typeof(Tordaza.BowTieXP.Data.Incidents.IncidentControl), typeof(Tordaza.BowTieXP.Data.Incidents.TimelineColumn), typeof(Tordaza.BowTieXP.Data.Incidents.TimelineEvent), typeof(Tordaza.BowTieXP.Data.Incidents.Bscat.BscatCausation), typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.ActiveFailure), typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.Precondition), typeof(Tordaza.BowTieXP.Data.Incidents.Tripod.LatentFailure), typeof(Tordaza.BowTieXP.Data.Incidents.Bfa.BfaCausation) };
        /// <summary>
        /// True until the first refresh after column setup. ApplyColumnTerms uses it to apply the
        /// default sort only once, so a user's later sort is kept across refreshes.
        /// </summary>
        private bool cFirstPopulate = true;
        /// <summary>
        /// Counts of displayed open and completed actions. CreateActionItems resets them to zero on
        /// every pass, and ApplyColumnTerms reads them for the root captions.
        /// </summary>
        private int cNumOpenActions = 0;
        private int cNumCompletedActions = 0;
        private System.ComponentModel.IContainer components = null;

        public ActionsOverviewControl()
    : base()
        {
            InitializeComponent();

            // Sorting by a column click can reorder the two roots, so the handler puts the open
            // root back on top after each click.
            ListView.AfterColumnClick += new Tordaza.Windows.Forms.ClvListViewEventHandler(listView1_AfterColumnClick);
            this.CanApplyOrgUnitFilter = true;

            List<Type> lAllowedTypes = new List<Type> { typeof(Tordaza.BowTieXP.Data.Priority), typeof(Tordaza.BowTieXP.Data.JobTitle), typeof(Tordaza.BowTieXP.Data.Action) };
            lAllowedTypes.AddRange(this.cRequiredTypes);
            // Example: 3 listed types plus the 14 in cRequiredTypes give an array of 17.
            this.EntityTypes = lAllowedTypes.ToArray();
        }

        public override int DisplayOrder { get { return 0; } }

        public override string Title
        {
            get
            {
                return global::Tordaza.BowTieXP.Resources.Strings.Forms_CollectionView_ActionsOverview;
            }
        }

        public override Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum RequiredLicense { get { return Tordaza.BowTieXP.Data.BowTieCaseFile.LicenseEnum.IncidentXP; } }

        public override Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                // Builds a new criterion on each get, so callers never share one instance. Only
                // IncidentContainer is required at the top level.
                Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit lCrit = new Tordaza.BowTieXP.Data.TreeViewFilterTopLevelCrit();
                lCrit.Required = new System.Type[] { typeof(global::Tordaza.BowTieXP.Data.Incidents.IncidentContainer) };
                return lCrit;
            }
        }

        protected override void InitializeColumns()
        {
            // Clearing the items also drops the two roots, so the root fields are nulled to match.
            // ApplyColumnTerms then finds nothing and creates fresh roots.
            this.ListView.Items.Clear();
            this.ListView.Columns.Clear();
            miOpenRoot = null;
            miCompletedRoot = null;

            this.ListView.ShowTreeLines = true;
            this.ListView.ShowRootTreeLines = true;
            this.ListView.UseRecursiveSortForColumnClicks = true;
            // Headers are left empty here and filled by ApplyColumnTerms. Column 0 sorts with
            // ActionTextComparer, which compares the action's own text rather than the cell text.
            var lCol = this.ListView.Columns.Add("", 275);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.Custom;
            lCol.CustomSortComparer = new ActionTextComparer();
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.Date;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.Date;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.String;
            lCol = this.ListView.Columns.Add("", 10, ContentAlignment.MiddleLeft);
            lCol.SortDataType = Tordaza.Windows.Forms.SortDataType.Date;
            ResizeColumns();
            // Re-arms the one-time default sort for the next populate.
            cFirstPopulate = true;
        }

        void listView1_AfterColumnClick(object sender, Tordaza.Windows.Forms.ClvEventArgs e)
        {
            // Moves the open root to index 0 whenever the completed root sorts above it. Both
            // event arguments are ignored, which lets ApplyColumnTerms call this with nulls.
            if (this.ListView.Items.IndexOf(this.miCompletedRoot) < this.ListView.Items.IndexOf(this.miOpenRoot))
            {
                this.ListView.Items.Remove(this.miOpenRoot);
                this.ListView.Items.Insert(0, this.miOpenRoot);
            }
        }

        protected override void ResizeColumns()
        {
            // Auto-sizes first, then caps each column. For example, a column sized to 650 ends at
            // 400, while one sized to 120 stays at 120.
            this.ListView.AutoSizeColumnWidths(true);

            // Having silly-wide columns is unbelievably unhelpful...
            foreach (var lCol in this.ListView.Columns)
                if (lCol.Width > 400)
                    lCol.Width = 400;
        }

        /// <summary>
        /// Sets HighLightOrgUnitNodes to the distinct GUIDs of the actions' org units; the HashSet
        /// removes repeats, so three actions in one unit give a single GUID. A null list clears the
        /// highlight.
        /// </summary>
        private void PopulateOrgUnitFilter(List<Tordaza.BowTieXP.Data.Action> allActions)
        {
            if (allActions == null)
            {
                this.HighLightOrgUnitNodes = null;
                return;
            }

            IEnumerable<Guid> lGuids = null;
            if (allActions != null)
            {
                HashSet<Tordaza.BowTieXP.Data.OrgUnit> lOuds = new HashSet<Tordaza.BowTieXP.Data.OrgUnit>(allActions.Select(p => p.OrgUnit));
                lGuids = lOuds.Select(p => p.Guid);
            }

            this.HighLightOrgUnitNodes = lGuids;
        }


        protected override void ApplyColumnTerms()
        {
            // Without a case file there are no terms or actions, so the whole refresh is skipped.
            if (this.CaseFile == null) return;

            this.ListView.Columns[0].Text = CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Action);
            this.ListView.Columns[1].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Due_Date);
            this.ListView.Columns[2].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Party);
            this.ListView.Columns[3].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Priority);
            this.ListView.Columns[4].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Description);
            this.ListView.Columns[5].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Responsible_Org_Unit);
            this.ListView.Columns[6].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Ext_Ref);
            this.ListView.Columns[7].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Completed_By);
            this.ListView.Columns[8].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_On);
            this.ListView.Columns[9].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Completion_Comments);
            this.ListView.Columns[10].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.Completed);
            this.ListView.Columns[11].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.Creator);
            this.ListView.Columns[12].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.Consultant);
            this.ListView.Columns[13].Text = this.CaseFile.ToTerm(OverviewStrings.ActionsOverview_BelongsTo);
            this.ListView.Columns[14].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Incident);
            this.ListView.Columns[15].Text = this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_When);

            // Keeps an action when its nearest IncidentDiagram is methodology-licensed, or when
            // its direct parent is an Incident. Actions matching neither are left out of both the
            // highlight and the tree.
            List<Tordaza.BowTieXP.Data.Action> lAll = Tordaza.BowTieXP.Data.Action.CollectActions(this.CaseFile);
            var lx = lAll.Select(o => new { a = o, inc = o.GetNearestParent<Tordaza.BowTieXP.Data.Incidents.IncidentDiagram>() });
            lx = lx.Where(o => (o.inc != null && o.inc.IsMethodologyLicensed) || o.a.Parent is Tordaza.BowTieXP.Data.Incidents.Incident);
            PopulateOrgUnitFilter(lx != null ? lx.Select(o => o.a).ToList() : null);

            // Each root is looked up by its Tag string and created only when missing, so repeated
            // refreshes reuse the same root rows. The open root starts expanded and the completed
            // root collapsed.
            this.miOpenRoot = FindItem(null, global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Completed);
            if (miOpenRoot == null)
            {
                this.miOpenRoot = new Tordaza.Windows.Forms.ClvItem("");
                this.ListView.Items.Add(miOpenRoot);
                this.miOpenRoot.Tag = global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Completed;
                this.miOpenRoot.Expanded = true;
            }
            InitializeItem(this.miOpenRoot);
            // The group root uses the bold form of StandardFont, and action rows use the
            // plain form.
            this.miOpenRoot.Font = new System.Drawing.Font(this.StandardFont, this.StandardFont.Style | System.Drawing.FontStyle.Bold);
            this.miOpenRoot.SetItemRowColors(System.Drawing.Color.Maroon, System.Drawing.SystemColors.Info);

            this.miCompletedRoot = FindItem(null, global::Tordaza.BowTieXP.Resources.Strings.OpenAction);
            if (miCompletedRoot == null)
            {
                this.miCompletedRoot = new Tordaza.Windows.Forms.ClvItem("");
                this.ListView.Items.Add(this.miCompletedRoot);
                this.miCompletedRoot.Tag = global::Tordaza.BowTieXP.Resources.Strings.OpenAction;
                this.miCompletedRoot.Expanded = false;
            }
            InitializeItem(this.miCompletedRoot);
            this.miCompletedRoot.Font = new System.Drawing.Font(this.StandardFont, this.StandardFont.Style | System.Drawing.FontStyle.Bold);
            this.miCompletedRoot.SetItemRowColors(System.Drawing.Color.Maroon, System.Drawing.SystemColors.Info);


            // Row creation must come before the captions below, because the counters are filled
            // during CreateActionItems.
            CreateActionItems(lx != null ? lx.Select(o => o.a).ToList() : null, this.miOpenRoot, this.miCompletedRoot);

            // Chooses the singular term only for a count of exactly one. For example, 1 uses
            // ActionsOverview_ActionOpen, while 0 or 3 use ActionsOverview_ActionsOpen.
            if (this.cNumOpenActions != 1)
                this.miOpenRoot.Text = string.Format(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Group_actions, this.cNumOpenActions.ToString()) + this.CaseFile.ToTerm(OverviewStrings.ActionsOverview_ActionsOpen);
            else
                this.miOpenRoot.Text = string.Format(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Group_actions, this.cNumOpenActions.ToString()) + this.CaseFile.ToTerm(OverviewStrings.ActionsOverview_ActionOpen);
            if (this.cNumCompletedActions != 1)
                this.miCompletedRoot.Text = string.Format(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Group_actions, this.cNumCompletedActions.ToString()) + this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.Completed);
            else
                this.miCompletedRoot.Text = string.Format(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_Group_actions, this.cNumCompletedActions.ToString()) + this.CaseFile.ToTerm(global::Tordaza.BowTieXP.Resources.Strings.CollectionView_completed_action);

            this.ResizeColumns();
            if (cFirstPopulate)
            {
                cFirstPopulate = false;
                // Runs the default sort once, by priority, then due date descending, then party.
                // Only the first call passes true as the last argument. The closing handler call
                // puts the open root back on top.
                this.ListView.Sort(3, System.Windows.Forms.SortOrder.Ascending, true);
                this.ListView.Sort(1, System.Windows.Forms.SortOrder.Descending, false);
                this.ListView.Sort(2, System.Windows.Forms.SortOrder.Ascending, false);
                listView1_AfterColumnClick(null, null);
            }

        }

        /// <summary>
        /// Despite its name, this calls ExpandAllItems on every top-level row. That keeps the roots
        /// expanded and collapses every nested row.
        /// </summary>
        public override void CollapseAll()
        {
            foreach (var lItem in this.ListView.Items)
            {
                ExpandAllItems(lItem);
            }
        }
        private void ExpandAllItems(Tordaza.Windows.Forms.ClvItem item)
        {
            // A row found in ListView.Items is top level (a root), so it stays expanded. Any row
            // below it is collapsed, and the method recurses through all descendants.
            if (this.ListView.Items.IndexOf(item) >= 0)
                item.Expanded = true; //Do not collapse these
            else
                item.Expanded = false;

            foreach (Tordaza.Windows.Forms.ClvItem lItem in item.Items)
            {
                ExpandAllItems(lItem);
            }
        }

        private void CreateActionItems(IEnumerable<Tordaza.BowTieXP.Data.Action> allActions, Tordaza.Windows.Forms.ClvItem openItem, Tordaza.Windows.Forms.ClvItem closedItem)
        {
            // Resetting here makes the counts reflect only the actions shown in this pass, not
            // those from earlier refreshes.
            cNumOpenActions = 0;
            cNumCompletedActions = 0;


            foreach (var lAction in allActions)
            {
                Tordaza.BowTieXP.Data.Action iAction = lAction;
                // Looks for an existing row under both roots, so that a row left under the wrong
                // root, after completion changed, can be removed.
                Tordaza.Windows.Forms.ClvItem actionRowCompleted = FindItem(closedItem, iAction);
                Tordaza.Windows.Forms.ClvItem actionRowOpen = FindItem(openItem, iAction);

                bool lDoDisplay = true;

                // With an org unit filter set, an action is shown only if its OrgUnit equals one
                // of the filter's entries. Without a filter every action is shown.
                if (this.OrgUnitFilter != null)
                {
                    lDoDisplay = this.OrgUnitFilter.Any(z => z== iAction.OrgUnit);
                    
                }

                // Removes a row sitting under the root that no longer matches the action's
                // Completed state. The row under the correct root is built again below.
                if (iAction.Completed && actionRowOpen != null)
                    this.RemoveItemsFromTree(new Tordaza.Windows.Forms.ClvItem[] { actionRowOpen });
                if (!iAction.Completed && actionRowCompleted != null)
                    this.RemoveItemsFromTree(new Tordaza.Windows.Forms.ClvItem[] { actionRowCompleted });

                // A filtered-out action loses any row under either root and is not counted.
                if (!lDoDisplay)
                {
                    if (actionRowOpen != null)
                        this.RemoveItemsFromTree(new Tordaza.Windows.Forms.ClvItem[] { actionRowOpen });
                    if (actionRowCompleted != null)
                        this.RemoveItemsFromTree(new Tordaza.Windows.Forms.ClvItem[] { actionRowCompleted });
                    continue;
                }


                if (iAction.Completed)
                {
                    cNumCompletedActions++;
                    CreateActions(closedItem, iAction);
                }
                else
                {
                    cNumOpenActions++;
                    CreateActions(openItem, iAction);
                }
            } // for each action
        }

        private void CreateActions(Tordaza.Windows.Forms.ClvItem completedOrOpenRoot, Tordaza.BowTieXP.Data.Action p)
        {
            if (p == null)
                return;

            // Adds the action row, then fills sub-items 1 to 15 in the column order set by
            // InitializeColumns. Unset values are written as empty strings.
            Tordaza.Windows.Forms.ClvItem lActionRow = AddEntityItem(completedOrOpenRoot, p, false);
            lActionRow.Font = this.StandardFont;
            lActionRow.SetItemRowColors(Color.Black, Color.White);

            if (p.HasDateTarget)
            {
                lActionRow.SubItems[1].Text = p.DateTarget.ToShortDateString();
                // Only a set target date can be flagged; overdue dates are shown in red.
                if (p.IsOverdue)
                    lActionRow.SubItems[1].ForeColor = Color.Red;
            }
            else
                lActionRow.SubItems[1].Text = "";

            if (!p.ActionParty.IsNullValue)
                lActionRow.SubItems[2].Text = p.ActionParty.Description;
            else
                lActionRow.SubItems[2].Text = "";

            if (!p.Priority.IsNullValue)
                lActionRow.SubItems[3].Text = p.Priority.Text;
            else
                lActionRow.SubItems[3].Text = "";

            lActionRow.SubItems[4].Text = p.Description;

            if (!p.OrgUnit.IsNullValue)
                lActionRow.SubItems[5].Text = p.OrgUnit.Text;
            else
                lActionRow.SubItems[5].Text = "";

            lActionRow.SubItems[6].Text = p.ExternalReference;

            if (!p.SignOffAuthorized.IsNullValue)
                lActionRow.SubItems[7].Text = p.SignOffAuthorized.Text;
            else
                lActionRow.SubItems[7].Text = "";

            // DateTime.MinValue marks a missing sign-off date, which is shown blank rather than as
            // that date.
            if (p.SignOffDate != DateTime.MinValue)
                lActionRow.SubItems[8].Text = p.SignOffDate.ToShortDateString();
            else
                lActionRow.SubItems[8].Text = "";

            lActionRow.SubItems[9].Text = p.SignOffComment;
            // Column 10 is written only for completed actions; open actions leave it untouched.
            if (p.Completed)
                lActionRow.SubItems[10].Text = p.GetPropertyDescription(global::Tordaza.BowTieXP.Resources.Strings.Completed);

            lActionRow.SubItems[11].Text = p.Owner;
            lActionRow.SubItems[12].Text = p.Supervisor;

            // The path is used twice: its first entry supplies the incident cells, and all of its
            // entries become child rows of the action row.
            Tordaza.BowTieXP.Data.Entity[] lPath = Tordaza.BowTieXP.Data.EntityUtility.Inst.GetPathTo(p, false);

            string lRootText = "";

            // Example: a parent with abbreviated type "X" and text "Y" gives "X Y". An action with
            // no parent leaves the column empty.
            if (p.Parent != null)
                lRootText = string.Format("{0} {1}", p.Parent.GetAbbreviatedTypeDescription(), p.Parent.Text);
            lActionRow.SubItems[13].Text = lRootText;

            string lDate = "";
            string eventText = "";
            // The incident columns are filled only when the path starts with an Incident. Its date
            // is shown only when it is not DateTimeOffset.MinValue.
            if (lPath.Length > 0 && lPath[0] is Tordaza.BowTieXP.Data.Incidents.Incident)
            {
                var inc = (Tordaza.BowTieXP.Data.Incidents.Incident)lPath[0];
                eventText = string.Format("{0} {1}", inc.GetAbbreviatedTypeDescription(), inc.Text);
                if (inc.DateAndTime != DateTimeOffset.MinValue)
                    lDate = inc.FormattedDateAndTime;
            }

            lActionRow.SubItems[14].Text = eventText;
            lActionRow.SubItems[15].Text = lDate;

            var lParent = lActionRow;
            // Each path node is nested under the previous one, giving a single chain below the
            // action row. For example, a path [Incident, Diagram, Event] gives Action > Incident >
            // Diagram > Event, and BowTieGroup nodes are left out of the chain.
            foreach (var lNode in lPath)
            {
                if (lNode is Tordaza.BowTieXP.Data.BowTieGroup)
                    continue;
                lParent = AddEntityItem(lParent, lNode, true);
                lParent.SetItemRowColors(Color.Black, Color.White);
                lParent.Font = this.StandardFont;
            }
        }

        private sealed class ActionTextComparer : System.Collections.Generic.IComparer<Tordaza.Windows.Forms.ClvSubItem>
        {
            /// <summary>
            /// Sorts the first column by the Text of the Action held in each row's Tag. A null
            /// sub-item sorts after any non-null one in ascending order, since (null, item) returns
            /// 1.
            /// </summary>
            public int Compare(Tordaza.Windows.Forms.ClvSubItem x, Tordaza.Windows.Forms.ClvSubItem y)
            {
				if (x == null && y == null)
					return 0;
				else if (x == null && y != null)
					return 1;
				else if (x != null && y == null)
					return -1;
				else
				{
					string lA = "";
					string lB = "";

					// A row whose Tag is not an Action compares as an empty string. Such rows
					// include the roots and the path rows under an action.
					if (x.Item != null && x.Item.Tag != null && x.Item.Tag is Tordaza.BowTieXP.Data.Action)
						lA = ((Tordaza.BowTieXP.Data.Action)x.Item.Tag).Text;

					if (y.Item != null && y.Item.Tag != null && y.Item.Tag is Tordaza.BowTieXP.Data.Action)
						lB = ((Tordaza.BowTieXP.Data.Action)y.Item.Tag).Text;

					// String.CompareTo compares using the current culture.
					return lA.CompareTo(lB);
				}
            }
        }

        #region Component Designer generated code

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container only on an explicit Dispose, then lets the
            // base class release the rest.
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
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// ActionsOverview
			// 
			this.Name = "ActionsOverview";
			this.ResumeLayout(false);
		}
        #endregion
    }
}
