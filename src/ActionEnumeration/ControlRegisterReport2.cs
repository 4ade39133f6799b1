/*
 * Builds a spreadsheet register of bow-tie controls in which controls sharing a register key are
 * listed together. CreateReport walks every hazard of every bow-tie group, skipping hazards
 * outside SelectedHazards when that list is set. It collects the controls on each threat and
 * consequence, recursing through escalation factors into their controls. Keys are kept in an
 * ArrayList beside a Hashtable that maps each key to its controls. WriteControls then sorts the
 * keys and writes one summary row per key, followed by one row per occurrence ordered by its
 * back-link path text. The header row is written first, and the grouping stack is cleared before
 * the document is saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using Ralnono;
using Ralnono.Reporting;
using Ralnono.XL;
using Tordaza.BowTieXP.Data;

namespace ActionEnumeration {
    /// <summary>
    /// Report section whose tree-view filter criteria require a BowTieGroupContainer, so the report
    /// is tied to the case file's group container.
    /// </summary>
    public sealed class ControlRegisterReport2 : BowTieReportSectionBase, IHasTreeViewFilterTopLevelCriteria {
        /// <summary>
        /// Null means every hazard is reported; otherwise only hazards found in this list by
        /// Contains are walked.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private List<Hazard> selectedHazards;

        private ControlRegisterReport2() :
            this(BowTieReportSectionBase.CreateEmptyCaseFile()) {
        }

        /// <summary>
        /// Shared column layout used by every row writer. WriteHeader fills cells by position,
        /// while the other writers look cells up by ColumnName, so these name strings must match
        /// the Find calls. The two 100-wide columns (ObjectID and TA) are four times the width of
        /// each of the other fourteen.
        /// </summary>
        private readonly CellColumn[] columns = new CellColumn[] {
            new CellColumn() { ColumnName = "ObjectID", Title = ReportStrings.RptBowTie_Hazard, Width = 100, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "Reappearance", Title = ReportStrings.RptControlRegister_NrOfTimesOccurring, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "Code", Title = ReportStrings.RptControlRegister_Code, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "Name", Title = ReportStrings.RptControlRegister_Name, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "Type", Title = ReportStrings.RptControlRegister_Type, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "Effectiveness", Title = ReportStrings.RptControlRegister_Effectiveness, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "Criticality", Title = ReportStrings.RptControlRegister_Criticality, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "Accountable", Title = ReportStrings.RptControlRegister_Accountable, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "BRF", Title = ReportStrings.RptControlRegister_BRTF, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "BRFVerification", Title = ReportStrings.RptControlRegister_BRTFVerification, Width = 25, HorizontalAlign = HorizontalAlignment.Center },
            new CellColumn() { ColumnName = "TA", Title = ReportStrings.RptControlRegister_TAControl, Width = 100, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "Category", Title = ReportStrings.RptControlRegister_Category, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "DebarrierCode", Title = ReportStrings.RptControlRegister_Family, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "ParentThreatOrConsequence", Title = ReportStrings.RptControlRegister_ParentThreatOrConsequence, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "ParentHazard", Title = ReportStrings.RptControlRegister_ParentHazard, Width = 25, HorizontalAlign = HorizontalAlignment.Left },
            new CellColumn() { ColumnName = "TopEvent", Title = ReportStrings.RptControlRegister_TopEvent, Width = 25, HorizontalAlign = HorizontalAlignment.Center }
        };

        public ControlRegisterReport2(BowTieCaseFile bowTieCaseFile) :
            base(bowTieCaseFile) {
            Icon = ReportIcons.Report;
        }

        private void Execute() {
            GenerateReport();
        }

        public override string Title {
            get { return ReportStrings.RptControlRegister_Title; }
        }

        public override string Category {
            get { return "_project"; }
        }

        public override string Description {
            get { return ReportStrings.RptControlRegister_Description; }
        }

        public override BowTieCaseFile.LicenseEnum[] RequiredLicenses {
            get {
                return new BowTieCaseFile.LicenseEnum[] { BowTieCaseFile.LicenseEnum.BowTieXP };
            }
        }

        public override string ReportName {
            get { return ReportStrings.RptPackage_Other; }
        }

        /// <summary>
        /// Reports on the base class's CaseContext; CreateReport quietly does nothing when that
        /// context is null.
        /// </summary>
        public override void GenerateReport() {
            CreateReport(CaseContext, CaseFileTitle);
        }

        /// <summary>
        /// Each read builds a new criteria object, so changes made to a returned instance are not
        /// kept.
        /// </summary>
        public TreeViewFilterTopLevelCrit TvwFilterTopLevelCrit {
            get {
                TreeViewFilterTopLevelCrit ret = new TreeViewFilterTopLevelCrit();
                ret.Required = new Type[] { typeof(BowTieGroupContainer) };
                return ret;
            }
        }

        public List<Hazard> SelectedHazards {
            get { return selectedHazards; }
            set { selectedHazards = value; }
        }

        /// <summary>
        /// Order matters here: font settings, open, width and wrapping flags, header, data rows,
        /// then clear grouping and save. FinishReport is handed the same file name that was saved.
        /// </summary>
        private void CreateReport(BowTieCaseFile caseFile, string caseFileTitle) {
            if (caseFile == null)
                return;

            XLHelper helper = new XLHelper();
            string fileName = GenerateOutputFileName() + helper.FileExtension;

            helper.FontFamily = "Calibri";
            helper.SetFontBaseProperties(8);
            helper.CaseFileName = caseFileTitle;
            helper.SubTitle = Title;
            helper.OpenDocument(true);

            helper.UseCellWidthPercentages = true;
            helper.UseCellTextWrapping = true;
            WriteHeader(caseFile, helper);

            // keys holds each register key once; controlsByKey maps a key to an ArrayList of every
            // control with that key, possibly from different hazards.
            ArrayList keys = new ArrayList();
            Hashtable controlsByKey = new Hashtable();
            foreach (BowTieGroup group in
                caseFile.BowTieGroupContainer.BowTieGroups) {
                foreach (Hazard hazard in group.Hazards) {
                    // With a null selection the filter is off; an empty list excludes every
                    // hazard, leaving only the header row.
                    if (SelectedHazards != null &&
                        !SelectedHazards.Contains(hazard)) {
                        continue;
                    }
                    foreach (Threat threat in hazard.Threats) {
                        CollectControls(
                            threat.BowTieControls,
                            keys,
                            controlsByKey);
                    }
                    foreach (Consequence consequence in hazard.Consequences) {
                        CollectControls(
                            consequence.BowTieControls,
                            keys,
                            controlsByKey);
                    }
                }
            }

            WriteControls(caseFile, helper, keys, controlsByKey);
            helper.ClearGroupingStack();
            helper.SaveDocument(fileName);
            BowTieReportSectionBase.FinishReport(fileName);
        }

        /// <summary>
        /// Depth first: a control is added before the controls of its escalation factors, and those
        /// are searched to any depth. Controls reached through escalation factors are registered
        /// the same way as top-level ones.
        /// </summary>
        private void CollectControls(IBowTieList controls, ArrayList keys, Hashtable controlsByKey) {
            foreach (BowTieControl control in controls) {
                AddControl(control, keys, controlsByKey);

                foreach (EscalationFactor escalationFactor in control.EscalationFactors) {
                    CollectControls(escalationFactor.BowTieControls, keys,
                        controlsByKey);
                }
            }
        }

        /// <summary>
        /// Groups controls by GetRegisterKey. For example, three controls returning "K" give one
        /// entry "K" in keys and a list of three in controlsByKey. keys.Contains is a linear scan,
        /// and the Hashtable Add would throw if a key were added twice, so the two collections must
        /// stay in step.
        /// </summary>
        private void AddControl(BowTieControl control, ArrayList keys, Hashtable controlsByKey) {
            string key = control.GetRegisterKey();

            ArrayList list;
            if (keys.Contains(key)) {
                list = (ArrayList)controlsByKey[key];
            }
            else {
                list = new ArrayList();
                keys.Add(key);
                controlsByKey.Add(key, list);
            }
            list.Add(control);
        }

        private void WriteControls(BowTieCaseFile caseFile, XLHelper helper, ArrayList keys, Hashtable controlsByKey) {
            // Sorts the keys with the default comparer; the foreach below casts each key to
            // String, so GetRegisterKey must return strings.
            keys.Sort();

            // One cell array is reused for every summary row. Each pass overwrites only ObjectID
            // and Reappearance; the other cells keep what GetNewCells and the styling set.
            Cell[] cells = helper.GetNewCells(columns);
            Cell.SetBorders(cells, true);
            Cell.SetColors(cells, Color.DarkBlue, SystemColors.Info);
            foreach (String key in keys) {
                ArrayList list = (ArrayList)controlsByKey[key];
                // Sorting uses BowTieControl's own comparison. Its main effect is choosing
                // list[0], whose Text heads the summary row, because the occurrence rows are
                // re-sorted by path below.
                list.Sort();
                int count = list.Count;

                Cell cell = cells.Find("ObjectID", true);
                cell.Value = ((Entity)list[0]).Text;

                cell = cells.Find("Reappearance", true);
                // A key seen once leaves Reappearance blank. With, for example, three occurrences,
                // the cell holds the number 3, shown with the "0" format.
                cell.Value = "";
                cell.Font = helper.FontTableColumnHeader;
                if (count > 1) {
                    cell.XLNumberFormat = "0";
                    cell.Value = count;
                }
                helper.WriteTableRow(cells);

                List<ControlRegisterEntry> entries = new List<ControlRegisterEntry>();
                foreach (BowTieControl control in list) {
                    // The back-link entities are joined with "-" into a path text. That text both
                    // orders the occurrences and is shown, indented, in the ObjectID column of
                    // each occurrence row.
                    var path = GetBackLinkEntities(control);
                    var registerKey = BowTieReportSectionBase.ConcatenatedTextsWithTokens(path, true, false, "-");
                    entries.Add(new ControlRegisterEntry(control, registerKey));
                }
                entries.Sort();
                foreach (ControlRegisterEntry entry in entries) {
                    // Each occurrence row is written between its own BeginGroup and EndGroup pair,
                    // beneath the summary row written above.
                    helper.BeginGroup();
                    WriteControlRow(caseFile, helper, entry.Control, entry.RegisterKey);
                    helper.EndGroup(true);
                }
            }
        }

        /// <summary>
        /// Column titles pass through caseFile.ToTerm, so the case file's terminology replaces the
        /// default wording. Cells are filled by index, so cells[i] must correspond to columns[i].
        /// </summary>
        private void WriteHeader(BowTieCaseFile caseFile, XLHelper helper) {
            Cell[] cells = helper.GetNewCells(columns);
            Cell.SetFont(cells, helper.FontHeader5);
            Cell.SetColors(cells, Color.Black, Color.LightGray);
            Cell.SetBorders(cells, true);
            Cell.SetVerticalAlign(cells, VerticalAlignment.Bottom);
            for (int i = 0; i < columns.Length; i++) {
                cells[i].Value = caseFile.ToTerm(columns[i].Title);
            }
            helper.WriteTableRow(cells);
        }

        /// <summary>
        /// Builds a fresh cell array per call. Fields whose value IsNullValue are skipped, so those
        /// cells keep whatever GetNewCells gives them.
        /// </summary>
        private void WriteControlRow(BowTieCaseFile caseFile, XLHelper helper, BowTieControl control, string registerKey) {
            Cell cell;

            Cell[] cells = helper.GetNewCells(columns);
            Cell.SetBorders(cells, true);
            Cell.SetColors(cells, Color.Black, Color.White);

            cell = cells.Find("ObjectID", true);
            // The two leading spaces indent the path under the key's summary row.
            cell.Value = "  " + registerKey;

            cell = cells.Find("Reappearance", true);
            cell.Value = "";

            cell = cells.Find("Code", true);
            cell.Value = control.Code;

            cell = cells.Find("Name", true);
            cell.Value = control.Name;

            if (!control.Type.IsNullValue) {
                cell = cells.Find("Type", true);
                cell.Value = control.Type.Description;
            }

            if (!control.Effectiveness.IsNullValue) {
                cell = cells.Find("Effectiveness", true);
                cell.Value = control.Effectiveness.Description;
            }

            if (!control.Criticality.IsNullValue) {
                cell = cells.Find("Criticality", true);
                cell.Value = control.Criticality.Text;
            }

            if (!control.Accountable.IsNullValue) {
                cell = cells.Find("Accountable", true);
                cell.Value = control.Accountable.Text;
            }

            if (!control.BrfCode.IsNullValue) {
                cell = cells.Find("BRF", true);
                cell.Value = control.BrfCode.Text;
            }

            cell = cells.Find("BRFVerification", true);
            // BRFVerification is never left unset: it always reads Yes or No, depending on
            // AcceptanceCriteriaMet.
            if (control.AcceptanceCriteriaMet) {
                cell.Value = ReportStrings.Report_Yes;
            }
            else {
                cell.Value = ReportStrings.Report_No;
            }

            cell = cells.Find("TA", true);
            if (control.Description != "")
                cell.Value = control.Description;
            else
                cell.Value = "";

            if (!control.Category.IsNullValue) {
                cell = cells.Find("Category", true);
                cell.Value = control.Category.Text;
            }

            cell = cells.Find("DebarrierCode", true);
            cell.Value = control.Family;

            cell = cells.Find("ParentThreatOrConsequence", true);
            // Shows the owning threat or consequence as its abbreviated type description, a colon,
            // then its text; with no such parent the cell keeps its initial value.
            Entity parent = control.ConsequenceOrThreat;
            if (parent != null) {
                cell.Value = parent.GetAbbreviatedTypeDescription() + ": " + parent.Text;
            }

            cell = cells.Find("ParentHazard", true);
            Hazard hazard = control.Hazard;
            if (hazard != null) {
                cell.Value = hazard.Text;

                if (hazard.Parent != null) {
                    // The cast requires a hazard's parent to be a BowTieGroup; any other parent
                    // type throws InvalidCastException. TopEvent is filled only when a parent
                    // exists, so a hazard without one leaves that cell at its initial value.
                    BowTieGroup group = (BowTieGroup)hazard.Parent;
                    cell = cells.Find("TopEvent", true);
                    cell.Value = group.Text;
                }
            }

            helper.WriteTableRow(cells);
        }

        /// <summary>
        /// Pairs a control with its path text so the occurrences under one key can be sorted by
        /// path. CompareTo uses string.CompareTo, which is culture-sensitive, and a null other
        /// throws NullReferenceException.
        /// </summary>
        private sealed class ControlRegisterEntry : IComparable<ControlRegisterEntry> {
            private readonly BowTieControl control = null;
            private readonly string registerKey = "";

            public ControlRegisterEntry(BowTieControl control, string registerKey) {
                this.control = control;
                this.registerKey = registerKey;
            }

            public int CompareTo(ControlRegisterEntry other) {
                return RegisterKey.CompareTo(other.RegisterKey);
            }

            public BowTieControl Control {
                get { return control; }
            }

            public string RegisterKey {
                get { return registerKey; }
            }
        }
    }
}
