using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Tordaza.Windows.Forms;
using System.ComponentModel;
using Tordaza.BowTieXP.Data;
using System.Linq;

namespace ActionEnumeration
{
    /// <summary>
    /// Summary description for BowTieClassicOverview.
    /// </summary>
    internal sealed class BowTieClassicOverview : EntityOverviewBase
    {
        private RiskMatrixColumnManager columnManager;
        private System.ComponentModel.IContainer components = null;
        public BowTieClassicOverview()
        {
            InitializeComponent();
            //----------
            base.CanApplyOrgUnitFilter = true;
            //----------
            //--This is the order you want the items exported to spreadsheet
            this.EntityTypes = new System.Type[4] {
                typeof(BowTieGroup)
                , typeof(Hazard)
                , typeof(Consequence)
                , typeof(Threat)
            };
            //----------
            this.columnManager =
                new RiskMatrixColumnManager(this, 1);
        }

        //----------
        public override int DisplayOrder 
        {
            get { return (-1); }
        }
        //----------
        public override string Title
        {
            get
            {
                return OverviewStrings.ClassicOverview_Title;
            }
        }
        //----------
        public override BowTieCaseFile.LicenseEnum RequiredLicense
        {
            get { return (BowTieCaseFile.LicenseEnum.BowTieXP); }
        }
        //----------
        public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit
        {
            get
            {
                TreeViewFilterTopLevelCrit f = new TreeViewFilterTopLevelCrit();
                // The overview is only offered when the filter tree contains a
                // BowTieGroupContainer.
                f.Required = new Type[1] { typeof(BowTieGroupContainer) };
                return (f);
            }
        }

        //----------
        //--this is about the only thing that we don't want to 
        //--use the infrastructure for.  it clears the items directly
        protected override void InitializeColumns()
        {
            this.ListView.Items.Clear();
            //--turn the tree lines on here as default
            this.ListView.Columns.Clear();
            ListView.ShowTreeLines = true;
            ListView.ShowRootTreeLines = true;
            //------------ add the columns ---------------
            //--this is where the columns are set for the ClassicOverview
            //--position 0
            this.ListView.Columns.Add("", 500);
            //--position 1 and 2
            columnManager.UpdateMatrixFlags();
            // The three columns added next are addressed everywhere as ColumnEndIndex, +1 and +2,
            // so they must be added straight after the matrix headers and kept in this order:
            // category, build phase, description.
            columnManager.AddColumnHeaders();
            //--position = 3, but calc it as it can move.  it should be right after the attention
            this.ListView.Columns.Add("", 100, ContentAlignment.MiddleCenter);
            //--position = 4
            this.ListView.Columns.Add("", 150, ContentAlignment.MiddleLeft);
            //--position = 5, but it is resized in local resize
            this.ListView.Columns.Add("", 800, ContentAlignment.MiddleLeft);
            //------------ color them ------------------
            ApplyColumnTerms();
            // Column 0 gets the tree width minus 30 minus 95 per enabled matrix, with a floor of
            // 400. For example, a width of 1000 with 2 matrices gives 780, and a width of 500
            // gives 280, which is raised to 400.
            ResizeColumns();
        } //--eom: initialize columns
        //----------
        //----------
        //--this is the only control that really modifies the col headers here
        protected override void ResizeColumns()
        {
            //--first column is automatically set as the "require minimum width left over"
            //--but the last column in the order always has a fixed width

            //--select status has a fixed width
            int colStatus_Width = 95;
            //--set the selection width which takes into account the "rest of the columns" and the amount allocated to the minimum space left over
            int colSelection_Width = this.ListView.Width - 30 - (colStatus_Width * columnManager.EnabledMatrixCount);
            //--when things get small, we keep shifting the widths, so we limit this by pushing them to the minimum allowable
            if (colSelection_Width < 400) colSelection_Width = 400;
            //--set the values
            this.ListView.Columns[0].Width = colSelection_Width;
            //--now set all the matrix widths
            columnManager.SetColumnWidth(colStatus_Width);
            //--now set the rest
            this.ListView.Columns[columnManager.ColumnEndIndex].Width = colStatus_Width;
            // The category and build phase columns get the same fixed width as the matrix columns;
            // the description column gets the selection width.
            this.ListView.Columns[columnManager.ColumnEndIndex + 1].Width = colStatus_Width;
            this.ListView.Columns[columnManager.ColumnEndIndex + 2].Width = colSelection_Width;
        }
        //----------
        //this gets the list of orgunits to do the highlighting on the top level
        private IEnumerable<Guid> OrgUnitsOnTheMatrix()
        {
            // With no case file this returns null rather than an empty list, and null is what goes
            // into HighLightOrgUnitNodes.
            if (CaseFile == null) return null;
            //--gets the level one bowtie group orgunitids
            var g = CaseFile.BowTieGroupContainer.BowTieGroups.SelectMany(bg => bg.OrgUnits).Distinct().Select(ou => ou.Guid).ToList();
            // Groups with no org units are represented by the guid of OrgUnitNullValue, so they
            // can still be highlighted by the org-unit filter.
            if (CaseFile.BowTieGroupContainer.BowTieGroups.Any(bg => bg.OrgUnits.Count() == 0)) g.Add(CaseFile.OrgUnitNullValue.Guid);
            return (g);
        }

