/*
 * Builds a tree list of LOPA scenarios with bow-tie groups at the top, their hazards beneath, and
 * one row per threat and consequence scenario under each hazard, showing current and future
 * results and their gaps. PopulateTree sets the captions and gap formats from the case file, then
 * walks every group. AddBowTieGroup applies the org-unit filter, and AddHazard adds or removes a
 * hazard depending on whether it has LOPA data. A ScenarioClosure carries the control and the
 * hazard into the LINQ pipeline that filters, calculates and wraps scenarios. The gap format
 * fields are set in PopulateTree and must be set before AddScenarioItem formats any gap.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Tordaza.BowTieXP.Data;
using Tordaza.BowTieXP.Data.Lopa;
using Tordaza.Windows.Forms;
using System.Windows.Forms;
using System.Drawing;

namespace ActionEnumeration
{
    internal sealed class LopaClassicOverviewControl : EntityOverviewBase
    {
        #region Properties

        public LopaClassicOverviewControl()
        {
            InitializeComponent();
            CanApplyOrgUnitFilter = true;
            EntityTypes = new[]
            {
                typeof(BowTieGroup), typeof(Hazard), typeof(Consequence),
                typeof(Threat), typeof(BowTieControl)
            };
        }

        public override int DisplayOrder => 1;
        public override string Title => OverviewStrings.LopaClassicOverview_LopaClassicScenarioOverview;
        public override BowTieCaseFile.LicenseEnum RequiredLicense => BowTieCaseFile.LicenseEnum.BowTieXP | BowTieCaseFile.LicenseEnum.Lopa;

        public override TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit => new TreeViewFilterTopLevelCrit { Required = new[] { typeof(BowTieGroupContainer) } };

        #endregion

        protected override void InitializeColumns()
        {
            ListView.Items.Clear();
            ListView.Columns.Clear();
            ListView.ShowTreeLines = true;
            ListView.ShowRootTreeLines = true;

            // The six columns hold threat, consequence, current result, current gap, future result
            // and future gap, in the order AddScenarioItem fills them; captions for columns 2 to 5
            // are set in PopulateTree.
            ListView.Columns.Add("", 300);
            ListView.Columns.Add("", 300);
            ListView.Columns.Add("", 200, ContentAlignment.MiddleCenter);
            ListView.Columns.Add("", 100, ContentAlignment.MiddleRight);
            ListView.Columns.Add("", 200, ContentAlignment.MiddleCenter);
            ListView.Columns.Add("", 100, ContentAlignment.MiddleRight);

            ApplyColumnTerms();
            ResizeColumns();
        }

        protected override void ResizeColumns()
        {
            int fixedColumnsWidth = 100;
            // Only column 0 is resized. For a 1500-pixel list, 1500 - 30 - 600 = 870, then 870 -
            // 300 = 570.
            int width = ListView.Width - 30 - 6 * fixedColumnsWidth;

            width = width - 300;
            // For a 1000-pixel list the result would be 70, so it is raised to the 300-pixel
            // minimum.
            if (width < 300)
                width = 300;

            ListView.Columns[0].Width = width;
        }

        /// <summary>
        /// Returns null with no case file. Otherwise it returns the distinct org-unit guids used by
        /// any group, plus the case file's null-value guid when at least one group has no org
        /// units.
        /// </summary>
        private IEnumerable<Guid> GetOrgUnitGuids()
        {
            IEnumerable<Guid> guids = null;

            if (CaseFile != null)
            {
                var lGuids = CaseFile.BowTieGroupContainer.BowTieGroups.SelectMany(gb => gb.OrgUnits).Distinct().Select(ou => ou.Guid).ToList(); 

                if (CaseFile.BowTieGroupContainer.BowTieGroups.Any(_ => !_.OrgUnits.Any()))
                    lGuids.Add(CaseFile.OrgUnitNullValue.Guid);

                guids = lGuids;
            }
            return guids;
        }

        protected override void PopulateTree()
        {
            if (CaseFile == null)
                return;

            // Computed before rows are added, so the base class can highlight the org units in
            // use.
            HighLightOrgUnitNodes = GetOrgUnitGuids();

            ListView.Columns[2].Text = CaseFile.GetPropertyDescription(typeof(Consequence), "LP_ConsequenceCategoryBefore");
            ListView.Columns[3].Text = OverviewStrings.LopaClassicOverview_Gap;
            ListView.Columns[4].Text = CaseFile.GetPropertyDescription(typeof(Consequence), "LP_ConsequenceCategoryAfter");
            ListView.Columns[5].Text = OverviewStrings.LopaClassicOverview_Gap;

            // These formats are read by AddScenarioItem when it formats GapCur and GapFut.
            currentGapFormat = CaseFile.GetFormat(typeof(Consequence), "LP_ConsequenceCategoryBefore");
            futureGapFormat = CaseFile.GetFormat(typeof(Consequence), "LP_ConsequenceCategoryAfter");

            PreparePopulate();

            foreach (var group in CaseFile.BowTieGroupContainer.BowTieGroups)
                AddBowTieGroup(group);

            // Groups are sorted here, and hazards within each group are sorted in AddBowTieGroup.
            SortItems(ListView.Items);
            RestoreTreeState();
        }

        public override void CollapseAll()
        {
            // Through ExpandItem's recursion, top-level rows end up expanded and every nested row
            // ends up collapsed.
            foreach (var item in ListView.Items)
                ExpandItem(item);
        }

        private void ExpandItem(ClvItem item)
        {
            // IndexOf looks only in the list view's top-level collection, so only rows held
            // directly there get Expanded set to true.
            if (ListView.Items.IndexOf(item) >= 0)
                item.Expanded = true;
            else
                item.Expanded = false;
            foreach (var child in item.Items)
                ExpandItem(child);
        }

        private void AddBowTieGroup(BowTieGroup group)
        {
            if (group == null)
                return;

            var doShowThisGroup = IsVisibleGiven(OrgUnitFilter, group);
            // A group hidden by the filter has any row left from an earlier population removed, so
            // repopulating reflects filter changes.
            if (!doShowThisGroup)
            {
                var groupItem = FindItem(null, group);
                if (groupItem != null)
                    RemoveItemsFromTree(new ClvItem[] { groupItem });
            }
            else
            {
                // Used only to decide whether the group row is added. Each hazard is checked again
                // in AddHazard. A group with no qualifying hazard gets no row, and an existing row
                // for it is not removed on this path.
                var hazards = group.Hazards.Where(HazardHasLopaData).ToArray();
                if (hazards.Any())
                {
                    var item = AddEntityItem((ClvItem)null, group, true);
                    item.Font = new Font(StandardFont, StandardFont.Style | FontStyle.Bold);
                    item.SetItemRowColors(Color.DarkBlue, Color.White);

                    // Every hazard is passed on, not just the filtered ones, because AddHazard
                    // also removes rows for hazards that have lost their data.
                    foreach (var hazard in group.Hazards)
                        AddHazard(item, hazard);
                    SortItems(item.Items);
                }
            }
        }

        /// <summary>
        /// True as soon as one consequence has LOPA data; a hazard with no consequences gives
        /// false.
        /// </summary>
        private bool HasLopaData(Hazard hazard)
        {
            foreach (Consequence consequence in hazard.Consequences)
            {
                if (HasLopaData(consequence))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// A consequence counts as having data if its overall criteria value is non-zero, or any of
        /// its controls has a non-zero current or future effective PFD. A consequence whose
        /// criteria is 0 and whose only control has both PFDs at 0 gives false.
        /// </summary>
        private bool HasLopaData(Consequence consequence)
        {
            if (consequence == null)
                return false;

            if (consequence.LP_ConsequenceCriteriaOverall != 0)
                return true;

            foreach (var control in consequence.BowTieControls)
            {
                if (control.LP_EffCurPFD != 0)
                    return true;

                if (control.LP_EffFutPFD != 0)
                    return true;
            }
            return false;
        }

        private void AddHazard(ClvItem parentItem, Hazard hazard)
        {
            // The closure is built before the null check, so the check goes through
            // closure.hazard.
            var closure = new ScenarioClosure();
            closure.owner = this;
            closure.hazard = hazard;
            if (closure.hazard == null)
                return;

            var hasLopaData = false;
            foreach (var consequence in closure.hazard.Consequences)
            {
                if (HasLopaData(consequence))
                {
                    hasLopaData = true;
                    break;
                }
            }

            // Removing the hazard's items clears stale rows when a hazard no longer has data.
            if (!hasLopaData)
            {
                RemoveEntityItems(closure.hazard);
                return;
            }

            // ToArray runs the pipeline once. Calculate is therefore called once for each kept
            // scenario, before rows.Any and before any row is displayed.
            var rows = ClassicScenario.Get(closure.hazard).Where(closure.MatchesScenario).Select(closure.CreateScenarioRow).ToArray();
            if (rows.Any())
            {
                var item = AddEntityItem(parentItem, closure.hazard, true);
                item.Font = new Font(StandardFont, StandardFont.Style | FontStyle.Bold);
                item.SetItemRowColors(Color.Black, SystemColors.Info);
                // Existing child rows are cleared so that repopulating an already present hazard
                // does not duplicate scenarios.
                item.Items.Clear();

                foreach (var row in rows)
                    AddScenarioItem(item, row);
            }
            else
                RemoveEntityItems(closure.hazard);
        }

        /// <summary>
        /// Immutable pairing of a scenario with its hazard, consequence and threat; it is stored in
        /// each scenario row's Tag.
        /// </summary>
        private sealed class ScenarioRow
        {
            public Hazard Hazard => hazard;

            public Consequence Consequence => consequence;

            public Threat Threat => threat;

            public ClassicScenario Scenario => sc;

            public ScenarioRow(Hazard hazard, Consequence consequence, Threat threat, ClassicScenario scenario)
            {
                this.hazard = hazard;
                this.consequence = consequence;
                this.threat = threat;
                sc = scenario;
            }

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly Hazard hazard;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly Consequence consequence;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly Threat threat;

            [System.Diagnostics.DebuggerBrowsable(System.Diagnostics.DebuggerBrowsableState.Never)]
            private readonly ClassicScenario sc;
        }

        /// <summary>
        /// Holds the owning control and the hazard so that instance methods can serve as Where and
        /// Select delegates in AddHazard.
        /// </summary>
        private sealed class ScenarioClosure
        {
            public LopaClassicOverviewControl owner;

            public Hazard hazard;

            internal bool MatchesScenario(ClassicScenario scenario)
            {
                // Keeps only scenarios whose consequence passes the same LOPA-data test used for
                // hazards.
                return owner.HasLopaData(scenario.Consequence);
            }

            internal LopaClassicOverviewControl.ScenarioRow CreateScenarioRow(ClassicScenario scenario)
            {
                var row = new LopaClassicOverviewControl.ScenarioRow(hazard, scenario.Consequence, scenario.Threat, scenario);

                // Calculate must run before AddScenarioItem reads CurrentResult, FutureResult,
                // GapCur and GapFut.
                row.Scenario.Calculate();
                return row;
            }
        }

        private void AddScenarioItem(ClvItem parentItem, ScenarioRow row)
        {
            var item = new ClvItem();
            item.Tag = row;

            InitializeItem(item);

            // Used when the scenario has no threat; the consequence is read without a null check.
            var sThreat = "N/A";
            if (row.Threat != null)
            {
                sThreat = row.Threat.GetAbbreviatedTypeDescription() + ": " + row.Threat.Text;
            }

            item.Text = sThreat;
            item.SubItems[1].Text = row.Consequence.GetAbbreviatedTypeDescription() + ": " + row.Consequence.Text;
            item.SubItems[2].Text = row.Scenario.CurrentResult.ToString();
            item.SubItems[2].BackColor = row.Scenario.CurrentResult.Color;
            // The ": " placeholder stays unless the current result reports IsFalse, in which case
            // the formatted current gap replaces it.
            item.SubItems[3].Text = ": ";
            item.SubItems[3].BackColor = row.Scenario.CurrentResult.Color;

            if (row.Scenario.CurrentResult.IsFalse)
            {
                // The gap is formatted with the case file's current-category format and its
                // strict-validation setting.
                var s = LopaUtils.DblStr(row.Scenario.GapCur, currentGapFormat, CaseFile.LopaConfig.StrictValidation, true, true);
                item.SubItems[3].Text = s;
            }

            item.SubItems[4].Text = row.Scenario.FutureResult.ToString();
            item.SubItems[4].BackColor = row.Scenario.FutureResult.Color;
            // The future result and gap cells follow the same rule as the current ones, using
            // GapFut and the future format.
            item.SubItems[5].BackColor = row.Scenario.FutureResult.Color;
            item.SubItems[5].Text = ": ";
            if (row.Scenario.FutureResult.IsFalse)
            {
                var s = LopaUtils.DblStr(row.Scenario.GapFut, futureGapFormat, CaseFile.LopaConfig.StrictValidation, true, true);
                item.SubItems[5].Text = s;
            }

            // The row is attached to its parent only after all its cells are filled.
            parentItem.Items.Add(item);
        }

        #region Containter

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// The components container is disposed only on explicit disposal, before the base class
        /// cleans up.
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

        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }

        /// <summary>
        /// These stay empty until PopulateTree reads the consequence category formats.
        /// </summary>
        private string currentGapFormat = "";
        private string futureGapFormat = "";

        /// <summary>
        /// Gives AddBowTieGroup a single-argument method group, so the overloaded HasLopaData can
        /// be used in the hazard filter.
        /// </summary>
        private bool HazardHasLopaData(Hazard hazard) => HasLopaData(hazard);

        #endregion
    }
}