        protected override void PopulateTree()
        {
            // With no case file, nothing is loaded and the header texts keep whatever they held
            // before.
            if (CaseFile == null) return;

            //--get the OrgUnitIds that are going to be hilighted on the level one bowties only
            HighLightOrgUnitNodes = OrgUnitsOnTheMatrix();
            //--Setup the matrix and highlight setting
            PreparePopulate();
            //--Setup the matrix headers
            columnManager.SetColumnTitles();
            //--this is where the columns are set for the ClassicOverview
            ListView.Columns[columnManager.ColumnEndIndex].Text = CaseFile.ToTerm(OverviewStrings.ClassicOverview_ColumnCaption);
            // This header sits over the column that holds BuildPhase on hazard rows.
            ListView.Columns[columnManager.ColumnEndIndex + 1].Text = CaseFile.ToTerm(StringTable.GetResourceString(185761));
            ListView.Columns[columnManager.ColumnEndIndex + 2].Text = CaseFile.ToTerm(OverviewStrings.ClassicOverview_Description);
            
                //------------ load -------------
            foreach (BowTieGroup bowTieGroup in CaseFile.BowTieGroupContainer.BowTieGroups)
                LoadBowTieGroup(bowTieGroup);
            //--now order the bloody thing
            SortItems(ListView.Items);
            // This runs after the sort, so it works on the final node order.
            RestoreTreeState();
        } //--eom: populate items
        //----------
        //----------
        //--expand the top level nodes
        public override void CollapseAll()
        {
            // Only items in the root collection are expanded; the recursive overload collapses
            // every deeper level, so each group shows just its direct children.
            using (IEnumerator<ClvItem> cv = ListView.Items.GetEnumerator())
            { while (cv.MoveNext()) ExpandAll(cv.Current); } //--go get on
        } //--eom: expand all
        //----------
        //----------
        //--get em all to see them all!!!
        private void ExpandAll(ClvItem cvi)
        {
            //--first part...expand the top level items, collapse the rest
            if (ListView.Items.IndexOf(cvi) >= 0) cvi.Expanded = true;
            else cvi.Expanded = false;
            //--now do the kiddo nodes
            foreach (ClvItem cv in cvi.Items) ExpandAll(cv);
        } //--eom: expand all
        //----------
        //----------
        //----------
        //----------
        private void LoadBowTieGroup(BowTieGroup b)
        {
            if (b == null) return;
            // When this returns false, the group goes through the generic loader; otherwise its
            // row and its hazards are built by hand below.
            bool iconize = IsVisibleGiven(OrgUnitFilter, b);
            if (iconize == false)
            {
                // The generic loader can return null, and extra items are only loaded for a row
                // that was created.
                ClvItem t = FindItem(null, b);
                if (t != null) RemoveItemsFromTree(new ClvItem[] { t });
            }
            else
            {
                //--this is a wierdo, but meh, you know how it goes
                ClvItem tn = AddEntityItem((ClvItem)null, b, true);
                //--set a special fonturalism
                tn.Font = new Font(StandardFont, StandardFont.Style | FontStyle.Bold);
                //--color it
                tn.SetItemRowColors(Color.DarkBlue, Color.White);

                //--now load the first column, which is the description
                tn.SubItems[columnManager.ColumnEndIndex + 2].Font = StandardFont;
                // A group row fills only the description cell; its category and phase cells stay
                // empty.
                tn.SubItems[columnManager.ColumnEndIndex + 2].Text = b.Description;

                //-------------------------- ok, get em in -----------------------------
                //------- hazards -------------//
                foreach (Hazard h in b.Hazards) LoadHazardCom(tn, h);
                // Hazards are sorted within their group, and the groups themselves are sorted
                // afterwards in PopulateItems.
                SortItems(tn.Items);
            }
        } //--eom: load bowtie group
        //----------
        //----------
        //--loads a single hazard for level one
        private void LoadHazardCom(ClvItem itemParent, Hazard itm)
        {
            if (itm == null) return;
            ClvItem tn = AddEntityItem(itemParent, itm, true);
            //--set a special fonturalism
            tn.Font = new Font(StandardFont, StandardFont.Style | FontStyle.Bold);
            //--color it
            tn.SetItemRowColors(Color.Black, SystemColors.Info);
            //--load up the matrix column
            columnManager.PopulateRowItem(tn, CaseFile, itm);
            //--and be done with it
            if (itm.Category.IsNullValue == false)
            {
                // The category cell takes the category's own colours over the row colours, so it
                // must be set after SetItemRowColors.
                tn.SubItems[columnManager.ColumnEndIndex].BackColor = itm.Category.Color;
                tn.SubItems[columnManager.ColumnEndIndex].ForeColor = itm.Category.TextColor;
                tn.SubItems[columnManager.ColumnEndIndex].Text = itm.Category.Code;
            }
            else
            {
                // An uncategorised item copies the row colours so its cell blends in, and the text
                // is cleared.
                tn.SubItems[columnManager.ColumnEndIndex].BackColor = tn.BackColor;
                tn.SubItems[columnManager.ColumnEndIndex].ForeColor = tn.ForeColor;
                tn.SubItems[columnManager.ColumnEndIndex].Text = "";
            }
            // Only hazards fill the build phase column; threat and consequence rows leave it
            // untouched.
            tn.SubItems[columnManager.ColumnEndIndex + 1].Text = itm.BuildPhase.Text;
            tn.SubItems[columnManager.ColumnEndIndex + 1].Font = StandardFont;
            tn.SubItems[columnManager.ColumnEndIndex + 2].Text = itm.Description;
            tn.SubItems[columnManager.ColumnEndIndex + 2].Font = StandardFont;
            //--- now the threathorse --- //
            foreach (Threat itmThreat in itm.Threats) LoadThreatCom(tn, itmThreat);
            //--------- CONSEQUENCES------------//
            foreach (Consequence itmConsequence in itm.Consequences) LoadConsequenceCom(tn, itmConsequence);
            // Threats and consequences are sorted together as one child list under the hazard.
            SortItems(tn.Items);
        } //--eom: load hazard
        //----------
        //----------
        //----------
        //----------
        //--loads a single threat for level one
        private void LoadThreatCom(ClvItem itemParent, Threat itmThreat)
        {
            if (itmThreat == null) return;
            // Threats get no PopulateRowItem call, so their matrix cells stay however AddClvItem
            // left them.
            ClvItem tn = AddEntityItem(itemParent, itmThreat, false);
            //--set a special fonturalism
            tn.Font = StandardFont;
            //--color it
            tn.SetItemRowColors(Color.Black, Color.White);
            if (itmThreat.Category.IsNullValue == false)
            {
                tn.SubItems[columnManager.ColumnEndIndex].BackColor = itmThreat.Category.Color;
                tn.SubItems[columnManager.ColumnEndIndex].ForeColor = itmThreat.Category.TextColor;
                // This sets the category cell to bold regardless of the style StandardFont
                // already has, unlike the hazard row, which adds Bold to that style.
                tn.SubItems[columnManager.ColumnEndIndex].Font = new Font(StandardFont, FontStyle.Bold);
                tn.SubItems[columnManager.ColumnEndIndex].Text = itmThreat.Category.Code;
            }
            else
            {
                tn.SubItems[columnManager.ColumnEndIndex].BackColor = tn.BackColor;
                tn.SubItems[columnManager.ColumnEndIndex].ForeColor = tn.ForeColor;
                // The cell takes the row font so it does not show up bold when there is no
                // category.
                tn.SubItems[columnManager.ColumnEndIndex].Font = tn.Font;
                tn.SubItems[columnManager.ColumnEndIndex].Text = "";
            }
            tn.SubItems[columnManager.ColumnEndIndex + 2].Font = StandardFont;
            tn.SubItems[columnManager.ColumnEndIndex + 2].Text = itmThreat.Description;
        } //--eom: LoadThreatCom
        //----------
        //----------
        //----------
        //----------
        //--loads a single consequence for level one
        private void LoadConsequenceCom(ClvItem itemParent, Consequence itmConsequence)
        {
            if (itmConsequence == null) return;
            ClvItem tn = AddEntityItem(itemParent, itmConsequence, true);
            //--set a special fonturalism
            tn.Font = StandardFont;
            //--color it
            tn.SetItemRowColors(Color.Black, Color.White);
            //--build out the matrix column
            columnManager.PopulateRowItem(tn, CaseFile, itmConsequence);
            if (itmConsequence.Category.IsNullValue == false)
            {
                tn.SubItems[columnManager.ColumnEndIndex].BackColor = itmConsequence.Category.Color;
                tn.SubItems[columnManager.ColumnEndIndex].ForeColor = itmConsequence.Category.TextColor;
                // Consequences use the same category cell layout as threats, but they also get
                // matrix values from PopulateRowItem above.
                tn.SubItems[columnManager.ColumnEndIndex].Font = new Font(StandardFont, FontStyle.Bold);
                tn.SubItems[columnManager.ColumnEndIndex].Text = itmConsequence.Category.Code;
            }
            else
            {
                tn.SubItems[columnManager.ColumnEndIndex].BackColor = tn.BackColor;
                tn.SubItems[columnManager.ColumnEndIndex].ForeColor = tn.ForeColor;
                tn.SubItems[columnManager.ColumnEndIndex].Font = tn.Font;
                tn.SubItems[columnManager.ColumnEndIndex].Text = "";
            }
            tn.SubItems[columnManager.ColumnEndIndex + 2].Font = StandardFont;
            tn.SubItems[columnManager.ColumnEndIndex + 2].Text = itmConsequence.Description;
        } //--eom: load consequence
        //----------
        //----------
        //----------
        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
        }
        #endregion
        //----------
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
    } //--eoc: classic overview
} //--eons ActionEnumeration
